/*
 * Maps the option screen's buttons onto CUIStageOption. Each setting has a pair of handlers: the
 * one ending in 0 passes false and the one ending in 1 passes true. The back button goes to
 * OnBackBt. The two text-button handlers only raise flags on CGameApp for other code to read.
 * Stage must be set before any button is pressed.
 */
using UnityEngine;

public class OptionComponent : MonoBehaviour {
    public UISprite Title;

    public UIButtonMessage[] ControlBt = new UIButtonMessage[2];
    public UIButtonMessage[] MusicBt = new UIButtonMessage[2];
    public UIButtonMessage[] SoundBt = new UIButtonMessage[2];
    public UIButtonMessage BackBt;
    public UIButtonMessage ControlTextBt;
    public UIButtonMessage SoundTextBt;

    public UILabel ControlLabel;
    public UILabel MusicLabel;
    public UILabel SoundLabel;
    public UILabel ControlValue;
    public UILabel MusicValue;
    public UILabel SoundValue;

    CUIStageOption m_Stage;

    public CUIStageOption Stage
    {
        get { return m_Stage; }
        set { m_Stage = value; }
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnControlBt0()
    {
        m_Stage.OnControlBt(false);
    }

    void OnControlBt1()
    {
        m_Stage.OnControlBt(true);
    }

    void OnMusicBt0()
    {
        m_Stage.OnMusicBt(false);
    }

    void OnMusicBt1()
    {
        m_Stage.OnMusicBt(true);
    }

    void OnSoundBt0()
    {
        m_Stage.OnSoundBt(false);
    }

    void OnSoundBt1()
    {
        m_Stage.OnSoundBt(true);
    }

    void OnBack()
    {
        m_Stage.OnBackBt();
    }
    
    void OnClickControlTextBt()
    {
        // Only sets the flag. Nothing in this class clears it.
        CGameApp.App.OptionControlTextBtClicked = true;
    }

    void OnClickSoundTextBt()
    {
        CGameApp.App.OptionSoundTextBtClicked = true;
    }
}
