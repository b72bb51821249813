// Stand-in for UnityEngine.AudioClip (a blank clip with a name) and AudioSource (keeps clip, loop, mute and
// playing state; no sound is made). The host's `screen` shows the playing music and the one-shot sounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public sealed class AudioSource : Behaviour
    {
        // one-shot clips played since the host last looked (names)
        internal static List<string> s_OneShots = new List<string>();

        [SerializeField]
        AudioClip m_Clip;
        [SerializeField]
        bool m_Loop;
        [SerializeField]
        bool m_Mute;
        bool m_Playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool isPlaying { get { return m_Playing && m_Clip != null; } }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && !m_Mute)
            {
                s_OneShots.Add(clip.name);
            }
        }
    }
}
