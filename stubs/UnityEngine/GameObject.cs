// Stand-in for UnityEngine.GameObject (Unity 3.5 behaviour: `active` is the object's own flag, not inherited;
// SetActiveRecursively sets the subtree). Find by name or "a/b" path among active scene objects; components by
// type or by class name; SendMessage to a method of that name, public or private, on any MonoBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true;
        internal bool m_InScene;

        public GameObject(string name) : this(name, true)
        {
        }

        // inScene == false: a template (a loaded prefab) that the loop never sees
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_Transform = (Transform)Engine.CreateComponent(typeof(Transform), this);
            if (inScene)
            {
                Engine.AddToScene(this);
            }
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool active
        {
            get { return m_Active; }
            set { Engine.SetActive(this, value); }
        }

        public void SetActiveRecursively(bool state)
        {
            Engine.SetActive(this, state);
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.SetActiveRecursively(state);
            }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        // by class name, as Unity's GetComponent("Name")
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.GetType().Name == type || c.GetType().FullName == type)
                {
                    return c;
                }
            }
            return null;
        }

        internal Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        internal T[] GetComponents<T>() where T : Component
        {
            return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c);
        }

        // this object and its children, depth first; only active objects
        Component GetComponentInChildren(Type type)
        {
            if (m_Active)
            {
                Component c = GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                Component c = child.gameObject.GetComponentInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found);
            return found.ConvertAll(c => (T)c).ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (m_Active || includeInactive)
            {
                found.AddRange(GetComponents(type));
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        internal Component AddComponent(Type componentType)
        {
            Component c = Engine.CreateComponent(componentType, this);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        internal void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // "name" anywhere, "a/b" a child b of an object a; only active objects are found
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.m_Active && !go.m_Destroyed && go.MatchesPath(parts))
                {
                    return go;
                }
            }
            return null;
        }

        bool MatchesPath(string[] parts)
        {
            Transform t = m_Transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.m_Parent;
            }
            return true;
        }
    }
}
