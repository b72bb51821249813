/*
 * Plain settings objects for a dialog. CDialogSet carries message text, a button layout fixed at
 * construction, OK and cancel callbacks that receive a CDialogHandler, and an optional CCheckInfo.
 * CCheckInfo pairs a check state with its label text.
 */
using System;
using UnityEngine;

public class CCheckInfo
{
    private bool m_bCheck                   = false;
    private string m_Text                   = string.Empty;

    public CCheckInfo( bool bCheck , string Text)
    {
        m_bCheck = bCheck;
        m_Text = Text;
    }

    
    public bool Check{
        get { return m_bCheck;}
        set{ m_bCheck = value;}
    }

    public string Text{
        get { return m_Text;}
        set { m_Text = value;}
    }

}
public class CDialogSet
{
    /// <summary>
    /// Values count up from zero in order, so OKCancel is 1, OK is 2 and None is 3.
    /// </summary>
    public enum eType
    {
        YesNo = 0,
        OKCancel,
        OK,
        None,
    };

    private string m_Text                                       = string.Empty;
    private eType m_Type                                        = eType.OK;

    private Action<CDialogHandler> m_OnOK;
    private Action<CDialogHandler> m_OnCancel;

    /// <summary>
    /// Stays null until assigned; ShowCheckBox is a separate flag, so it can be true while this is
    /// still null.
    /// </summary>
    private CCheckInfo m_CheckInfo                              = null;
    private bool m_CheckBox                                     = false;

    public CDialogSet(eType type)
    {
        m_Type = type;
    }

    public bool ShowCheckBox{
        get { return m_CheckBox;}
        set{ m_CheckBox = value;}
    }
    public string Text{
        get { return m_Text;}
        set { m_Text = value;}
    }
    public eType   Type{
        get { return m_Type;}
    }
    public Action<CDialogHandler> OnOK{
        get { return m_OnOK;}
        set { m_OnOK = value;}
    }

    public Action<CDialogHandler> OnCancel{
        get { return m_OnCancel;}
        set { m_OnCancel = value;}
    }

    public CCheckInfo CheckInfo{
        get { return m_CheckInfo;}
        set { m_CheckInfo = value;}
    }

}
