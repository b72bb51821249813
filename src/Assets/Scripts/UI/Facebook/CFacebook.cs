/*
 * Drives a Facebook share as a state machine advanced once per Update call. A button click arms
 * it, and then it moves through login, name fetch, publish and finish, polling a platform object
 * behind FacebookInterface for each step's result. After publishing succeeds, the finish step
 * grants the matching reward in diamonds or current-job money and saves. An error flag from the
 * platform object, or an Update-count timeout, shows an error dialog and returns to standby;
 * dismissing that dialog re-enables the publish button. Init must run first, and with no platform
 * object every query answers false, so the flow waits until the timeout.
 */
using UnityEngine;

public class CFacebook
{
    public enum eFacebookPublishState
    {
        STANDBY = 0,
        LOGIN ,
        GETNAME ,
        PUBLISH ,
        FINISH,
    }

    public enum eFacebookRewardType
    {
        BUY = 0,
        HIGHSCORE ,
        STAGE,
        INVITE,
    }

    private bool m_ClickFacebookButton                  = false;
    private eFacebookRewardType m_RewardType             = eFacebookRewardType.HIGHSCORE;
    private int m_BuyNum                = 0;
    private int m_ScoreNum              = 0;

    // for timeout state
    private int m_TimeOutCount                          = 0;
    /// <summary>
    /// Counted in Update calls, not seconds: 30*60 gives 1800, and the timeout fires on the first
    /// counted call after the count passes it.
    /// </summary>
    private int m_TimeOutTime                           = 30*60;
    /// <summary>
    /// Once set, this stops the counter, so a timeout opens its dialog only once per run.
    /// </summary>
    private bool m_TimeOut                              = false;
    private bool m_TimeOutCountEnable                   = false;

    /// <summary>
    /// isGetName overwrites this before any post text is built, because the publish step is reached
    /// only after it succeeds.
    /// </summary>
    private string m_UserName                           = "player";
    /// <summary>
    /// Sub-step within the current state: 0 means the request has not been sent yet, and 1 means it
    /// was sent and the state is polling for its result.
    /// </summary>
    private int m_StateCount                            = 0;

    private string message                              = string.Empty;
    private string title                                = string.Empty;
    private string caption                              = string.Empty;
    private string description                          = string.Empty;
    private string picture                              = string.Empty;
    private string link                                 = string.Empty;
    private string unityPostID                          = string.Empty;

    private eFacebookPublishState m_State               = eFacebookPublishState.STANDBY;

    private CFacebook m_Inst                            = null;
    private FacebookInterface m_Data                    = null;

    public CFacebook()
    {
        m_Inst = this;
        Debug.Log("CFacebook created!");
    }

    public CFacebook Inst {
        get {
            return m_Inst;
        }
    }

    public void Init()
    {
        m_Data = FacebookAndroidObj.Inst;
        if(m_Data != null)
        {
            m_Data.Init();
        }
    }

    /// <summary>
    /// This overload leaves the stored buy count and score as they were from an earlier click.
    /// </summary>
    public void ClickFBButton(eFacebookRewardType type)
    {
        // Resetting to STANDBY means a click in the middle of a run restarts the flow from the top
        // on the next Update.
        m_State = eFacebookPublishState.STANDBY;

        m_ClickFacebookButton = true;
        m_RewardType = type;
    }

    /// <summary>
    /// number is stored only for BUY, as the count shown in the post, and for HIGHSCORE, as the
    /// score; other types ignore it.
    /// </summary>
    public void ClickFBButton(eFacebookRewardType type, int number)
    {
        m_State = eFacebookPublishState.STANDBY;

        m_ClickFacebookButton = true;
        m_RewardType = type;

        if (type == eFacebookRewardType.BUY)
        {
            m_BuyNum = number;
        }
        if(type == eFacebookRewardType.HIGHSCORE)
        {
            m_ScoreNum = number;
        }
    }


    bool isLogin()
    {
        if(m_Data != null)
        {
            return m_Data.isLogin();
        }
        return false;
    }

    void FacebookLogin()
    {
        if(m_Data != null)
        {
            m_Data.Login();
        }
    }

    /// <summary>
    /// Succeeds only once the platform object holds a non-null name, and copies that name into
    /// m_UserName for the post texts.
    /// </summary>
    bool isGetName()
    {
        if(m_Data != null)
        {
            if(m_Data.UserName != null)
            {
                m_UserName = m_Data.UserName;
                return true;
            }
        }
        return false;
    }

    void getUserName()
    {
        if(m_Data != null)
        {
            m_Data.getUserName();
        }
    }

    void Publish(
                string message, 
                string title,
                string caption,
                string description,
                string picture,
                string link,
                string unityPostID
                )
    {
        if(m_Data != null)
        {
            m_Data.publish(message, title, caption, description, picture, link, unityPostID);
        }
    }

    /// <summary>
    /// Proxies the platform object's flag; with no object the getter answers false and the setter
    /// does nothing.
    /// </summary>
    bool isPublishDone
    {
        get {
            if(m_Data != null)
            {
                return m_Data.isPublishDone;
            }
            return false;
        }
        set{
            if(m_Data != null)
            {
                m_Data.isPublishDone = value;
            }
        }
    }

    bool isPublishErr
    {
        get {
            if(m_Data != null)
            {
                return m_Data.isPublishErr;
            }
            return false;
        }
        set{
            if(m_Data != null)
            {
                m_Data.isPublishErr = value;
            }
        }
    }

    void PublishDoneDialog(string message)
    {
        CDialogSet Dialog = new CDialogSet(CDialogSet.eType.OK);
        Dialog.Text      = message;

        CGameApp.App.OpenDialog(Dialog);
    }

    void PublishErrorDialog(string message)
    {
        // Returning to STANDBY and clearing the flag make this one-shot: the error check in Update
        // will not reopen the dialog on the next call, and timeout counting stops.
        m_State             = eFacebookPublishState.STANDBY;
        m_TimeOutCountEnable = false;
        isPublishErr        = false;

        string str          = string.Empty;
        // OAuthException is replaced by the localized login error text; any other message,
        // including TimeOut, is shown as given.
        if( message == "OAuthException")
        {
            str = CGlobal.GetStringValue("fbpublish_login_error");
        }
        else
        {
            str = message;
        }

        CDialogSet Dialog = new CDialogSet(CDialogSet.eType.OK);
        // Dismissing the dialog re-enables the publish button through CGameUI.
        Dialog.OnOK     = new System.Action<CDialogHandler>(_OnErrorOK);
        Dialog.Text     = string.Format(CGlobal.GetStringValue("fbpublish_error")) + "\n\n" + str;

        CGameApp.App.OpenDialog(Dialog);
    }

    public void _OnErrorOK(CDialogHandler handler)
    {
        CGameApp.App.gameui.EnableFBPublishBtn(true);
    }

    public void Update()
    {
        switch(m_State)
        {
        case eFacebookPublishState.STANDBY:
            // Standby does nothing until a click. Then login is skipped when the user is already
            // logged in, and the result flags, sub-step and timeout counter are reset for the new
            // run.
            if(m_ClickFacebookButton == true)
            {
                if(isLogin())
                {
                    m_State = eFacebookPublishState.GETNAME;
                }
                else
                {
                    m_State = eFacebookPublishState.LOGIN;
                }

                isPublishDone = false;
                isPublishErr = false;
                m_StateCount = 0;

                m_TimeOutCount = 0;
                m_TimeOut = false;
                m_TimeOutCountEnable = true;

                m_ClickFacebookButton = false;
            }

            break;

        case eFacebookPublishState.LOGIN:

            // Login is requested once, and the same call already checks for success; after that
            // the state waits here, with no exit but an error or the timeout.
            if(m_StateCount == 0)
            {
                FacebookLogin();
                m_StateCount ++;
            }

            if(m_StateCount == 1)
            {
                if(isLogin())
                {
                    m_State = eFacebookPublishState.GETNAME;
                    m_StateCount = 0;
                }
            }
            break;


        case eFacebookPublishState.GETNAME:
            // A name already held skips the request; otherwise the name is requested once and
            // polled on later calls.
            if(m_StateCount == 0)
            {
                if(isGetName())
                {
                    m_State = eFacebookPublishState.PUBLISH;
                    m_StateCount = 0;
                }
                else
                {
                    getUserName();
                    m_StateCount ++;
                }
            }

            if(m_StateCount == 1)
            {
                if(isGetName())
                {
                    m_StateCount = 0;
                    m_State = eFacebookPublishState.PUBLISH;
                }
            }
            break;

        case eFacebookPublishState.PUBLISH:
            // The post texts are built and sent once per run; later calls only poll for
            // completion.
            if(m_StateCount == 0)
            {
                if(m_RewardType == eFacebookRewardType.BUY)
                {
                    message         = m_UserName + " " + string.Format(CGlobal.GetStringValue("fbpublish_buy_message"));
                    title           = CGlobal.GetStringValue("fbpublish_buy_title");
                    caption         = CGlobal.GetStringValue("fbpublish_buy_caption");
                    description     = m_UserName + " " + string.Format(CGlobal.GetStringValue("fbpublish_buy_description"), m_BuyNum);
                    picture         = CGlobal.ConfigTable.URL_FB_IAP_Pic;
                    link            = CGlobal.ConfigTable.URL_FB_Link_Android;
                    // The success text, filled with the reward amount, is what gets passed as
                    // unityPostID.
                    unityPostID     = string.Format(CGlobal.GetStringValue("fbpublish_buy_success"), CGlobal.GameInfoTable.FBIAPReward);

                }else if(m_RewardType == eFacebookRewardType.HIGHSCORE)
                {
                    message         = m_UserName + " " + string.Format(CGlobal.GetStringValue("fbpublish_score_message"), CGameApp.App.gameinfo.CurrentLevel, CGameApp.App.gameinfo.CurrentSubLevel);
                    title           = CGlobal.GetStringValue("fbpublish_score_title");
                    caption         = CGlobal.GetStringValue("fbpublish_score_caption");
                    description     = m_UserName + " " + string.Format(CGlobal.GetStringValue("fbpublish_score_description"), m_ScoreNum, CGameApp.App.gameinfo.CurrentLevel, CGameApp.App.gameinfo.CurrentSubLevel);
                    picture         = CGlobal.ConfigTable.URL_FB_BestScore_Pic;
                    link            = CGlobal.ConfigTable.URL_FB_Link_Android;

                    // The reward is a percentage of the stage's money with integer division: Money
                    // 250 and FBBestScoreReward 20 give 5000 / 100 = 50, while Money 37 and 10
                    // give 370 / 100 = 3.
                    int reward = CGameStage.Inst.GameStageInfo.Money * CGlobal.GameInfoTable.FBBestScoreReward / 100;
                    unityPostID     = string.Format(CGlobal.GetStringValue("fbpublish_score_success"), reward);

                }else if(m_RewardType == eFacebookRewardType.STAGE)
                {
                    // Any job other than swordman, archer or mage keeps the jobname0 text.
                    string JobName  = CGlobal.GetStringValue("jobname0");
                    if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_SWORDMAN)
                    {
                        JobName = CGlobal.GetStringValue("jobname0");
                    }
                    else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
                    {
                        JobName = CGlobal.GetStringValue("jobname1");
                    }
                    else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
                    {
                        JobName = CGlobal.GetStringValue("jobname2");
                    }

                    // The count shown is m_MaxStageLevel times m_MaxStageSubLevel; for example, 5
                    // levels of 10 sub-levels give 50.
                    message         = m_UserName + " " + string.Format(CGlobal.GetStringValue("fbpublish_stage_message"), CGlobal.m_MaxStageLevel * CGlobal.m_MaxStageSubLevel, JobName);
                    title           = CGlobal.GetStringValue("fbpublish_stage_title");
                    caption         = CGlobal.GetStringValue("fbpublish_stage_caption");
                    description     = m_UserName + " " + string.Format(CGlobal.GetStringValue("fbpublish_stage_description"), CGlobal.m_MaxStageLevel * CGlobal.m_MaxStageSubLevel, JobName);
                    picture         = CGlobal.ConfigTable.URL_FB_ClearAll_Pic;
                    link            = CGlobal.ConfigTable.URL_FB_Link_Android;
                    unityPostID     = string.Format(CGlobal.GetStringValue("fbpublish_stage_success"), CGlobal.GameInfoTable.FBClearAllReward);

                }else if(m_RewardType == eFacebookRewardType.INVITE)
                {
                    message         = m_UserName + " " + string.Format(CGlobal.GetStringValue("fbpublish_invite_message"));
                    title           = CGlobal.GetStringValue("fbpublish_invite_title");
                    caption         = CGlobal.GetStringValue("fbpublish_invite_caption");
                    // The invite ID comes from the text of the invite stage's YourInviteID label.
                    description     = m_UserName + " " + string.Format(CGlobal.GetStringValue("fbpublish_invite_description"), CGameApp.App.Inviter.InviteStage.InviteComp.YourInviteID.text);
                    picture         = CGlobal.ConfigTable.URL_FB_Invite_Pic;
                    link            = CGlobal.ConfigTable.URL_FB_Link_Android;
                    unityPostID     = string.Format(CGlobal.GetStringValue("fbpublish_invite_success"));
                }

                Publish(message, title, caption, description, picture, link, unityPostID);
                m_StateCount++;
            }

            // FINISH is entered while the done dialog opens, and the reward is granted on the
            // following Update.
            if(m_StateCount == 1)
            {
                if(isPublishDone)
                {
                    m_State = eFacebookPublishState.FINISH;
                    m_StateCount = 0;

                    if(m_Data != null)
                        PublishDoneDialog(m_Data.PublishDoneMessage);
                }
            }
            break;

        case eFacebookPublishState.FINISH:

            // Each reward type is granted once, and then the UI value is refreshed and progress
            // saved; INVITE grants nothing here.
            if(m_RewardType == eFacebookRewardType.BUY)
            {
                CGameApp.App.gameinfo.Diamond       += CGlobal.GameInfoTable.FBIAPReward;
                CGameApp.App.UpdateUIValue(UIAttrComponent.eValue.Diamond);
                CGameApp.App.gameinfo.Save();
            }
            if (m_RewardType == eFacebookRewardType.HIGHSCORE)
            {
                // Recomputed from the current money with the same formula used for the post text.
                int reward = CGameStage.Inst.GameStageInfo.Money * CGlobal.GameInfoTable.FBBestScoreReward / 100;

                CGameApp.App.gameinfo.CurrentJobMoney    += reward;
                CGameApp.App.UpdateUIValue(UIAttrComponent.eValue.Exp);
                CGameApp.App.gameinfo.Save();
            }
            if(m_RewardType == eFacebookRewardType.STAGE)
            {
                CGameApp.App.gameinfo.CurrentJobMoney    += CGlobal.GameInfoTable.FBClearAllReward;
                CGameApp.App.UpdateUIValue(UIAttrComponent.eValue.Exp);
                CGameApp.App.gameinfo.Save();
            }

            // Counting stops before the return to standby, so a finished run cannot time out.
            m_TimeOutCountEnable = false;

            m_State = eFacebookPublishState.STANDBY;
            break;
        }

        // Checked on every call whatever the state, including standby, so a late error report from
        // the platform object still opens the dialog.
        if(isPublishErr)
        {
            PublishErrorDialog(m_Data.PublishErrMessage);
        }

        // count TimeOut
        if(m_TimeOutCountEnable && m_TimeOut == false)
        {
            // Counting runs only from a click until finish, an error or the first timeout.
            m_TimeOutCount++;

            if(m_TimeOutCount > m_TimeOutTime)
            {
                m_TimeOut = true;

                PublishErrorDialog("TimeOut");
            }
        }
        
    }

}
