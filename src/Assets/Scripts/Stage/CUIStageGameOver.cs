/*
 * Drives an end-of-game screen that pages through credit panels, in a mode read from the game UI
 * when the HUD is built. In GameOver mode a timer steps from page 0 to 1 to 2 every 8 seconds, and
 * the clear count is bumped and saved. On reaching page 2 a yes/no share dialog opens once, and
 * the Back and MainMenu colliders stay disabled until it is answered. In any other mode the timer
 * never starts: page 0 shows a Next button, and ToNext and ToBack move between pages 0 and 2. An
 * m_CurrentPage value of 3 marks that automatic paging is over and changes which buttons _ShowPage
 * reveals.
 */
using UnityEngine;

public class CUIStageGameOver : CUIStage
{
    public enum eType
    {
        GameOver,
        Credits,
        NOACITON,
    }

    GameOverComponent m_Comp;

    /// <summary>
    /// Seconds left before the next automatic page; only a positive value keeps the countdown
    /// running in _Update.
    /// </summary>
    float m_TimeCount;
    /// <summary>
    /// Delay between automatic pages, used for both the page 0 to 1 and the page 1 to 2 steps.
    /// </summary>
    readonly float m_TimePeriod = 8;
    int m_CurrentPage = 0;

    /// <summary>
    /// Created on the first GameOver arrival at page 2 and ticked each frame in _Update; once it is
    /// non-null, the share dialog cannot open again.
    /// </summary>
    CBlink1 m_Blink = null;

    eType m_Type;

    public CUIStageGameOver()
    {
    }

    /// <summary>
    /// Acts only once the HUD has supplied its component; before that the escape is ignored.
    /// </summary>
    protected override void _Escape()
    {
        if (m_Comp != null)
        {
            m_Comp.ToMainMenu();
        }
    }

    protected override void _Enter()
    {
    }

    protected override void _HudCreated(GameObject hud)
    {
        m_Comp = hud.GetComponent<GameOverComponent>();

        if (m_Comp == null) return;
        
        // The mode must be read before _ShowPage runs below, since it decides which panels appear.
        m_Type = CGameApp.App.gameui.GameOverStageType;

        // button
        SetButtonMessage(m_Comp.MainMenu, hud, "ToMainMenu");
        SetButtonMessage(m_Comp.Back, hud, "ToBack");
        SetButtonMessage(m_Comp.Next, hud, "ToNext");

        // credits
        m_Comp.CreditText.text  = CGlobal.GetStringValue("credits");
        m_Comp.Text1.text       = CGlobal.GetStringValue("credit_text1");
        m_Comp.Text2.text       = CGlobal.GetStringValue("credit_text2");
        m_Comp.Text3.text       = CGlobal.GetStringValue("credit_text3");

        // For example, a current job with value 2 gives the sprite name JobCard_Ch_Job2;
        // MakePixelPerfect then resizes the sprite to its source size.
        m_Comp.Char2.spriteName = "JobCard_Ch_Job" + ((int)CGameApp.App.gameinfo.CurrentJob).ToString();
        m_Comp.Char2.MakePixelPerfect();

        // Gives the component a back reference to this stage.
        m_Comp.Stage            = this;

        if (m_Type == eType.GameOver)
        {
            _ShowPage(0);

            m_TimeCount = m_TimePeriod;
            // Runs each time a GameOver HUD is built, so the counter increment and save happen
            // once per visit to this screen.
            CGameApp.App.gameinfo.ClearAllStageCount++;
            CGameApp.App.gameinfo.Save();
        }
        else
        {
            // Setting 3 before showing page 0 makes _ShowPage reveal the Next button, and because
            // m_TimeCount stays at zero, no automatic paging happens.
            m_CurrentPage = 3;
            _ShowPage(0);
        }
    }
    
    protected override void _Leave()
    {
    }

    protected override string _GetPrefabName()
    {
        return "HUDGameOver";
    }

    protected override void _Update()
    {
        // Trace in GameOver mode: after 8 seconds page 1 is shown and the timer restarts. After
        // another 8 seconds page 2 is shown, the page is set to 3, and the timer stays at or below
        // zero, so it never fires again.
        if (m_TimeCount > 0)
        {
            m_TimeCount -= Time.deltaTime;
            if (m_TimeCount <= 0)
            {
                m_CurrentPage++;
                if (m_CurrentPage <= 2)
                {
                    _ShowPage(m_CurrentPage);

                    if (m_CurrentPage < 2)
                    {
                        m_TimeCount = m_TimePeriod;
                    }
                    else
                    {
                        // stop
                        m_CurrentPage = 3;
                    }
                }
            }
        }
        if (m_Blink != null)
        {
            m_Blink.Update();
        }
    }

    /// <summary>
    /// Activates and hides the HUD widgets for page i; values other than 0, 1 or 2 change nothing.
    /// </summary>
    void _ShowPage(int i)
    {
        if (i == 0)
        {
            FadeIn();
            if (m_Type == eType.GameOver)
            {
                NGUITools.SetActive(m_Comp.Cong.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(m_Comp.Cong.gameObject, false);
            }
            NGUITools.SetActive(m_Comp.Text1.gameObject, true);
            NGUITools.SetActive(m_Comp.Text2.gameObject, true);
            NGUITools.SetActive(m_Comp.Text3.gameObject, false);

            NGUITools.SetActive(m_Comp.ThankYou.gameObject, false);
            NGUITools.SetActive(m_Comp.MainMenu.gameObject, false);
            NGUITools.SetActive(m_Comp.Char1.gameObject, true);
            NGUITools.SetActive(m_Comp.Char2.gameObject, true);
            NGUITools.SetActive(m_Comp.Char3.gameObject, false);
            // Next is offered only once paging has finished (page 3), which is how a return from
            // page 2 through ToBack gets a way forward again.
            if (m_CurrentPage == 3)
            {
                NGUITools.SetActive(m_Comp.Next.gameObject, true);
                NGUITools.SetActive(m_Comp.Back.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(m_Comp.Next.gameObject, false);
                NGUITools.SetActive(m_Comp.Back.gameObject, false);
            }
        }
        else if (i == 1)
        {
            FadeIn();
            NGUITools.SetActive(m_Comp.Cong.gameObject, false);

            NGUITools.SetActive(m_Comp.Text1.gameObject, false);
            NGUITools.SetActive(m_Comp.Text2.gameObject, false);
            NGUITools.SetActive(m_Comp.Text3.gameObject, true);

            NGUITools.SetActive(m_Comp.ThankYou.gameObject, false);

            NGUITools.SetActive(m_Comp.MainMenu.gameObject, false);
            NGUITools.SetActive(m_Comp.Char1.gameObject, false);
            NGUITools.SetActive(m_Comp.Char2.gameObject, false);
            NGUITools.SetActive(m_Comp.Char3.gameObject, true);
        }
        else if (i == 2)
        {
            // Page 2 plays the click sound here instead of fading in first.
            CGameApp.App.PlaySound(CGlobal.GameInfoTable.UIClickSound);

            NGUITools.SetActive(m_Comp.Cong.gameObject, false);
            NGUITools.SetActive(m_Comp.Text1.gameObject, false);
            NGUITools.SetActive(m_Comp.Text2.gameObject, false);
            NGUITools.SetActive(m_Comp.Text3.gameObject, true);

            if (m_Type == eType.GameOver)
            {
                NGUITools.SetActive(m_Comp.ThankYou.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(m_Comp.ThankYou.gameObject, false);
            }

            NGUITools.SetActive(m_Comp.MainMenu.gameObject, true);
            NGUITools.SetActive(m_Comp.Back.gameObject, true);
            NGUITools.SetActive(m_Comp.Next.gameObject, false);

            NGUITools.SetActive(m_Comp.Char1.gameObject, false);
            NGUITools.SetActive(m_Comp.Char2.gameObject, false);
            NGUITools.SetActive(m_Comp.Char3.gameObject, true);

            // Both checks make the share dialog open only on the first arrival at page 2 in
            // GameOver mode.
            if (m_Type == eType.GameOver && m_Blink == null)
            {
                m_Blink = new CBlink1(m_Comp.ThankYou);

                CDialogSet set = new CDialogSet(CDialogSet.eType.YesNo);
                set.Text = string.Format(CGlobal.GetStringValue("fbpublish_tip_stage"), CGlobal.GameInfoTable.FBClearAllReward);
                set.OnOK = _OnStageFBYes;
                set.OnCancel = _OnStageFBNo;

                // Back and MainMenu stay unclickable until _OnStageFBYes or _OnStageFBNo turns
                // their colliders back on.
                m_Comp.Back.GetComponent<BoxCollider>().enabled = false;
                m_Comp.MainMenu.GetComponent<BoxCollider>().enabled = false;

                CGameApp.App.OpenDialog(set);
            }

            // Fades only when page 2 is reached through ToNext; when the timer shows page 2,
            // m_CurrentPage is still 2 at this point.
            if (m_CurrentPage == 3)
            {
                FadeIn();
            }
        }
    }

    /// <summary>
    /// Either dialog answer re-enables both colliders; a yes also requests the stage reward through
    /// the Facebook wrapper.
    /// </summary>
    void _OnStageFBYes(CDialogHandler handler)
    {
        CGameApp.App.Facebook.Inst.ClickFBButton(CFacebook.eFacebookRewardType.STAGE);
        m_Comp.Back.GetComponent<BoxCollider>().enabled = true;
        m_Comp.MainMenu.GetComponent<BoxCollider>().enabled = true;
    }

    void _OnStageFBNo(CDialogHandler handler)
    {
        m_Comp.Back.GetComponent<BoxCollider>().enabled = true;
        m_Comp.MainMenu.GetComponent<BoxCollider>().enabled = true;
    }

    public void ToBack()
    {
        _ShowPage(0);
    }

    public void ToNext()
    {
        _ShowPage(2);
    }

    public void ToMainMenu()
    {
        // A finished game goes on to the logo stage, while any other mode returns to the start
        // stage.
        if (m_Type == eType.GameOver)
        {
            CGameApp.App.SetStage(CGameApp.Stage.LOGO);
        }
        else
        {
            CGameApp.App.SetStage(CGameApp.Stage.START);
        }
    }

    public override void RestoreStatus()
    {
        CGameApp.App.ShowAD(false, 0);
    }
}
