/*
 * Runs a timed logo sequence: after 2 seconds it fades in, swaps the logo sprite and blackens the
 * background, then after 2 more seconds it moves to the start stage.
 */
using UnityEngine;

public class CUIStageLogo : CUIStage
{
    LogoComponent m_comp;
    /// <summary>
    /// Both counters are in seconds and are reduced by frame time in _Update, one after the other.
    /// </summary>
    float m_IxnerenTimeCount = 2;
    float m_Play8TimeCount = 2;

    public CUIStageLogo()
    {
    }

    protected override void _Escape()
    {
    }

    protected override void _Enter()
    {
    }

    protected override void _HudCreated(GameObject hud)
    {
        m_comp = hud.GetComponent<LogoComponent>();
         
        if (m_comp == null) return;
    }

    protected override void _Leave()
    {
    }

    protected override string _GetPrefabName()
    {
        return "HUDLogo";
    }

    protected override void _Update()
    {
        // The >= 0 test keeps this branch active until the counter goes below zero, so the second
        // countdown begins on the frame after the swap.
        if (m_IxnerenTimeCount >= 0)
        {
            m_IxnerenTimeCount -= Time.deltaTime;
            if (m_IxnerenTimeCount <= 0)
            {
                FadeIn();
                m_comp.IxnerenLogo.spriteName = "Aldetro_logo";
                m_comp.IxnerenLogo.MakePixelPerfect();
                m_comp.Background.spriteName = "black";
            }
        }
        else if (m_Play8TimeCount > 0)
        {
            m_Play8TimeCount -= Time.deltaTime;
            if (m_Play8TimeCount <= 0)
            {
                // Fires once, since the counter is then no longer positive.
                CGameApp.App.SetStage(CGameApp.Stage.START);
            }
        }
    }

    public override void RestoreStatus()
    {
        CGameApp.App.ShowAD(false, 0);
    }
}
