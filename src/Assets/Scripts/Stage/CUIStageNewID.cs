/*
 * Sets up an input-dialog HUD from a dialog set and a start flag, both assigned by the caller
 * before the HUD is built. When the HUD appears, the OK button is wired to OnOK, and the text, set
 * and flag are handed to the component. OK-type dialogs also get a relabelled, centered button.
 */
using System;
using UnityEngine;

public class CUIStageNewID : CUIStage
{

    bool m_FromStart = false;
    CNewIDDialogSet m_NewIDDialogSet;
    public CUIStageNewID()
    {

    }

    public CNewIDDialogSet NewIDDialogSet 
    {
        get { return m_NewIDDialogSet; }
        set { m_NewIDDialogSet = value; }
    }

    public bool FromStart 
    {
        get { return m_FromStart; }
        set { m_FromStart = value; }
    }
    protected override void _Escape()
    {
       
    }

    protected override void _Enter()
    {
    }


    /// <summary>
    /// NewIDDialogSet must be assigned before this runs, because its text and type are read here. A
    /// HUD without a NewIDComponent is left unwired.
    /// </summary>
    protected override void _HudCreated(GameObject hud)
    {
        NewIDComponent comp = hud.GetComponent<NewIDComponent>();
        if (comp == null)
        {
            return;
        }

        SetButtonMessage(comp.OK, hud, "OnOK");
        comp.SetText(m_NewIDDialogSet.Text);
        comp.NewIDDialogSet = NewIDDialogSet;
        if (NewIDDialogSet.Type == CNewIDDialogSet.eType.OK)
        {
            comp.OKText.text = CGlobal.GetStringValue("okbt");
            // Translating by minus the current world x puts the object at x = 0. For example, a
            // button at x 0.4 moves by -0.4, which centers the label and button.
            comp.OKText.gameObject.transform.Translate(-comp.OKText.gameObject.transform.position.x, 0, 0);
            comp.OK.gameObject.transform.Translate(-comp.OK.gameObject.transform.position.x, 0, 0);   
        }
        comp.FromStart = FromStart;
    }

    protected override void _Leave()
    {
    }

    protected override string _GetPrefabName()
    {
        return "HUDInputDialog";
    }



    protected override void _Update()
    {
    }

    public override void RestoreStatus()
    {
    }

   
}
