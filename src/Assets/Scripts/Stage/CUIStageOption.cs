/*
 * Shows and edits the control, music and sound settings kept in the shared game info, each
 * labelled with localized text. Button handlers toggle a setting, refresh its label and mark the
 * settings as changed. The back action saves only when something changed, then returns to the
 * previous stage. Leaving asks the running game stage, when there is one, to reapply the control
 * type.
 */
using UnityEngine;

public class CUIStageOption : CUIStage
{
    OptionComponent m_Comp;
 
    bool m_bNeedSave = false;

    public CUIStageOption()
    {

    }

    protected override void _Escape()
    {
        OnBackBt();
    }

    protected override void _Enter()
    {
    }


    protected override void _HudCreated(GameObject hud)
    {
        OptionComponent comp = hud.GetComponent<OptionComponent>();
        if (comp == null)
        {
            return;
        }
        // The component is kept because the handlers below rewrite its value labels after each
        // toggle.
        m_Comp = comp;
        m_Comp.Stage = this;

        comp.Title.MakePixelPerfect();
        comp.ControlLabel.text = CGlobal.GetStringValue("control");
        SetButtonMessage(comp.ControlBt[0], hud, "OnControlBt0");
        SetButtonMessage(comp.ControlBt[1], hud, "OnControlBt1");
      

        comp.MusicLabel.text = CGlobal.GetStringValue("music");
        SetButtonMessage(comp.MusicBt[0], hud, "OnMusicBt0");
        SetButtonMessage(comp.MusicBt[1], hud, "OnMusicBt1");

        comp.SoundLabel.text = CGlobal.GetStringValue("sound");
        SetButtonMessage(comp.SoundBt[0], hud, "OnSoundBt0");
        SetButtonMessage(comp.SoundBt[1], hud, "OnSoundBt1");

        SetButtonMessage(comp.BackBt, hud, "OnBack");

        SetButtonMessage(comp.ControlTextBt, hud, "OnClickControlTextBt");
        SetButtonMessage(comp.SoundTextBt, hud, "OnClickSoundTextBt");

        // The labels start from the stored values, so the screen shows the current settings before
        // any button is pressed.
        _UpdateControlValue(CGameApp.App.gameinfo.ControlType);
        _UpdateBoolValue(comp.MusicValue, CGameApp.App.gameinfo.MusicOn);
        _UpdateBoolValue(comp.SoundValue, CGameApp.App.gameinfo.SoundOn);
    }

    protected override void _Leave()
    {
        if (CGameStage.Inst != null)
        {
            // The game stage is refreshed on leave so that a changed control type reaches a level
            // already in progress.
            CGameStage.Inst.UpdateControlType();
        }
        
    }

    protected override string _GetPrefabName()
    {
        return "HUDOption";
    }



    protected override void _Update()
    {
    }


    /// <summary>
    /// Both arrows act the same way, and bRight is not read. Sideways is replaced by 1, and any
    /// other type by 0, so each press switches between the two values.
    /// </summary>
    public void OnControlBt(bool bRight)
    {
        int currentType = CGameApp.App.gameinfo.ControlType;

        if (currentType == (int)ControlType.Sideways)
        {
            CGameApp.App.gameinfo.ControlType = 1;
        }
        else
        {
            CGameApp.App.gameinfo.ControlType = 0;
        }
        _UpdateControlValue(CGameApp.App.gameinfo.ControlType);
        m_bNeedSave = true;
    }

    public void OnMusicBt(bool bRight)
    {
         // The stored setting and the app's live mute flag are inverted together. The change
         // therefore takes effect at once and is also kept for saving.
         CGameApp.App.gameinfo.MusicOn = !CGameApp.App.gameinfo.MusicOn;
         CGameApp.App.musicmute = !CGameApp.App.musicmute;
         _UpdateBoolValue(m_Comp.MusicValue, CGameApp.App.gameinfo.MusicOn);
         m_bNeedSave = true;
    }

    public void OnSoundBt(bool bRight)
    {
        CGameApp.App.gameinfo.SoundOn = !CGameApp.App.gameinfo.SoundOn;
        CGameApp.App.soundmute = !CGameApp.App.soundmute;
        _UpdateBoolValue(m_Comp.SoundValue, CGameApp.App.gameinfo.SoundOn);
        m_bNeedSave = true;
    }

    public void OnBackBt()
    {
        // The save runs only when a toggle happened during this visit. Opening and closing the
        // screen without changes writes nothing.
        if (m_bNeedSave)
        {
            CGameApp.App.gameinfo.Save(); 
        }

        CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
    }

    void _UpdateControlValue(int type)
    {
        if (type == (int)ControlType.Sideways)
        {
            m_Comp.ControlValue.text = CGlobal.GetStringValue("type_a");
        }
        else
        {
            m_Comp.ControlValue.text = CGlobal.GetStringValue("type_b");
        }
    }


    void _UpdateBoolValue(UILabel label, bool bValue)
    {
        if (bValue)
        {
            label.text = CGlobal.GetStringValue("on");
        }
        else
        {
            label.text = CGlobal.GetStringValue("off");
        }
    }

    public override void RestoreStatus()
    {
        CGameApp.App.ShowAD(true, 1);
    }
}
