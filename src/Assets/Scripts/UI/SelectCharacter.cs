/*
 * Handles the character-select screen: at start it widens the card panel's clip range to fit the
 * screen's aspect ratio, then it routes button messages. Each card button plays the click sound.
 * The fighter always goes straight to level select, while archer and mage go there only if
 * unlocked and otherwise open the buy-character stage. m_unlockjob keeps the last archer or mage
 * clicked, so the unlock callback can forward that job to the stage.
 */
using UnityEngine;

public class SelectCharacter : MonoBehaviour {


    public UIPanel CharacterCardPanel;
    public GameObject CharacterCardGrid;
    
    public UIButtonMessage IAP;
    public UIButtonMessage ToStart;

    public GameObject Anchor_LeftTop;
    public GameObject Anchor_Top;

    CFight.eJOB m_unlockjob;

    CUIStageSelectRole m_Stage;

    public CUIStageSelectRole stage
    {
        get { return m_Stage; }
        set { m_Stage = value; }
    }


    // Use this for initialization
    void Start () {
        UIPanel panel = CharacterCardPanel;

        if (panel)
        {
            // Scales the 320 reference height by the aspect ratio and keeps 95%, so 960x640 gives
            // 1.5 * 320 * 0.95 = 456.
            float width = (float)Screen.width / Screen.height * 320f * 0.95f;
            panel.clipRange = new Vector4(panel.clipRange.x, panel.clipRange.y, width, panel.clipRange.w);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
	}


    public void ToStartMenu()
    {
        CGameApp app = CGameApp.App;
        app.SetStage(CGameApp.Stage.START);
    }

    void OnIAP()
    {
        CGameUI.TryOpenIAP(CGameUI.eIAPFromUI.SelectChar, false);
    }

    void OnClickChar0()
    {
        CGameApp.App.PlaySound( CGameButton.ClickSound );

        GoSelectLevel(CFight.eJOB.JOB_FIGHTER);
    }

    /// <summary>
    /// Resets level and sub-level to 0 before switching stage, so level select starts fresh for the
    /// chosen job.
    /// </summary>
    public static void GoSelectLevel( CFight.eJOB job)
    {
        CGameApp app = CGameApp.App;

        app.gameinfo.CurrentJob = job;
        app.gameinfo.CurrentLevel = 0;
        app.gameinfo.CurrentSubLevel = 0;
        app.SetStage(CGameApp.Stage.SELECT_LEVEL);
    }

    void OnClickChar1()
    {
        CGameApp.App.PlaySound(CGameButton.ClickSound);

        CGameApp app = CGameApp.App;

        // Kept in the field so _OnLockChar can later pass the same job to the stage.
        m_unlockjob = CFight.eJOB.JOB_ARCHER;

        if (app.gameinfo.IsUnlockJob(m_unlockjob))
        {
            GoSelectLevel(m_unlockjob);
        }
        else
        {
            _ShowBuyCharDialog(m_unlockjob);
        }
    }

    void OnClickChar2()
    {
        CGameApp.App.PlaySound(CGameButton.ClickSound);

        CGameApp app = CGameApp.App;

        m_unlockjob = CFight.eJOB.JOB_MAGE;

        if (app.gameinfo.IsUnlockJob(m_unlockjob))
        {
            GoSelectLevel(m_unlockjob);
        }
        else
        {
            _ShowBuyCharDialog(m_unlockjob);
        }
    }

    // 卡片的按鈕: 已開放的職業 "play", 未開放的 "trial" (購買後訊息不會重設, 所以一樣重新檢查)
    void ToStartGame_Fighter()
    {
        OnClickChar0();
    }

    void ToStartGame_Archer()
    {
        OnClickChar1();
    }

    void ToStartGame_Mage()
    {
        OnClickChar2();
    }

    void ToUnlock_Fighter()
    {
        OnClickChar0();
    }

    void ToUnlock_Archer()
    {
        OnClickChar1();
    }

    void ToUnlock_Mage()
    {
        OnClickChar2();
    }

    /// <summary>
    /// Depends on m_unlockjob from the last archer or mage click and on stage having been assigned.
    /// </summary>
    void _OnLockChar()
    {
        m_Stage.OnUnlockChar(m_unlockjob);
    }

    void _ShowBuyCharDialog(CFight.eJOB job)
    {
        CGameApp.App.gameui.BuyJob = job;
        CGameApp.App.gameinfo.BuyCharTrialBtOn = true;
        CGameApp.App.SetStage(CGameApp.Stage.BUYCHAR);
    }

    void OnSubmit()
    { 
        // Assumes the active stage is a CUIStageSelectRole, since the as-cast gives null
        // otherwise.
        CUIStageSelectRole currentStage = CGameApp.App.gameui.currentstage as CUIStageSelectRole;
        currentStage.OnSubmit();
    }

}
