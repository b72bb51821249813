/*
 * Runs the result screen shown when a level ends, for a clear, a timeout or a death. _HudCreated
 * binds the ClearComponent, picks the outcome, settles records and rewards into the game info,
 * saves them, and calls _Open to fill in the static parts. On a clear, _Open sets the state to
 * START, and each _Update then steps _StateUpdate, which reveals score rows, starts number
 * rollings, lights stars and may show the crown. m_NextDisplayCount is the countdown shared by all
 * states, and m_FirstEnterState marks the first frame of each state. _Update does nothing visible
 * until _Open has set START, so the HUD must be created first. _Enter pauses the game stage and
 * hooks the FB button callback, and _Leave undoes both.
 */
using UnityEngine;

public class CUIStageClear : CUIStage
{
	/// <summary>
	/// Reveal order of the clear animation. NONE means the sequence has finished. NOCHANGE is both
	/// the idle starting value and what _StateUpdate returns to mean stay in the current state.
	/// </summary>
	public enum eDisplayState : int
	{
		NONE = 0,
		START,
		TIMESCORE,
		LEVELSCORE,
		YOURSCORE,
		STAR1,
		STAR2,
		STAR3,
		CROWN,
		NOCHANGE
	}

	/// <summary>
	/// Outcome of the run, chosen once in _HudCreated and later checked by IsNeedAskWriteComment
	/// and IsNeedAskGoRank.
	/// </summary>
	enum eType
	{
		DEAD,
		TIMEOUT,
		CLEAR
	}

	GameLevel m_GameLevel = null;
	int m_TimeScore;
	int m_LevelScore;
	int m_StarNum;
	int m_BestScore;
	int m_BestScoreStar;

	public int TimeScore { get { return m_TimeScore; } }
	public int LevelScore { get { return m_LevelScore; } }

	string m_Message;

	/// <summary>
	/// Seconds between reveal steps. The fast value replaces it through _GetNextDisplayPeriod once
	/// EnterFastMode has been called.
	/// </summary>
	readonly float m_NextDisplayPeriod = 0.8f;
	readonly float m_NextDisplayPeriodFast = 0.1f;
	/// <summary>
	/// Counts down in _Update. Every transition in _StateUpdate resets it, so each state lasts at
	/// least one period.
	/// </summary>
	float m_NextDisplayCount = 0f;
	/// <summary>
	/// Failures never leave NOCHANGE, so no animation runs for them and IsDisplayFinished is true
	/// at once.
	/// </summary>
	eDisplayState m_DisplayState = eDisplayState.NOCHANGE;
	/// <summary>
	/// Set on every transition so the new state's one-time setup runs on its first _StateUpdate
	/// call.
	/// </summary>
	bool m_FirstEnterState = false;

	/// <summary>
	/// Slots hold time bonus, level score, total, diamond and gold. Slots stay null until their
	/// state creates them.
	/// </summary>
	CUINumberRolling [] m_ScoreRolling = new CUINumberRolling[5];
	ClearComponent m_Comp;

	int m_Diamond = 0 ;
	int m_Money = 0;

	eType m_Type;
	bool m_bNeedFastMode = false;

	int m_FBTutorialLevelID = 1;
	int m_FBTutorialSubLevelID = 3;
	
	/// <summary>
	/// Values above CGlobal.m_MaxStageLevel are replaced by CGlobal.m_MaxLevel, and other values
	/// are stored as given.
	/// </summary>
	public int FBTutorialLevelID {
		get { return m_FBTutorialLevelID; }
		set {
			if (value > CGlobal.m_MaxStageLevel) {
				m_FBTutorialLevelID = CGlobal.m_MaxLevel;
			}else {
				m_FBTutorialLevelID = value;
			}}
	}
	
	/// <summary>
	/// Values above the last sublevel are clamped to CGlobal.m_MaxStageSubLevel.
	/// </summary>
	public int FBTutorialSubLevelID { 
		get { return m_FBTutorialSubLevelID;}
		set {
			if (value > CGlobal.m_MaxStageSubLevel) {
				m_FBTutorialSubLevelID = CGlobal.m_MaxStageSubLevel;
			}else {
				m_FBTutorialSubLevelID = value;
			}
		}
	}

	public CUIStageClear()
	{
	}

	public eDisplayState DisplayState { get { return m_DisplayState; } }
	// 成績動畫已結束 (失敗畫面沒有動畫, 一直是 NOCHANGE)
	public bool IsDisplayFinished { get { return m_DisplayState == eDisplayState.NONE || m_DisplayState == eDisplayState.NOCHANGE; } }

	protected override void _Escape()
	{
		// m_Comp stays null if the HUD had no ClearComponent, so Escape then does nothing.
		if (m_Comp) {
		    m_Comp.DoExitGame();
		}
	}

	protected override void _Enter()
	{
		CGameStage.Inst.pause = true;
		// Paired with the unsubscribe in _Leave, so the handler is not left on gameui after the
		// screen closes.
		CGameApp.App.gameui.m_EnableFBPublishBtn += EnableFBPublichBtn;
		CGameStage.Inst.uifightstage.Comp.ExitHint.GetComponent<UISpriteAnimation>().enabled = false;
	}

	/// <summary>
	/// Greys the FB button out (alpha 0.3, collider off) or restores it. m_FBBtRestore keeps the
	/// collider state so RestoreStatus can apply it again.
	/// </summary>
	public void EnableFBPublichBtn(bool enable)
	{
		if (enable) {
			m_Comp.FBPublishSprite.color = new Color (1, 1, 1, 1);
			m_Comp.FBPublish.GetComponent<BoxCollider> ().enabled = true;
			m_Comp.m_FBBtRestore = true;
		} else {
	    m_Comp.FBPublishSprite.color = new Color (1, 1, 1, 0.3f);
			m_Comp.FBPublish.GetComponent<BoxCollider> ().enabled = false;
			m_Comp.m_FBBtRestore = false;
		}
	}

	protected override void _HudCreated(GameObject hud)
	{
		var comp = hud.GetComponent<ClearComponent> ();
		// Returning here leaves m_Comp null and settles no records, rewards or save.
		if (comp == null) {
			return;
		}

		m_Comp = comp;
		m_Comp.Stage = this;

		comp.BestIcon.MakePixelPerfect ();
		comp.LeftTime.text = CGlobal.GetStringValue ("clear_lefttime");
		comp.TimeBonus.text = CGlobal.GetStringValue ("clear_timebonus");
		comp.LevelScore.text = CGlobal.GetStringValue ("clear_levelscore");
		comp.YourScore.text = CGlobal.GetStringValue ("clear_yourscore");
		SetButtonMessage (comp.ExitGame, hud, "DoExitGame");
		SetButtonMessage (comp.Restart, hud, "DoRestart");
		SetButtonMessage (comp.NextLevel, hud, "DoNextLevel");
		SetButtonMessage (comp.Continue, hud, "DoContinue");
		SetButtonMessage (comp.FBPublish, hud, "DoFBPublish");
		SetButtonMessage (comp.Task, hud, "OnGoTask");

		m_GameLevel = CGameStage.Inst.gamelevel;

		var info = CGameApp.App.gameinfo;
		// LevelRecord is zero-based while IDs start at 1, so level 2 sublevel 3 reads [1, 2]. r is
		// written only on a new best.
		CLevelRecord r = info.CurrentJobInfo.LevelRecord [m_GameLevel.m_LevelID - 1, m_GameLevel.m_SubLevelID - 1];
		// Read before this run can overwrite the record, so later checks of m_BestScore compare
		// against the previous best.
		m_BestScore = info.CurrentJobInfo.GetLevelScore (m_GameLevel.m_LevelID, m_GameLevel.m_SubLevelID);
		m_BestScoreStar = info.CurrentJobInfo.GetLevelStar (m_GameLevel.m_LevelID, m_GameLevel.m_SubLevelID);

		CGameStage.Inst.GetStageScore (out m_TimeScore, out m_LevelScore);

		m_Type = eType.CLEAR;

		// Timeout is checked before death, so a run that is both counts as TIMEOUT.
		if ( CGameStage.Inst.GameStageInfo.Time <= 0.0f )
		{
			m_Type = eType.TIMEOUT;
			m_Message = CGlobal.GetStringValue ("clear_timeout");
			
			// Failed runs roll ammo and SP back and skip the reward, unlock and clear-count steps
			// below.
			CGameStage.Inst.GameStageInfo.RollbackAmmoSP ();
		} 
		else if ( CGameStage.Inst.MainPlayer.IsDead () )
		{
			m_Type = eType.DEAD;
			m_Message = CGlobal.GetStringValue ("clear_levelfail");
			
			CGameStage.Inst.GameStageInfo.RollbackAmmoSP ();
		} 
		else
		{
			// The next level unlocks on any clear, whatever the score.
			info.CurrentJobInfo.UnLockNextLevel (m_GameLevel.m_LevelID, m_GameLevel.m_SubLevelID);

			int CurrentScore = m_TimeScore + m_LevelScore;
			
			// Bounds are strict. With a 3-star bound of 5000 and a 2-star bound of 3000, a score
			// of 5000 gets 2 stars, 5001 gets 3, and 3000 gets 1.
			m_StarNum = 1;
			if ( CurrentScore > m_GameLevel.m_3StarScoreBound )
			{
				m_StarNum = 3;
			}
			else if ( CurrentScore > m_GameLevel.m_2StarScoreBound )
			{
				m_StarNum = 2;
			}
			
			// An equal score does not replace the stored record.
			if ( CurrentScore > m_BestScore )
			{
				r.Score = CurrentScore;
				r.Star = m_StarNum;
			}
			
			m_Message = CGlobal.GetStringValue ("clear_pass");
			
			CGameStage.Inst.GameStageInfo.SyncAmmoSpFromGameInfo();

			// Run totals are added into the persistent info. Money counts toward both job money
			// and GetExp.
			CGameApp.App.gameinfo.Diamond += CGameStage.Inst.GameStageInfo.Diamond;
			CGameApp.App.gameinfo.CurrentJobInfo.GetDiamond += CGameStage.Inst.GameStageInfo.Diamond;
			CGameApp.App.gameinfo.CurrentJobMoney += CGameStage.Inst.GameStageInfo.Money;
			CGameApp.App.gameinfo.CurrentJobInfo.GetExp += CGameStage.Inst.GameStageInfo.Money;
			CGameApp.App.gameinfo.CurrentJobInfo.GetSP += CGameStage.Inst.GameStageInfo.GetSP;
			CGameApp.App.gameinfo.CurrentJobInfo.UseSP += CGameStage.Inst.GameStageInfo.UseSP;
			CGameApp.App.gameinfo.CurrentJobInfo.OutLimitSP	+= CGameStage.Inst.GameStageInfo.OutLimitSP;

			int nClearCount = info.CurrentJobInfo.GetLevelClearCount(m_GameLevel.m_LevelID,m_GameLevel.m_SubLevelID);
			info.CurrentJobInfo.SetLevelClearCount (m_GameLevel.m_LevelID, m_GameLevel.m_SubLevelID, nClearCount+1 );
	

			// Kept so the YOURSCORE state can roll the diamond and gold rows up to these values.
			m_Diamond = CGameStage.Inst.GameStageInfo.Diamond;
			m_Money = CGameStage.Inst.GameStageInfo.Money;
		}
		
		// Runs for all three outcomes, so the rollback or the rewards are both persisted.
		CGameApp.App.gameinfo.Save ();
		
		_Open ( m_Type, comp, m_GameLevel.m_LevelID, m_GameLevel.m_SubLevelID, (int)CGameStage.Inst.GameStageInfo.Time );

		// The upgrade-help prompt depends only on the current level, the sublevel thresholds and
		// the trigger count, not on the outcome.
		if (CGameApp.App.gameinfo.CurrentLevel <= CGlobal.GameInfoTable.HelpUpgradeLevel && CGameApp.App.gameinfo.CurrentSubLevel <= CGlobal.GameInfoTable.HelpUpgradeSubLevel && CGameApp.App.HelpUpgradeCount >= CGlobal.GameInfoTable.HelpUpgradeTriggerTimes) {

			CDialogSet dialogset = new CDialogSet(CDialogSet.eType.YesNo);
			dialogset.Text = CGlobal.GetStringValue("help_upgrade_dialog");
			dialogset.OnOK = OnYes;
			dialogset.OnCancel = OnNo;

			CGameApp.App.OpenDialog(dialogset);
		}
	}

	void OnYes(CDialogHandler handler)
	{
		// Flag is set before switching stage so the level-select screen can see it.
		CGameApp.App.gameinfo.GoInGameUpgrade = true;

		CGameApp.App.SetStage(CGameApp.Stage.SELECT_LEVEL);
	}
	
	void OnNo(CDialogHandler handler)
	{
	}

	protected override void _Leave()
	{
		// Stops a rolling loop that may still be playing when the screen closes early.
		CGameApp.App.StopSound(CBGMList.eSOUNDCHANNEL.UI);
		if (CGameStage.Inst != null) {
			CGameStage.Inst.pause = false;
	}
		CGameApp.App.gameui.m_EnableFBPublishBtn -= EnableFBPublichBtn;
		
		CGameApp.App.StoryScript.Destroy();
	}

	protected override string _GetPrefabName()
	{
		return "HUDClear";
	}

	protected override void _Update()
	{
		// The count may go below zero. The checks in _StateUpdate use <= 0, so overshoot still
		// ends the wait.
		if ( m_NextDisplayCount > 0.0f )
		{
			m_NextDisplayCount -= Time.deltaTime;
		}

		eDisplayState next_state = _StateUpdate ( m_DisplayState );
		// NOCHANGE and a repeat of the same state are ignored, so m_FirstEnterState is raised only
		// on a real transition.
		if ( next_state != m_DisplayState && next_state != eDisplayState.NOCHANGE )
		{
			m_FirstEnterState = true;
			m_DisplayState = next_state;

			if ( m_DisplayState == eDisplayState.NONE )
			{
				// Snaps every roller to its end value once the sequence ends.
				UpdateToFinish ();
			}
		}

		for ( int i = 0; i < 5; i++ )
		{
			if ( m_ScoreRolling[i] == null ) continue;
		
			m_ScoreRolling[i].Update ();
		}


		bool NeedRollingSound = _IsNeedPlayRollingSound ();
		
		// Acts only when the wanted state differs from the channel's, so the loop is not restarted
		// every frame.
		if ( NeedRollingSound != CGameApp.App.IsSoundPlaying ( CBGMList.eSOUNDCHANNEL.UI ) )
		{
			if ( NeedRollingSound )
			{
				CGameApp.App.PlayLoopSound ( CBGMList.eSOUNDCHANNEL.UI, CGlobal.GameInfoTable.UIClearNumRollingSound );	
			}
			else
			{
				CGameApp.App.StopSound ( CBGMList.eSOUNDCHANNEL.UI );
			}
		}
	}

	void UpdateToFinish ()
	{
		for ( int i = 0; i < 5; i++ )
		{
			if ( m_ScoreRolling[i] == null ) continue;
		
			m_ScoreRolling[i].Finish ();
		}

		CGameApp.App.StopSound ( CBGMList.eSOUNDCHANNEL.UI );
	}
	
	/// <summary>
	/// Fills in the level name, best record, message and left time, then either shows zeros for a
	/// failure or hides the score rows for the animation to reveal.
	/// </summary>
	void _Open( eType type, ClearComponent comp, int Level, int Sublevel, int lefttime )
	{
		comp.LevelNum.spriteName = "CrossingName_" + Level.ToString ();
		comp.LevelNum.MakePixelPerfect ();
		
		// Only sublevels below the last one get a single number sprite with the second sprite
		// hidden. Otherwise the prefab's sprites stay as they are.
		if (Sublevel < CGlobal.m_MaxStageSubLevel) {
			comp.SubLevelNum1.spriteName = "CrossingName_" + Sublevel.ToString ();
			comp.SubLevelNum1.MakePixelPerfect ();
			comp.SubLevelNum2.gameObject.active = false;
		}

		// The best record is shown only when a previous best above zero exists.
		if ( m_BestScore > 0 )
		{
			_UpdateBest ( comp, true, m_BestScore, m_BestScoreStar );
		}
		else
		{
			_UpdateBest ( comp, false, 0, 0 );
		}

		comp.Message.text = m_Message;

		// A left time of 125 seconds shows as "2:05".
		int leftmin = lefttime / 60;
		int leftsec = lefttime % 60;
		comp.LeftTimeValue.text = string.Format("{0}:{1:00}",leftmin, leftsec);

		if ( type != eType.CLEAR )
		{
			comp.TimeBonusValue.text = "0";
			comp.LevelScoreValue.text = "0";
			comp.YourScoreValue.text = "0";
			comp.DiamondValue.text = "0";
			comp.GoldValue.text = "0";
			NGUITools.SetActive(comp.NextLevel.gameObject,false);
			// Failures offer Continue instead of NextLevel.
			NGUITools.SetActive(comp.Continue.gameObject,true);
			CGameApp.App.PlaySound ( CGlobal.GameInfoTable.UIClearFailShowSound );
		}
		else
		{

			NGUITools.SetActive(comp.Continue.gameObject,false);
			NGUITools.SetActive(comp.TimeBonusValue.gameObject,false);
			NGUITools.SetActive(comp.LevelScoreValue.gameObject,false);
			NGUITools.SetActive(comp.YourScoreValue.gameObject,false);
			NGUITools.SetActive(comp.DiamondValue.gameObject,false);
			NGUITools.SetActive(comp.GoldValue.gameObject,false);
			NGUITools.SetActive(comp.TimeBonus.gameObject,false);
			NGUITools.SetActive(comp.LevelScore.gameObject,false);
			NGUITools.SetActive(comp.YourScore.gameObject,false);
			NGUITools.SetActive(comp.DiamondSprite.gameObject,false);
			NGUITools.SetActive(comp.GoldSprite.gameObject,false);
			NGUITools.SetActive(comp.TimeBonusColon.gameObject,false);
			NGUITools.SetActive(comp.LevelScoreColon.gameObject,false);
			NGUITools.SetActive(comp.YourScoreColon.gameObject,false);
			NGUITools.SetActive(comp.DiamondColon.gameObject,false);
			NGUITools.SetActive(comp.GoldColon.gameObject,false);


			CGameApp.App.PlaySound ( CGlobal.GameInfoTable.UIClearSucceedShowSound );

			// The first gap uses the normal period directly, even if fast mode is already on.
			m_NextDisplayCount = m_NextDisplayPeriod;
			m_DisplayState = eDisplayState.START;
		}

		// Hidden for every outcome. Only the CROWN state shows them again.
		NGUITools.SetActive(comp.Crown.gameObject,false);
		NGUITools.SetActive(comp.FBPublish.gameObject,false);
		NGUITools.SetActive(comp.AnimArrow.gameObject,false);
	}
	
	void _UpdateBest ( ClearComponent comp, bool bShow, int BestScore, int StarNum )
	{
		if ( bShow )
		{
			NGUITools.SetActive(comp.BestIcon.gameObject,true);
			NGUITools.SetActive(comp.BestStar[0].gameObject,true);
			NGUITools.SetActive(comp.BestStar[1].gameObject,true);
			NGUITools.SetActive(comp.BestStar[2].gameObject,true);
			NGUITools.SetActive(comp.BestScore.gameObject,true);
	
			// Stars below StarNum are gold and the rest are black. With StarNum 2, stars 0 and 1
			// are gold.
			for ( int i = 0; i < CGlobal.m_MaxStageSubLevelStar; i++ )
			{
				comp.BestStar[i].spriteName = ( i < StarNum ) ? "Score_StarGold" : "CrossingRecord_StarBlack";
			}
		
			comp.BestScore.text = BestScore.ToString();
		}
		else
		{
			
			NGUITools.SetActive(comp.BestIcon.gameObject,false);
			NGUITools.SetActive(comp.BestStar[0].gameObject,false);
			NGUITools.SetActive(comp.BestStar[1].gameObject,false);
			NGUITools.SetActive(comp.BestStar[2].gameObject,false);
			NGUITools.SetActive(comp.BestScore.gameObject,false);
		}
	}

	/// <summary>
	/// Each state does its one-time setup while m_FirstEnterState is set, then waits for the
	/// countdown before naming the next state and resetting the countdown. Three stars with a new
	/// best gives START, TIMESCORE, LEVELSCORE, YOURSCORE, STAR1, STAR2, STAR3, CROWN, NONE, each
	/// about 0.8 s apart.
	/// </summary>
	eDisplayState _StateUpdate ( eDisplayState state )
	{
		if ( state == eDisplayState.START )
		{
			if ( m_NextDisplayCount <= 0.0f )
			{
				m_NextDisplayCount = _GetNextDisplayPeriod ();
				return eDisplayState.TIMESCORE;
			}
		}
		else if ( state == eDisplayState.TIMESCORE )
		{
			if ( m_FirstEnterState )
			{
				NGUITools.SetActive(m_Comp.TimeBonus.gameObject,true);
				NGUITools.SetActive(m_Comp.TimeBonusColon.gameObject,true);
				NGUITools.SetActive(m_Comp.TimeBonusValue.gameObject,true);
			
				m_ScoreRolling[0] = new CUINumberRolling ( m_Comp.TimeBonusValue );
				m_ScoreRolling[0].Init ( 0, m_TimeScore , 1.0f );

				m_FirstEnterState = false;
			}

			if ( m_NextDisplayCount <= 0.0f )
			{
				m_NextDisplayCount = _GetNextDisplayPeriod ();
				return eDisplayState.LEVELSCORE;
			}
		}
		else if ( state == eDisplayState.LEVELSCORE )
		{
			if ( m_FirstEnterState )
			{
				NGUITools.SetActive(m_Comp.LevelScore.gameObject,true);
				NGUITools.SetActive(m_Comp.LevelScoreColon.gameObject,true);
				NGUITools.SetActive(m_Comp.LevelScoreValue.gameObject,true);

				m_ScoreRolling[1] = new CUINumberRolling ( m_Comp.LevelScoreValue );
				m_ScoreRolling[1].Init ( 0, m_LevelScore, 1.0f );

				m_FirstEnterState = false;
			}

			if ( m_NextDisplayCount <= 0.0f )
			{
				m_NextDisplayCount = _GetNextDisplayPeriod ();
				return eDisplayState.YOURSCORE;
			}
		}
		else if ( state == eDisplayState.YOURSCORE )
		{
			if ( m_FirstEnterState )
			{
				NGUITools.SetActive(m_Comp.YourScore.gameObject,true);
				NGUITools.SetActive(m_Comp.YourScoreColon.gameObject,true);
				NGUITools.SetActive(m_Comp.YourScoreValue.gameObject,true);
				
				m_ScoreRolling[2] = new CUINumberRolling ( m_Comp.YourScoreValue );
				// The total rolls to time plus level score, the same sum used for the stars in
				// _HudCreated.
				m_ScoreRolling[2].Init ( 0, m_TimeScore + m_LevelScore, 1.0f );


				NGUITools.SetActive(m_Comp.DiamondSprite.gameObject,true);
				NGUITools.SetActive(m_Comp.DiamondColon.gameObject,true);
				NGUITools.SetActive(m_Comp.DiamondValue.gameObject,true);
				
				m_ScoreRolling[3] = new CUINumberRolling ( m_Comp.DiamondValue );
				m_ScoreRolling[3].Init ( 0, m_Diamond, 1.0f );

				NGUITools.SetActive(m_Comp.GoldSprite.gameObject,true);
				NGUITools.SetActive(m_Comp.GoldColon.gameObject,true);
				NGUITools.SetActive(m_Comp.GoldValue.gameObject,true);
				
				m_ScoreRolling[4] = new CUINumberRolling ( m_Comp.GoldValue );
				m_ScoreRolling[4].Init ( 0, m_Money, 1.0f );

				m_FirstEnterState = false;
			}
			
			if ( m_NextDisplayCount <= 0.0f )
			{
				m_NextDisplayCount = _GetNextDisplayPeriod ();
				return eDisplayState.STAR1;
			}
		}
		else if ( state == eDisplayState.STAR1 )
		{
			if ( m_FirstEnterState )
			{
				m_Comp.Star[0].spriteName = "Score_StarGold";

				CGameApp.App.PlaySound ( CGlobal.GameInfoTable.UIClearShowStarSound );

				m_FirstEnterState = false;
			}
			
			if ( m_NextDisplayCount <= 0.0f )
			{
				m_NextDisplayCount = _GetNextDisplayPeriod ();
				// One star ends at CROWN only if the total beats the previous best, and otherwise
				// at NONE.
				if ( m_StarNum > 1 )
				{
					return eDisplayState.STAR2;
				}
				else if ( m_BestScore < m_TimeScore + m_LevelScore )
				{
					return eDisplayState.CROWN;
				}
				else
				{
					return eDisplayState.NONE;
	}
			}

		}
		else if ( state == eDisplayState.STAR2 )
		{
			if ( m_FirstEnterState )
			{
				m_Comp.Star[1].spriteName = "Score_StarGold";

				CGameApp.App.PlaySound ( CGlobal.GameInfoTable.UIClearShowStarSound );


				m_FirstEnterState = false;
			}
			
			if ( m_NextDisplayCount <= 0.0f )
			{
				m_NextDisplayCount = _GetNextDisplayPeriod ();
							if ( m_StarNum > 2 )
				{
					return eDisplayState.STAR3;
				}
				else if ( m_BestScore < m_TimeScore + m_LevelScore )
				{
					return eDisplayState.CROWN;
				}
				else
				{
					return eDisplayState.NONE;
	}
			}
		}
		else if ( state == eDisplayState.STAR3 )
		{
			if ( m_FirstEnterState )
			{
				m_Comp.Star[2].spriteName = "Score_StarGold";

				CGameApp.App.PlaySound ( CGlobal.GameInfoTable.UIClearShowStarSound );

				m_FirstEnterState = false;
			}
			
			if ( m_NextDisplayCount <= 0.0f )
			{
				m_NextDisplayCount = _GetNextDisplayPeriod ();

				if ( m_BestScore < m_TimeScore + m_LevelScore )
				{
					return eDisplayState.CROWN;
				}
				else
				{
					return eDisplayState.NONE;
	}
			}
		}
		else if ( state == eDisplayState.CROWN )
		{
			if ( m_FirstEnterState )
			{
				NGUITools.SetActive(m_Comp.Crown.gameObject,true);
				NGUITools.SetActive(m_Comp.FBPublish.gameObject,true);
				// Both conditions must hold. With the defaults 1 and 3, level 1 sublevel 2 shows
				// the arrow, but level 2 sublevel 1 does not.
				if((m_GameLevel.m_LevelID <= FBTutorialLevelID && m_GameLevel.m_SubLevelID <= FBTutorialSubLevelID))
				{
					NGUITools.SetActive(m_Comp.AnimArrow.gameObject,true);
				}
	
				// Shows the new total and star count as the best record right away.
				_UpdateBest ( m_Comp, true, m_TimeScore + m_LevelScore, m_StarNum ) ;

				CGameApp.App.PlaySound ( CGlobal.GameInfoTable.UIClearShowCrownSound );

				m_FirstEnterState = false;
			}
			
			if ( m_NextDisplayCount <= 0.0f )
			{
				m_NextDisplayCount = _GetNextDisplayPeriod ();
				return eDisplayState.NONE;
			}
		}
	
		// Returned for NONE, for NOCHANGE and while a state is still waiting.
		return eDisplayState.NOCHANGE;
	}

	bool _IsNeedPlayRollingSound()
	{
		bool bNeed = false;

		// Only the time, level and total rollers drive the rolling sound. Diamond and gold rolls
		// are silent.
		for ( int i = 0; i < 3; i++ )
		{
			if ( m_ScoreRolling[i] == null ) continue;
		
			if ( m_ScoreRolling[i].Playing ) bNeed = true;
		}
	
		return bNeed;
	}

	public bool IsNeedAskWriteComment()
	{
		if ( m_Type != eType.CLEAR )
		{
			return false;
		}

		// Asks only on a clear of level 1 sublevel 3, and only if the player has neither been
		// asked nor already commented.
		if (CGameApp.App.gameinfo.AskComment == false && CGameApp.App.gameinfo.GiveComment == false &&
		    m_GameLevel.m_LevelID == 1 && m_GameLevel.m_SubLevelID == 3)
		{
			return true;
		}
	
		return false;
	}

	public bool IsNeedAskGoRank()
	{
		if ( m_Type != eType.CLEAR ) {
			return false;
		}

		// True for a clear of the last sublevel of levels 1 to 4.
		if(m_GameLevel.m_LevelID >= 1 && m_GameLevel.m_LevelID <= 4 && m_GameLevel.m_SubLevelID == CGlobal.m_MaxStageSubLevel)
		{
			return true;
		}
	
		return false;
	}

	float _GetNextDisplayPeriod()
	{
		if ( m_bNeedFastMode ) return m_NextDisplayPeriodFast;

		return m_NextDisplayPeriod;
	}

	public void EnterFastMode()
	{
		// Affects only the periods set after this call, shortening the remaining gaps to 0.1 s.
		m_bNeedFastMode = true;
	}

	public override void RestoreStatus ()
	{
		CGameApp.App.ShowAD (false, 0);
    // Re-applies the collider state recorded by EnableFBPublichBtn.
    m_Comp.FBPublish.GetComponent<BoxCollider> ().enabled = m_Comp.m_FBBtRestore;
	}
}
