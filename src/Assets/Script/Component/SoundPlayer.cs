/*
 * Plays background music and sound effects from the AudioSources on the same GameObject. Start
 * takes the first AudioSource for music and assigns the rest, in order, to the channels of
 * eSOUNDCHANNEL. Five sources are expected: fewer leave channels null, and more would index past
 * the channel array.
 */
using UnityEngine;

public class CBGMList : MonoBehaviour
{
    public enum eSOUNDCHANNEL
    {        
        NORMAL,
        CHARGE,
        UI,
        LASERATTACK,
        NUM
    }
    private AudioSource BGMPlayer;
    private AudioSource[] SoundPlayer = new AudioSource[(int)eSOUNDCHANNEL.NUM];
    
    public AudioClip[] BGMs;

    private int m_CurrentIndex = -1;

    void Start()
    {
        AudioSource[] allaudio = this.GetComponents<AudioSource>();

        BGMPlayer = allaudio[0];

        for (int i = 1; i < allaudio.Length; i++)
        {
            SoundPlayer[i - 1] = allaudio[i];
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// A negative index stops the music. The index already playing is ignored so it does not
    /// restart, and an index past BGMs or one with a null clip changes nothing.
    /// </summary>
    public void Play(int idx)
    {
        if (idx < 0)
        {
            BGMPlayer.Stop();
            m_CurrentIndex = -1;
        }
        else if (BGMs != null && idx < BGMs.GetLength(0) && m_CurrentIndex != idx && BGMs[idx] != null)
        {
            BGMPlayer.clip = BGMs[idx];
            m_CurrentIndex = idx;
            BGMPlayer.Play();
        }
    }

    
    public bool bgmmute
    {
        get
        {
            return BGMPlayer.mute;
        }
        set
        {
            BGMPlayer.mute = value;
        }
    }

    public bool soundmute
    {
        get
        {
            // The getter reports only the NORMAL channel, while the setter mutes every channel.
            return SoundPlayer[0].mute;
        }
        set
        {
            for (int i = 0; i < SoundPlayer.Length; i++)
            {
                SoundPlayer[i].mute = value;
            }
        }
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        // Effects share the NORMAL channel through PlayOneShot, so several can overlap.
        SoundPlayer[0].PlayOneShot(clip);
    }

    public void PlayLoopSound(eSOUNDCHANNEL channel, AudioClip clip )
    {
        if (clip == null)
        {
            return;
        }
        // The channel keeps loop set after this call, and the new clip replaces and restarts
        // whatever was on it.
        SoundPlayer[(int)channel].loop = true;
        SoundPlayer[(int)channel].clip = clip;
        SoundPlayer[(int)channel].Play();
    }

    public void StopSound( eSOUNDCHANNEL channel )
    {
        string s_message = string.Format("stopsound {0}", (int)channel);
        DebugConsole.Log(s_message, DebugConsole.MessageTypes.Normal);
        SoundPlayer[(int)channel].Stop();        
    }

    public void StopAllSound()
    {
        for (int i = 0; i < SoundPlayer.Length; i++)
        {
            SoundPlayer[i].Stop();
        }
    }

    public bool IsSoundPlaying( eSOUNDCHANNEL channel )
    {
        return SoundPlayer[(int)channel].isPlaying;
    }
}
