// Stand-in for UnityEngine.Animation and AnimationClip (a blank clip with a name): Play keeps which clip plays
// (nothing moves).
namespace UnityEngine
{
    public enum PlayMode
    {
        StopAll = 4
    }

    public sealed class AnimationClip : Object
    {
        internal AnimationClip()
        {
        }
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField]
        AnimationClip m_Clip;
        string m_Playing;

        // the default clip (a prefab's "clip")
        internal AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        // the clip playing now, or null (for the host's `screen`)
        internal string playing { get { return m_Playing; } }

        public bool Play()
        {
            if (m_Clip == null)
            {
                return false;
            }
            m_Playing = m_Clip.name;
            return true;
        }

        public bool Play(string animation, PlayMode mode)
        {
            m_Playing = animation;
            return true;
        }
    }
}
