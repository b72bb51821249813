/*
 * Plays an opening story script, then moves to character selection when the script ends. After the
 * first viewing, a tap on the dimmed overlay also moves on. The HUD callback sets up the overlay
 * and the skip hint, then raises a flag that _Update checks, so polling starts only once the
 * component exists. Finishing a full playback clears the first-show flag, and later visits can
 * then be skipped.
 */
using UnityEngine;

public class CUIStageOpening : CUIStage
{


    bool m_HudCreaded = false;
    OpeningComponent m_Comp;


    public CUIStageOpening()
    {

    }

    public OpeningComponent Comp 
           { get{ return m_Comp; } }

    protected override string _GetPrefabName()
    {
        return "HUDOpening";
    }

    protected override void _HudCreated(GameObject hud)
    {
        if (CGameApp.App != null)
        {
            m_Comp = hud.GetComponent("OpeningComponent") as OpeningComponent;
            if (m_Comp != null)
            {
               SetButtonMessage(m_Comp.Black, hud, "OnBlackPress");
               m_Comp.Black.enabled = true;
            }
            m_Comp.Black.GetComponent<UISlicedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
            // The skip hint shows only when the opening has been seen before. This matches the
            // condition under which _Update honours overlay taps.
            if (!CGameApp.App.gameinfo.FirstShowOpening)
            {
                m_Comp.SkipMsg.enabled = true;
                m_Comp.SkipMsg.text = CGlobal.GetStringValue("opening_skip");
            }
            else
            {
                m_Comp.SkipMsg.enabled = false;
            }

            m_HudCreaded = true;

            
        }
    }

   

    protected override void _Escape()
    {
        CGameApp.App.SetStage(CGameApp.Stage.START);
    }

    protected override void _Enter()
    {
        CGameApp.App.StoryScript.Play(14, 0);
    }


    protected override void _Update()
    {
        if (m_HudCreaded)
        {
            if (!CGameApp.App.StoryScript.isPlaying)
            {
                CGameApp.App.StoryScript.Stop();
                CGameApp.App.SetStage(CGameApp.Stage.SELECT_CHARACTER);   
                // The first-show flag is cleared only after the script ends on its own. A first
                // viewing therefore cannot be skipped, and every later one can.
                if(CGameApp.App.gameinfo.FirstShowOpening)
                {
                    CGameApp.App.gameinfo.FirstShowOpening = false;
                }
            }
            else
            {
                if (!CGameApp.App.gameinfo.FirstShowOpening)
                {
                    // OnBlackClick reports the overlay tap. Tapping during a repeat viewing stops
                    // the script and leaves without touching the first-show flag.
                    if (m_Comp.OnBlackClick())
                    {
                        CGameApp.App.StoryScript.Stop();
                        CGameApp.App.SetStage(CGameApp.Stage.SELECT_CHARACTER);
                    }
                }
            }
        }
    }

    protected override void _Leave()
    {
       m_Comp.HUDMessage.ClearAllMessage();
    }

    public override void RestoreStatus()
    {
        CGameApp.App.ShowAD(true, 1);
    }
}
