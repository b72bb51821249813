// Stand-in for UnityEngine.Collider and BoxCollider (a box in the object's space; Raycast and bounds do the real
// geometry, with the object's position, rotation and scale).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField]
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Computed even when the collider is disabled. Unity reports an empty box for a disabled
        /// collider or for an inactive object.
        /// </summary>
        internal Bounds bounds { get { return WorldBounds(transform, LocalBox()); } }

        internal abstract Bounds LocalBox();

        // the first point where the ray enters the box, within maxDistance
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!m_Enabled)
            {
                return false;
            }
            Bounds box = LocalBox();
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformVector(ray.direction);
            Vector3 lo = box.min, hi = box.max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            if (!(tMax >= tMin) || tMax < 0f)
            {
                return false;
            }
            float distance = Vector3.Distance(ray.origin, transform.TransformPoint(o + d * Mathf.Max(tMin, 0f)));
            if (distance > maxDistance)
            {
                return false;
            }
            // Only the distance is filled in here. Unity's hit also carries the point, the normal
            // and the collider.
            hitInfo.m_Distance = distance;
            return true;
        }

        // the world axis-aligned box around a box in t's space
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            Bounds b = new Bounds(t.TransformPoint(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        Vector3 m_Center = Vector3.zero;
        [SerializeField]
        Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Bounds LocalBox()
        {
            return new Bounds(m_Center, m_Size);
        }
    }
}
