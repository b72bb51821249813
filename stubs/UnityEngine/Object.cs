// Stand-in for UnityEngine.Object: names, "fake null" after Destroy, Destroy at the end of the frame, Instantiate.
namespace UnityEngine
{
    public class Object
    {
        string m_Name = string.Empty;
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        // one per object, whatever its name
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // a deep copy of a GameObject with its children and components (the game clones only loaded prefabs)
        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original);
        }

        // takes effect at the end of the frame (OnDisable, OnDestroy, then the object compares equal to null)
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.QueueDestroy(obj);
        }
    }
}
