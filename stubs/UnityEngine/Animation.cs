// Stand-in for UnityEngine.Animation and AnimationClip (a blank clip with a name): Play / Stop keep which clip
// plays (nothing moves).
namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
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

        // the default clip
        internal AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        internal bool isPlaying { get { return m_Playing != null; } }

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

        internal bool Play(string animation)
        {
            m_Playing = animation;
            return true;
        }

        public bool Play(string animation, PlayMode mode)
        {
            return Play(animation);
        }

        internal void Stop()
        {
            m_Playing = null;
        }
    }
}
