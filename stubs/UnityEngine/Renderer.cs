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
                Mesh mesh = filter != null ? filter.mesh : null;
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

        // the game's batchers make their own mesh in the scene (a prefab holds none), so none is shared
        public Mesh mesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public sealed class Mesh : Object
    {
        Bounds m_Bounds;

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }
    }
}
