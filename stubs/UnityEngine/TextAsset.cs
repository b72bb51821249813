// Stand-in for UnityEngine.TextAsset: a .txt file under Resources.
namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        internal string m_Text;

        internal TextAsset()
        {
        }

        public string text { get { return m_Text; } }
    }
}
