/*
 * Runs the name-entry dialog. CNewIDComponentHandler wraps a NewIDComponent so that a dialog
 * callback can reach its CNewIDDialogSet. On OK, a NEW_ID_FROM_COMMAND dialog first runs its OnOK
 * callback. Then valid input becomes gameinfo.Name, the role-select stage is flagged to refresh,
 * and the app returns to the previous stage. Invalid input is replaced in the label by the current
 * name, and the dialog stays open.
 */
using UnityEngine;

public class CNewIDComponentHandler
{
    private NewIDComponent m_Data;

    /// <summary>
    /// Keeps a reference to the component, so NewIDDialogSet returns whatever set the component
    /// holds at the time of the read.
    /// </summary>
    public CNewIDComponentHandler( NewIDComponent data )
    {
        m_Data = data;
    }

    public CNewIDDialogSet NewIDDialogSet
    {
        get { return m_Data.NewIDDialogSet; }
    }
}


public class NewIDComponent : MonoBehaviour {

    public UIButtonMessage OK;
    public UILabel MainText;
    public UILabel OKText;
    public UILabel InputLabel;

    private bool m_FromStart;
    private CNewIDDialogSet m_NewIDDialogSet;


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

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void OnOK()
    {
        // The callback runs before the input check, so it fires even when the typed name is then
        // rejected. NewIDDialogSet must be set, because it is dereferenced here without a check.
        if (m_NewIDDialogSet.Type == CNewIDDialogSet.eType.NEW_ID_FROM_COMMAND)
        {
            if (null != m_NewIDDialogSet.OnOK)
                m_NewIDDialogSet.OnOK(new CNewIDComponentHandler(this));
        }

        if (CUIUtil.CheckStringValid(InputLabel.text) )
        {
            CGameApp.App.gameinfo.Name = InputLabel.text;

            CGameApp.App.m_StageSelectRole.m_Refresh = true;

            CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
        }
        else
        {
            InputLabel.text = CGameApp.App.gameinfo.Name;
        }
    }

    public void SetText( string str )
    {
        MainText.text = str;
    }
}
