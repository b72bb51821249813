/*
 * Settings holder for a dialog with text, an OK callback taking a CNewIDComponentHandler, and a
 * type fixed at construction.
 */
using System;
using UnityEngine;

public class CNewIDDialogSet
{
    public enum eType
    {
        OK = 0,
        None,
        NEW_ID_FROM_COMMAND,
    };
    private eType m_Type;
    private string m_Text                                           = string.Empty;

    private Action<CNewIDComponentHandler> m_OnOK;

    /// <summary>
    /// Has no accessor, so it keeps its null default.
    /// </summary>
    CCheckInfo m_CheckInfo = null;
    public CNewIDDialogSet(eType type)
    {
        m_Type = type;
    }

    public string Text{
        get { return m_Text;}
        set { m_Text = value;}
    }
    public eType   Type{
        get { return m_Type;}
    }
    public Action<CNewIDComponentHandler> OnOK{
        get { return m_OnOK;}
        set { m_OnOK = value;}
    }
}
