/*
 * Runs one battle level. Init builds the scene, the camera, the player and the quest and boss
 * systems, plus the monster and treasure-box systems for non-tutorial levels. Update then drives a
 * state machine from Opening through an optional begin story to Normal fighting, Dead, an optional
 * end story and Result. Every tick method returns at once while pause is set. While the story
 * script plays, only effects keep running. A level of 0 or below is the tutorial: it has no
 * GameLevel, so rewards, the result screen, the exit and the boss flow are skipped or replaced.
 * Inst exposes the running stage and is cleared by Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

// 戰鬥關卡
// 建立並串起主角, 怪物(自動生怪, 生怪樣板), 寶箱, 任務, BOSS, 場景, 新手教學, 掉寶, 飛行道具, 特效與飄字
// CGameApp: new CGameStage(); Init(level, sublevel); 每格 Update(), 約每秒 Update1FPS(), Update3FPS(), Update10FPS(); 離開時 Destroy()
public class CGameStage
{
	public enum eGameState
	{
		Opening,		// 戰鬥畫面尚未開啟 (開場動畫全程如此)
		BeginStory,		// 關卡開頭劇情
		Normal,			// 戰鬥中
		Dead,			// 主角死亡, 等死亡動畫
		EndStory,		// 關卡結尾劇情
		Result,			// 結算畫面 (過關, 死亡, 時間到)
	}

	enum eBossState
	{
		None,
		Trigger,		// 主角走到觸發點, 等 BossTriggerTime
		Fight,
		Bonus,			// BOSS 倒下, 撒獎勵, 倒數 BossBonusTime
	}

	/// <summary>
	/// Seconds the death animation gets before the tutorial revive or the result screen.
	/// </summary>
	private static readonly float m_DeadWaitTime = 2.0f;
	private static readonly float m_BonusDropTime = 1.0f;

	/// <summary>
	/// Set by Init and cleared by Destroy, so it is null between stages.
	/// </summary>
	private static CGameStage m_Inst;

	/// <summary>
	/// Shared by the boss bonus, monster drop, treasure-box and money rolls.
	/// </summary>
	public System.Random m_RandomNumber;

	private int m_Level;
	private int m_SubLevel;
	private eGameState m_GameState;
	private bool m_bPause;
	private GameLevel m_GameLevel;
	private CGameStageInfo m_GameStageInfo;
	private CScene m_Scene;
	private CGameLevelCamera m_GameLevelCamera;
	private CTextLabel m_TextLabel;
	private CPlayer m_MainPlayer;
	private CMonsterSystem m_MonsterSystem;
	private CTBoxSystem m_TBoxSystem;
	private CQuestSystem m_QuestSystem;
	private CBossSystem m_BossSystem;
	private CTutorialLevel m_TutorialLevel;
	private CUIStageFight m_UIStageFight;
	/// <summary>
	/// Destroy unregisters this watch variable from DebugConsole by its name.
	/// </summary>
	private WatchFloat m_LeftDistance;
	/// <summary>
	/// Holds 1 while an unused potion is available and 0 otherwise. The UI's PotionState uses its
	/// own 0/1/2 scale.
	/// </summary>
	private int m_PotionSlot;

	private List<CFlyItem> m_FlyItemList = new List<CFlyItem>();
	/// <summary>
	/// m_WaitFlyItemList and m_WaitFlyItemTime are parallel lists: entry i of one belongs to entry
	/// i of the other, so they are always added to and removed from together.
	/// </summary>
	private List<CFlyItem> m_WaitFlyItemList = new List<CFlyItem>();
	private List<float> m_WaitFlyItemTime = new List<float>();
	private List<CReward> m_RewardList = new List<CReward>();
	private List<CSfx> m_SfxList = new List<CSfx>();

	private eBossState m_BossState = eBossState.None;
	private float m_BossTriggerTimeCount;
	private float m_DeadWaitTimeCount;
	/// <summary>
	/// While this is above zero the scene stays black; _UpdateEffect counts it down.
	/// </summary>
	private float m_BlackTimeCount;

	public static CGameStage Inst
	{
		get { return m_Inst; }
	}

	public eGameState gamestate
	{
		get { return m_GameState; }
	}

	// 結算畫面開著時為 true, 世界停住
	public bool pause
	{
		get { return m_bPause; }
		set { m_bPause = value; }
	}

	public GameLevel gamelevel
	{
		get { return m_GameLevel; }
	}

	public CGameStageInfo GameStageInfo
	{
		get { return m_GameStageInfo; }
	}

	public CScene Scene
	{
		get { return m_Scene; }
	}

	public CGameLevelCamera GameLevelCamera
	{
		get { return m_GameLevelCamera; }
	}

	public CTextLabel TextLabel
	{
		get { return m_TextLabel; }
	}

	public CPlayer MainPlayer
	{
		get { return m_MainPlayer; }
	}

	public CMonsterSystem MonsterSystem
	{
		get { return m_MonsterSystem; }
	}

	public CQuestSystem QuestSystem
	{
		get { return m_QuestSystem; }
	}

	public CBossSystem BossSystem
	{
		get { return m_BossSystem; }
	}

	// 只有新手教學(第0關)才有
	public CTutorialLevel TutorialLevel
	{
		get { return m_TutorialLevel; }
	}

	// 戰鬥畫面, 由 CGameApp 設定; 開場動畫時為 null
	public CUIStageFight uifightstage
	{
		get { return m_UIStageFight; }
		set { m_UIStageFight = value; }
	}

	public WatchFloat LeftDistance
	{
		get { return m_LeftDistance; }
	}

	public List<CFlyItem> FlyItemList
	{
		get { return m_FlyItemList; }
	}

	public List<CReward> RewardList
	{
		get { return m_RewardList; }
	}

	// 1: 藥水欄有藥水
	public int PotionSlot
	{
		get { return m_PotionSlot; }
		set { m_PotionSlot = value; }
	}

	public void Init(int level, int sublevel)
	{
		m_Inst = this;
		m_RandomNumber = new System.Random();
		m_Level = level;
		m_SubLevel = sublevel;
		m_GameState = eGameState.Opening;
		m_bPause = false;

		// m_GameLevel or m_TutorialLevel must be set first, because _GetMaxTime and the
		// LevelDistance choice below read whichever one is non-null.
		if (level > 0)
		{
			// GameLevel is indexed from 0 while level and sublevel start at 1, so level 2,
			// sublevel 3 reads [1, 2].
			m_GameLevel = CGlobal.GameLevel[level - 1, sublevel - 1];
		}
		else
		{
			m_TutorialLevel = new CTutorialLevel();
		}

		m_GameStageInfo = new CGameStageInfo(_GetMaxTime());

		m_Scene = new CScene();
		m_Scene.LoadScene(level, sublevel);
		m_Scene.LevelDistance = (m_GameLevel != null) ? m_GameLevel.m_Distance : m_TutorialLevel.m_TutorialDistance;

		m_GameLevelCamera = new CGameLevelCamera();
		m_GameLevelCamera.Init();

		m_TextLabel = new CTextLabel();
		m_LeftDistance = new WatchFloat("LeftDistance");

		m_MainPlayer = new CPlayer();
		m_MainPlayer.Init();
		m_MainPlayer.SetScene(m_Scene);
		// The player stays hidden until _BeginFight.
		m_MainPlayer.show = false;

		m_MonsterSystem = new CMonsterSystem();
		m_TBoxSystem = new CTBoxSystem();
		// InitSpawnTemp takes the treasure-box system, so it runs after m_TBoxSystem.Init.
		if (m_GameLevel != null)
		{
			m_MonsterSystem.Init(m_GameLevel);
			m_TBoxSystem.Init(m_GameLevel, m_MonsterSystem);
			m_MonsterSystem.InitSpawnTemp(m_TBoxSystem);
		}

		m_QuestSystem = new CQuestSystem(m_GameLevel);
		// This needs both m_Scene and m_QuestSystem, so it runs only after both exist.
		_UpdatePlayerOutable();

		m_BossSystem = new CBossSystem();
		m_BossSystem.Init(level, sublevel);

		_UpdateLeftDistance();
	}

	public void Update()
	{
		if (m_bPause)
		{
			return;
		}

		// 劇情中由劇情控制相機, 場景與角色
		if (CGameApp.App.StoryScript.isPlaying)
		{
			_UpdateEffect();
			return;
		}

		switch (m_GameState)
		{
		case eGameState.Opening:
			if (m_UIStageFight != null && m_UIStageFight.Initialed)
			{
				_StartFight();
			}
			return;

		// BeginStory is reached here only after its story has finished. The break, unlike the
		// return statements, lets the world update in the same frame.
		case eGameState.BeginStory:
			_OnBeginStoryEnd();
			break;

		case eGameState.EndStory:
			_OnEndStoryEnd();
			return;

		case eGameState.Result:
			return;
		}

		m_MainPlayer.Update();
		m_MonsterSystem.Update();
		m_BossSystem.Update();
		_UpdateFlyItem();

		foreach (CReward reward in m_RewardList)
		{
			reward.Update();
		}

		// The tutorial script advances only during Normal, not while the player is Dead.
		if (m_TutorialLevel != null && m_GameState == eGameState.Normal)
		{
			m_TutorialLevel._TutorialProcess();
		}

		// The camera follows before _UpdateEffect, so shake and the floating labels, which are
		// placed through this camera, use this frame's position.
		m_GameLevelCamera.Follow(m_MainPlayer.transform.position.x, m_Scene.LevelDistance);
		_UpdateEffect();
		m_Scene.Update(m_GameLevelCamera, m_MainPlayer.Speed);
		_UpdateLeftDistance();

		// Dead counts down to the revive or the result screen. Normal runs the clock and checks
		// for the exit or the boss.
		if (m_GameState == eGameState.Dead)
		{
			_UpdateDead();
		}
		else if (m_GameState == eGameState.Normal)
		{
			_UpdateTime();
			_UpdateLevelEnd();
		}
	}

	public void Update1FPS()
	{
		if (m_bPause)
		{
			return;
		}

		m_MonsterSystem.Update1FPS();
	}

	public void Update3FPS()
	{
		if (m_bPause)
		{
			return;
		}

		m_MonsterSystem.Update3FPS();
		m_BossSystem.Update3FPS();
	}

	public void Update10FPS()
	{
		// Treasure boxes and the exit check run only during Normal fights in non-tutorial levels.
		if (m_bPause || m_GameState != eGameState.Normal || m_TutorialLevel != null)
		{
			return;
		}

		m_TBoxSystem.Update();
		_UpdatePlayerOutable();
	}

	public void OnDrawGizmos()
	{
		m_MainPlayer.OnDrawGizmos();
		m_MonsterSystem.OnDrawGizmos();
		m_BossSystem.OnDrawGizmos();

		foreach (CFlyItem item in m_FlyItemList)
		{
			item.OnDrawGizmos();
		}
	}

	public void Destroy()
	{
		if (CGameApp.App.StoryScript.isPlaying)
		{
			CGameApp.App.StoryScript.Stop();
		}

		CGameApp.App.StopSound(CBGMList.eSOUNDCHANNEL.CHARGE);
		CGameApp.App.StopSound(CBGMList.eSOUNDCHANNEL.LASERATTACK);

		// Fly items, rewards, effects and labels are destroyed before the systems and camera they
		// were created under.
		_DestroyObjects();

		m_MainPlayer.Destroy();
		m_MonsterSystem.Destroy();
		m_BossSystem.Destroy();
		m_Scene.Destroy();
		m_GameLevelCamera.Destroy();

		DebugConsole.UnRegisterWatchVar(m_LeftDistance.Name);

		m_Inst = null;
	}

	#region fight flow

	// 戰鬥畫面開啟後: 先播開頭劇情, 再開打
	void _StartFight()
	{
		m_QuestSystem.Init();
		_ResetPotionSlot();

		if (m_GameLevel != null && m_GameLevel.m_BeginStory > 0)
		{
			m_GameState = eGameState.BeginStory;
			CGameApp.App.StoryScript.Play(m_GameLevel.m_BeginStory);
		}
		else
		{
			_BeginFight();
		}
	}

	void _OnBeginStoryEnd()
	{
		// _StartFight enters BeginStory only when a GameLevel exists, so this 1-based record index
		// is reached only for real levels.
		CGameApp.App.gameinfo.CurrentJobInfo.LevelRecord[m_Level - 1, m_SubLevel - 1].BeginStoryPlayed = true;

		// 劇情開始時把 BOSS 清掉了
		m_BossSystem.Init(m_Level, m_SubLevel);

		_BeginFight();
	}

	/// <summary>
	/// Shows the player and switches to Normal. For real levels it also restarts monster auto-spawn
	/// and resets treasure boxes.
	/// </summary>
	void _BeginFight()
	{
		m_GameState = eGameState.Normal;
		m_MainPlayer.show = true;

		if (m_GameLevel != null)
		{
			m_MonsterSystem.AutoSpawnDisabled = false;
			m_TBoxSystem.Reset();
		}
	}

	void _UpdateTime()
	{
		// The clock is frozen during the boss bonus countdown, so the level cannot time out while
		// rewards are falling.
		if (m_BossState == eBossState.Bonus)
		{
			return;
		}

		m_GameStageInfo.Time -= Time.deltaTime;
		if (m_GameStageInfo.Time <= 0.0f)
		{
			// The clock is clamped at 0. In the tutorial it stays at 0 with no result screen, and
			// the fight continues.
			m_GameStageInfo.Time = 0.0f;

			if (m_TutorialLevel == null)
			{
				_OpenResult();
			}
		}
	}

	void _UpdateDead()
	{
		m_DeadWaitTimeCount -= Time.deltaTime;
		if (m_DeadWaitTimeCount > 0.0f)
		{
			return;
		}

		// 新手教學沒有結算畫面, 直接復活
		if (m_TutorialLevel != null)
		{
			m_MainPlayer.RecoverStatus();
			m_GameState = eGameState.Normal;
		}
		else
		{
			_OpenResult();
		}
	}

	void _UpdateLevelEnd()
	{
		if (m_GameState != eGameState.Normal)
		{
			return;
		}

		// 走出關卡出口
		if (m_Scene.PlayerOutable && m_MainPlayer.transform.position.x >= m_Scene.LevelDistance)
		{
			_LevelEnd();
			return;
		}

		if (!_IsBossLevel())
		{
			return;
		}

		// None becomes Trigger once the player passes BossTriggerPosition. Trigger counts
		// BossTriggerTime down, then enables the boss and its HP bar. Fight has no case here: only
		// OnBossBonus moves it on to Bonus, which waits for the UI countdown.
		switch (m_BossState)
		{
		case eBossState.None:
			if (m_MainPlayer.transform.position.x >= CGlobal.GameInfoTable.BossTriggerPosition)
			{
				m_BossState = eBossState.Trigger;
				m_BossTriggerTimeCount = CGlobal.GameInfoTable.BossTriggerTime;
			}
			break;

		case eBossState.Trigger:
			m_BossTriggerTimeCount -= Time.deltaTime;
			if (m_BossTriggerTimeCount <= 0.0f)
			{
				m_BossState = eBossState.Fight;
				m_BossSystem.Enable = true;
				m_UIStageFight.EnableBossHPBar(true);
				NGUITools.SetActive(m_UIStageFight.Comp.BossHealthBar, true);
			}
			break;

		case eBossState.Bonus:
			if (m_UIStageFight.TimeCount.Finished)
			{
				_LevelEnd();
			}
			break;
		}
	}

	// 過關: 有結尾劇情先播劇情, 再開結算畫面
	void _LevelEnd()
	{
		// m_GameLevel is dereferenced without a check. This is reached only through the exit,
		// which needs a GameLevel, or through a boss level, which _IsBossLevel limits to real
		// levels.
		m_MonsterSystem.AutoSpawnDisabled = true;

		if (m_GameLevel.m_EndStory > 0)
		{
			EndStoryStart();
			CGameApp.App.StoryScript.Play(m_GameLevel.m_EndStory);
		}
		else
		{
			_OpenResult();
		}
	}

	// 接著要播的劇情當作結尾劇情, 播完開結算畫面
	public void EndStoryStart()
	{
		// Update calls _OnEndStoryEnd on the first frame after the story stops, so the result
		// screen opens after whatever story the caller plays.
		m_GameState = eGameState.EndStory;
		_StopPlayerAction();
		m_MainPlayer.show = false;
	}

	void _OnEndStoryEnd()
	{
		// EndStoryPlayed is recorded only when the level defines its own end story. A story
		// started through EndStoryStart alone does not mark it.
		if (m_GameLevel != null && m_GameLevel.m_EndStory > 0)
		{
			CGameApp.App.gameinfo.CurrentJobInfo.LevelRecord[m_Level - 1, m_SubLevel - 1].EndStoryPlayed = true;
		}

		m_MainPlayer.show = true;
		_OpenResult();
	}

	// 結算畫面依 剩餘時間 / 主角死亡 判斷 時間到 / 失敗 / 過關
	void _OpenResult()
	{
		// Result makes Update return early. The CLEAR stage is shown after this state is set.
		m_GameState = eGameState.Result;
		m_MonsterSystem.AutoSpawnDisabled = true;
		_StopPlayerAction();

		// 失敗(死亡或時間到)次數: 到 HelpUpgradeTriggerTimes 次, 結算畫面與升級介面會提示去升級
		if (m_GameStageInfo.Time <= 0.0f || m_MainPlayer.IsDead())
		{
			CGameApp.App.HelpUpgradeCount++;
		}

		CGameApp.App.SetStage(CGameApp.Stage.CLEAR);
	}

	void _StopPlayerAction()
	{
		m_MainPlayer.EndLaserAttack();
		m_MainPlayer.EnableChargeSfx(0, false);
	}

	public void OnPlayerDead()
	{
		m_GameState = eGameState.Dead;
		m_DeadWaitTimeCount = m_DeadWaitTime;
		m_MonsterSystem.AutoSpawnDisabled = true;
	}

	// 結算畫面(失敗或時間到)花寶石接關
	public void ContinueFromDead()
	{
		m_MainPlayer.RecoverStatus();
		m_MainPlayer.GlobalSpInvincibleDuration = CGlobal.GameInfoTable.RecoverInvincibleTime;

		// The clock is refilled only if it had run out. A death with time left keeps the remaining
		// time.
		if (m_GameStageInfo.Time <= 0.0f)
		{
			m_GameStageInfo.Time = CGlobal.GameInfoTable.Reward_Time;
		}

		m_GameState = eGameState.Normal;
		// Auto-spawn stays off during the boss bonus, so continuing there does not bring monsters
		// back.
		if (m_GameLevel != null && m_BossState != eBossState.Bonus)
		{
			m_MonsterSystem.AutoSpawnDisabled = false;
		}

		CGameApp.App.PlayBGM(1);
	}

	// 從暫停或結算畫面重新開始本關 (不再播開頭劇情)
	public void Restart()
	{
		// The rollback runs on the old stage info before it is replaced by a fresh one with the
		// full time.
		m_GameStageInfo.RollbackAmmoSP();
		m_GameStageInfo = new CGameStageInfo(_GetMaxTime());

		m_MonsterSystem.DespawnAll();
		_DestroyObjects();

		m_BossSystem.Restart();
		// The boss is rebuilt and m_BossState returns to None, so the trigger point has to be
		// reached again.
		m_BossSystem.Init(m_Level, m_SubLevel);
		m_BossState = eBossState.None;

		m_QuestSystem.Init();
		_UpdatePlayerOutable();

		_StopPlayerAction();
		CGameApp.App.ResetPlayerControl();
		m_MainPlayer.RestoreStatus();
		m_MainPlayer.GlobalSpInvincibleDuration = 0.0f;
		m_MainPlayer.Teleport(CScene.InitPoint.x, CScene.InitPoint.y);

		if (m_TutorialLevel != null)
		{
			m_TutorialLevel.Reset();
		}

		m_UIStageFight.TimeCount_Init();
		// The GO symbol shows for 5 seconds in normal levels and almost none in the tutorial.
		m_UIStageFight.ShowGoSymbol(m_TutorialLevel == null ? 5.0f : 0.001f);
		m_UIStageFight.EnableBossHPBar(false);
		NGUITools.SetActive(m_UIStageFight.Comp.BossHealthBar, false);
		m_UIStageFight.InvincibleTime.Disable();
		m_UIStageFight.ClearAllMessage();
		_ResetPotionSlot();

		CGameApp.App.PlayBGM(1);

		// _BeginFight sets Normal directly, so a restart never replays the begin story.
		_BeginFight();
	}

	// 放棄本關 (回選關): 本關用掉的彈藥與SP還回去
	public void ResignGame()
	{
		m_GameStageInfo.RollbackAmmoSP();
	}

	#endregion

	#region boss

	bool _IsBossLevel()
	{
		// The boss level is the last sublevel of a real level; the tutorial never counts.
		return m_GameLevel != null && m_SubLevel == CGlobal.m_MaxStageSubLevel;
	}

	// BOSS 倒下: 撒獎勵, 倒數後過關
	public void OnBossBonus()
	{
		m_BossState = eBossState.Bonus;
		m_MonsterSystem.AutoSpawnDisabled = true;
		m_UIStageFight.EnableBossHPBar(false);

		GameInfoTable table = CGlobal.GameInfoTable;
		// The rewards spray from the screen centre: a left bound of 620 and a width of 480 give x
		// = 860.
		float x = m_GameLevelCamera.GetLeftBound() + m_GameLevelCamera.tk2dCamera.ScaledResolution.x * 0.5f;
		for (int i = 0; i < table.BossBonusNumber; ++i)
		{
			// Next(0, 2) returns 0 or 1, so each reward picks either line with even odds.
			bool bFirstLine = m_RandomNumber.Next(0, 2) == 0;
			float y = bFirstLine ? CScene.LineHeight1 : CScene.LineHeight2;

			CReward reward = new CReward();
			reward.InitSpray(table.GetRewardByTBoxRate(m_RandomNumber.Next(0, table.TBoxRateTotal)), x, y, bFirstLine);
			reward.PlayDropAnimationSpray(1.0f, y, bFirstLine, m_BonusDropTime);
			m_RewardList.Add(reward);
		}

		// _UpdateLevelEnd ends the level once this countdown reports Finished.
		m_UIStageFight.TimeCount.TimeCount = table.BossBonusTime;
		m_UIStageFight.TimeCount.Run();
		m_UIStageFight.TimeCount.Show();
	}

	#endregion

	#region reward

	// 打死怪物 (在怪物列表的迴圈裡呼叫, 這裡不能生怪)
	public void OnMonsterDead(CMonster mob, CDamageUnit unit)
	{
		GameInfoTable table = CGlobal.GameInfoTable;
		float x = mob.transform.position.x;
		bool bFirstLine = mob.AtFirstLine;

		// 寶箱: 開出獎勵, 不算擊殺
		if (mob.FightAttr.DataEntry.m_Type == (int)CMonster.eMobType.TBOX)
		{
			CReward.eReward type = table.GetRewardByTBoxRate(m_RandomNumber.Next(0, table.TBoxRateTotal));
			_DropReward(type, x, bFirstLine, unit.Direction);

			if (m_TutorialLevel != null)
			{
				m_TutorialLevel.m_RewardType = type;
			}
			return;
		}

		m_GameStageInfo.KillCount++;

		// In the tutorial, kills are counted but drop nothing.
		if (m_TutorialLevel != null)
		{
			return;
		}

		// 收集任務指定的怪物依機率掉任務物品, 否則依機率掉錢
		CollectionQuest quest = m_GameLevel.m_CollectionQuestSetting;
		// m_ItemRate works as a percentage: a rate of 30 passes for the rolls 0–29, so 30 in 100.
		if (quest.m_Enable && mob.FightAttr.TypeID == quest.m_MonsterID && m_RandomNumber.Next(0, 100) < quest.m_ItemRate)
		{
			// This relies on CollectionItem1..3 being consecutive enum values: item id 2 gives
			// CollectionItem2.
			_DropReward(CReward.eReward.CollectionItem1 + (quest.m_ItemID - 1), x, bFirstLine, unit.Direction);
		}
		else if (table.GetRewardByTMonsterRate(m_RandomNumber.Next(0, table.TMonsterRateTotal)) == CReward.eReward.Money)
		{
			_DropReward(CReward.eReward.Money, x, bFirstLine, unit.Direction);
		}
	}

	void _DropReward(CReward.eReward type, float x, bool bFirstLine, float direction)
	{
		CReward reward = new CReward();
		reward.Init(type, x, bFirstLine);
		reward.PlayDropAnimation(direction);
		m_RewardList.Add(reward);
	}

	// 點到獎勵 (CPlayerControler 之後自己移出列表並刪除物件)
	public void OnPickReward(int index, CReward r)
	{
		GameInfoTable table = CGlobal.GameInfoTable;
		CGameInfo info = CGameApp.App.gameinfo;
		CPlayerFightAttr attr = m_MainPlayer.FightAttr;

		switch (r.Type)
		{
		case CReward.eReward.Money:
			m_GameStageInfo.Money += _GetRewardMoney();
			break;
		case CReward.eReward.MoreMoney:
			m_GameStageInfo.Money += (int)(_GetRewardMoney() * table.TreasureBoxMoneyRatio);
			break;
		case CReward.eReward.HP:
			attr.FullHP();
			break;
		case CReward.eReward.Ammo:
			attr.AmmoNum += table.Reward_Ammo;
			break;
		case CReward.eReward.AddTime:
			m_GameStageInfo.Time += table.Reward_Time;
			break;
		case CReward.eReward.SpAttackCount:
			{
				int sp = info.CurrentJobSpAttack;
				info.AddCurrentJobSPAttack(table.Reward_SpAttack, CJobInfo.CheckSPLimitType.Check);
				m_GameStageInfo.GetSP += table.Reward_SpAttack;
				// OutLimitSP collects the part of the reward that did not fit. With SP 8 and a
				// reward of 3, if the job ends at 10, then 8 + 3 - 10 = 1 is added.
				m_GameStageInfo.OutLimitSP += sp + table.Reward_SpAttack - info.CurrentJobSpAttack;
			}
			break;
		case CReward.eReward.Diamond:
			m_GameStageInfo.Diamond += table.Reward_Diamond;
			break;
		case CReward.eReward.CollectionItem1:
			m_QuestSystem.CollectionItemNum[0] += table.Reward_CollectionItem1;
			break;
		case CReward.eReward.CollectionItem2:
			m_QuestSystem.CollectionItemNum[1] += table.Reward_CollectionItem2;
			break;
		case CReward.eReward.CollectionItem3:
			m_QuestSystem.CollectionItemNum[2] += table.Reward_CollectionItem3;
			break;
		}

		CGameApp.App.PlaySound(table.GetRewardSound);
	}

	int _GetRewardMoney()
	{
		Reward reward = (m_GameLevel != null) ? m_GameLevel.m_Reward : new Reward();
		// The upper bound of Next is exclusive, so the result covers m_Money ± m_MoneyOffset
		// inclusive: 50 with offset 5 gives 45 to 55.
		return reward.m_Money + m_RandomNumber.Next(-reward.m_MoneyOffset, reward.m_MoneyOffset + 1);
	}

	// 戰鬥畫面的藥水欄
	public void OnClickPotionSlot()
	{
		if (m_PotionSlot <= 0 || m_GameState != eGameState.Normal)
		{
			return;
		}

		CPlayerFightAttr attr = m_MainPlayer.FightAttr;
		// The amount healed is taken before FullHP, so the label shows exactly the HP restored.
		int addvalue = attr.MaxHP - attr.HP;
		attr.FullHP();
		m_PotionSlot = 0;

		m_TextLabel.Create(m_MainPlayer.Position, "+" + addvalue.ToString(), new Color(154f / 255, 252f / 255, 135f / 255));
		CGameApp.App.PlaySound(CGlobal.GameInfoTable.GetRewardSound);

		m_UIStageFight.PotionState = 1;
	}

	// 有藥水欄升級的話每次開打都有一瓶 (戰鬥畫面: 0 沒有藥水欄, 1 用掉了, 2 有藥水)
	void _ResetPotionSlot()
	{
		// The slot is refilled at every fight start and restart, so at most one potion is
		// available per attempt.
		m_PotionSlot = CGameApp.App.gameinfo.CurrentJobInfo.GetNewSkillLevel(CFight.eSkillLvType.PotionSlot) > 0 ? 1 : 0;
		m_UIStageFight.PotionState = m_PotionSlot > 0 ? 2 : 0;
	}

	#endregion

	#region quest, score

	int _GetCollectionItemNum()
	{
		// Item ids start at 1. An id outside the array falls back to slot 0 instead of throwing.
		int id = m_GameLevel.m_CollectionQuestSetting.m_ItemID - 1;
		if (id < 0 || id >= m_QuestSystem.CollectionItemNum.Length)
		{
			id = 0;
		}
		return m_QuestSystem.CollectionItemNum[id];
	}

	// 出口: BOSS關與新手教學沒有出口; 收集任務收集夠了才能出去
	void _UpdatePlayerOutable()
	{
		// Update10FPS recomputes this, so the exit opens during the fight as soon as enough items
		// are collected.
		bool bOutable = m_GameLevel != null && !_IsBossLevel();

		if (bOutable && m_QuestSystem.GetMainQuest() == (int)CQuestSystem.eQuestType.COLLECTION &&
			m_QuestSystem.isQuestEnable(CQuestSystem.eQuestType.COLLECTION))
		{
			bOutable = _GetCollectionItemNum() >= m_GameLevel.m_CollectionQuestSetting.m_ItemNum;
		}

		m_Scene.PlayerOutable = bOutable;
	}

	// 時間分數 = 剩餘秒數 x 任務類型的比率; 關卡分數 = 擊殺 + 收集 + BOSS 獎勵
	public void GetStageScore(out int timeScore, out int levelScore)
	{
		timeScore = 0;
		levelScore = 0;

		if (m_GameLevel == null)
		{
			return;
		}

		GameInfoTable table = CGlobal.GameInfoTable;
		// The remaining time is truncated: 42.9 seconds counts as 42, and a ratio of 10 gives a
		// time score of 420.
		int restTime = (int)m_GameStageInfo.Time;
		int quest = m_QuestSystem.GetMainQuest();

		int timeRatio = table.TimeScoreRatio;
		if (quest == (int)CQuestSystem.eQuestType.TIME)
		{
			timeRatio = table.LimitTimeScoreRatio;
		}
		else if (quest == (int)CQuestSystem.eQuestType.COLLECTION)
		{
			timeRatio = table.CollectTimeScoreRatio;
		}
		else if (quest == (int)CQuestSystem.eQuestType.BOSS)
		{
			timeRatio = table.BossRestTimeBonus;
		}
		timeScore = restTime * timeRatio;

		levelScore = m_GameStageInfo.KillCount * table.KillScoreRatio;

		if (m_QuestSystem.isQuestEnable(CQuestSystem.eQuestType.COLLECTION))
		{
			levelScore += _GetCollectionItemNum() * table.CollectScore;
		}

		// The boss bonuses apply only if the boss was beaten. The no-SP bonus requires that no SP
		// was used in this attempt.
		if (m_BossState == eBossState.Bonus)
		{
			levelScore += table.BossKillScoreRatio;
			levelScore += (int)(table.BossRestHPBonus * m_MainPlayer.FightAttr.HPPercent);
			if (m_GameStageInfo.UseSP == 0)
			{
				levelScore += table.BossUseSPBonus;
			}
		}
	}

	#endregion

	#region fly item, sfx, message

	// 飛行道具: 等 delaySec 秒(隱藏)後才開始飛
	public void InsertFlyItem(CFlyItem item, float delaySec)
	{
		// With no delay, the item stays visible and moves to the active list on the next
		// _UpdateFlyItem.
		if (delaySec > 0.0f)
		{
			item.Show(false);
		}
		m_WaitFlyItemList.Add(item);
		m_WaitFlyItemTime.Add(delaySec);
	}

	void _UpdateFlyItem()
	{
		// Walking backwards lets RemoveAt run without skipping entries. Both parallel lists lose
		// the same index.
		for (int i = m_WaitFlyItemList.Count - 1; i >= 0; --i)
		{
			m_WaitFlyItemTime[i] -= Time.deltaTime;
			if (m_WaitFlyItemTime[i] <= 0.0f)
			{
				CFlyItem item = m_WaitFlyItemList[i];
				item.Show(true);
				m_FlyItemList.Add(item);
				m_WaitFlyItemList.RemoveAt(i);
				m_WaitFlyItemTime.RemoveAt(i);
			}
		}

		// Items released above are updated in the same call.
		foreach (CFlyItem item in m_FlyItemList)
		{
			item.Update();
		}

		// Finished items are removed in a separate backward pass, not inside the foreach, because
		// a List cannot change while it is enumerated.
		for (int i = m_FlyItemList.Count - 1; i >= 0; --i)
		{
			if (m_FlyItemList[i].NeedDestroy)
			{
				m_FlyItemList[i].Destroy();
				m_FlyItemList.RemoveAt(i);
			}
		}
	}

	public void PlaySfx(string name, float x, float y, bool bFirstLine)
	{
		_PlaySfx(name, x, y, bFirstLine, 0.0f, true);
	}

	public void PlaySfx(string name, float x, float y, bool bFirstLine, float sec)
	{
		_PlaySfx(name, x, y, bFirstLine, sec, true);
	}

	public void PlaySfx(string name, float x, float y, bool bFirstLine, bool bFaceRight)
	{
		_PlaySfx(name, x, y, bFirstLine, 0.0f, bFaceRight);
	}

	// 關卡的一次性特效, 播完刪除
	void _PlaySfx(string name, float x, float y, bool bFirstLine, float sec, bool bFaceRight)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		CSfx sfx = new CSfx();
		// A positive sec selects the timed Init overload. A negative return means it failed, and
		// the half-built effect is destroyed.
		int ret = (sec > 0.0f) ? sfx.Init(name, x, y, bFirstLine, sec) : sfx.Init(name, x, y, bFirstLine);
		if (ret < 0)
		{
			sfx.Destroy();
			return;
		}

		sfx.FaceRight = bFaceRight;
		m_SfxList.Add(sfx);
	}

	// SP 攻擊時場景變黑 sec 秒
	public void TweenBlack(float sec)
	{
		m_Scene.blackcolor = true;
		// A later call replaces the remaining time rather than adding to it.
		m_BlackTimeCount = sec;
	}

	public void AddMessage(string s)
	{
		if (m_UIStageFight != null)
		{
			m_UIStageFight.AddMessage(s);
		}
	}

	public void UpdateControlType()
	{
		if (m_UIStageFight != null)
		{
			m_UIStageFight.UpdateControlType();
		}
	}

	/// <summary>
	/// Also called while a story plays, so effects, labels, shake and blackout keep animating then.
	/// </summary>
	void _UpdateEffect()
	{
		for (int i = m_SfxList.Count - 1; i >= 0; --i)
		{
			CSfx sfx = m_SfxList[i];
			sfx.Update();
			if (!sfx.Playing)
			{
				sfx.Destroy();
				m_SfxList.RemoveAt(i);
			}
		}

		m_TextLabel.Update();
		m_GameLevelCamera.Update();

		if (m_BlackTimeCount > 0.0f)
		{
			m_BlackTimeCount -= Time.deltaTime;
			if (m_BlackTimeCount <= 0.0f)
			{
				m_Scene.blackcolor = false;
			}
		}
	}

	#endregion

	float _GetMaxTime()
	{
		return (m_GameLevel != null) ? m_GameLevel.m_MaxTime : m_TutorialLevel.m_TutorialTime;
	}

	void _UpdateLeftDistance()
	{
		m_LeftDistance.Value = m_Scene.LevelDistance - m_MainPlayer.transform.position.x;
	}

	void _DestroyObjects()
	{
		// Both active and still-waiting fly items are destroyed, and both parallel lists are
		// cleared.
		foreach (CFlyItem item in m_FlyItemList)
		{
			item.Destroy();
		}
		m_FlyItemList.Clear();

		foreach (CFlyItem item in m_WaitFlyItemList)
		{
			item.Destroy();
		}
		m_WaitFlyItemList.Clear();
		m_WaitFlyItemTime.Clear();

		foreach (CReward reward in m_RewardList)
		{
			reward.Destroy();
		}
		m_RewardList.Clear();

		foreach (CSfx sfx in m_SfxList)
		{
			sfx.Destroy();
		}
		m_SfxList.Clear();

		m_TextLabel.DestroyAll();
	}
}
