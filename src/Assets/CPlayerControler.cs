/*
 * Turns mouse, touch and, off Android and iPhone, keyboard input into actions on the stage's main
 * player. Each frame Update hit-tests the on-screen direction and line-change buttons, picks up
 * rewards under the pointer, maps keys onto the same flags and widgets, and then applies facing,
 * one move or line-change action, and charge timing for held attack buttons. Button callbacks set
 * the attack-held flags and either fire attacks or start and finish a charge. The job table's
 * m_ChargeButton (0 or 1) selects which attack button charges. Control, the change-line flags and
 * the charge counters are shared by all these paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class CPlayerControler : MonoBehaviour {
	/// <summary>
	/// Which direction button is held; Control returns to NONE whenever no pointer or key holds a
	/// direction.
	/// </summary>
	enum eDirControl{NONE, LEFT,RIGHT};
	private eDirControl m_Control;

	/// <summary>
	/// Set by touch or mouse hit tests in _TryHitBt and by the W key; Update reads it in the same
	/// frame, because button handling runs before the player logic.
	/// </summary>
	public bool m_bChangeLineBtPress = false;	//for touch support
	public bool m_bChangeLineDownBtPress = false;	//for touch support

	/// <summary>
	/// Double-tap tracking: each flag records a first press, and each timer counts seconds since
	/// the last press in that direction, advanced in Update.
	/// </summary>
	private bool m_bFirstClickRight = false;
	private bool m_bFirstClickLeft = false;
	private float m_LastClickTimeCountRight = 0;
	private float m_LastClickTimeCountLeft = 0;
	/// <summary>
	/// A second press of the same direction within 0.5 seconds of the previous one makes the player
	/// dash.
	/// </summary>
	private readonly float m_DoubleClickDuration= 0.5f;

	/// <summary>
	/// Charge progress: NONE becomes BEGIN after m_ChargeBeginTime, then FINISH after ChargeTime,
	/// and it returns to NONE when the charge button is released.
	/// </summary>
	private eChargeState m_ChargeState = eChargeState.NONE;
	private float m_ChargeTimeCount = 0.0f;
	private float m_DirectionPressTimeCount = 0.0f;
	private readonly float PlayerTurnTimeGap = 0.08f;
	private bool m_bEnablePlayerTurnDelayMove = false;

	enum eChargeState{NONE, BEGIN, FINISH};

	/// <summary>
	/// Stays true while the button is held, so Update either repeats the attack or accumulates
	/// charge time every frame.
	/// </summary>
	public bool m_BtAtk1Press = false;
	public bool m_BtAtk2Press = false;

	/// <summary>
	/// A charge attack released during a line change is stored here; Update fires it once
	/// ChangingLine turns false.
	/// </summary>
	public bool m_HoldChangeAttack = false;

	/// <summary>
	/// While ammo is short during a held charge, the "outofenergy" message repeats once per 2
	/// seconds of holding.
	/// </summary>
	private float m_ChargeAmmoNotEnoughTimeCount = 0;
	private readonly float m_ChargeAmmoNotEnoughTimePeriod = 2f;

	private CPlayerControler.eDirControl Control{
		get{return m_Control;}
		set{m_Control = value;}
	}

	void Start(){
	}

	void Update(){
		// Without a stage nothing runs, not even the double-tap timers.
		if(CGameStage.Inst == null){
			return;
		}
		m_LastClickTimeCountRight += Time.deltaTime;
		m_LastClickTimeCountLeft += Time.deltaTime;

		_ProcessDirectionButtonUpdate();
		_ProcessSceneIOUpdate();

		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer){
			_ProcessKeyboardUpdate();
		}
		CPlayer player = CGameStage.Inst.MainPlayer;
		if(player == null){
			return;
		}

		// Facing follows the held direction whenever IsChangeFaceable allows it, even if the
		// player is not controllable.
		if(player.IsChangeFaceable()) {
			if(Control == eDirControl.RIGHT && player.FaceRight == false) {
				player.FaceTo(true);
			} else if(Control == eDirControl.LEFT && player.FaceRight == true) {
				player.FaceTo(false);
			}
		}

		if(!player.IsControlable()){
			return;
		}

		// Only one action runs per frame, in this priority: deferred charge attack, right, left,
		// line up, line down; with nothing held, a moving player drops back to WAIT.
		if(m_HoldChangeAttack && !player.ChangingLine) {
			player.ChargeAttack();
			m_HoldChangeAttack = false;
		} else if(Control == eDirControl.RIGHT) {
			Move(true);
		} else if(Control == eDirControl.LEFT) {
			Move(false);
		} else if( m_bChangeLineBtPress ) {
			// A moving pose is switched to WAIT before the line change is attempted.
			if(player.PoseState == CCharacter.ePoseState.MOVE) {
				player.ChangeState(CCharacter.ePoseState.WAIT, true);
			}
			TryChangeLine(true);
		} else if( m_bChangeLineDownBtPress ) {
			if(player.PoseState == CCharacter.ePoseState.MOVE) {
				player.ChangeState(CCharacter.ePoseState.WAIT, true);
			}
			TryChangeLine(false);
		} else if(player.PoseState == CCharacter.ePoseState.MOVE) {
			player.ChangeState( CCharacter.ePoseState.WAIT, true );
		}

		if(player != null) {
			// On the job's non-charge button, holding repeats Attack1 each controllable frame; on
			// the charge button the frame time is added to the charge timer.
			if(m_BtAtk1Press){
				JobUnit job = CGlobal.PCJobTable.m_Job[(int)player.FightAttr.Job];
				PCSkillUnit chargeskillunit = (player.FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_CHARGE, false));
				if(job.m_ChargeButton != 0){
					if(player.IsControlable()){
						player.Attack1();
					}
				} else {
					m_ChargeTimeCount += Time.deltaTime;
					// With too little ammo, the first crossing of m_ChargeBeginTime shows the
					// message and pushes the timer 0.1 past ChargeTime, so this branch cannot fire
					// again. For example, with a begin time of 0.3 and ChargeTime 1.0, the message
					// shows at 0.31 and the timer becomes 1.1; later messages come from the
					// 2-second counter.
					if(player.FightAttr.AmmoNum < chargeskillunit.m_AmmoCost)
					{
						m_ChargeAmmoNotEnoughTimeCount += Time.deltaTime;
						if(m_ChargeTimeCount > CGlobal.PCJobTable.m_ChargeBeginTime && m_ChargeTimeCount < player.FightAttr.ChargeTime) {
							_ShowAmmoNotEnough();
							m_ChargeTimeCount = player.FightAttr.ChargeTime + 0.1f;
						} else if(m_ChargeAmmoNotEnoughTimeCount > m_ChargeAmmoNotEnoughTimePeriod) {
							m_ChargeAmmoNotEnoughTimeCount = 0f;
							_ShowAmmoNotEnough();
						}
					} else if(player.IsControlable()) {
						// FINISH is tested before BEGIN, so a frame advances at most one step;
						// BEGIN turns on charge effect 0 and FINISH turns on effect 1.
						if(m_ChargeTimeCount > player.FightAttr.ChargeTime && m_ChargeState == eChargeState.BEGIN ) {
							m_ChargeState = eChargeState.FINISH;
							player.EnableChargeSfx(1, true);
						} else if(m_ChargeTimeCount > CGlobal.PCJobTable.m_ChargeBeginTime && m_ChargeState == eChargeState.NONE) {
							m_ChargeState = eChargeState.BEGIN;
							player.EnableChargeSfx(0, true);
						}
					}
				}		
			}
			// Same as button 1, but it charges when m_ChargeButton is 1 and otherwise repeats
			// Attack2.
			if(m_BtAtk2Press){
				JobUnit job = CGlobal.PCJobTable.m_Job[(int)player.FightAttr.Job];
				PCSkillUnit chargeskillunit = (player.FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_CHARGE, false));
				if(job.m_ChargeButton != 1){
					if(player.IsControlable()){
						player.Attack2();
					}
				} else {
					m_ChargeTimeCount += Time.deltaTime;
					if(player.FightAttr.AmmoNum < chargeskillunit.m_AmmoCost)
					{
						m_ChargeAmmoNotEnoughTimeCount += Time.deltaTime;
						if(m_ChargeTimeCount > CGlobal.PCJobTable.m_ChargeBeginTime && m_ChargeTimeCount < player.FightAttr.ChargeTime) {
							_ShowAmmoNotEnough();
							m_ChargeTimeCount	= player.FightAttr.ChargeTime + 0.1f;
						} else if(m_ChargeAmmoNotEnoughTimeCount > m_ChargeAmmoNotEnoughTimePeriod) {
							m_ChargeAmmoNotEnoughTimeCount = 0f;
							_ShowAmmoNotEnough();
						}
					} else if(player.IsControlable()) {
						if(m_ChargeTimeCount > player.FightAttr.ChargeTime && m_ChargeState == eChargeState.BEGIN ) {
							m_ChargeState = eChargeState.FINISH;
							player.EnableChargeSfx(1, true);
						} else if(m_ChargeTimeCount > CGlobal.PCJobTable.m_ChargeBeginTime && m_ChargeState == eChargeState.NONE) {
							m_ChargeState = eChargeState.BEGIN;
							player.EnableChargeSfx(0, true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Called each frame while right is held. Double-tap detection runs only when Control changes
	/// to RIGHT. For example, a press at t=0 sets the flag, and pressing again at t=0.3 after a
	/// release makes the player dash 150. If the player is not controllable, the flag stays set.
	/// </summary>
	public void OnForward() {
		if(Control != eDirControl.RIGHT) {
			CPlayer player = CGameStage.Inst.MainPlayer;
			if(m_LastClickTimeCountRight < m_DoubleClickDuration && m_bFirstClickRight) {
				if(player.IsControlable()) {
					player.FaceTo(true);
					player.Dash(150f);
					m_bFirstClickRight = false;
				}
			} else {
				m_bFirstClickRight = true;
			}
			m_LastClickTimeCountRight = 0f;
		}
		Control = eDirControl.RIGHT;
	}
	

	/// <summary>
	/// Mirror of OnForward for the left direction, with a dash to the left.
	/// </summary>
	public void OnBack() {
		CPlayer player = CGameStage.Inst.MainPlayer;
		if(Control != eDirControl.LEFT) {
			if(m_LastClickTimeCountLeft < m_DoubleClickDuration && m_bFirstClickLeft) {
				if(player.IsControlable()) {
					player.FaceTo(false);
					player.Dash(150f);
					m_bFirstClickLeft = false;
				}
			} else {
				m_bFirstClickLeft = true;
			}
			m_LastClickTimeCountLeft = 0f;
		}
		Control = eDirControl.LEFT;
	}

	public void OnMoveStop() {
		Control = eDirControl.NONE;
	}

	/// <summary>
	/// Turning around resets speed and still moves in the same frame. While
	/// m_bEnablePlayerTurnDelayMove is true and facing already matches, movement is skipped until
	/// m_DirectionPressTimeCount reaches 0.08 seconds.
	/// </summary>
	private void Move(bool bForward) {
		CPlayer player = CGameStage.Inst.MainPlayer;
		if(player != null && player.IsMovable()) {
			if(player.FaceRight != bForward) {
				player.FaceTo(bForward);
				player.ResetCurrentSpeed();
			} else if(m_bEnablePlayerTurnDelayMove == true) {
				m_DirectionPressTimeCount += Time.deltaTime;
				if(m_DirectionPressTimeCount >= PlayerTurnTimeGap) {
					m_bEnablePlayerTurnDelayMove = false;
				}
				return;
			}
			player.Move(bForward);
		}
	}

	/// <summary>
	/// If the player cannot stand on the other line at the current x, a message and emote play
	/// instead. With ControlType 1 either button toggles the line; otherwise up works only from the
	/// first line and down only from the other line.
	/// </summary>
	private void TryChangeLine(bool bUp) {
		CPlayer player = CGameStage.Inst.MainPlayer;
		int nControlType = CGameApp.App.gameinfo.ControlType;
		if(player != null && player.IsChangelinable()) {
			if(!player.IsStandable(player.transform.position.x, !bUp)) {
				string str = CGlobal.GetStringValue("cannot_change_line");
				CGameStage.Inst.AddMessage(str);
				player.PlayEmotionPose("changeline");
			} else {
				//一体按键，玩家可直接跳跃
				if(nControlType == 1) {
					player.ChangeLine();
					AudioClip sound = CGlobal.GameInfoTable.PCChangeLineSound;
					CGameApp.App.PlaySound(sound);
				} else {
					if(player.AtFirstLine == bUp) {
						player.ChangeLine();
						AudioClip sound = CGlobal.GameInfoTable.PCChangeLineSound;
						CGameApp.App.PlaySound(sound);
					}
				}
			}
		}
	}

	/// <summary>
	/// The held flag is set even when the player is not controllable. Laser attacks fire on press;
	/// on the charge button the counters are zeroed to start a fresh charge.
	/// </summary>
	public void OnAttack1BtPress() {
		m_BtAtk1Press = true;
		CPlayer player = CGameStage.Inst.MainPlayer;
		if(!player.IsControlable()){
			return;
		}
		if(player.IsLaserAttack(CFight.eAttackType.ATKTYPE_ATK1)) {
			player.Attack1();
		} else if(CGlobal.PCJobTable.m_Job[(int)player.FightAttr.Job].m_ChargeButton == 0) {
			m_ChargeTimeCount = 0;
			m_ChargeAmmoNotEnoughTimeCount = 0;
		} 
	}

	/// <summary>
	/// A laser attack ends on release. On the charge button, a hold longer than ChargeTime with
	/// enough ammo fires ChargeAttack, deferred if the player is changing line; a shorter hold
	/// fires Attack1. A long hold with too little ammo fires nothing. The effect, state and timer
	/// are then reset.
	/// </summary>
	public void OnAttack1BtRelease() {
		m_BtAtk1Press = false;
		CPlayer player = CGameStage.Inst.MainPlayer;
		JobUnit job = CGlobal.PCJobTable.m_Job[(int)player.FightAttr.Job];
		if( player.IsLaserAttack(CFight.eAttackType.ATKTYPE_ATK1) ) {
			if( player.IsLaserAttacking() )
				player.EndAttack1();
			return;
		}
		if(job.m_ChargeButton == 0 ) {
			if(m_ChargeTimeCount > player.FightAttr.ChargeTime) {
				if(player.FightAttr.AmmoNum < player.FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_CHARGE, false).m_AmmoCost)
				{
					//弹药不够，蓄力失败
				} else {
					if(!player.ChangingLine) {
						player.ChargeAttack();
					} else {
						m_HoldChangeAttack = true;
					}
				}
			} else if(player.IsControlable()) {
					player.Attack1();
			}
			player.EnableChargeSfx(0, false);
			m_ChargeState = eChargeState.NONE;
			m_ChargeTimeCount = 0;
		} else if(player.IsControlable()) {
			player.Attack1();
		}
	}

	/// <summary>
	/// Same as Attack1 press, except a laser Attack2 needs AmmoNum above 0 or it shows the ammo
	/// message.
	/// </summary>
	public void OnAttack2BtPress() {
		m_BtAtk2Press = true;
		CPlayer player = CGameStage.Inst.MainPlayer;
		if(!player.IsControlable()){
			return;
		}
		if(player.IsLaserAttack(CFight.eAttackType.ATKTYPE_ATK2)) {
			if(player.FightAttr.AmmoNum > 0) {
				player.Attack2();
			} else {
				_ShowAmmoNotEnough();
			}
		} else if(CGlobal.PCJobTable.m_Job[(int)player.FightAttr.Job].m_ChargeButton == 1) {
			m_ChargeTimeCount = 0;
			m_ChargeAmmoNotEnoughTimeCount = 0;
		}
	}

	/// <summary>
	/// Mirror of OnAttack1BtRelease for button 1, with the extra rule that a normal Attack2 needs
	/// AmmoNum above 0.
	/// </summary>
	public void OnAttack2BtRelease() {
		m_BtAtk2Press = false;
		CPlayer player = CGameStage.Inst.MainPlayer;
		JobUnit job = CGlobal.PCJobTable.m_Job[(int)player.FightAttr.Job];
		if( player.IsLaserAttack(CFight.eAttackType.ATKTYPE_ATK2) ) {
			if( player.IsLaserAttacking() )
				player.EndAttack2();
			return;
		}
		if(job.m_ChargeButton == 1) {
			if( m_ChargeTimeCount > player.FightAttr.ChargeTime ) {
				if(player.FightAttr.AmmoNum < player.FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_CHARGE, false).m_AmmoCost)
				{
					//弹药不够，蓄力失败
				} else { 
					if(!player.ChangingLine) {
						player.ChargeAttack();
					} else {
						m_HoldChangeAttack = true;
					}
				}
			} else if(player.IsControlable()) {
				if(player.FightAttr.AmmoNum > 0) {
					player.Attack2();
				} else {
					_ShowAmmoNotEnough();
				}
			}
			player.EnableChargeSfx(0, false);
			m_ChargeState = eChargeState.NONE;
			m_ChargeTimeCount = 0;
		} else if(player.IsControlable()) {
			if(player.FightAttr.AmmoNum > 0) {
				player.Attack2();
			} else {
				_ShowAmmoNotEnough();
			}
		}
	}

	public void OnSpButtonClick() {
		CPlayer player = CGameStage.Inst.MainPlayer;
		if(!player.IsControlable()){
			return;
		}
		int skillresult = player.SpAttack();
		// A SpAttack result of 2 shows "outofsp"; other results show nothing.
		if(skillresult == 2) {
			_ShowSPNotEnough();
		}
	}

	/// <summary>
	/// On desktop a held A or D key wins and skips pointer handling. With no mouse button and no
	/// touch, every held button is released.
	/// </summary>
	private void _ProcessDirectionButtonUpdate() {
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer){
			if( _HandleDirectionKeyboard() ) {
				return;
			}
		}
		if(!Input.GetMouseButton(0) && Input.touchCount == 0) {
			if(Control != eDirControl.NONE) {
				_OnReleaseDirectionButton();
				Control = eDirControl.NONE;
			}
			if( m_bChangeLineBtPress ) {
				_OnReleaseChangeLineBt();
				m_bChangeLineBtPress = false;
			}
			if( m_bChangeLineDownBtPress ) {
				_OnReleaseChangeLineDownBt();
				m_bChangeLineDownBtPress = false;
			}
			return;
		}

		bool bHitChangeLine = false;
		bool bHitChangeLineDown = false;
		bool bHitMoveBt = false;
		// The mouse is tested against every button group, except on iPhone.
		if(Application.platform != RuntimePlatform.IPhonePlayer) {
			Vector3 pos = Input.mousePosition;
			bHitMoveBt = _TryHitBt(eHitBtType.ALL, pos.x, pos.y, out bHitChangeLine, out bHitChangeLineDown);
		} 
		// Touches are scanned only while some needed button is still unhit. ControlType 0 also
		// needs the separate down button.
		if( (!bHitMoveBt || !bHitChangeLine || (CGameApp.App.gameinfo.ControlType == 0 && !bHitChangeLineDown))  ) {
			int nPos = 0;
			foreach(Touch touch in Input.touches) {
				if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
					continue;
				eHitBtType type;
				// Each touch tests only the groups not yet found: ALL while both direction and
				// line-up are missing, CHANGELINE once direction is hit (this covers both line
				// buttons), and DIR otherwise.
				if(!bHitMoveBt && (!bHitChangeLine || (CGameApp.App.gameinfo.ControlType == 0 && !bHitChangeLineDown))) {
					type = eHitBtType.ALL;
				}else if(bHitMoveBt) {
					type = eHitBtType.CHANGELINE;
				}else {
					type = eHitBtType.DIR;
				}
				bool bHitChangeLineNow = false;
				bool bHitChangeLineDownNow = false;
				bool bHitMoveBtNow = false;

				bHitMoveBtNow = _TryHitBt(type, touch.position.x, touch.position.y, out bHitChangeLineNow, out bHitChangeLineDownNow );
				if( bHitChangeLineNow ){
					bHitChangeLine = true;
				}
				if( bHitChangeLineDownNow ){
					bHitChangeLineDown = true;
				}
				if( bHitMoveBtNow ){
					bHitMoveBt = true;
				}
				if(	bHitMoveBt && bHitChangeLine && (CGameApp.App.gameinfo.ControlType != 0 || bHitChangeLineDown) )
					break;
				++nPos;
			}
		}
		// Any button that no pointer hit this frame is released, so lifting one finger releases
		// only its button.
		if( !bHitChangeLine ) {
			_OnReleaseChangeLineBt();
			m_bChangeLineBtPress = false;
		}
		if( !bHitChangeLineDown ) {
			_OnReleaseChangeLineDownBt();
			m_bChangeLineDownBtPress = false;
		}
		if( !bHitMoveBt ) {
			_OnReleaseDirectionButton();
			Control = eDirControl.NONE;
		}
	}

	enum eHitBtType{ NONE, ALL, CHANGELINE, DIR };

	/// <summary>
	/// Raycasts up to 1000 units from the NGUI camera at a screen point. On a hit it presses the
	/// button visual, sets the flag and, for directions, calls OnBack or OnForward. Left is tested
	/// before right. The return value reports only direction hits, and it is false when the current
	/// UI stage is not the fight stage.
	/// </summary>
	private bool _TryHitBt(eHitBtType type, float x, float y, out bool bHitChangeLine, out bool bHitChangeLineDown) {
		bHitChangeLine = false;
		bHitChangeLineDown = false;

		CUIStageFight fightUI = CGameApp.App.gameui.currentstage as CUIStageFight;
		
		if(fightUI == null) {
			return false;
		}
		RaycastHit hit;
		Vector3 touchPos = new Vector3(x, y, 0);			
		Camera camera = CGameApp.App.nguicamera;
		Ray ray = camera.ScreenPointToRay(touchPos);
		if((type == eHitBtType.ALL || type == eHitBtType.CHANGELINE) &&
		  fightUI.IsHitChangeLineBt(ray, out hit, 1000.0f) ) {
			fightUI.PressChangeLineButton(true);
			m_bChangeLineBtPress = true;
			bHitChangeLine = true;
		}

		// The down button exists only with ControlType 0.
		if(CGameApp.App.gameinfo.ControlType == 0 && (type == eHitBtType.ALL || type == eHitBtType.CHANGELINE) && 
		   fightUI.IsHitChangeLineDownBt(ray, out hit, 1000.0f)  ) {
			fightUI.PressChangeLineDownButton(true);
			m_bChangeLineDownBtPress = true;
			bHitChangeLineDown = true;
		}
	
		if(type == eHitBtType.ALL || type == eHitBtType.DIR) {	
			if(fightUI.IsHitMoveLeftBt(ray, out hit, 1000.0f)) {
				fightUI.PressLeftButton(true);
				OnBack();
				return true;
			}
			else if(fightUI.IsHitMoveRightBt(ray, out hit, 1000.0f)) {
				fightUI.PressRightButton(true);
				OnForward();
				return true;
			}
		}
		return false;
	}

	private void _OnReleaseChangeLineBt() {
		CUIStageFight fightui = CGameApp.App.gameui.currentstage as CUIStageFight;
		if(fightui != null) {
			m_bChangeLineBtPress = false;
			fightui.PressChangeLineButton(false);
		}
	}

	private void _OnReleaseChangeLineDownBt() {
		CUIStageFight fightui = CGameApp.App.gameui.currentstage as CUIStageFight;
		if(fightui != null) {
			m_bChangeLineDownBtPress = false;
			fightui.PressChangeLineDownButton(false);
		}
	}

	/// <summary>
	/// Releases the visual of whichever direction Control holds, so callers run it before setting
	/// Control to NONE.
	/// </summary>
	private void _OnReleaseDirectionButton() {
		if(Control == eDirControl.LEFT) {
			CUIStageFight fightui = CGameApp.App.gameui.currentstage as CUIStageFight;
			if(fightui != null) {
				fightui.PressLeftButton(false);
			}
		} else if(Control == eDirControl.RIGHT) {
			CUIStageFight fightui = CGameApp.App.gameui.currentstage as CUIStageFight;
			if(fightui != null) {
				fightui.PressRightButton(false);
			}
		}
	}

	private void _ProcessSceneIOUpdate() {
		if(!Input.GetMouseButton(0) && Input.touchCount == 0) {
			return;
		}
		// The mouse picks rewards every frame it is held, except on the press frame; touches pick
		// only on their Began frame.
		if(Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0)) {
			Vector3 pos = Input.mousePosition;
			_TryHitReward(pos.x, pos.y);
		} 
		foreach(Touch touch in Input.touches) {
			if(touch.phase == TouchPhase.Began) {
				_TryHitReward(touch.position.x, touch.position.y);
			}
		}
	}

	/// <summary>
	/// Raycasts each reward collider from the game-level camera. On a hit the stage and the item
	/// component are notified and the reward is removed, and i is decremented so the element that
	/// shifts into its place is not skipped. Several overlapping rewards can be picked in one call.
	/// </summary>
	private bool _TryHitReward(float x,float y) {
		bool bHitSomething = false;
		Camera camera = CGameStage.Inst.GameLevelCamera.tk2dCamera.mainCamera;
		Vector3 touchPos = new Vector3(x, y, 0);			
		Ray ray = camera.ScreenPointToRay(touchPos);
		RaycastHit hit;
		List<CReward> rewardlist = CGameStage.Inst.RewardList;
		for(int i = 0; i < rewardlist.Count; ++i) {
			if(rewardlist[i].gameobject.collider.Raycast(ray, out hit, 1000.0f)) 
			{
				CGameStage.Inst.OnPickReward(i, rewardlist[i]);
				rewardlist[i].gameobject.GetComponent<ItemComponent>().OnTriggerEnter();
				rewardlist.RemoveAt(i);
				--i;
				bHitSomething = true;
			}
		}
		return bHitSomething;
	}

	/// <summary>
	/// D takes priority over A when both are held.
	/// </summary>
	private bool _HandleDirectionKeyboard() {
		bool bMove = false;
		CUIStageFight fightUI = CGameStage.Inst.uifightstage;
		if(fightUI == null) {
			return false;
		}
		if(Input.GetKey(KeyCode.D)) {
			fightUI.PressRightButton(true);
			fightUI.PressLeftButton(false);
			OnForward();	
			bMove = true;
		} else if(Input.GetKey(KeyCode.A)) {
			fightUI.PressRightButton(false);
			fightUI.PressLeftButton(true);
			OnBack();
			bMove = true;
		}
		return bMove;
	}

	/// <summary>
	/// W presses the line-up button and X or S the line-down button. J, K and Space send OnPress to
	/// the attack widgets, as a touch would.
	/// </summary>
	private void _ProcessKeyboardUpdate() {
		CUIStageFight fightUI = CGameStage.Inst.uifightstage;

		if(Input.GetKeyDown(KeyCode.W)) {
			fightUI.PressChangeLineButton(true);
			m_bChangeLineBtPress = true;
		} else if(Input.GetKeyUp(KeyCode.W)) {
			fightUI.PressChangeLineButton(false);
			m_bChangeLineBtPress = false;
		}
		if(Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.S)) {
			fightUI.PressChangeLineDownButton(true);
			m_bChangeLineDownBtPress = true;
		} else if(Input.GetKeyUp(KeyCode.X) || Input.GetKeyUp(KeyCode.S)) {
			fightUI.PressChangeLineDownButton(false);
			m_bChangeLineDownBtPress = false;
		}

		KeyCode key1 = KeyCode.J;
		
		if(Input.GetKeyDown(key1)) {
			CGameStage.Inst.uifightstage.Comp.AttackShort.SendMessage("OnPress", true);
		} else if(Input.GetKeyUp(key1)) {
			CGameStage.Inst.uifightstage.Comp.AttackShort.SendMessage("OnPress", false);
		}
		
		KeyCode key2 = KeyCode.K;
		if(Input.GetKeyDown(key2)) {
			CGameStage.Inst.uifightstage.Comp.AttackLong.SendMessage("OnPress", true);
		} else if(Input.GetKeyUp(key2)) {
			CGameStage.Inst.uifightstage.Comp.AttackLong.SendMessage("OnPress", false);
		}

		KeyCode key3 = KeyCode.Space;
		if(Input.GetKeyDown(key3)) {
			CGameStage.Inst.uifightstage.Comp.AttackUnique.SendMessage("OnPress", true);
		} else if(Input.GetKeyUp(key3)) {
			// The Space release goes to AttackUniqueEnd, not AttackUnique.
			CGameStage.Inst.uifightstage.Comp.AttackUniqueEnd.SendMessage("OnPress", false);
		}
	}

	private void _ShowAmmoNotEnough() {
		string str = CGlobal.GetStringValue("outofenergy");
		CGameStage.Inst.AddMessage(str);
	}

	private void _ShowSPNotEnough() {
		string str = CGlobal.GetStringValue("outofsp");
		CGameStage.Inst.AddMessage(str);
	}

	/// <summary>
	/// Clears only the deferred charge attack; the charge timers and state are left as they are.
	/// </summary>
	public void Reset() {
		m_HoldChangeAttack = false;
	}
}
