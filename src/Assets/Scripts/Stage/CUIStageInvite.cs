/*
 * Runs the invite screen. When the HUD is created it fills localized texts, wires buttons, shows
 * only the first page, starts a query with a loading indicator and asks the shared inviter for the
 * player's invite ID. _Update polls the inviter's IsDBCheckDone flag: when the invite ID has been
 * updated it stops loading and grants invite-count rewards; otherwise it re-requests an update. A
 * query that runs past 60 seconds ends in a timeout dialog. The Facebook button can first show a
 * confirm dialog, and it is disabled after use. Its enabled state is kept in m_FBBtRestore so that
 * RestoreStatus can reapply it, and the mail button opens a prebuilt mailto link.
 */
using UnityEngine;

public class CUIStageInvite : CUIStage
{
    UIAttrComponent         m_UIAttrComponent;
    InviteComponent         m_InviteComp;

    /// <summary>
    /// True while waiting on the inviter; cleared by a timeout or by EnableQueryLoading(false).
    /// </summary>
    bool m_bQuery = false;
    float m_LoadingRotate = 0;
    readonly static float m_QueryMaxDuration = 60;
    float m_QueryTimeCount = 5;

    /// <summary>
    /// Last enabled state of the Facebook button's collider, reapplied by RestoreStatus.
    /// </summary>
    bool m_FBBtRestore = true;

    public InviteComponent InviteComp
    {
        get{ return m_InviteComp; }
    }

    public CUIStageInvite()
    {
    }

    protected override void _Escape()
    {
        if (m_InviteComp != null)
        {
            m_InviteComp.OnBack();
        }
    }

    protected override void _Enter()
    {
        // This event lets other code dim or restore the Facebook button; it is removed in _Leave.
        CGameApp.App.gameui.m_EnableFBPublishBtn += EnableFBPublichBtn;
    }

    protected override void _Leave()
    {
        CGameApp.App.gameui.m_EnableFBPublishBtn -= EnableFBPublichBtn;
    }

    protected override void _HudCreated(GameObject hud)
    {        
        InviteComponent comp = hud.GetComponent<InviteComponent>();

        if (comp == null) return;

        m_InviteComp = comp;
        m_InviteComp.Stage = this;
        CGameApp.App.Inviter.InviteStage = this;

        comp.EnterIDText.text = CGlobal.GetStringValue("invite_enterid");
        comp.HowtoText.text = CGlobal.GetStringValue("invite_howto");
        comp.InviteDescriptText.text = CGlobal.GetStringValue("invite_descript");
        comp.SendIDText.text = CGlobal.GetStringValue("invite_sendid");
        comp.YourInviteIDText.text = CGlobal.GetStringValue("invite_yourid");
        // The number 10 matches the 10-invite cap that UpdateInviteTimes uses.
        comp.InputDescriptText.text = string.Format(CGlobal.GetStringValue("invite_input_descript"), 10);
        comp.InviteIDText.text = CGlobal.GetStringValue("invite_input_tip");

        comp.Hint1Text.text = CGlobal.GetStringValue("invite_hint1");
        comp.Hint2Text.text = CGlobal.GetStringValue("invite_hint2");
        comp.Hint3Text.text = CGlobal.GetStringValue("invite_hint3");
        comp.Hint4Text.text = CGlobal.GetStringValue("invite_hint4");
        comp.OKText.text = CGlobal.GetStringValue("okbt");

        SetButtonMessage(comp.BackBt, hud, "OnBack");
        SetButtonMessage(comp.EnterIDBt, hud, "OnEnterID");
        SetButtonMessage(comp.FBBt, hud, "OnFB");
        SetButtonMessage(comp.HowtoBt, hud, "OnHowTo");
        SetButtonMessage(comp.MailBt, hud, "OnMail");
        SetButtonMessage(comp.OKBt, hud, "OnInputOK");

        comp.InviteNowSprite.MakePixelPerfect();

        // Only the first page is visible at start.
        NGUITools.SetActive(comp.Page2Panel.gameObject, false);
        NGUITools.SetActive(comp.Page3Panel.gameObject, false);

        m_UIAttrComponent = CUIUtil._CreateUIAttr(comp.AnchorTop);
        m_UIAttrComponent.transform.localPosition = new Vector3(-278.5915f, 148.5172f, 0f);
        m_UIAttrComponent.HideSPAmmoExp();
        EnableQueryLoading(true);

        // Clearing the done flag before the request makes _Update wait for this request's result,
        // not an earlier one.
        CGameApp.App.Inviter.IsDBCheckDone = false;
        CGameApp.App.Inviter.AskGetInviteID();
    }

    public void UpdateDiamonValue(int amount)
    {
        // Adds the amount to the saved diamond count and refreshes the display; UpdateInviteTimes
        // calls it with the reward difference.
        CGameApp.App.gameinfo.Diamond += amount;
        m_UIAttrComponent.m_DiamondValue.text = CGameApp.App.gameinfo.Diamond.ToString();
        m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Diamond);
    }

    public void OnFB()
    {
        // When asking is enabled, a yes/no dialog with a check box comes first; the collider is
        // disabled at once so repeated taps cannot open more dialogs before _OnYes or _OnNo runs.
        if (CGameApp.App.gameinfo.ScoreFacebookPostAsk)
        {
            CDialogSet set = new CDialogSet(CDialogSet.eType.YesNo);
            set.OnOK = _OnYes;
            set.OnCancel = _OnNo;
            set.ShowCheckBox = true;
            set.Text = string.Format(CGlobal.GetStringValue("fbpublish_tip_invite"));
            CGameApp.App.OpenDialog(set);

            m_InviteComp.FBBt.GetComponent<BoxCollider>().enabled = false;
            m_FBBtRestore = false;
        }
        else
        {
            CGameApp.App.Facebook.Inst.ClickFBButton(CFacebook.eFacebookRewardType.INVITE);
            m_InviteComp.FBPublishSprite.color = new Color(1, 1, 1, 0.3f);
            m_InviteComp.FBBt.GetComponent<BoxCollider>().enabled = false;
            m_FBBtRestore = false;
        }
    }

    void _OnYes(CDialogHandler handler)
    {
        CGameApp.App.Facebook.Inst.ClickFBButton(CFacebook.eFacebookRewardType.INVITE);
        // A checked box turns asking off (ScoreFacebookPostAsk = false); the game info is saved
        // only when the value actually changes.
        if (CGameApp.App.gameinfo.ScoreFacebookPostAsk != !handler.CheckBox)
        {
            CGameApp.App.gameinfo.ScoreFacebookPostAsk = !handler.CheckBox;
            CGameApp.App.gameinfo.Save();
        }

        m_InviteComp.FBPublishSprite.color = new Color(1, 1, 1, 0.3f);
        m_InviteComp.FBBt.GetComponent<BoxCollider>().enabled = false;
        m_FBBtRestore = false;
    }

    void _OnNo(CDialogHandler handler)
    {
        // Declining re-enables the button; its sprite was never dimmed on this path.
        m_InviteComp.FBBt.GetComponent<BoxCollider>().enabled = true;
        m_FBBtRestore = true;
    }

    public void EnableFBPublichBtn(bool enable)
    {
        if (enable)
        {
            // Alpha 1 is the normal look and 0.3 the dimmed, disabled look.
            m_InviteComp.FBPublishSprite.color = new Color(1, 1, 1, 1);
            m_InviteComp.FBBt.GetComponent<BoxCollider>().enabled = true;
            m_FBBtRestore = true;
        }
        else
        {
            m_InviteComp.FBPublishSprite.color = new Color(1, 1, 1, 0.3f);
            m_InviteComp.FBBt.GetComponent<BoxCollider>().enabled = false;
            m_FBBtRestore = false;
        }
    }

    public void OnMail()
    {
        string emailbody;
        string escapedBody;
        string escapedSubject;
        string emailaddress;
        string link;
        string linktemp = string.Empty;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The iPhone player gets the iOS link, and every other platform gets the Android link.
            link = CGlobal.ConfigTable.URL_FB_Link_iOS;
        }
        else
        {
            link = CGlobal.ConfigTable.URL_FB_Link_Android;
        }

        emailaddress = string.Empty;
        escapedSubject = WWW.EscapeURL(CGlobal.GetStringValue("invite_mail_title"), System.Text.Encoding.UTF8);
        
        // linktemp is empty, so placeholders 0, 1 and 3 become empty, 2 gets the player's invite
        // ID and 4 the store link.
        var emailbody1 = string.Format(CGlobal.GetStringValue("invite_mail_msg"), linktemp, linktemp, m_InviteComp.YourInviteID.text, linktemp, link);
        emailbody1 = WWW.EscapeURL(emailbody1, System.Text.Encoding.UTF8);
        emailbody = emailbody1 + linktemp;
        
        escapedBody = emailbody;
        
        link = "mailto:" + emailaddress + "?subject=" + escapedSubject + "&body=" + escapedBody;

        var escapedLink = link.Replace(" ", "%20");
        escapedLink = escapedLink.Replace("+", "%20");
        Application.OpenURL(escapedLink);
    }

    public void OnInputOK(string inputid)
    {
        // Only a first invite ID entry is sent; later attempts show an info message instead.
        if (CGameApp.App.gameinfo.FirstInputInviteID)
        {
            EnableQueryLoading(true);
            CGameApp.App.Inviter.IsDBCheckDone = false;
            CGameApp.App.Inviter.AskInputInviteID(inputid);
        }
        else
        {
            CUIUtil._ShowInfo(CGlobal.GetStringValue("invite_input_received"));
        }
    }

    private void UpdateInviteTimes()
    {
        // Marks one slot per counted invite, up to 10; slots 2, 5 and 10 are reward milestones
        // with their own sprite. For example, 6 invites mark slots 1 to 6, with slots 2 and 5 as
        // milestones.
        for (int i = 1; i <= m_InviteComp.InviteIDTimes; i++)
        {
            if (i > 10)
                break;
            if (i == 2 || i == 5 || i == 10)
            {
                m_InviteComp.InputTimes[i - 1].spriteName = "Degrees_Button_1";
            }
            else
            { 
                m_InviteComp.InputTimes[i - 1].spriteName = "Round_frame_1";
            }
        }

        int ago = 0;
        int diff = 0;
        // ago is the total number of diamonds already granted for the tier reached so far: tiers
        // 0, 1, 2 and 3 have granted 0, 2, 7 and 17.
        if (CGameApp.App.gameinfo.FirstGetInviteReward == 1)
        {
            ago = 2;
        }
        if (CGameApp.App.gameinfo.FirstGetInviteReward == 2)
        {
            ago = 7;
        }
        if (CGameApp.App.gameinfo.FirstGetInviteReward == 3)
        {
            ago = 17;
        }



        // Checks the tiers from the highest down and pays only the difference to the highest tier
        // reached. For example, at tier 1 (2 granted) with 10 invites the player gets 15 diamonds
        // and tier 3. At tier 0 with 6 invites the player gets 7 and tier 2. The save right after
        // each grant keeps it from being paid again.
        if (CGameApp.App.gameinfo.FirstGetInviteReward < 3 && m_InviteComp.InviteIDTimes >= 10)
        {
            diff = 17 - ago;
            CGameApp.App.gameinfo.FirstGetInviteReward = 3;
            UpdateDiamonValue(diff);
            CGameApp.App.gameinfo.Save();
            CUIUtil._ShowInfo(string.Format(CGlobal.GetStringValue("invite_times_reward"), m_InviteComp.InviteIDTimes, diff));
        }
        else if (CGameApp.App.gameinfo.FirstGetInviteReward < 2 && m_InviteComp.InviteIDTimes >= 5)
        {
            diff = 7 - ago;
            CGameApp.App.gameinfo.FirstGetInviteReward = 2;
            UpdateDiamonValue(diff);
            CGameApp.App.gameinfo.Save();
            CUIUtil._ShowInfo(string.Format(CGlobal.GetStringValue("invite_times_reward"), m_InviteComp.InviteIDTimes, diff));
        }
        else if (CGameApp.App.gameinfo.FirstGetInviteReward < 1 && m_InviteComp.InviteIDTimes >= 2)
        {
            diff = 2 - ago;
            CGameApp.App.gameinfo.FirstGetInviteReward = 1;
            UpdateDiamonValue(diff);
            CGameApp.App.gameinfo.Save();
            CUIUtil._ShowInfo(string.Format(CGlobal.GetStringValue("invite_times_reward"), m_InviteComp.InviteIDTimes, diff));
        }
    }

    protected override string _GetPrefabName()
    {
        return "HUDInvite";
    }

    protected override void _Update()
    {
        if (m_InviteComp.Loading.active)
        {
            m_LoadingRotate += 30;
            if (m_LoadingRotate >= 360)
                m_LoadingRotate -= 360;
            // Spins a fixed 2 degrees per frame while visible.
            m_InviteComp.Loading.transform.Rotate(0, 0, 2);
        }

        if (m_bQuery)
        {
            m_QueryTimeCount -= Time.deltaTime;
            // The timeout is checked before the done flag, so a result arriving on the frame the
            // time runs out is ignored.
            if (m_QueryTimeCount <= 0)
            {
                m_bQuery = false;
                EnableQueryLoading(false);
                _ShowTimeoutMsg();
            }
            else if (CGameApp.App.Inviter.IsDBCheckDone) //database done
            {
                // If the invite ID was not updated, the pending get and update requests are
                // cancelled, an update is asked again and the done flag is cleared, so polling
                // continues within the same timeout, which is not reset.
                if (CGameApp.App.Inviter.IsUpdateInviteID)
                {
                    EnableQueryLoading(false);
                    UpdateInviteTimes();
                }
                else
                {
                    CGameApp.App.Inviter.CancelGetInviteID();
                    CGameApp.App.Inviter.CancelUpdateInvite();
                    CGameApp.App.Inviter.AskUpdateInvite();
                    CGameApp.App.Inviter.IsDBCheckDone = false;
                }
            }
        }
    }

    void _EnableLoading(bool bEnable)
    {
        // Skips the assignment when the state already matches.
        if (m_InviteComp.Loading.active == bEnable)
            return;
        m_InviteComp.Loading.active = bEnable;
    }

    public void EnableQueryLoading(bool bValue)
    {
        _EnableLoading(bValue);
        // Only enabling resets the countdown to 60 seconds.
        if (bValue)
            m_QueryTimeCount = m_QueryMaxDuration;
        m_bQuery = bValue;
    }

    public bool IsQueryLoading()
    {
        return m_bQuery;
    }

    void _ShowTimeoutMsg()
    {
        string msg = CGlobal.GetStringValue("timeout");

        CDialogSet dialog = new CDialogSet(CDialogSet.eType.OK);
        dialog.Text = msg;

        CGameApp.App.OpenDialog(dialog);
    }

    public override void RestoreStatus()
    {
        CGameApp.App.ShowAD(false, 0);
        // Reapplies the remembered collider state; for example, the button stays disabled after a
        // publish.
        m_InviteComp.FBBt.GetComponent<BoxCollider>().enabled = m_FBBtRestore;
    }
}
