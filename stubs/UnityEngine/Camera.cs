// Stand-in for UnityEngine.Camera: an orthographic view centred on the camera's position (half height =
// orthographicSize, half width = orthographicSize * aspect) over the whole 800 x 480 screen, looking along the
// camera's forward; the screen <-> world maths are real. Nothing is drawn (the host's `screen` lists what shows).
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Depth = 3
    }

    public sealed class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        [SerializeField]
        float m_OrthographicSize = 5f;

        // kept only: the view is worked out as orthographic either way, and nothing is drawn
        public bool orthographic { get; set; }
        public CameraClearFlags clearFlags { get; set; }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        internal float aspect { get { return (float)Screen.width / Screen.height; } }

        // viewport (0..1, z = distance in front of the camera) <-> world
        internal Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = m_OrthographicSize;
            float w = h * aspect;
            return new Vector3((v.x + w) / (2f * w), (v.y + h) / (2f * h), v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = m_OrthographicSize;
            float w = h * aspect;
            Vector3 v = new Vector3(position.x * 2f * w - w, position.y * 2f * h - h, position.z);
            return transform.position + transform.rotation * v;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        internal Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        // from the near plane, along the camera's forward
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }
}
