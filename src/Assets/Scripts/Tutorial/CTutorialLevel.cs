/*
 * Runs a scripted tutorial fight as a state machine stepped by _TutorialProcess, which uses
 * Time.deltaTime and so is meant to be called once per frame. eTutorialState holds the current
 * lesson and m_TutorialSubState the setup step, wait or frame count inside it; each transition
 * sets the next lesson and zeroes the sub-state, so that lesson's setup branch runs on the next
 * call. Lessons gate buttons through uifightstage's Tutorial input calls, spawn monsters with AI
 * off, move a pointer arrow and its shadow, and clamp the player's x. The Start lesson saves the
 * real ammo and SP before topping them up; Reset restores them and rewinds.
 */
using UnityEngine;

/// <summary>
/// All lesson progress lives in instance fields, so the caller has to keep the same instance across
/// frames for the sequence to advance.
/// </summary>
public class CTutorialLevel
{
	/// <summary>
	/// Values are listed in the order the lessons normally run; the only branch is after melee,
	/// where a fighter goes to counterAttack and an archer or mage goes straight to range. finish
	/// sets no next state and stays until the player leaves.
	/// </summary>
	public enum eTutorialState
	{
		Start,
		forward,
		backward,
		changelineup,
		changelinedown,
		dash,
		pause,
		melee,
		counterAttack,
		range,
		charge,
		box,
		sp,
		finish
	}

	/// <summary>
	/// Public, so other code can read or set the lesson; setting it without zeroing
	/// m_TutorialSubState would skip the new lesson's setup branch, which only runs when the
	/// sub-state is 0.
	/// </summary>
	public eTutorialState m_TutorialState;
	/// <summary>
	/// Its meaning differs per lesson: in Start and pause it counts calls (the touch hint appears
	/// at 40 and 30), in changelinedown and dash it counts up to 30 before input opens, in dash 100
	/// to 130 counts calls after the dash, and elsewhere it is a step index. Lessons test it with a
	/// chain of plain ifs, so one call can run several steps when a step increments it.
	/// </summary>
	private int m_TutorialSubState;

	public int m_TutorialDistance = 1800;
	public int m_TutorialTime = 300;
	
	private bool m_TutorialLevelOn = true;
	/// <summary>
	/// Id from the most recent MonsterSystem.Spawn call, or -1 when spawning failed; MonsterSpawn
	/// writes it and callers read it straight after, so it only ever describes the last spawn.
	/// </summary>
	private int m_MonsterID = -1;
	
	/// <summary>
	/// After the Start lesson this points at the prefab clone's child named arrowbase, not at the
	/// clone itself; Destroy relies on that by destroying the parent.
	/// </summary>
	private GameObject m_TutorialArrowObj = null;
	/// <summary>
	/// Likewise points at the child fist1shadow of its own clone, whose sibling fist1 is switched
	/// off in the Start lesson.
	/// </summary>
	private GameObject m_TutorialArrowShadowObj = null;
	
	/// <summary>
	/// Used only in backward: it follows the player until the player moves left of it, and at that
	/// point the dark overlay is hidden. Example: entering at x 380 and stepping to 370 gives 370
	/// &lt; 380, so the overlay goes off.
	/// </summary>
	private Vector3 m_TutorialPlayerTempPos;

	/// <summary>
	/// Seconds to wait after a lesson's kill target is met before moving on; the sp lesson waits
	/// this plus 2, that is 3.5 seconds.
	/// </summary>
	private float m_KillWaitTime = 1.5f;
	
	/// <summary>
	/// Taken from the app object in the Start lesson; its m_BtAtk1Press and m_BtAtk2Press flags are
	/// polled to see whether the short or long attack button is down.
	/// </summary>
	private CPlayerControler m_PlayerControl = null;
	/// <summary>
	/// Shared seconds counter fed by Time.deltaTime; lessons zero it on entry or after use and
	/// reuse it for hint delays, the charge hold and the post-kill wait.
	/// </summary>
	private float m_Count = 0;
	
	/// <summary>
	/// Real ammo and SP saved in the Start lesson before both are raised to their maximum; Reset
	/// writes them back.
	/// </summary>
	private int m_RealArrowsCount = 0;
	private int m_RealSpAttackValue = 0;

	/// <summary>
	/// Within this class it is only ever set to Num; the box lesson waits for it to hold any other
	/// value, so progress there depends on another writer of this public field.
	/// </summary>
	public CReward.eReward m_RewardType = CReward.eReward.Num;

	/// <summary>
	/// Monster from the latest single lesson spawn; the arrow is moved to its position each call
	/// until the kill target is met.
	/// </summary>
	private CMonster m_Monster = null;

	//CounterAttack
	private GameObject m_fire = null;

	/// <summary>
	/// Monster id passed to most lesson spawns; counterAttack and box pass their own ids directly.
	/// </summary>
	int m_SlimeID = 34;

	//Reward
	private GameObject m_BoxReward = null;

	/// <summary>
	/// True from the attack press after the counter-attack hint until the projectile is gone; while
	/// true the projectile is no longer held 160 units ahead of the player.
	/// </summary>
	private bool m_CounterAttack = false;
	/// <summary>
	/// Counts calls on which the projectile has been held back; the hint block runs only when it
	/// equals exactly 1, so the message and input switch happen once per hold rather than on every
	/// call.
	/// </summary>
	private int m_AttackHint = 0;

	/// <summary>
	/// Cumulative KillCount value a lesson waits for, compared with ==. For a fighter it goes 1, 2,
	/// 3, 4, 4, 8 across melee, counterAttack, range, charge, box and sp; archer and mage skip
	/// counterAttack and go 1, 2, 3, 3, 7.
	/// </summary>
	private int m_KillNum = 0;
	/// <summary>
	/// Player position recorded when a lesson starts; spawn offsets and the x clamp window of that
	/// lesson are measured from it.
	/// </summary>
	private Vector3 m_RefPlayerPos;

	public bool TutorialLevelOn
	{
		get{ return m_TutorialLevelOn;}
		set{ m_TutorialLevelOn = value;}
	}

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}

	/// <summary>
	/// Spawns a monster, stores its id in m_MonsterID for the caller to Get right after, and when
	/// spawning worked turns it to the given side and disables its AI; counterAttack is the lesson
	/// that later switches AI back on. bAutoDespawn is forwarded to Spawn unchanged.
	/// </summary>
	void MonsterSpawn(int id, float x, bool bFirstLine, bool bfaceRight, bool bAutoDespawn)
	{
		m_MonsterID = CGameStage.Inst.MonsterSystem.Spawn(id, x, bFirstLine, bAutoDespawn);

		if(m_MonsterID != -1)
		{
			CGameStage.Inst.MonsterSystem.Get(m_MonsterID).FaceTo(bfaceRight);
			CGameStage.Inst.MonsterSystem.Get(m_MonsterID).DisableAI = true;
		}
	}
	
	/// <summary>
	/// Sets both move circle sprites' alpha to 1 while keeping their RGB, making them fully opaque;
	/// lessons call it whenever they open input for control type 0. A circle without a UISprite is
	/// skipped through Unity's object-to-bool check.
	/// </summary>
	private void showTypeACircle() 
	{
		UISprite cBtSpriteCircle1 = null;
		cBtSpriteCircle1 = CGameStage.Inst.uifightstage.Comp.Circle1.GetComponent<UISprite>();
		if(cBtSpriteCircle1)
		{
			cBtSpriteCircle1.color = new Color(cBtSpriteCircle1.color.r, cBtSpriteCircle1.color.g, cBtSpriteCircle1.color.b, 1);
		}
			
		UISprite cBtSpriteCircle2 = null;
		cBtSpriteCircle2 = CGameStage.Inst.uifightstage.Comp.Circle2.GetComponent<UISprite>();
		if(cBtSpriteCircle2)
		{
			cBtSpriteCircle2.color = new Color(cBtSpriteCircle2.color.r, cBtSpriteCircle2.color.g, cBtSpriteCircle2.color.b, 1);
		}
	}
	
	/// <summary>
	/// Advances the tutorial by one call. Only the current lesson's case runs; a case that changes
	/// m_TutorialState does not run the new case in the same call, so the new lesson's setup
	/// happens on the next call. Most cases then clamp the player's x into a window, some only on
	/// calls that do not transition.
	/// </summary>
	public void _TutorialProcess()
	{
		switch(m_TutorialState)
		{
		case eTutorialState.Start:
			{
				// Setup runs on the first call only: reward and counter-attack state are cleared,
				// all input is turned off, the dark overlay is shown with its collider on so taps
				// on it are caught, and the SP display is hidden until the sp lesson.
				if(m_TutorialSubState == 0)
				{	
					m_RewardType = CReward.eReward.Num;
					m_CounterAttack = false;
					m_AttackHint = 0;
					
					// The exit button is shown here but disabled again below, and only the finish
					// lesson enables it and its input again.
					CGameStage.Inst.uifightstage.Comp.Exit.gameObject.SetActiveRecursively(true);
					CGameStage.Inst.uifightstage.Comp.ExitText.text = CGlobal.GetStringValue("exit");
					CGameStage.Inst.uifightstage.TutorialDisableAllInput();
					
					//秀START
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.Black.collider.enabled = true;
					CGameStage.Inst.uifightstage.Comp.SpAttackValue.enabled = false;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_start"));

					//箭頭
					m_TutorialArrowObj = Object.Instantiate(Resources.Load("Boss/fistsymbol")) as GameObject;
					// The clone is looked up through GameObject.Find paths built from its own
					// name, so the prefab must contain children named danger and arrowbase; the
					// field is then rebound to arrowbase, whose parent is the clone that Destroy
					// later removes. The arrow starts hidden at local x 400.
					if(m_TutorialArrowObj)
					{
						//關閉驚嘆號
						GameObject cDangerSymbol = GameObject.Find(m_TutorialArrowObj.name + "/danger");
						cDangerSymbol.active = false;
						
						//箭頭發光
						m_TutorialArrowObj = GameObject.Find(m_TutorialArrowObj.name + "/arrowbase");
						m_TutorialArrowObj.transform.localRotation = new Quaternion(0, 0, 180, 0);
						m_TutorialArrowObj.transform.localPosition = new Vector3(400, 140, 50);
						m_TutorialArrowObj.SetActiveRecursively(false);
					}
					
					//箭頭影子
					m_TutorialArrowShadowObj = Object.Instantiate(Resources.Load("Boss/boss1fist1")) as GameObject;
					// Same pattern for the shadow: fist1 is hidden, the field is rebound to
					// fist1shadow, placed 90 units below the arrow (y 50 against 140) and hidden.
					if(m_TutorialArrowShadowObj)
					{
						GameObject fist = GameObject.Find(m_TutorialArrowShadowObj.name + "/fist1");
						fist.active = false;
						
						//箭頭影子
						m_TutorialArrowShadowObj = GameObject.Find(m_TutorialArrowShadowObj.name + "/fist1shadow");
						m_TutorialArrowShadowObj.transform.localPosition = new Vector3(400, 50, 50);
						m_TutorialArrowShadowObj.active = false;
					}
					
					// The real ammo and SP are read before the two top-ups below overwrite them,
					// so this order must stay.
					m_PlayerControl = CGameApp.App.GetComponent<CPlayerControler>();
					m_RealArrowsCount = CGameStage.Inst.MainPlayer.FightAttr.AmmoNum;
					m_RealSpAttackValue = CGameApp.App.gameinfo.CurrentJobSpAttack;
					
					//暫時給玩家箭
					CGameStage.Inst.MainPlayer.FightAttr.AmmoNum = CGameStage.Inst.MainPlayer.FightAttr.MaxAmmoNum;
					//暫時給玩家sp
					CGameApp.App.gameinfo.AddCurrentJobSPAttack(CGameApp.App.gameinfo.CurrentJobSpAttackMax - CGameApp.App.gameinfo.CurrentJobSpAttack, CJobInfo.CheckSPLimitType.Check);
					//暫時停用暫停
					CGameStage.Inst.uifightstage.Comp.Exit.enabled = false;
					// Besides disabling the exit button component, its input is also blocked by
					// name so the tutorial cannot be left before finish.
					CGameStage.Inst.uifightstage.TutorialDisableInput("ExitBt");
				}
				// Counts every call while waiting for the tap, so the touch hint below appears on
				// the 40th call.
				m_TutorialSubState++;
				
				//提示觸碰訊息
				if(m_TutorialSubState == 40)
				{
					CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.TouchHintFadeIn(CGlobal.GetStringValue("tutorial_Touch_Message"));
				}

				// A tap on the overlay moves on to forward; until then the player is held between
				// x 35 and 370.
				if(CGameStage.Inst.uifightstage.Comp.OnBlackClick())
				{
					m_TutorialState = eTutorialState.forward;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
					CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.MessageFadeOut();
					m_TutorialSubState = 0;
				}
				else
				{
					if(CGameStage.Inst.MainPlayer.transform.position.x >= 370)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(370, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
					if(CGameStage.Inst.MainPlayer.transform.position.x <= 35)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(35, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
				}
			}
			break;
		case eTutorialState.forward:
			{
				// Setup shows the message, arrow and shadow and opens move-right for the current
				// control type; ControlType 0 also makes the circles opaque and 1 uses the B
				// buttons, while any other value leaves movement blocked.
				if(m_TutorialSubState == 0)
				{
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_forward"));
					m_TutorialArrowObj.SetActiveRecursively(true);
					m_TutorialArrowShadowObj.active = true;
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;

					if(CGameApp.App.gameinfo.ControlType == 0)
					{
						showTypeACircle();
						
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRight");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.Forward.transform.position;
					}
					else if(CGameApp.App.gameinfo.ControlType == 1)
					{
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRightB");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.ForwardB.transform.position;
					}

					m_TutorialSubState++;
				}
				
				if(m_TutorialSubState == 1)
				{
					// The overlay hides once the player has walked past x 100, and reaching x 380
					// ends the lesson. The clamp below keeps x within 35 to 380, so 380 can be
					// reached but not passed.
					if(CGameStage.Inst.MainPlayer.transform.position.x > 100)
					{
						CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
					}
				
					if(CGameStage.Inst.MainPlayer.transform.position.x >= 380)
					{
						CGameStage.Inst.uifightstage.TutorialDisableAllInput();
						CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
						m_TutorialArrowObj.SetActiveRecursively(false);
						m_TutorialArrowShadowObj.active = false;
						m_TutorialState = eTutorialState.backward;
						CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
						m_TutorialSubState = 0;
					}
				}
				
				if(CGameStage.Inst.MainPlayer.transform.position.x >= 380)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(380, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}			
				if(CGameStage.Inst.MainPlayer.transform.position.x <= 35)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(35, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
			}
			break;
		case eTutorialState.backward:
			{
				// Setup records the current position as the starting reference for the overlay
				// check below.
				if(m_TutorialSubState == 0)
				{	
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_backward"));
					m_TutorialPlayerTempPos = CGameStage.Inst.MainPlayer.transform.position;
				
					m_TutorialSubState++;
				}
				
				// Runs in the same call right after setup, then moves to 2 so it is skipped
				// afterwards; the arrow and shadow move left to local x 260 to point back.
				if(m_TutorialSubState == 1)
				{
					if(CGameApp.App.gameinfo.ControlType == 0)
					{
						showTypeACircle();
						
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeft");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.Back.transform.position;
					}
					else if(CGameApp.App.gameinfo.ControlType == 1)
					{
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeftB");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.BackB.transform.position;
					}
				
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;
					m_TutorialArrowObj.transform.localPosition = new Vector3(260, 140, 50);
					m_TutorialArrowShadowObj.transform.localPosition = new Vector3(260, 50, 50);
					m_TutorialArrowObj.SetActiveRecursively(true);
					m_TutorialArrowShadowObj.active = true;
					
					m_TutorialSubState++;
				}
				
				if(CGameStage.Inst.MainPlayer.transform.position.x < m_TutorialPlayerTempPos.x)
				{
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
				}
				else
				{
					m_TutorialPlayerTempPos = CGameStage.Inst.MainPlayer.transform.position;
				}
				
				// Walking left to x 280 or below ends the lesson; from the 380 wall that takes 100
				// units of leftward movement.
				if(CGameStage.Inst.MainPlayer.transform.position.x <= 280)
				{
					CGameStage.Inst.uifightstage.TutorialDisableAllInput();
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
					m_TutorialArrowObj.SetActiveRecursively(false);
					m_TutorialArrowShadowObj.active = false;
					m_TutorialState = eTutorialState.changelineup;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
					m_TutorialSubState = 0;
				}
				else
				{
					if(CGameStage.Inst.MainPlayer.transform.position.x >= 380)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(380, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}			
					if(CGameStage.Inst.MainPlayer.transform.position.x <= 35)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(35, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
				}
			}
			break;
		case eTutorialState.changelineup:
			{
				//向上換列
				if(m_TutorialSubState == 0)
				{
					// Setup and step 1 both run on the first call; afterwards only the checks
					// below run on each call.
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_changelineup"));
					m_TutorialSubState++;
				}
				
				if(m_TutorialSubState == 1)
				{
					if(CGameApp.App.gameinfo.ControlType == 0)
					{
						showTypeACircle();
						
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineUp");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.ChangeLineUp.transform.position;
					}
					else if(CGameApp.App.gameinfo.ControlType == 1)
					{
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineB");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.ChangeLineB.transform.position;
					}
				
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;
					m_TutorialArrowObj.transform.localPosition = new Vector3(260, 210, 50);
					m_TutorialArrowShadowObj.transform.localPosition = new Vector3(260, 110, 50);
					m_TutorialArrowObj.SetActiveRecursively(true);
					m_TutorialArrowShadowObj.active = true;
					
					m_TutorialSubState++;
				}
				
				// The overlay hides once y exceeds 75, and leaving the first line ends the lesson;
				// the arrow sits at local y 210 here, 70 above its usual 140.
				if(CGameStage.Inst.MainPlayer.transform.position.y > 75)
				{
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
				}
				
				if(CGameStage.Inst.MainPlayer.AtFirstLine == false)
				{
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
					CGameStage.Inst.uifightstage.TutorialDisableAllInput();
					m_TutorialArrowObj.SetActiveRecursively(false);
					m_TutorialArrowShadowObj.active = false;
					m_TutorialState = eTutorialState.changelinedown;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
					m_TutorialSubState = 0;
				}
				else
				{
					if(CGameStage.Inst.MainPlayer.transform.position.x >= 380)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(380, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}			
					if(CGameStage.Inst.MainPlayer.transform.position.x <= 35)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(35, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
				}
			}
			break;
		case eTutorialState.changelinedown:
			{
				//向下換列
				if(m_TutorialSubState == 0)
				{
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_changelinedown"));
					m_TutorialSubState++;
				}

				// After setup sets it to 1 this counts calls up to 30, so input opens on the 29th
				// call of the lesson; the block below then runs once and moves it to 31, after
				// which neither block runs again.
				if(m_TutorialSubState < 30)
				{
					m_TutorialSubState++;
				}
				
				if(m_TutorialSubState == 30)
				{
					if(CGameApp.App.gameinfo.ControlType == 0)
					{
						showTypeACircle();
						
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineDown");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.ChangeLineDown.transform.position;
					}
					else if(CGameApp.App.gameinfo.ControlType == 1)
					{
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineB");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.ChangeLineB.transform.position;
					}

					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;
					m_TutorialArrowObj.transform.localPosition = new Vector3(260, 140, 50);
					m_TutorialArrowShadowObj.transform.localPosition = new Vector3(260, 50, 50);
					m_TutorialArrowObj.SetActiveRecursively(true);
					m_TutorialArrowShadowObj.active = true;
					
					m_TutorialSubState++;
				}
				
				// The overlay hides once y drops below 131; returning to the first line ends the
				// lesson and turns the player to face right for the dash.
				if(CGameStage.Inst.MainPlayer.transform.position.y < 131)
				{
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
				}
				
				if(CGameStage.Inst.MainPlayer.AtFirstLine)
				{
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
					CGameStage.Inst.uifightstage.TutorialDisableAllInput();
					m_TutorialArrowObj.SetActiveRecursively(false);
					m_TutorialArrowShadowObj.active = false;
					m_TutorialState = eTutorialState.dash;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
					m_TutorialSubState = 0;
					
					CGameStage.Inst.MainPlayer.FaceTo(true);
				}
				else
				{
					if(CGameStage.Inst.MainPlayer.transform.position.x >= 380)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(380, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}			
					if(CGameStage.Inst.MainPlayer.transform.position.x <= 35)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(35, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
				}
			}
			break;
		case eTutorialState.dash:
			{
				// Same 29-call delay as changelinedown before both move buttons open for the
				// current control type.
				if(m_TutorialSubState == 0)
				{
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_dash"));
					m_TutorialSubState++;
				}
				
				if(m_TutorialSubState < 30)
				{
					m_TutorialSubState++;
				}
				
				if(m_TutorialSubState == 30)
				{
					if(CGameApp.App.gameinfo.ControlType == 0)
					{
						showTypeACircle();
						
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeft");
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRight");
					}
					else if(CGameApp.App.gameinfo.ControlType == 1)
					{
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeftB");
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRightB");
					}
					
					m_TutorialSubState += 1;
				}
				
				// While the player dashes the counter is set to 100 and both move buttons close;
				// as this repeats on each dashing call, the wait below counts from the last
				// dashing call. Example: that call ends at 101, then 29 more calls reach 130 and
				// the lesson moves to pause.
				if(CGameStage.Inst.MainPlayer.IsDashing())
				{
					m_TutorialSubState = 100;
					if(CGameApp.App.gameinfo.ControlType == 0)
					{
						showTypeACircle();
						
						CGameStage.Inst.uifightstage.TutorialDisableInput("MoveLeft");
						CGameStage.Inst.uifightstage.TutorialDisableInput("MoveRight");
					}
					else if(CGameApp.App.gameinfo.ControlType == 1)
					{
						CGameStage.Inst.uifightstage.TutorialDisableInput("MoveLeftB");
						CGameStage.Inst.uifightstage.TutorialDisableInput("MoveRightB");
					}
				}
				
				if(m_TutorialSubState >= 100 && m_TutorialSubState < 130)
				{
					m_TutorialSubState += 1;
				}
			
				if(m_TutorialSubState >= 130)
				{
					m_TutorialState = eTutorialState.pause;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
					m_TutorialSubState = 0;
				}
				
				if(CGameStage.Inst.MainPlayer.transform.position.x >= 380)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(380, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}			
				if(CGameStage.Inst.MainPlayer.transform.position.x <= 35)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(35, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
			}
			break;
		case eTutorialState.pause:
			{
				// Setup only opens the pause button; the sub-state counts every call, bringing the
				// touch hint on the 30th.
				if(m_TutorialSubState == 0)
				{
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.Black.collider.enabled = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_pause"));
					CGameStage.Inst.uifightstage.TutorialEnableInput("GamePause");
				}
				m_TutorialSubState++;
				
				//提示觸碰訊息
				if(m_TutorialSubState == 30)
				{
					CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.TouchHintFadeIn(CGlobal.GetStringValue("tutorial_Touch_Message"));
				}

				// Tapping the overlay moves on to melee; until then movement is reopened on every
				// call for free play between x 130 and 380.
				if(CGameStage.Inst.uifightstage.Comp.OnBlackClick())
				{
					CGameStage.Inst.uifightstage.TutorialDisableAllInput();
					m_TutorialArrowObj.SetActiveRecursively(false);
					m_TutorialArrowShadowObj.active = false;
					m_TutorialState = eTutorialState.melee;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
					CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.MessageFadeOut();
					m_TutorialSubState = 0;
				}
				else
				{	
					if(CGameStage.Inst.MainPlayer.transform.position.x > 380)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(380, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
					if(CGameStage.Inst.MainPlayer.transform.position.x < 130)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(130, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
					
					if(CGameApp.App.gameinfo.ControlType == 0)
					{
						showTypeACircle();
						
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeft");
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRight");
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineUp");
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineDown");
					}
					else if(CGameApp.App.gameinfo.ControlType == 1)
					{
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineB");
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeftB");
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRightB");
					}
				}
			}
			break;
		case eTutorialState.melee:
			{
				// Setup sets every job's kill target to 1 and saves the position that anchors the
				// spawn 250 units ahead and the x window from the reference to 320 past it.
				if(m_TutorialSubState == 0)
				{
					m_Count = 0;
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_melee"));
					
					if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_FIGHTER)
					{
						m_KillNum = 1;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
					{
						m_KillNum = 1;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
					{
						m_KillNum = 1;
					}
					
					m_RefPlayerPos = CGameStage.Inst.MainPlayer.transform.position;
					m_TutorialSubState++;
				}
				
				// Opens only the short attack button, spawns the monster on the first line facing
				// left with AI off, and places the arrow on it; Translate moves the arrow along
				// its own rotated axes, not along world y.
				if(m_TutorialSubState == 1)
				{
					CGameStage.Inst.uifightstage.TutorialEnableInput("AttackShort");
					m_TutorialArrowObj.SetActiveRecursively(true);
					CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.AttackShort.transform.position;
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;
				
					MonsterSpawn(m_SlimeID, m_RefPlayerPos.x + 250, true, false, false);
					m_Monster = CGameStage.Inst.MonsterSystem.Get(m_MonsterID);
					m_TutorialArrowObj.transform.localPosition = m_Monster.transform.localPosition;
					m_TutorialArrowObj.transform.Translate(new Vector3(0, -120, 0));
					
					m_TutorialSubState++;
				}
				
				// The first short-attack press drops the overlay and opens pause and movement, so
				// the player can approach the monster.
				if(m_TutorialSubState == 2)
				{
					if(m_PlayerControl.m_BtAtk1Press)
					{
						CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
						CGameStage.Inst.uifightstage.TutorialEnableInput("GamePause");

						if(CGameApp.App.gameinfo.ControlType == 0)
						{
							showTypeACircle();
							
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeft");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRight");
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineUp");
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineDown");
						}
						else if(CGameApp.App.gameinfo.ControlType == 1)
						{
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineB");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeftB");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRightB");
						}
						m_TutorialSubState++;
					}
				}
				
				// Once KillCount reaches the target, m_Count, zeroed at setup, grows until it
				// passes m_KillWaitTime; at 60 calls per second that is about 91 calls after the
				// kill. Until then the arrow follows the monster when m_Monster is not null.
				if(m_TutorialSubState == 3)
				{
					if(CGameStage.Inst.GameStageInfo.KillCount == m_KillNum)
					{
						if(m_Count > m_KillWaitTime)
						{							
							CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
							CGameStage.Inst.uifightstage.TutorialDisableAllInput();
							m_TutorialArrowObj.SetActiveRecursively(false);
							m_TutorialArrowShadowObj.active = false;
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
							m_TutorialSubState = 0;

							// Only a fighter gets the counterAttack lesson; archer and mage go
							// straight to range.
							switch(CGameApp.App.gameinfo.CurrentJob)
							{
							case CFight.eJOB.JOB_FIGHTER:
								m_TutorialState = eTutorialState.counterAttack;
								break;
							case CFight.eJOB.JOB_ARCHER:
							case CFight.eJOB.JOB_MAGE:
								m_TutorialState = eTutorialState.range;
								break;
							}
						}
						else
						{
							m_Count += Time.deltaTime;
						}
					}
					else
					{
						if(m_Monster != null)
						{
							m_TutorialArrowObj.transform.localPosition = m_Monster.transform.localPosition;
							m_TutorialArrowObj.transform.Translate(new Vector3(0, -120, 0));
						}
					}
				}

				if(CGameStage.Inst.MainPlayer.transform.position.x > m_RefPlayerPos.x + 320)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x + 320, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
				if(CGameStage.Inst.MainPlayer.transform.position.x < m_RefPlayerPos.x)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
			}
			break;
		case eTutorialState.counterAttack:
			{
				// Setup spawns monster id 21 210 units ahead with speed 0 and AI off, shows the
				// arrow 160 units off it, and sets the fighter's target to 2, which counts the
				// melee kill too.
				if(m_TutorialSubState == 0)
				{
					m_Count = 0;
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_counterattack"));
					CGameStage.Inst.uifightstage.Comp.Black.collider.enabled = true;
					
					m_RefPlayerPos = CGameStage.Inst.MainPlayer.transform.position;
					MonsterSpawn(21, m_RefPlayerPos.x + 210, true, false, false);
					m_Monster = CGameStage.Inst.MonsterSystem.Get(m_MonsterID);
					m_TutorialArrowObj.SetActiveRecursively(true);
					m_TutorialArrowObj.transform.localPosition = m_Monster.transform.localPosition;
					m_TutorialArrowObj.transform.Translate(new Vector3(0, -160, 0));
					
					if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_FIGHTER)
					{
						m_KillNum = 2;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
					{
						m_KillNum = 1;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
					{
						m_KillNum = 1;
					}

					m_Monster.Speed = 0;
					m_Monster.DisableAI = true;
					
					m_TutorialSubState = 1;
					
					CGameStage.Inst.MainPlayer.FaceTo(true);
				}
				
				// Steps 1 and 2: after one second the touch hint shows, then a tap on the overlay
				// hides it and opens only the pause button.
				if(m_TutorialSubState == 1)
				{
					m_Count += Time.deltaTime;
					if(m_Count >= 1)
					{
						CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.TouchHintFadeIn(CGlobal.GetStringValue("tutorial_Touch_Message"));
						m_TutorialSubState = 2;
						m_Count = 0;
					}
				}
				
				//等玩家點螢幕才解凍
				if(m_TutorialSubState == 2 && CGameStage.Inst.uifightstage.Comp.OnBlackClick())
				{
					CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.MessageFadeOut();
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
					CGameStage.Inst.uifightstage.TutorialEnableInput("GamePause");
					m_TutorialSubState = 3;
				}

				// Runs once: if the player is not on the first line, the monster, spawned on the
				// first line, changes line so both share one.
				if(m_TutorialSubState == 3)
				{
					if(CGameStage.Inst.MainPlayer.AtFirstLine == false)
					{
						m_Monster.ChangeLine();
					}
					m_TutorialSubState = 4;
				}

				if(m_TutorialSubState == 4)
				{
					// Until an object named e_021 exists the monster's AI is on; once found, AI
					// goes off again and the player is turned right. Unity's == null is also true
					// for a destroyed object, so after each projectile is gone the search
					// restarts, AI resumes and m_CounterAttack is cleared, and the next projectile
					// goes through the same cycle.
					if(m_fire == null)
					{
						m_fire = GameObject.Find("e_021");
						m_Monster.DisableAI = false;
						m_CounterAttack = false;
					}
					else
					{
						m_Monster.DisableAI = true;
						CGameStage.Inst.MainPlayer.FaceTo(true);
						
						// A projectile closer than 160 units ahead of the player is pinned at
						// exactly 160 until the attack press. Example: player at x 300 and
						// projectile at 440 gives 140 < 160, so it is moved to 460 and
						// m_AttackHint counts up.
						if(m_fire.transform.position.x - CGameStage.Inst.MainPlayer.Position.x < 160)
						{
							if(m_CounterAttack == false)
							{
								m_fire.transform.position = new Vector3(CGameStage.Inst.MainPlayer.Position.x + 160, m_fire.transform.position.y, m_fire.transform.position.z);
								m_AttackHint += 1;
							}
						}
						
						// Only the first pinned call brings the count to 1, so the hint, overlay
						// and switch to short attack plus pause run once until the attack press
						// clears the count.
						if(m_AttackHint == 1)
						{
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_counterattack_hint"));
							//停止點擊的功能
							CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
							//開啟這個攻擊的功能
							CGameStage.Inst.uifightstage.TutorialDisableAllInput();
							CGameStage.Inst.uifightstage.TutorialEnableInput("AttackShort");
							CGameStage.Inst.uifightstage.TutorialEnableInput("GamePause");
							
							CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.AttackShort.transform.position;
							CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;
					
						}
						
						// The press releases the projectile, closes the attack button and hides
						// the overlay and the hint marker.
						if(m_PlayerControl.m_BtAtk1Press)
						{
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_counterattack_hint_1"));
							CGameStage.Inst.uifightstage.TutorialDisableInput("AttackShort");
							//恢復點擊的功能
							CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
							CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
							
							m_CounterAttack = true;
							m_AttackHint = 0;
						}
					}
					
					// HP at or below 30 is refilled on every call of this step.
					if(CGameStage.Inst.MainPlayer.FightAttr.HP <= 30)
					{
						CGameStage.Inst.MainPlayer.FightAttr.FullHP();
					}
					
					// After the target is met, the overlay and closing message are reissued on
					// every call, and after one second the touch hint appears and step 5 waits for
					// a tap.
					if(CGameStage.Inst.GameStageInfo.KillCount == m_KillNum)
					{
						m_Count += Time.deltaTime;
						
						//停止點擊的功能
						CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
						CGameStage.Inst.uifightstage.Comp.Black.collider.enabled = true;
						CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_counterattack_hint_2"));
						if(m_Count >= 1)
						{
							CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.TouchHintFadeIn(CGlobal.GetStringValue("tutorial_Touch_Message"));
							m_TutorialSubState = 5;
							m_Count = 0;
						}
						
					}
					else
					{
						if(m_Monster != null)
						{
							m_TutorialArrowObj.transform.localPosition = m_Monster.transform.localPosition;
							m_TutorialArrowObj.transform.Translate(new Vector3(0, -160, 0));
						}
					}
				}
				
				// The tap moves on to range and returns at once, skipping the clamp; otherwise the
				// two checks pin the player's x to exactly the reference x.
				if(m_TutorialSubState == 5 && CGameStage.Inst.uifightstage.Comp.OnBlackClick())
				{
					CGameStage.Inst.uifightstage.TutorialDisableAllInput();
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
					m_TutorialArrowObj.SetActiveRecursively(false);
					m_TutorialArrowShadowObj.active = false;
					m_TutorialState = eTutorialState.range;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
					CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.MessageFadeOut();
					m_TutorialSubState = 0;
					return;
				}
				else
				{
					if(CGameStage.Inst.MainPlayer.transform.position.x > m_RefPlayerPos.x)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
					if(CGameStage.Inst.MainPlayer.transform.position.x < m_RefPlayerPos.x)
					{
						CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
					}
				}
			}
			break;
		case eTutorialState.range:
			{
				// Setup raises the targets to 3 for a fighter and 2 for archer and mage, one more
				// than each job's total after its previous lesson.
				if(m_TutorialSubState == 0)
				{
					m_Count = 0;
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_range"));

					if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_FIGHTER)
					{
						m_KillNum = 3;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
					{
						m_KillNum = 2;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
					{
						m_KillNum = 2;
					}
					
					m_RefPlayerPos = CGameStage.Inst.MainPlayer.transform.position;
					m_TutorialSubState++;
				}
				
				// Opens only the long attack button, spawns the monster on the second line
				// (bFirstLine false) and places the arrow on it.
				if(m_TutorialSubState == 1)
				{
					CGameStage.Inst.uifightstage.TutorialEnableInput("AttackLong");
					
					CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.AttackLong.transform.position;
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;
					
					MonsterSpawn(m_SlimeID, m_RefPlayerPos.x + 250, false, false, false);
					m_Monster = CGameStage.Inst.MonsterSystem.Get(m_MonsterID);
					m_TutorialArrowObj.SetActiveRecursively(true);
					m_TutorialArrowObj.transform.localPosition = m_Monster.transform.localPosition;
					m_TutorialArrowObj.transform.Translate(new Vector3(0, -120, 0));
					m_TutorialSubState++;
				}
				
				// A mage must have the long attack button down for more than one second summed
				// over pressed calls; m_Count is not cleared on release, so separate presses add
				// up. Other jobs pass with a single press.
				if(m_TutorialSubState == 2)
				{
					if(m_PlayerControl.m_BtAtk2Press)
					{
						if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
						{
							m_Count += Time.deltaTime;
							if(m_Count > 1)
							{
								m_TutorialSubState = 3;
							}
						}
						else
						{
							m_TutorialSubState = 3;
						}
					}
				}

				// Runs once: overlay off, short attack, pause and movement opened, then step 4.
				if(m_TutorialSubState == 3)
				{
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
					CGameStage.Inst.uifightstage.TutorialEnableInput("AttackShort");
					CGameStage.Inst.uifightstage.TutorialEnableInput("GamePause");
					
					if(CGameApp.App.gameinfo.ControlType == 0)
					{
						showTypeACircle();
						
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeft");
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRight");
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineUp");
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineDown");
					}
					else if(CGameApp.App.gameinfo.ControlType == 1)
					{
						CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineB");
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeftB");
						CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRightB");
					}
					
					m_TutorialSubState ++;
				}

				if(m_TutorialSubState == 4)
				{
					// Ammo at 1 or less is refilled to the maximum on every call of this step.
					if(CGameStage.Inst.MainPlayer.FightAttr.AmmoNum <= 1)
					{
						CGameStage.Inst.MainPlayer.FightAttr.AmmoNum = CGameStage.Inst.MainPlayer.FightAttr.MaxAmmoNum;
					}
					
					if(CGameStage.Inst.GameStageInfo.KillCount == m_KillNum)
					{
						if(m_Count > m_KillWaitTime)
						{
							CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
							CGameStage.Inst.uifightstage.TutorialDisableAllInput();
							m_TutorialArrowObj.SetActiveRecursively(false);
							m_TutorialArrowShadowObj.active = false;
							m_TutorialState = eTutorialState.charge;
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
							m_TutorialSubState = 0;
						}
						else
						{
							m_Count += Time.deltaTime;
						}
					}
					else
					{
						if(m_Monster != null)
						{
							m_TutorialArrowObj.transform.localPosition = m_Monster.transform.localPosition;
							m_TutorialArrowObj.transform.Translate(new Vector3(0, -120, 0));
						}
					}
				}
				
				if(CGameStage.Inst.MainPlayer.transform.position.x > m_RefPlayerPos.x + 320)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x + 320, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
				if(CGameStage.Inst.MainPlayer.transform.position.x < m_RefPlayerPos.x)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
			}
			break;
		case eTutorialState.charge:
			{
				if(m_TutorialSubState == 0)
				{
					// Setup raises the targets to 4 for a fighter and 3 otherwise and saves the
					// reference position.
					m_Count = 0;
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_charge_1"));

					if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_FIGHTER)
					{
						m_KillNum = 4;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
					{
						m_KillNum = 3;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
					{
						m_KillNum = 3;
					}
					
					m_RefPlayerPos = CGameStage.Inst.MainPlayer.transform.position;
					m_TutorialSubState++;
				}
				
				// Runs once: opens the charge button, short attack for fighter and mage and long
				// attack for an archer, moves the hint marker to it and spawns the monster on the
				// first line.
				if(m_TutorialSubState == 1)
				{
					switch(CGameApp.App.gameinfo.CurrentJob)
					{
					case CFight.eJOB.JOB_FIGHTER:
					case CFight.eJOB.JOB_MAGE:
						CGameStage.Inst.uifightstage.TutorialEnableInput("AttackShort");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.AttackShort.transform.position;
						break;
					case CFight.eJOB.JOB_ARCHER:
						CGameStage.Inst.uifightstage.TutorialEnableInput("AttackLong");
						CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.AttackLong.transform.position;
						break;
					}
					
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;
					MonsterSpawn(m_SlimeID, m_RefPlayerPos.x + 250, true, false, false);
					m_Monster = CGameStage.Inst.MonsterSystem.Get(m_MonsterID);
					m_TutorialArrowObj.SetActiveRecursively(true);
					m_TutorialArrowObj.transform.localPosition = m_Monster.transform.localPosition;
					m_TutorialArrowObj.transform.Translate(new Vector3(0, -120, 0));
					
					m_TutorialSubState++;
				}
				
				if(m_TutorialSubState == 2)
				{
					// m_Count grows only while the job's button is held and resets to 0 on any
					// call where it is released, so the hold must be unbroken. Example: with
					// m_ChargeTime 1 and 60 calls per second, about 60 held calls in a row are
					// needed.
					switch(CGameApp.App.gameinfo.CurrentJob)
					{
					case CFight.eJOB.JOB_FIGHTER:
					case CFight.eJOB.JOB_MAGE:
						if(m_PlayerControl.m_BtAtk1Press)
						{
							m_Count += Time.deltaTime;
						}
						else
						{
							m_Count = 0;
						}
						break;
					case CFight.eJOB.JOB_ARCHER:
						if(m_PlayerControl.m_BtAtk2Press)
						{
							m_Count += Time.deltaTime;
						}
						else
						{
							m_Count = 0;
						}
						break;
					}
					
					// Reaching the charge time shows the second message, opens long attack, pause
					// and movement, and zeroes m_Count for the kill wait in step 3.
					if(m_Count >= CGlobal.PCJobTable.m_ChargeTime)
					{
						CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
						CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_charge_2"));
						CGameStage.Inst.uifightstage.TutorialEnableInput("AttackLong");
						CGameStage.Inst.uifightstage.TutorialEnableInput("GamePause");
						
						if(CGameApp.App.gameinfo.ControlType == 0)
						{
							showTypeACircle();
							
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeft");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRight");
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineUp");
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineDown");
						}
						else if(CGameApp.App.gameinfo.ControlType == 1)
						{
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineB");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeftB");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRightB");
						}
						
						m_TutorialSubState = m_TutorialSubState + 1;
						m_Count = 0;
					}
				}
				
				if(m_TutorialSubState == 3)
				{
					if(CGameStage.Inst.GameStageInfo.KillCount == m_KillNum)
					{
						if(m_Count > m_KillWaitTime)
						{
							CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
							CGameStage.Inst.uifightstage.TutorialDisableAllInput();
							m_TutorialArrowObj.SetActiveRecursively(false);
							m_TutorialArrowShadowObj.active = false;
							m_TutorialState = eTutorialState.box;
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
							m_TutorialSubState = 0;
						}
						else
						{
							m_Count += Time.deltaTime;
						}
					}
					else
					{
						if(m_Monster != null)
						{
							m_TutorialArrowObj.transform.localPosition = m_Monster.transform.localPosition;
							m_TutorialArrowObj.transform.Translate(new Vector3(0, -120, 0));
						}
					}
				}
				
				if(CGameStage.Inst.MainPlayer.transform.position.x > m_RefPlayerPos.x + 320)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x + 320, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
				if(CGameStage.Inst.MainPlayer.transform.position.x < m_RefPlayerPos.x)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
				// The ammo refill runs on every call of this lesson, not only after the charge.
				if(CGameStage.Inst.MainPlayer.FightAttr.AmmoNum <= 1)
				{
					CGameStage.Inst.MainPlayer.FightAttr.AmmoNum = CGameStage.Inst.MainPlayer.FightAttr.MaxAmmoNum;
				}
			}
			break;
		case eTutorialState.box:
			{
				if(m_TutorialSubState == 0)
				{
					//玩家與怪物的X座標
					m_RefPlayerPos = CGameStage.Inst.MainPlayer.transform.position;
					
					m_RewardType = CReward.eReward.Num;

					//出寶箱怪
					MonsterSpawn(1, m_RefPlayerPos.x + 250, false, false, false);
					m_Monster = CGameStage.Inst.MonsterSystem.Get(m_MonsterID);
					
					m_Count = 0;
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.Black.collider.enabled = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_box"));
					CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.TouchHintFadeIn(CGlobal.GetStringValue("tutorial_Touch_Message"));
					
					if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_FIGHTER)
					{
						m_KillNum = 4;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
					{
						m_KillNum = 3;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
					{
						m_KillNum = 3;
					}
					
					m_TutorialSubState ++;
				}
				
				if(m_TutorialSubState == 1)
				{
					// The tap opens every input except the SP attack.
					if(CGameStage.Inst.uifightstage.Comp.OnBlackClick())
					{
						CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.MessageFadeOut();
						CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
						CGameStage.Inst.uifightstage.TutorialEnableAllInput();
						CGameStage.Inst.uifightstage.TutorialDisableInput("SpAttack");
						m_TutorialSubState = 2;
					}
				}
				
				if(m_TutorialSubState == 2)
				{
					// Once a reward type is set, the object named i_001 is looked up; when it is
					// not there, steps 3 and 4 are skipped.
					if(m_RewardType != CReward.eReward.Num)
					{
						CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_box_reward"));
						m_BoxReward = GameObject.Find("i_001");
						if(m_BoxReward)
						{
							m_TutorialSubState = 3;
						}
						else
						{
							m_TutorialSubState = 5;
						}
					}
				}
				
				// After one second the arrow is placed 100 units off the reward, and m_Count is
				// zeroed for step 5.
				if(m_TutorialSubState == 3)
				{
					m_Count += Time.deltaTime;
					if(m_Count > 1)
					{
						if(m_BoxReward)
						{
							m_TutorialArrowObj.transform.localPosition = m_BoxReward.transform.position;
							m_TutorialArrowObj.transform.Translate(new Vector3(0, -100, 0));
							m_TutorialArrowObj.SetActiveRecursively(true);
						}
						
						m_Count = 0;
						m_TutorialSubState = 4;
					}
				}
				
				// Waits until the reward object reads as null, then clears the touch hint.
				if(m_TutorialSubState == 4)
				{
					if(m_BoxReward.gameObject == null)
					{
						CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.MessageFadeOut();
						m_TutorialSubState = 5;
						m_BoxReward = null;
					}
				}
				
				// A 1.5 second pause before sp; on the path from step 2 straight here m_Count is
				// still 0 from setup, so the full 1.5 seconds apply.
				if(m_TutorialSubState == 5)
				{
					if(m_Count > 1.5f)
					{
						CGameStage.Inst.uifightstage.TutorialDisableAllInput();
						m_TutorialArrowObj.SetActiveRecursively(false);
						m_TutorialArrowShadowObj.active = false;
						m_TutorialState = eTutorialState.sp;
						CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
						m_TutorialSubState = 0;
						m_Count = 0;
					}
					else
					{
						m_Count += Time.deltaTime;
					}
				}
				
				// The window here is 400 units wide instead of 320.
				if(CGameStage.Inst.MainPlayer.transform.position.x > m_RefPlayerPos.x + 400)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x + 400, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
				if(CGameStage.Inst.MainPlayer.transform.position.x < m_RefPlayerPos.x)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
			}
			break;
		case eTutorialState.sp:
			{
				// Setup fills SP to the maximum by adding the gap; for example max 100 and current
				// 40 adds 60. Targets rise by 4 over charge, matching the four monsters spawned in
				// step 1.
				if(m_TutorialSubState == 0)
				{
					CGameApp.App.gameinfo.AddCurrentJobSPAttack(CGameApp.App.gameinfo.CurrentJobSpAttackMax - CGameApp.App.gameinfo.CurrentJobSpAttack, CJobInfo.CheckSPLimitType.Check);
					m_Count = 0;
					
					if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_FIGHTER)
					{
						m_KillNum = 8;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
					{
						m_KillNum = 7;
					}
					else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
					{
						m_KillNum = 7;
					}
					
					CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_sp_start"));
					
					m_RefPlayerPos = CGameStage.Inst.MainPlayer.transform.position;
					m_TutorialSubState++;
				}
				
				if(m_TutorialSubState == 1)
				{
					CGameStage.Inst.uifightstage.TutorialEnableInput("SpAttack");
					CGameStage.Inst.uifightstage.Comp.SpAttackValue.enabled = true;
					
					CGameStage.Inst.uifightstage.Comp.ButtonHint.transform.position = CGameStage.Inst.uifightstage.Comp.AttackUnique.transform.position;
					CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = true;
					
					// Two monsters ahead facing left, at 80 on the first line and 60 on the
					// second, and two behind at 110 facing right on both lines, inside a clamp
					// window of 120 behind to 40 ahead.
					MonsterSpawn(m_SlimeID, m_RefPlayerPos.x + 80, true, false, false);
					MonsterSpawn(m_SlimeID, m_RefPlayerPos.x + 60, false, false, false);
					MonsterSpawn(m_SlimeID, m_RefPlayerPos.x - 110, false, true, false);
					MonsterSpawn(m_SlimeID, m_RefPlayerPos.x - 110, true, true, false);
					
					m_TutorialSubState ++;
				}
				
				if(m_TutorialSubState == 2)
				{
					// SP falling below the maximum is taken as the special attack having been
					// used; then the hint and overlay go, the other attacks, pause and movement
					// open, and a job-specific message appears.
					if(CGameApp.App.gameinfo.CurrentJobSpAttack < CGameApp.App.gameinfo.CurrentJobSpAttackMax)
					{
						CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
						
						//恢復點擊的功能
						CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
						
						CGameStage.Inst.uifightstage.TutorialEnableInput("AttackShort");
						CGameStage.Inst.uifightstage.TutorialEnableInput("AttackLong");
						CGameStage.Inst.uifightstage.TutorialEnableInput("GamePause");
						
						if(CGameApp.App.gameinfo.ControlType == 0)
						{
							showTypeACircle();
							
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeft");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRight");
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineUp");
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineDown");
						}
						else if(CGameApp.App.gameinfo.ControlType == 1)
						{
							CGameStage.Inst.uifightstage.TutorialEnableInput("ChangeLineB");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveLeftB");
							CGameStage.Inst.uifightstage.TutorialEnableInput("MoveRightB");
						}
						
						switch(CGameApp.App.gameinfo.CurrentJob)
						{
						case CFight.eJOB.JOB_FIGHTER:
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_sp_fight"));
							break;
						case CFight.eJOB.JOB_MAGE:
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_sp_mage"));
							break;
						case CFight.eJOB.JOB_ARCHER:
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_sp_archer"));
							break;
						}
						m_TutorialSubState++;
					}
				}
				
				// From step 3 on the sub-state just counts calls. After the target, m_Count grows
				// on every call and the lesson ends once it exceeds m_KillWaitTime + 2, 3.5
				// seconds, despawning any monsters left.
				if(m_TutorialSubState >= 3)
				{
					m_TutorialSubState ++;
					if(CGameStage.Inst.GameStageInfo.KillCount == m_KillNum)
					{
						if(m_Count > m_KillWaitTime + 2)
						{
							CGameStage.Inst.MonsterSystem.DespawnAll();
							m_TutorialArrowObj.SetActiveRecursively(false);
							m_TutorialArrowShadowObj.active = false;
							m_TutorialState = eTutorialState.finish;
							CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
							m_TutorialSubState = 0;
						}
						m_Count += Time.deltaTime;
					}
				}

				if(CGameStage.Inst.MainPlayer.transform.position.x < m_RefPlayerPos.x - 120)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x - 120, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
				if(CGameStage.Inst.MainPlayer.transform.position.x > m_RefPlayerPos.x + 40)
				{
					CGameStage.Inst.MainPlayer.transform.position = new Vector3(m_RefPlayerPos.x + 40, CGameStage.Inst.MainPlayer.Position.y, CGameStage.Inst.MainPlayer.Position.z);
				}
				
				// SP at 1 or less and ammo at 1 or less are refilled on every call, so the special
				// attack can be used again.
				if(CGameApp.App.gameinfo.CurrentJobSpAttack <= 1)
				{
					CGameApp.App.gameinfo.AddCurrentJobSPAttack(CGameApp.App.gameinfo.CurrentJobSpAttackMax - CGameApp.App.gameinfo.CurrentJobSpAttack, CJobInfo.CheckSPLimitType.Check);
				}
				if(CGameStage.Inst.MainPlayer.FightAttr.AmmoNum <= 1)
				{
					CGameStage.Inst.MainPlayer.FightAttr.AmmoNum = CGameStage.Inst.MainPlayer.FightAttr.MaxAmmoNum;
				}
			}
			break;
		case eTutorialState.finish:
			{
				// Setup marks the tutorial cleared for the current job and reopens pause and the
				// exit button; afterwards this lesson only keeps SP and ammo topped up until the
				// player leaves.
				if(m_TutorialSubState == 0)
				{
					m_Count = 0;
					CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(CGlobal.GetStringValue("tutorial_finish"));
					CGameStage.Inst.uifightstage.TutorialEnableInput("GamePause");
					CGameStage.Inst.uifightstage.Comp.Exit.enabled = true;
					CGameStage.Inst.uifightstage.TutorialEnableInput("ExitBt");
					
					CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].ClearTutorial = true;
					
					m_TutorialSubState += 1;
				}
				
				if(CGameApp.App.gameinfo.CurrentJobSpAttack <= 1)
				{
					CGameApp.App.gameinfo.AddCurrentJobSPAttack(CGameApp.App.gameinfo.CurrentJobSpAttackMax - CGameApp.App.gameinfo.CurrentJobSpAttack, CJobInfo.CheckSPLimitType.Check);
				}
				if(CGameStage.Inst.MainPlayer.FightAttr.AmmoNum <= 1)
				{
					CGameStage.Inst.MainPlayer.FightAttr.AmmoNum = CGameStage.Inst.MainPlayer.FightAttr.MaxAmmoNum;
				}
			}
			break;
		};
	}
	
	//這個是要提供給玩家案重啟的，右上角那個按鈕
	public void ReturnToStart()
	{
		// Reset runs first, so the saved ammo and SP are restored before the stage is resigned and
		// the level select stage is set.
		Reset();
		
		CGameApp.App.gameinfo.CurrentSubLevel = 0;
		CGameStage.Inst.ResignGame();
		CGameApp.App.SetStage(CGameApp.Stage.SELECT_LEVEL);
		// Only the first exit for a job sets UnlockLevel to 1 and marks EnterTutorial, so later
		// exits leave the unlock level untouched.
		if(CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].EnterTutorial == false)
		{
			//第一次開新手教學，解鎖第一關
			CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].UnlockLevel = 1;
			CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].EnterTutorial = true;
		}
	}

	//給ResetTutorial用的
	public void Reset()
	{
		// Removes the arrow objects first; with the fields back to null, the next Start lesson
		// instantiates fresh ones.
		Destroy();
		
		m_TutorialState = eTutorialState.Start;
		m_TutorialSubState = 0;
		m_Count = 0;
		m_CounterAttack = false;
		m_AttackHint = 0;
		// m_KillNum returns to 0; m_RewardType is left as is and is cleared when the Start lesson
		// runs again.
		m_KillNum = 0;
		
		//訊息清除
		CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
		// After the messages fade, the ammo and SP saved by the Start lesson are written back; if
		// Start has not run on this instance yet, those saved values are still 0.
		CGameStage.Inst.uifightstage.Comp.CHUDTouchMessage.MessageFadeOut();
		
		//玩家真正箭
		CGameStage.Inst.MainPlayer.FightAttr.AmmoNum = m_RealArrowsCount;
		//玩家真正SP值
		CGameApp.App.gameinfo.CurrentJobInfo.SetSPAttack(m_RealSpAttackValue);
		CGameStage.Inst.uifightstage.Comp.ButtonHint.enabled = false;
	}
	
	/// <summary>
	/// Each field points at a child, so the clone root is reached through transform.parent and
	/// destroyed along with its children; nulling the fields makes a second call do nothing.
	/// </summary>
	private void Destroy()
	{
		if(m_TutorialArrowObj)
		{
			Object.Destroy(m_TutorialArrowObj.transform.parent.gameObject);
			m_TutorialArrowObj = null;
		}

		if(m_TutorialArrowShadowObj)
		{
			Object.Destroy(m_TutorialArrowShadowObj.transform.parent.gameObject);
			m_TutorialArrowShadowObj = null;
		}
	}
}
