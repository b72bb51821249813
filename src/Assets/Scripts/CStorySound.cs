using UnityEngine;

// The story chapters' sounds (clips from CGlobal.StoryBGMTable), played through CGameApp's CBGMList
public class CStorySound
{
    public void PlaySound(AudioClip clip)
    {
        CGameApp.App.PlaySound(clip);
    }
    public void PlayLoopSound(CBGMList.eSOUNDCHANNEL channel, AudioClip clip)
    {
        CGameApp.App.PlayLoopSound(channel, clip);
    }
    public void StopSound(CBGMList.eSOUNDCHANNEL channel)
    {
        CGameApp.App.StopSound(channel);
    }
    public void StopAllSound()
    {
        CGameApp.App.StopAllSound();
    }
    // Background music on/off; turned on again it keeps the player's music option
    public void BGMEnable(bool enable)
    {
        CGameApp.App.musicmute = !enable || !CGameApp.App.gameinfo.MusicOn;
    }
}
