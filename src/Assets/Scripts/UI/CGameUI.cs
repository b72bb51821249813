/*
 * Extends the base stage manager with game-specific UI hooks. TryOpenIAP records which screen
 * asked for the purchase stage and opens it, or shows an OK dialog when payments are unavailable.
 * The Notify methods pass events on to whichever delegates other code has assigned. BuyJob and
 * GameOverStageType are plain shared slots that stages read and write.
 */
using UnityEngine;

public class CGameUI : CGameUIBase
{
    public enum eIAPFromUI
    {
        SelectLevel = 0,
        SelectChar,
        Start,
        Previous,
    }

    /// <summary>
    /// new eJOB() gives the enum's zero value until BuyJob is assigned.
    /// </summary>
    private CFight.eJOB m_BuyJob                        = new CFight.eJOB();
    public System.Action<CFight.eJOB> m_NotifyUnlockJob;

    public System.Action<UIAttrComponent.eValue> m_NotifyUpdateUIAttr;
    public System.Action<bool> m_EnableFBPublishBtn;

    CUIStageGameOver.eType m_GameOverStageType = CUIStageGameOver.eType.NOACITON;

    public CGameUI()
    {
    }

    public CFight.eJOB BuyJob {
        get{ return m_BuyJob; }
        set{ m_BuyJob = value; }
    }

    public CUIStageGameOver.eType GameOverStageType {
        get { return m_GameOverStageType; }
        set { m_GameOverStageType = value; }
    }

    public static void TryOpenIAP(eIAPFromUI uitype,bool bPopUp)
    {
        // The origin is stored before the stage change, so whatever runs the IAP stage can read
        // where it was opened from.
        if(CIAP.Inst.canMakePayments)
        {
            CGameApp.App.gameinfo.IAPFromUI = uitype;
            // bPopUp false opens the full IAP stage; true opens the popup variant.
            if(!bPopUp)
                CGameApp.App.SetStage(CGameApp.Stage.IAP);
            else
                CGameApp.App.SetStage(CGameApp.Stage.IAPPOPUP);
        }
        else
        {
            CDialogSet Dialog = new CDialogSet(CDialogSet.eType.OK);
            Dialog.Text = CGlobal.GetStringValue("noiap");
            CGameApp.App.OpenDialog(Dialog);
            return;
        }
    }

    public void NotifyUnlockJob(CFight.eJOB job)
    {
        // check valid and notify
        if( m_NotifyUnlockJob != null )
            m_NotifyUnlockJob( job );
    }

    public void EnableFBPublishBtn(bool enable)
    {
        if( m_EnableFBPublishBtn != null )
            m_EnableFBPublishBtn( enable );
    }

    public void NotifyUpdateUIAttr(UIAttrComponent.eValue value)
    {
        // check valid and notify
        if( m_NotifyUpdateUIAttr != null )
            m_NotifyUpdateUIAttr( value );      
    }
}
