/*
 * Shows a help screen whose full-screen background doubles as the back button, scaled to the
 * screen's aspect ratio at a fixed height of 320 units. Escape goes to the fight when the
 * HelpToGame flag is set, clearing the flag, and otherwise to the previous stage.
 */
using UnityEngine;

public class CUIStageHelp : CUIStage
{
    HelpComponent m_Comp;

    public CUIStageHelp()
    {
    }

    protected override void _Enter()
    {
    }

    protected override void _HudCreated(GameObject hud)
    {
        HelpComponent comp = hud.GetComponent<HelpComponent>();

        m_Comp = comp;

        if (comp == null) return;

        SetButtonMessage(comp.Background, hud, "ToBack");

        // Integer math: a 1920 by 1080 screen gives 614400 / 1080 = 568, with the fraction
        // dropped.
        int w = Screen.width * 320 / Screen.height;

        comp.Background.transform.localScale = new Vector3(w, 320, comp.Background.transform.localScale.z);
    }

    protected override void _Escape()
    {
        if (CGameApp.App.gameinfo.HelpToGame)
        {
            CGameApp.App.gameinfo.HelpToGame = false;
            CGameApp.App.SetStage(CGameApp.Stage.FIGHT);
        }
        else
        {
            CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
        }

        // Resets the component's page count so help starts from the beginning next time.
        m_Comp.m_PageCount = 0;
    }

    protected override void _Leave()
    {
    }

    protected override string _GetPrefabName()
    {
        return "HUDHelp";
    }

    protected override void _Update()
    {
    }

    public override void RestoreStatus()
    {
        CGameApp.App.ShowAD(false, 0);
    }
}
