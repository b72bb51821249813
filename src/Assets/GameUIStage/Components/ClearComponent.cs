/*
 * Handles the buttons of the level result screen. Restart, exit and next level share one order:
 * while m_Stage is still displaying results a press only switches it to fast mode; once finished,
 * a pending comment request comes first, then for next level a rank prompt, and only then the
 * stage change. Continuing after death and posting the score to Facebook go through confirmation
 * dialogs whose callbacks update and save gameinfo. m_FBBtRestore records whether the Facebook
 * button was left enabled.
 */
using UnityEngine;

//==============================================================
public class ClearComponent : MonoBehaviour
{
    //---------------------------------------------
	public UISprite[]		BestStar = new UISprite[CGlobal.m_MaxStageSubLevelStar];
	public UISprite[]		Star = new UISprite[CGlobal.m_MaxStageSubLevelStar];

    //---------------------------------------------
	public UISprite			LevelNum;
	public UISprite			SubLevelNum1;
	public UISprite			SubLevelNum2;
	
    //---------------------------------------------
	public UISprite			BestIcon;
	public UILabel			BestScore;
	public UILabel			Message;
	public UILabel			LeftTime;
	public UILabel			TimeBonus;
	public UILabel			LevelScore;
	public UILabel			YourScore;

    //---------------------------------------------
	public UILabel			TimeBonusColon;
	public UILabel			LevelScoreColon;
	public UILabel			YourScoreColon;
	public UILabel			DiamondColon;
	public UILabel			GoldColon;
	
    //---------------------------------------------
	public UILabel			LeftTimeValue;
	public UILabel			TimeBonusValue;
	public UILabel			LevelScoreValue;
	public UILabel			YourScoreValue;
	public UILabel			DiamondValue;
	public UILabel			GoldValue;

    //---------------------------------------------
	public UISprite			DiamondSprite;
	public UISprite			GoldSprite;
	public UISprite			Crown;
	public UISprite			AnimArrow;
	public UISprite			FBPublishSprite;

    //---------------------------------------------
	public UIButtonMessage	ExitGame;
	public UIButtonMessage	Restart;
	public UIButtonMessage	NextLevel;
	public UIButtonMessage	Continue;
	
	public UIButtonMessage	FBPublish;

    //---------------------------------------------
	public UIButtonMessage	Task;
	
    //---------------------------------------------
	private CUIStageClear	m_Stage;

	public bool m_FBBtRestore = true;

	public CUIStageClear Stage
	{
		get{ return m_Stage; }
		set{ m_Stage = value; }
	}

    //---------------------------------------------
	void Start()
	{
	}

    //---------------------------------------------
	void Update()
	{
	}

	//-------------------------------------
	public void DoFBPublish()
	{
		// When asking is enabled the post waits for the dialog; the collider is disabled meanwhile
		// so the button cannot be pressed again, and only the No handler turns it back on.
		if( CGameApp.App.gameinfo.ScoreFacebookPostAsk ){
			CDialogSet dia = new CDialogSet(CDialogSet.eType.YesNo);
			dia.OnOK = _OnFBPublishYes;
			dia.OnCancel = _OnFBPublishNo;
			dia.ShowCheckBox = true;
			dia.Text = string.Format(CGlobal.GetStringValue("fbpublish_tip_score"), CGlobal.GameInfoTable.FBBestScoreReward);
			CGameApp.App.OpenDialog(dia);
			FBPublish.GetComponent<BoxCollider>().enabled = false;
			m_FBBtRestore = false;
			return ;
		}

		// The posted score is the sum of the stage's time and level scores, so 1200 and 800 post
		// 2000. Afterwards the button is dimmed to 30% alpha, the arrow hidden and the collider
		// left off, so it cannot be pressed again here.
		CGameApp.App.Facebook.Inst.ClickFBButton(CFacebook.eFacebookRewardType.HIGHSCORE, m_Stage.TimeScore + m_Stage.LevelScore);		
		FBPublishSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
		NGUITools.SetActive(AnimArrow.gameObject, false);
		FBPublish.GetComponent<BoxCollider>().enabled = false;
		m_FBBtRestore = false;
	}

	//-------------------------------------
	private void _OnFBPublishYes( CDialogHandler handler )
	{
		CGameApp.App.Facebook.Inst.ClickFBButton(CFacebook.eFacebookRewardType.HIGHSCORE, m_Stage.TimeScore + m_Stage.LevelScore);
		// A checked box means stop asking, storing ScoreFacebookPostAsk as false; the save runs
		// only when this changes the stored value.
		if( CGameApp.App.gameinfo.ScoreFacebookPostAsk != !handler.CheckBox ){
			CGameApp.App.gameinfo.ScoreFacebookPostAsk = !handler.CheckBox;
			CGameApp.App.gameinfo.Save();
		}
		FBPublishSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
		NGUITools.SetActive(AnimArrow.gameObject, false);
		FBPublish.GetComponent<BoxCollider>().enabled = false;
		m_FBBtRestore = false;
	}

	//-------------------------------------
	private void _OnFBPublishNo( CDialogHandler handler )
	{
		FBPublish.GetComponent<BoxCollider>().enabled = true;
		m_FBBtRestore = true;
	}

	//-------------------------------------
	public void DoExitGame()
	{
		// A first press during the result display only speeds it up.
		if( !m_Stage.IsDisplayFinished ){
			m_Stage.EnterFastMode();
		}
		else{
			if( m_Stage.IsNeedAskWriteComment() ){
				_OpenComment();
			}
			else{
				// The sub level is reset to 0 before returning to level selection.
				CGameApp.App.gameinfo.CurrentSubLevel = 0;
				CGameApp.App.SetStage(CGameApp.Stage.SELECT_LEVEL);
			}
		}
	}

	//-------------------------------------
	private void DoRestart()
	{
		if( !m_Stage.IsDisplayFinished ){
			m_Stage.EnterFastMode();
		}
		else{
			if( m_Stage.IsNeedAskWriteComment() ){
				_OpenComment();
			}
			else
			{
				// The previous stage is restored before Restart is called on the game stage.
				CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
				CGameStage.Inst.Restart();
			}
		}
	}

	//-------------------------------------
	private void DoContinue()
	{
		// Exact amounts are enough: with a cost of 10, 10 diamonds open the continue dialog and 9
		// open the shop prompt.
		if( CGameApp.App.gameinfo.Diamond >= CGlobal.GameInfoTable.ContinuteGameCostDiamond ){
			CDialogSet dia = new CDialogSet(CDialogSet.eType.OKCancel);
			dia.OnOK = _OnContinueGame;
			dia.Text = string.Format(CGlobal.GetStringValue("continuegameinfo"), 
			                         CGlobal.GameInfoTable.ContinuteGameCostDiamond);
			CGameApp.App.OpenDialog(dia);
		}
		else{
			CDialogSet dia = new CDialogSet(CDialogSet.eType.YesNo);
			dia.OnOK = _OnGoIAP;
			dia.Text = string.Format(CGlobal.GetStringValue("continuegamenotenough"), 
			                         CGlobal.GameInfoTable.ContinuteGameCostDiamond);
			CGameApp.App.OpenDialog(dia);
		}
	}

	//------------------------------------------
	private void _OnContinueGame( CDialogHandler handler )
	{
		// Diamonds are taken and saved only after the player confirms, following the revive and
		// the return to the game stage.
		CGameStage.Inst.ContinueFromDead();

		CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
		CGameApp.App.gameinfo.Diamond -= CGlobal.GameInfoTable.ContinuteGameCostDiamond;
		CGameApp.App.gameinfo.Save();
	}

	//-------------------------------------
	private void DoNextLevel()
	{
		if( !m_Stage.IsDisplayFinished ){
			m_Stage.EnterFastMode();
		}
		else{
			if( m_Stage.IsNeedAskWriteComment() ){
				_OpenComment();
			}
			else if( m_Stage.IsNeedAskGoRank() ){
				_AskGoRank();
			}
			else{
				CGameApp.App.GoNextStage();
			}
		}
	}

	//-------------------------------------
	private void _OpenComment()
	{
		CDialogSet dia = new CDialogSet(CDialogSet.eType.OKCancel);
		dia.OnOK = _OnCommentOK;
		dia.OnCancel = _OnCommentCancel;
		dia.Text = string.Format(CGlobal.GetStringValue("comment"), CGlobal.GameInfoTable.GiveCommentRewardDiamond);
		CGameApp.App.OpenDialog(dia);
	}
	
	//-------------------------------------
	private void _AskGoRank()
	{
		CDialogSet dia = new CDialogSet(CDialogSet.eType.YesNo);
		dia.OnOK = _OnAskGoRankYes;
		dia.OnCancel = _OnAskGoRankNo;
		dia.Text = CGlobal.GetStringValue("askgorank");
		CGameApp.App.OpenDialog(dia);
	}

	//-------------------------------------
	private void _OnAskGoRankYes( CDialogHandler handler )
	{
		CGameApp.App.SetStage(CGameApp.Stage.RANK);
	}
	
	//-------------------------------------
	private void _OnAskGoRankNo( CDialogHandler handler )
	{
		CGameApp.App.GoNextStage();
	}
	
	//-------------------------------------
	private void _OnCommentOK( CDialogHandler handler )
	{
        // Accepting marks the comment as both asked and given and adds the reward before saving;
        // _OnCommentCancel only marks it as asked.
        string url = CGlobal.ConfigTable.URL_Comment_Android;
		Application.OpenURL(url);
		CGameApp.App.gameinfo.AskComment = true;
		CGameApp.App.gameinfo.GiveComment = true;
		CGameApp.App.gameinfo.Diamond += CGlobal.GameInfoTable.GiveCommentRewardDiamond;
		CGameApp.App.gameinfo.Save();
	}
	
	//-------------------------------------
	private void _OnCommentCancel( CDialogHandler handler )
	{
		CGameApp.App.gameinfo.AskComment = true;
		CGameApp.App.gameinfo.Save();
	}
	
	//-------------------------------------
	private void _OnGoIAP( CDialogHandler handler )
	{
		CGameUI.TryOpenIAP(CGameUI.eIAPFromUI.Start, true);
	}

	//-------------------------------------
	private void OnGoTask()
	{
		
		CGameApp.App.SetStage(CGameApp.Stage.QUEST);
	}
}
