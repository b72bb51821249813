// Stand-in for UnityEngine.Transform: the hierarchy, local and world position / rotation / scale, Find by path,
// Translate and Rotate.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each transform's local position, rotation and scale with parent and child links, and
    /// works out world values by walking up the parent chain through TransformPoint and the
    /// rotation and lossyScale getters; setting position, rotation or parent goes back through the
    /// parent's inverse.
    /// </summary>
    public enum Space
    {
        /// <summary>
        /// Only Self exists here, unlike Unity, which also has World.
        /// </summary>
        Self
    }

    public class Transform : Component
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value.Normalized(); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// Write-only in this stub; Unity also reads the angles back.
        /// </summary>
        public Vector3 localEulerAngles
        {
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Internal here, like lossyScale, root, TransformPoint and InverseTransformVector, all of
        /// which Unity makes public.
        /// </summary>
        internal Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value).Normalized(); }
        }

        // the world scale, rotation left out
        internal Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        // as Unity: a new parent keeps the world position, rotation and scale
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (value == m_Parent)
                {
                    return;
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                SetParentKeepLocal(value);
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = Divide(worldScale, m_Parent == null ? Vector3.one : m_Parent.lossyScale);
            }
        }

        internal void SetParentKeepLocal(Transform newParent)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.m_Children.Add(this);
            }
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        // a child by name or by "a/b" path below this one, active or not
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        // about the object's own axes (Space.Self, the only space the game gives)
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        /// <summary>
        /// relativeTo is ignored, which changes nothing, since Self is the only value there is.
        /// </summary>
        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Translate(new Vector3(x, y, z));
        }

        // about the object's own axes
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        internal Vector3 TransformPoint(Vector3 position)
        {
            Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 v = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
        }

        // a direction with scale (for collider rays)
        internal Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = m_Parent == null ? vector : m_Parent.InverseTransformVector(vector);
            return Divide(Quaternion.Inverse(m_LocalRotation) * v, m_LocalScale);
        }

        // each part by its scale; a zero scale gives zero
        static Vector3 Divide(Vector3 value, Vector3 scale)
        {
            return new Vector3(Divide(value.x, scale.x), Divide(value.y, scale.y), Divide(value.z, scale.z));
        }

        static float Divide(float value, float scale)
        {
            return scale == 0f ? 0f : value / scale;
        }
    }
}
