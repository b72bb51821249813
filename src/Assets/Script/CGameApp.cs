#if UNITY_EDITOR || !UNITY_EDITOR
#define DEBUG_CLS
#endif

using System;
using System.Collections.Generic;
using UnityEngine;



public class CGameApp : MonoBehaviour
{
    public enum Stage
    {
        NONE = 0,
        START,
        OPENING,
        FIGHT,
        SELECT_CHARACTER,
        SELECT_LEVEL,
        PREVIOUS,
        PAUSE,
        CLEAR,
        RESTARTFIGHT,
        OPTION,
        LOGO,
        HELP,
        GAMEOVER,
        COMMENT,
        POPUPLIST,
        NEWID,
        IAP,
        IAPPOPUP,
        RANK,
        BUYCHAR,
        CREDITS,
        QUEST,
        INVITE,
    }

	private static float FPS3Period = 1.0f / 3;
	private static float FPS10Period = 1.0f / 10;
    private Stage m_NextStage;
    Camera m_NGUICamera;
    CGameUI m_GameUI;
	private int m_HelpUpgradeCount = 0;

    public int HelpUpgradeCount
    {
        get { return m_HelpUpgradeCount; }
        set { m_HelpUpgradeCount = value; }
    }

    private static CGameApp m_pApp;

    CGameStage m_GameStage;

    public CUIStageSelectRole m_StageSelectRole;

    public CUIStageOpening m_StageOpening;

    float m_1SecTimeCount = 0;
	float m_3FPSTimeCount = 0;
	float m_10FPSTimeCount = 0;

    public CFacebook Facebook
    {
        get { return m_Facebook; }
    }

    CGameInfo m_Info;

    public CStoryScript StoryScript
    {
        get { return m_StoryScript; }
    }

    bool m_bFirstInited = false;

    CBGMList m_BGMList;

    Ranking m_Rank;

    Inviter m_Inviter;

    MyCard m_MyCard;

    List<Stage> m_NextStageQueue = new List<Stage>();

    bool m_NeedCloseDialog = false;

    float m_ClickInterval = 30;

    CADAndroid m_AD;

    CFacebook m_Facebook;

    CStoryScript m_StoryScript;

    UnityEngine.GameObject m_FPS;


    bool m_bBuildNoClicked = false;
    bool m_bOptionControlTextBtClicked = false;
    bool m_bOptionSoundTextBtClicked = false;

    public bool BuildNoClicked
    {
        get { return m_bBuildNoClicked; }
        set
        {
            if (value)
            {
                //其它計數重置
                m_bOptionControlTextBtClicked = false;
                m_bOptionSoundTextBtClicked = false;
            }
            m_bBuildNoClicked = value;
        }
    }

    public bool OptionControlTextBtClicked
    {
        get { return m_bOptionControlTextBtClicked; }
        set
        {
            if (value)
            {
                m_bOptionSoundTextBtClicked = false;
            }
            m_bOptionControlTextBtClicked = value;
        }
    }
    public bool OptionSoundTextBtClicked
    {
        get { return m_bOptionSoundTextBtClicked; }
        set
        {
            m_bOptionSoundTextBtClicked = value;
            if (BuildNoClicked && OptionControlTextBtClicked && m_bOptionSoundTextBtClicked)
            {
            }

            m_bBuildNoClicked = false;
            m_bOptionControlTextBtClicked = false;
            m_bOptionSoundTextBtClicked = false;
        }
    }

    public void Awake()
    {
        if (m_pApp != null)
        {
            Debug.LogError("m_pApp is not null");
        }
        m_pApp = this;

        LanguageInfo li = (LanguageInfo)Resources.Load("HUD/Atlas/LanguageInfo", typeof(LanguageInfo));
        if (li == null)
        {
            _InitLanguage(LanguageInfo.LanguageType.Eng);
        }
        else
        {
            m_LangInfo = li;
            _InitLanguage(li.Type);
        }
    }
    public static CGameApp App
    {
        get
        {
            return m_pApp;
        }
    }

    public Camera nguicamera
    {
        get
        {
            return m_NGUICamera;
        }
    }
    public CGameUI gameui
    {
        get
        {
            return m_GameUI;
        }
    }
    public CGameInfo gameinfo
    {
        get
        {
            return m_Info;
        }
    }
    public bool musicmute
    {
        get
        {
            CBGMList bgm = GetComponent<CBGMList>();
            return bgm.bgmmute;
        }
        set
        {
            CBGMList bgm = GetComponent<CBGMList>();
            bgm.bgmmute = value;
        }
    }
    
    public bool soundmute
    {
        get
        {
            CBGMList bgm = GetComponent<CBGMList>();
            return bgm.soundmute;
        }
        set
        {
            CBGMList bgm = GetComponent<CBGMList>();
            bgm.soundmute = value;
        }
    }


    public Ranking Rank
    {
        get
        {
            return m_Rank;
        }
    }

    public Inviter Inviter
    {
        get
        {
            return m_Inviter;
        }
    }

    public MyCard MyCard
    {
        get
        {
            return m_MyCard;
        }
    }





    public CADAndroid AD
    {
        get
        {
            return m_AD;
        }
    }



    public bool FPSEnabled
    {
        get
        {
            return m_FPS != null ? m_FPS.active : false;
        }
        set
        {
            if (m_FPS != null)
                m_FPS.active = value;
        }
    }

    CPlayTime m_PlayTime;

    public CPlayTime PlayTime
    {
        get
        {
            return m_PlayTime;
        }
    }

    void Start()
    {
        Application.targetFrameRate = 60;

        CAndroidIAP.m_OnBuySucceed += _OnBuy;
        CAndroidIAP.m_OnBuyCanceled += _OnBuyCancel;

        UnityEngine.GameObject obj = UnityEngine.GameObject.Find("NGUICamera");
        m_NGUICamera = obj.GetComponent<Camera>();

        m_Rank = GetComponent<Ranking>();
        m_Inviter = GetComponent<Inviter>();
        m_MyCard = GetComponent<MyCard>();

        m_GameUI = new CGameUI();

        SetStage(Stage.LOGO);

        CGlobal.LangInfo = m_LangInfo;
        CGlobal.LoadTable();

        DebugConsole.Log("12345" , DebugConsole.MessageTypes.Error);
        m_PlayTime = new CPlayTime();
        m_Info = new CGameInfo();
        m_Info.Init();

        m_FPS = UnityEngine.GameObject.Find("FPS");

        if (m_FPS != null)
        {
            UnityEngine.GUIText gt = m_FPS.GetComponent<GUIText>();

            gt.pixelOffset = new Vector2(UnityEngine.Screen.width,UnityEngine.Screen.height * 0.5f);

            m_FPS.active = false;
        }

        CGMCommand.Init();

        CGameButton.ClickSound = CGlobal.GameInfoTable.UIClickSound;

        m_BGMList = GetComponent<CBGMList>();

        m_Facebook = new CFacebook();
        m_Facebook.Init();

        m_StoryScript = new CStoryScript();
        m_StoryScript.Init();
    }

    void OnDestroy()
    {
        m_GameUI = null;
    }

    void _OnFirstInit()
    {
        musicmute = !m_Info.MusicOn;
        soundmute = !m_Info.SoundOn;

        if (!m_Info.AdFree)
        {
            m_AD = new CADAndroid();
            m_AD.Init();
            m_AD.Show(true, 1);
        }
    }

    void HandleKey()
    {
        if (m_ClickInterval > 0)
        {
            m_ClickInterval -= 1.0f;
        }
        else
        {
            if (UnityEngine.Input.GetKey(KeyCode.Escape))
            {
                m_ClickInterval = 30;
                if (m_GameUI != null && m_GameUI.currentstage != null)
                    m_GameUI.currentstage.Escape();
                return;
            }
        }
    }

    void Update()
    {
        if (!m_bFirstInited)
        {
            _OnFirstInit();
            m_bFirstInited = true;
        }

        if (m_NeedCloseDialog)
        {
            m_GameUI.PopStage();
            m_NeedCloseDialog = false;
        }

        if (m_NextStage != Stage.NONE)
        {
            _ProcessNextStage(m_NextStage);

            if (m_NextStageQueue.Count > 0)
            {
                m_NextStage = m_NextStageQueue[0];
                m_NextStageQueue.RemoveAt(0);
            }
        }

        if (m_GameStage != null)
        {
            m_GameStage.Update();
        }

        if (m_StoryScript.isPlaying)
        {
            m_StoryScript.Update();
        }

        m_1SecTimeCount += UnityEngine.Time.deltaTime;
        if (m_1SecTimeCount > 1)
        {
            m_1SecTimeCount = 0;

            if (m_GameStage != null)
            {
                m_GameStage.Update1FPS();
            }
        }

		m_3FPSTimeCount += UnityEngine.Time.deltaTime;
		if (m_3FPSTimeCount > FPS3Period)
		{
			m_3FPSTimeCount = 0;
			
			if (m_GameStage != null)
			{
				m_GameStage.Update3FPS();
			}
		}

		m_10FPSTimeCount += UnityEngine.Time.deltaTime;
		if (m_10FPSTimeCount > FPS10Period)
		{
			m_10FPSTimeCount = 0;
			
			if (m_GameStage != null)
			{
				m_GameStage.Update10FPS();
			}
		}

        HandleKey();

        m_PlayTime.Update();

        m_Facebook.Update();
    }

    void FixedUpdate()
    {
        if (m_GameUI != null)
        {
            m_GameUI.Update();
        }
    }

    void EnterGameStage()
    {
        m_GameStage = new CGameStage();
        m_GameStage.Init(gameinfo.CurrentLevel, gameinfo.CurrentSubLevel);

        m_NGUICamera.clearFlags = CameraClearFlags.Depth;
    }

    void EnterOpeningStage()
    {
        m_GameStage = new CGameStage();
        m_GameStage.Init(2, 1);

        m_NGUICamera.clearFlags = CameraClearFlags.Depth;
    }

    void OnGUI()
    {
    }

    void LeaveGameStage()
    {
        if (m_GameStage != null)
        {
            m_GameStage.Destroy();
            m_GameStage = null;
        }

        m_NGUICamera.clearFlags = CameraClearFlags.Skybox;
    }

    public void SetStage(Stage stage)
    {
        if (m_NextStage == Stage.NONE && m_NextStageQueue.Count == 0)
        {
            m_NextStage = stage;
        }
        else
        {
            m_NextStageQueue.Add(stage);
        }
    }

    public void PlayBGM(int i)
    {
        m_BGMList.Play(i);
    }

    public void PlaySound(UnityEngine.AudioClip clip)
    {
        m_BGMList.PlaySound(clip);
    }

    public void PlayLoopSound(CBGMList.eSOUNDCHANNEL channel , UnityEngine.AudioClip clip)
    {
        m_BGMList.PlayLoopSound(channel, clip);
    }

    public void StopSound(CBGMList.eSOUNDCHANNEL channel)
    {
        m_BGMList.StopSound(channel);
    }

    public void StopAllSound()
    {
        m_BGMList.StopAllSound();
    }

    public bool IsSoundPlaying(CBGMList.eSOUNDCHANNEL channel)
    {
        return m_BGMList.IsSoundPlaying(channel);
    }


    void OnDrawGizmos()
    {
        CGameStage c = CGameStage.Inst;

        if (c != null)
            c.OnDrawGizmos();
    }

    void _ProcessNextStage(Stage NextStage)
    {
        CBGMList bgm = GetComponent<CBGMList>();

        switch (NextStage)
        {
            case Stage.LOGO:
                m_GameUI.SetStage(new CUIStageLogo());
                m_NextStage = Stage.NONE;
                bgm.Play(-1);
                break;

            case Stage.GAMEOVER:
                if (CGameStage.Inst != null)
                {
                    LeaveGameStage();
                }

                bgm.Play(0);

                m_GameUI.SetStage(new CUIStageGameOver());
                m_GameUI.GameOverStageType = CUIStageGameOver.eType.GameOver;
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;

            case Stage.CREDITS:
                if (CGameStage.Inst != null)
                {
                    LeaveGameStage();
                }

                bgm.Play(0);

                m_GameUI.SetStage(new CUIStageGameOver());
                m_GameUI.GameOverStageType = CUIStageGameOver.eType.Credits;
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;

            case Stage.START:
                LeaveGameStage();
                bgm.Play(0);
                m_GameUI.SetStage(new CUIStageStart());
                m_Info.Save();
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.OPENING:
                EnterOpeningStage();
                bgm.Play(1);
                m_StageOpening = new CUIStageOpening();
                m_GameUI.SetStage(m_StageOpening);
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.RANK:
                m_GameUI.SetStage(new CUIStageRank());
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.RESTARTFIGHT:
                if (CGameStage.Inst != null)
                {
                    LeaveGameStage();
                }

                m_GameUI.SetStage(new CUIStageEmpty());
                SetStage(Stage.FIGHT);
                break;
            case Stage.FIGHT:
                EnterGameStage();
                bgm.Play(1);
                CUIStageFight UIStageFight = new CUIStageFight(CGameStage.Inst.MainPlayer);
                m_GameUI.SetStage(UIStageFight);
                CGameStage.Inst.uifightstage = UIStageFight;
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = true;
                break;

            case Stage.SELECT_CHARACTER:
                LeaveGameStage();
                bgm.Play(0);
                m_GameUI.SetStage(new CUIStageSelectRole());
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;

            case Stage.SELECT_LEVEL:
                LeaveGameStage();
                bgm.Play(0);
                m_GameUI.SetStage(new CUIStageSelectLevel());
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.PAUSE:
                CUIStagePause pause = new CUIStagePause(CUIStagePause.eMode.PAUSE);
                pause.NeedTween = false;
                m_GameUI.PushStage(pause);
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.IAP:
                CUIStageIAP iap = new CUIStageIAP(false);
                m_GameUI.SetStage(iap);
                m_NextStage = Stage.NONE;
                break;
            case Stage.IAPPOPUP:
                CUIStageIAP iap_popup = new CUIStageIAP(true);
                m_GameUI.PushStage(iap_popup);
                m_NextStage = Stage.NONE;
                break;
            case Stage.CLEAR:
                CUIStageClear clear = new CUIStageClear();
                clear.NeedTween = false;
                m_GameUI.PushStage(clear);
                bgm.Play(-1);
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.QUEST:
                CUIStagePause quest = new CUIStagePause(CUIStagePause.eMode.HINT);
                quest.NeedTween = false;
                m_GameUI.PushStage(quest);
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.OPTION:
                m_GameUI.PushStage(new CUIStageOption());
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.HELP:
                m_GameUI.PushStage(new CUIStageHelp());
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.INVITE:
                m_GameUI.SetStage(new CUIStageInvite());
                m_NextStage = Stage.NONE;
                m_PlayTime.Enable = false;
                break;
            case Stage.COMMENT:
                CUIStageComment comment = new CUIStageComment();
                comment.NeedTween = false;
                comment.DialogSet = m_GameUI.NextDialogSet;
                m_GameUI.NextDialogSet = null;
                m_GameUI.PushStage(comment);
                m_NextStage = Stage.NONE;
                break;

            case Stage.POPUPLIST:
                CUIStagePopUpList popuplist = new CUIStagePopUpList();
                popuplist.NeedTween = false;
                popuplist.PopUpListSet = m_GameUI.NextPopUpListSet;
                m_GameUI.PushStage(popuplist);
                m_NextStage = Stage.NONE;
                break;

            case Stage.NEWID:
                CUIStageNewID newid = new CUIStageNewID();
                newid.NeedTween = false;
                newid.NewIDDialogSet = m_GameUI.NewIDNextDialogSet;
                m_GameUI.NewIDNextDialogSet = null;
                m_GameUI.PushStage(newid);
                m_NextStage = Stage.NONE;
                break;

            case Stage.BUYCHAR:
                CUIStageBuyChar bc = new CUIStageBuyChar();
                bc.NeedTween = false;
                m_GameUI.PushStage(bc);
                m_NextStage = Stage.NONE;
                break;

            case Stage.PREVIOUS:
                m_GameUI.PopStage();
                m_NextStage = Stage.NONE;
                break;
            default:
                break;
        }
    }

    public void GoNextStage()
    {
        int level = m_Info.CurrentLevel;
        int sublevel = m_Info.CurrentSubLevel;

        if ( CJobInfo.IsFinalLevel(level,sublevel) ) 
		{
			SetStage (Stage.GAMEOVER);
            if (!m_Info.CurrentJobInfo.ClearAllLevel)
            {
                m_Info.CurrentJobInfo.ClearAllLevel = true;
                m_Info.Save();
            }
        }
		else 
		{
			++sublevel;
			if( sublevel > CGlobal.m_MaxStageSubLevel ) 
			{
                ++level;
                sublevel = 1;
            }

            if (!m_Info.CurrentJobInfo.IsUnlock() && !m_Info.CurrentJobInfo.IsUnlockLevel(level, sublevel))
            {
                App.gameui.BuyJob = App.gameinfo.CurrentJob;
                m_Info.BuyCharTrialBtOn = false;
                App.SetStage(CGameApp.Stage.BUYCHAR);
                return;
            }
			m_Info.CurrentLevel = level;
			m_Info.CurrentSubLevel = sublevel;
			m_Info.GoInGameUpgrade = true;
			SetStage (CGameApp.Stage.SELECT_LEVEL);
		}
    }

    public void OpenDialog(CDialogSet dialogSet)
    {
        SetStage(Stage.COMMENT);
        m_GameUI.NextDialogSet = dialogSet;
    }

    public void OpenNewIDDialog(CNewIDDialogSet dialogSet)
    {
        SetStage(Stage.NEWID);
        m_GameUI.NewIDNextDialogSet = dialogSet;
    }

    public void CloseDialog()
    {
        m_NeedCloseDialog = true;
    }

    public void ShowAD(bool bShow, int type)
    {
        if (m_AD != null)
        {
            m_AD.Show(bShow, type);
        }
    }

    public bool IsADEnabled()
    {
        return m_AD != null;
    }

    public bool ADDebug
    {
        get
        {
            return m_AD != null ? m_AD.debug : false;
        }
        set
        {
            if (m_AD != null) m_AD.debug = value;
        }
    }

    int m_DiamondNum;

    public void _OnBuy(int product_order, CIAPSellUnit unit)
    {
        //save info

        CGameInfo gd = App.gameinfo;

        string info = CGlobal.GetStringValue("thank_purchase");

        if (unit.Type == CIAPSellUnit.eType.Diamond)
        {
            gd.Diamond += unit.Amount;

            info += " " + string.Format(CGlobal.GetStringValue("receive_diamond"), unit.Amount);

            m_DiamondNum = unit.Amount;

            string t = string.Format("_OnBuy {0} diamond", unit.Amount);
            DebugConsole.Log(t);

            gameui.NotifyUpdateUIAttr( UIAttrComponent.eValue.Diamond );
        }

        info = string.Format(info + "\n" + CGlobal.GetStringValue("fbpublish_tip_buy"), CGlobal.GameInfoTable.FBIAPReward);

        CDialogSet d = new CDialogSet(CDialogSet.eType.YesNo);

        d.Text = info;
        
        d.OnOK = _OnBuyFBYes;
        d.OnCancel = _OnBuyFBNo;

        App.OpenDialog(d);

        gd.PurchaseMoney += unit.Price;
        gd.SetIAPCount(product_order, gd.GetIAPCount(product_order) + 1);
        gd.Save();

        if (m_AD != null)
        {
            m_AD.Destroy();
            m_AD = null;
        }

        App.PlaySound(CGameButton.ClickSound);
    }

    void _OnBuyFBYes(CDialogHandler handler)
    {
        m_Facebook.Inst.ClickFBButton(CFacebook.eFacebookRewardType.BUY, m_DiamondNum);
        m_DiamondNum = 0;
    }

    void _OnBuyFBNo(CDialogHandler handler)
    {

    }

    void _OnBuyCancel(CIAPSellUnit unit)
    {
        string info = string.Format(CGlobal.GetStringValue("cancel_purchase"), unit.Name);

        CDialogSet d = new CDialogSet(CDialogSet.eType.OK);

        d.Text = info;

        App.OpenDialog(d);

        App.PlaySound(CGameButton.ClickSound);
    }

    public void UpdateUIValue(UIAttrComponent.eValue value)
    {
        m_GameUI.NotifyUpdateUIAttr(value);
    }

    public void ResetPlayerControl()
    {
        CPlayerControler c = GetComponent<CPlayerControler>();

        if (c != null)
        {
            c.Reset();
        }
    }


    public void ResetGameInfo()
    {
        System.Guid oldid = m_Info.RankID;
        m_Info = new CGameInfo();
        m_Info.FirstTimeEnterGameInit(oldid);
    }

    LanguageInfo m_LangInfo;

    void _InitLanguage(LanguageInfo.LanguageType type)
    {
        LanguageHandle lh = GetComponent<LanguageHandle>();
        lh.Init(type);

    }
}
