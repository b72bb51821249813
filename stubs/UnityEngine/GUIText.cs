// Stand-in for UnityEngine.GUIText: a text drawn at the object's position in screen proportions (0..1) plus
// pixelOffset; the host's `screen` lists it.
namespace UnityEngine
{
    public sealed class GUIText : Behaviour
    {
        [SerializeField]
        string m_Text = string.Empty;
        [SerializeField]
        Color m_Color = Color.white;
        [SerializeField]
        Vector2 m_PixelOffset;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Vector2 pixelOffset
        {
            get { return m_PixelOffset; }
            set { m_PixelOffset = value; }
        }
    }
}
