// Stand-in for UnityEngine.Renderer / MeshRenderer, MeshFilter and Mesh: no drawing; a renderer's bounds are the
// world box around its object's mesh bounds (the tk2d stand-ins set mesh.bounds from the sprite size).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return Collider.WorldBounds(transform, mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField]
        Mesh m_Mesh;

        // as Unity: this object's own copy of the mesh
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && m_Mesh.m_Owner != this)
                {
                    Mesh copy = new Mesh();
                    copy.bounds = m_Mesh.bounds;
                    m_Mesh = copy;
                }
                if (m_Mesh != null)
                {
                    m_Mesh.m_Owner = this;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                if (value != null)
                {
                    value.m_Owner = this;
                }
            }
        }

        internal Mesh sharedMesh { get { return m_Mesh; } }
    }

    public sealed class Mesh : Object
    {
        internal MeshFilter m_Owner;
        Bounds m_Bounds;

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }
    }
}
