/*
 * Drives a 2D side-scrolling character built from a root GameObject with a child sprite object.
 * Init creates both objects, loads the sprite animation and places the root at the scene's start
 * point; after that, Update must run every frame to advance tweens, retire finished CSfx units and
 * step movement. Every pose change goes through ChangeState, which gates requests by a priority
 * table unless forced, and the animation-complete callback returns most one-shot poses to WAIT.
 * Walking to a target and forward mode share the speed-ramp state, and derived classes hook
 * collision, facing, z layer and state changes through virtual methods. CFight computes damage
 * from attack, defense and stage level, while CDamageUnit and CFightAttr hold hit and body values.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCharacter
{
	/// <summary>
	/// Member order matters: ChangeState indexes m_PoseStatePriority by the enum's integer value,
	/// so a pose added here needs a priority entry at the same position.
	/// </summary>
	public enum ePoseState{
		NONE = 0,
		WAIT,
		MOVE,
		CHANGE_LINE,
		HURT,
		DEAD,
		ATTACK1,
		ATTACK2,
		CHARGEATTACK,
		SPATTACK,
		FREEZE1,
		FREEZE2,				
		DASH,
		EMOTION,
		
		NUM
	}
	
	protected ePoseState m_PoseState = ePoseState.WAIT;
	private bool m_bAtFirstLine = true;
	/// <summary>
	/// MoveThere ignores a target closer than this; for example, at x=10.0 a call with 10.6 returns
	/// without moving.
	/// </summary>
	private const float m_MoveThereOffsetMin = 1.0f;	// 角色當前位置, 是否要讓他移動的最低距離
	
	/// <summary>
	/// ChangeState refuses a non-forced change whose priority is lower than the current pose's, and
	/// allows equal priority. For example, in ATTACK1 (4) a HURT (2) request is ignored while DEAD
	/// (6) replaces it; a forced change skips this check.
	/// </summary>
	private int[] m_PoseStatePriority = { 
		0,				// None,
		1,				// Wait,
		3,				// Move,
		5,				// ChangeLine,
		2,				// Hurt,
		6,				// Dead,
		4,				// Attack1,
		4,				// Attack2,
		4,				// ChargeAttack,
		4,				// SpAttack,
		6,				// freeze1
		6,				// freeze2
		2,				// dash
		4,				// emotion
	};		
	protected GameObject m_RootGameObject;
	/// <summary>
	/// Null until Init creates the root; most members dereference it unchecked, so Init must run
	/// first.
	/// </summary>
	public Transform transform{
		get{
			if(m_RootGameObject != null){
				return m_RootGameObject.transform;
			}else{
				return null;				
			}
		}
	}	
	
	/// <summary>
	/// Acceleration per second used by IncreaseSpeed; it reads 0 when no ramp time is set, so speed
	/// cannot grow in that mode.
	/// </summary>
	private float SpeedAlpha{
		get{
			if(m_SpeedUpMaxTime <= 0){
				return 0;
			}else{
				return m_fSpeedAlpha;
			}
		}
	}	
	
	private float m_fSpeed = 150;
	/// <summary>
	/// Top speed in units per second. The setter recomputes the acceleration so the climb from zero
	/// still takes SpeedUpMaxTime seconds; for example, 150 with a 0.5 s ramp gives 300 per second
	/// squared.
	/// </summary>
	public float Speed{
		get{
			return m_fSpeed;
		}
		set{
			if(m_fSpeed != value){
				m_fSpeed = value;
				// 更新轉換率
				if(m_SpeedUpMaxTime > 0){		
					m_fSpeedAlpha = m_fSpeed / m_SpeedUpMaxTime;
				}else{
					m_fSpeedAlpha = 0;
				}
			}
		}
	}
	
	// 重置, 本來有做SpeedUp的會被重置
	public void ResetCurrentSpeed(){
		if(m_SpeedUpMaxTime > 0){
			m_fCurrentSpeed = 0;
		}
	}
	
	private float m_SpeedUpMaxTime = 0;
	/// <summary>
	/// Seconds to ramp from zero to Speed, where 0 or less disables the ramp. It recomputes
	/// acceleration like the Speed setter, so the two can be set in either order.
	/// </summary>
	public float SpeedUpMaxTime{
		get{
			return m_SpeedUpMaxTime;
		}
		set{
			if(m_SpeedUpMaxTime != value){
				m_SpeedUpMaxTime = value;
				// 更新轉換率
				if(m_SpeedUpMaxTime > 0){		
					m_fSpeedAlpha = m_fSpeed / m_SpeedUpMaxTime;
				}else{
					m_fSpeedAlpha = 0;
				}
			}
		}
	}
	// hero用的, 其他類怪物應該不會用到
	private float m_fCurrentSpeed = 0;		// 目前的速度
	private float m_fSpeedAlpha = 0;			// 到達最高時間時, 總過會累積的速度
	/// <summary>
	/// With a ramp time of exactly 0 this is the full Speed; otherwise it is the ramped value that
	/// IncreaseSpeed grows and ResetCurrentSpeed zeroes.
	/// </summary>
	public float CurrentSpeed{
		get{
			if(m_SpeedUpMaxTime == 0){		
				return m_fSpeed;
			}else{
				return m_fCurrentSpeed;			
			}
		}
	}
	
	private int m_OID;
	public int OID{
		get{
			return m_OID;
		}
		set{
			m_OID = value;
		}
	}
	
	private bool m_bFaceRight = true;
	public bool FaceRight{
		get{
			return m_bFaceRight;
		}
	}
		
	public bool AtFirstLine{
		get{
			return m_bAtFirstLine;
		}
	}
	
	protected bool m_bChangingLine = false;
	public bool ChangingLine{
		get{
			return m_bChangingLine;
		}
	}
	
	private bool m_bLoadSprite = true;
	/// <summary>
	/// Passing false skips adding the animated sprite in Init, leaving m_Sprite null.
	/// Sprite-dependent members then take their null branches: no flips, zero bounds, and no alpha
	/// or color tweens.
	/// </summary>
	public CCharacter(bool bLoadSprite){
		m_bLoadSprite = bLoadSprite;
	}
	public CCharacter(){
	
	}
	
	#region Sfx
	private Dictionary<int, CSfx> m_Sfx = new Dictionary<int, CSfx>();
	/// <summary>
	/// Last id handed out by PlaySfx. It starts at -1 so the first new unit gets id 0, and it only
	/// ever increments, so ids freed by deletion are not reissued.
	/// </summary>
	private int m_SfxCount = -1;
	#endregion
	
	/// <summary>
	/// Units found finished during one Update are queued here and destroyed at the start of the
	/// next Update, because m_Sfx cannot be changed while it is being enumerated.
	/// </summary>
	private List<KeyValuePair<int, CSfx>> m_SfxDeleteList = new List<KeyValuePair<int, CSfx>>();
	
	
	/// <summary>
	/// Destroys the sprite object, the root and then every CSfx unit; Unity's Object.Destroy takes
	/// effect at the end of the frame.
	/// </summary>
	public virtual void Destroy(){
		Object.Destroy(m_GameObject);	
		Object.Destroy(m_RootGameObject);	
		ClearAllSfx();
	}
	
	public bool Moving{
		get{
			return m_bStartMove;
		}
	}
	
	public ePoseState PoseState{
		get{
			return m_PoseState;
		}
	}
	
	protected GameObject m_GameObject;
	protected tk2dAnimatedSprite m_Sprite;
	protected Animation m_Anima;
	private bool m_bShow = true;
	/// <summary>
	/// Toggles only the sprite child, not the root, so CSfx units parented to the root are
	/// unaffected. Init must have run first.
	/// </summary>
	public bool show{
		get{
			return m_bShow;
		}
		set{
			if(m_bShow != value){
				m_bShow = value;		
				m_GameObject.active = value;
			}
		}
	}
	
	private bool m_bMoveInTheScene = false;
	/// <summary>
	/// When true, Move and Dash clamp x to the level: the left edge is half the character width,
	/// and the right edge is LevelDistance minus half the width (plus it when the scene's
	/// PlayerOutable is set).
	/// </summary>
	public bool MoveInTheScene{
		get {
			return m_bMoveInTheScene;
		}
		set{
			m_bMoveInTheScene = value;
		}
	}
	
	// 所有資源的最上層
	public GameObject RootGameObject{
		get {
			return m_RootGameObject;
		}
	}
	
	// 直接顯示/隱藏
	public void ShowAll(bool bValue){	
		// Unlike show, this switches the root and all its children, including CSfx units, and
		// leaves m_bShow unchanged.
		m_RootGameObject.SetActiveRecursively(bValue);
	}
	
	private CScene m_Scene;
	
	private string m_EmotionPose = string.Empty;
	
	private string m_AttackPose = string.Empty;
	/// <summary>
	/// When set, ATTACK1, ATTACK2 and CHARGEATTACK all play this clip instead of their own; empty
	/// or null restores the defaults.
	/// </summary>
	public string AttackPose{
		get {
			return m_AttackPose;
		}
		set{
			m_AttackPose = value;
		}
	}
	
	protected virtual void OnFaceChange(){
		
	}
	
	// 這個動畫，只播放一階段的攻擊
	// 也就是，屬於基本攻擊
	private bool m_bAttackCount = false;
	/// <summary>
	/// Every accepted ChangeState resets this to false, and nothing in this class sets it true.
	/// </summary>
	protected bool AttackCount{
		get{
			return m_bAttackCount;
		}
		set{
			m_bAttackCount = value;
		}
	}	
	
	private bool m_Collidable = false;
	public bool Collidable{		// 看team_2號, 隊友的設定
		get{
			return m_Collidable;
		}
		set{
			m_Collidable = value;
		}
	}
	
	private void Start () 
	{

	}

	/// <summary>
	/// Builds the root and a same-named child, loads the animation resource named after sName and
	/// starts the wait clip. Collection setup and Build are skipped only when the resource is not
	/// found. The root is then shifted to the scene's initial point, with z from _GetZLayerSetting;
	/// because Translate is relative, z is passed as a difference from the current z. Always
	/// returns 0.
	/// </summary>
	public int Init(string sName)
	{	
		m_RootGameObject = new GameObject(sName);
		
		m_GameObject = new GameObject(sName);	
		m_GameObject.transform.parent = m_RootGameObject.transform;
		
		if(m_bLoadSprite){
			
			m_Sprite = m_GameObject.AddComponent<tk2dAnimatedSprite>();
			m_Sprite.anim = (tk2dSpriteAnimation)Resources.Load("char/SpriteAnimation_" + sName, typeof(tk2dSpriteAnimation));
			
			// 加個null保護
			if(m_Sprite.anim != null)
			{
				m_Sprite.collection = m_Sprite.anim.clips[0].frames[ 0 ].spriteCollection;
				m_Sprite.Build();			
			}
			
			
			m_Sprite.Play("wait", 0f);		
			m_Sprite.animationCompleteDelegate = OnAnimationComplete;
			m_Sprite.animationEventDelegate = OnAnimationEvent;				
		}
		
		transform.Translate(CScene.InitPoint.x, CScene.InitPoint.y, _GetZLayerSetting(m_bAtFirstLine) - transform.position.z);
		
		return 0;
	}
	
	
	/// <summary>
	/// Steps each tween that exists, frees CSfx units queued last frame, and queues stopped
	/// auto-delete units while updating the rest. A MoveThere walk takes precedence; otherwise
	/// forward mode calls Move every frame in the facing direction.
	/// </summary>
	public virtual void Update(){
		if(m_TweenScale != null){
			m_TweenScale.Update();
		}

		if(m_TweenTranslateY != null){
			m_TweenTranslateY.Update();
		}

		if(m_TweenAlpha != null){
			m_TweenAlpha.Update();
		}

		if(m_TweenTranslateX != null){
			m_TweenTranslateX.Update();
		}

		if(m_TweenColor != null){
			m_TweenColor.Update();
		}
		
		if(m_TweenDropY != null){
			m_TweenDropY.Update();
		}
		
		// 音效的latetime deletefunc
		foreach(KeyValuePair<int, CSfx> it in m_SfxDeleteList){
			it.Value.Destroy();
			m_Sfx.Remove(it.Key);
		}
		m_SfxDeleteList.Clear();
	
		// A unit that stops this frame stays in m_Sfx until the next Update, so GetSfx can still
		// return it meanwhile.
		foreach(KeyValuePair<int, CSfx> it in m_Sfx){
			if(!it.Value.Playing && it.Value.AutoDel){
				m_SfxDeleteList.Add(it);
				continue;
			}
			it.Value.Update();
		}
	
		if(m_bStartMove){
			IncreaseSpeed();
			
			// The sign of the gap picks the direction. A gap of exactly zero goes to the right
			// branch, which then snaps to the target and stops.
			float diffX = m_TargetPos - transform.position.x;

			float mvDist = CurrentSpeed * Time.deltaTime;
			float mvPos;

			if(diffX < 0){
				FaceTo(false);
				mvPos = transform.position.x - mvDist;
				
				// 偵測碰撞
				bool bCollided = _CountCollision(false, transform.position.x, ref mvPos);
				if(bCollided){
					OnCollision();
				}
				
				// Overshoot check: once the step would pass the target, the character snaps to it,
				// the walk ends and WAIT is forced. For example, at x=100 heading to 95 with a
				// step of 8, mvPos 92 is past 95, so the character lands on 95.
				if(m_TargetPos >= mvPos){
					mvPos = m_TargetPos;
					m_bStartMove = false;
					
					ChangeState(ePoseState.WAIT, true);
				}
			}else{
				FaceTo(true);
				mvPos = transform.position.x + mvDist;

				// 偵測碰撞
				bool bCollided = _CountCollision(true, transform.position.x, ref mvPos);
				if(bCollided){
					OnCollision();
				}				
				
				if(m_TargetPos <= mvPos){
					mvPos = m_TargetPos;
					m_bStartMove = false;
					
					ChangeState(ePoseState.WAIT, true);
				}
			}
			// Translate is relative, so the absolute x is converted into an offset from the
			// current x.
			transform.Translate(mvPos - transform.position.x, 0, 0);
		}else if(m_bEnableMoveforward){
			Move(FaceRight);
		}
	}
	
	// true to right
	public void FaceTo(bool bRight)
	{
		// The equality guard makes repeated calls with the same side leave the sprite and
		// OnFaceChange untouched.
		if(m_bFaceRight == bRight) return;
		
		m_bFaceRight = bRight;

		if(m_Sprite != null){
			m_Sprite.FlipX();
		}
		
		OnFaceChange();
	}
	
	// 播放某個sprite動畫(不更改狀態)
	public void PlaySprite(string name, float clipStartTime = 0f){
		// A clip name that is not found (id below 0) is ignored, so ChangeState can switch the
		// pose while the old clip keeps playing.
		if(m_Sprite != null){
			int id = m_Sprite.GetClipIdByName(name);
			if(id >= 0){
				m_Sprite.Play(id, clipStartTime);
			}
		}
	}
	

	// 更改狀態
	public virtual void ChangeState(ePoseState state, bool bForce = false)
	{
		// Same-state requests are ignored even when forced, so a running clip is not restarted.
		// Any request that passes the priority gate unpauses the sprite and clears the attack
		// flag, including FREEZE2 and NONE, whose handling changes nothing else. OnChangeStatePost
		// then receives the old and resulting states.
		if(m_PoseState == state) return;
		
		if(m_PoseStatePriority[(int)state] < m_PoseStatePriority[(int)(m_PoseState)]
		&& bForce == false) return;
		
		if(m_Sprite != null){		// 解除凍住
			m_Sprite.Paused = false;
		}
		
		m_bAttackCount = false;
		
		ePoseState origin_state = m_PoseState;
		
		switch(state)
		{
			case ePoseState.WAIT:			
				PlaySprite("wait", 0f);
				m_PoseState = state;		
				break;
			
			case ePoseState.MOVE:			
				PlaySprite("move", 0f);
				m_PoseState = state;				
				break;	

			case ePoseState.CHANGE_LINE:	
				PlaySprite("changeline", 0f);
				m_PoseState = state;
				break;	
				
			case ePoseState.ATTACK1:
				
				if(string.IsNullOrEmpty(m_AttackPose) == true){
					PlaySprite("attack1", 0f);
				}else{
					PlaySprite(m_AttackPose, 0f);
				}
				
				m_PoseState = state;
				break;

			case ePoseState.ATTACK2:
				
				if(string.IsNullOrEmpty(m_AttackPose) == true){
					PlaySprite("attack2", 0f);
				}else{
					PlaySprite(m_AttackPose, 0f);
				}		

				m_PoseState = state;
				break;				

			case ePoseState.CHARGEATTACK:
				
				if(string.IsNullOrEmpty(m_AttackPose) == true){
					PlaySprite("chargeattack", 0f);
				}else{
					PlaySprite(m_AttackPose, 0f);
				}						
				
				m_PoseState = state;
				break;	
				
			case ePoseState.SPATTACK:
				PlaySprite("spattack", 0f);
				m_PoseState = state;
				break;				
	
			case ePoseState.HURT:
				PlaySprite("hurt", 0f);
				m_PoseState = state;
				break;

			case ePoseState.DEAD:
				PlaySprite("dead", 0f);
				m_PoseState = state;
				break;
				
			case ePoseState.FREEZE1:

				if(m_Sprite != null){
					m_Sprite.PlayFromFrame("hurt", 3); 	// 直接凍在第三張
					m_Sprite.Paused = true;				// 凍住
				}
				m_PoseState = state;
				break;
				
			case ePoseState.FREEZE2:
				break;
				
			case ePoseState.DASH:
				PlaySprite("dash", 0f);
				m_PoseState = state;	
				break;
				
			case ePoseState.EMOTION:
				PlaySprite(m_EmotionPose, 0f);
				m_PoseState = state;
				break;				
		}
		
		OnChangeStatePost(origin_state, m_PoseState);
	}
	
	// 唱戲用的
	protected virtual void OnChangeStatePost(ePoseState origin_state, ePoseState target_state){
		
	}
	
	// 播放表情動畫(會更改狀態) | 撥放EMOTION後會自動喚到wait的
	public void PlayEmotionPose(string emotion){
		
		// The name is stored before the request because the EMOTION case reads it. At priority 4
		// the request is refused during change line, dead or freeze, but the stored name is still
		// overwritten.
		m_EmotionPose = emotion;
		ChangeState(ePoseState.EMOTION, false);
	}

	public virtual Bounds GetBounds(){
		if(m_Sprite != null){
			return m_Sprite.GetBounds();
		}else{
			return new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
		}
	}
	
	public virtual Vector2 GetBoundX(){
		return GetSpriteBound();
	}
	
	/// <summary>
	/// Returns (left, right) x, treating the position as the sprite's back edge: facing right spans
	/// x to x+width, facing left spans x-width to x. For example, x=50, width 20 facing left gives
	/// (30, 50). Without a sprite it returns (0, 1).
	/// </summary>
	public Vector2 GetSpriteBound(){
		if(m_Sprite == null){
			return new Vector2(0f, 1f);
		}
		
		if(m_bFaceRight){
			return new Vector2(transform.position.x, transform.position.x + Mathf.Abs(m_Sprite.GetBounds().size.x));
		}else{
			return new Vector2(transform.position.x - Mathf.Abs(m_Sprite.GetBounds().size.x), transform.position.x);
		}
	}

	// 共同效果
	// Scale -遠近使用	
	private CTweenScale m_TweenScale;
	/// <summary>
	/// Each tween object is created on first use and re-initialised by later calls, so a new call
	/// replaces a running tween of the same kind; Update advances it every frame.
	/// </summary>
	public void TweenScale(float srcscale, float dstscale, float sec){
		if(m_TweenScale == null){
			m_TweenScale = new CTweenScale(m_RootGameObject.transform);
		}
		m_TweenScale.Init(srcscale, dstscale, sec);		
	}
	
	private CTweenDropY m_TweenDropY;
	public void TweenDropY(float src, float G, float sec){
		if(m_TweenDropY == null){
			m_TweenDropY = new CTweenDropY(m_RootGameObject.transform);
		}
		m_TweenDropY.Init(src, G, sec);				
	}
	
	private CTweenTranslateX m_TweenTranslateX;
	public void TweenTranslateX(float src, float dst, float sec){
		if(m_TweenTranslateX == null){
			m_TweenTranslateX = new CTweenTranslateX(m_RootGameObject.transform);
		}
		m_TweenTranslateX.Init(src, dst, sec);		
	}

	private CTweenTranslateY m_TweenTranslateY;
	public void TweenTranslateY(float src, float dst, float sec){
		if(m_TweenTranslateY == null){
			m_TweenTranslateY = new CTweenTranslateY(m_RootGameObject.transform);
		}
		m_TweenTranslateY.Init(src, dst, sec);		
	}

	private CTweenAlpha<tk2dAnimatedSprite> m_TweenAlpha;
	/// <summary>
	/// Alpha and color tweens act on the sprite and are skipped when there is none.
	/// </summary>
	public void TweenAlpha(float src, float dst, float sec){
		if(m_Sprite == null){
			return;
		}
		if(m_TweenAlpha == null){
			m_TweenAlpha = new CTweenAlpha<tk2dAnimatedSprite>(m_Sprite);
		}
		m_TweenAlpha.Init(src, dst, sec);		
	}
	
	private CTweenColor m_TweenColor;
	public void TweenColor(Vector3 color1, Vector3 color2, float changeperiod, float sec){
		if(m_Sprite == null){
			return;
		}
		if(m_TweenColor == null){
			m_TweenColor = new CTweenColor(m_Sprite);
		}
		
		m_TweenColor.Init(color1, color2, changeperiod, sec);		
	}	
	
	// 直接結束
	public void FinishTween(){
		if(m_TweenScale != null){
			m_TweenScale.Finish();	// 結束
		}
		
		if( m_TweenTranslateX != null){
			m_TweenTranslateX.Finish();			
		}

		if( m_TweenTranslateY != null){
			m_TweenTranslateY.Finish();			
		}
		
		if( m_TweenAlpha != null){
			m_TweenAlpha.Finish();
		}
		
		if(m_TweenColor != null){
			m_TweenColor.Finish();
		}
		
		if(m_TweenDropY != null){
			m_TweenDropY.Finish();
		}
	}	

	/// <summary>
	/// Stops any walk without forcing a pose, requests CHANGE_LINE, and tweens scale and height
	/// toward the other line over ChangeLineTime. The line flag and z flip only when the changeline
	/// clip completes in OnAnimationComplete; until then m_bChangingLine blocks Move, SetLine and
	/// repeat calls.
	/// </summary>
	public void ChangeLine(){
		if(m_bChangingLine) return;
		
		m_bChangingLine = true;
		StopMove(false);
		ChangeState(ePoseState.CHANGE_LINE, false);
		
		if(m_bAtFirstLine){
			// Scale
			this.TweenScale(1.0f, CGlobal.Line2ScaleValue, CGlobal.ChangeLineTime);
			// Y
			TweenTranslateY(CScene.LineHeight1, CScene.LineHeight2, CGlobal.ChangeLineTime);
		}else{
			// Scale
			this.TweenScale(CGlobal.Line2ScaleValue, 1.0f, CGlobal.ChangeLineTime);
			// Y
			TweenTranslateY(CScene.LineHeight2, CScene.LineHeight1, CGlobal.ChangeLineTime);
		}
	}
	
	/// <summary>
	/// Places the character on a line at once, with no tween or pose change, resetting scale, y and
	/// z for that line. It is ignored while a line change is in progress.
	/// </summary>
	public void SetLine(bool bFirstLine){
		if(m_bChangingLine) return;
		
		m_bAtFirstLine = bFirstLine;
		
		if(m_bAtFirstLine){
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			transform.position = new Vector3(transform.position.x, CScene.LineHeight1, _GetZLayerSetting(m_bAtFirstLine) );
		}else{
			transform.localScale = new Vector3(CGlobal.Line2ScaleValue, CGlobal.Line2ScaleValue, 1.0f);
			transform.position = new Vector3(transform.position.x, CScene.LineHeight2, _GetZLayerSetting(m_bAtFirstLine) );
		}
	}
	
	/// <summary>
	/// Maps a clip index to the pose one place later in the enum, for example clip 0 to WAIT.
	/// </summary>
	protected ePoseState ClipID2PoseState(int clipId){
		return (ePoseState)(clipId + 1);
	}

	/// <summary>
	/// Uses only the current pose, not the finished clip id. One-shot poses are forced back to
	/// WAIT, and other poses stay. For CHANGE_LINE, the forced WAIT comes first, then the line flag
	/// flips and z moves to the new line's layer.
	/// </summary>
	protected virtual void OnAnimationComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		ePoseState ws = m_PoseState;
		
		switch(ws){
		
		case ePoseState.CHANGE_LINE:
			ChangeState(ePoseState.WAIT, true);
			
			m_bChangingLine = false;
			m_bAtFirstLine = !m_bAtFirstLine;
			transform.Translate(0, 0, _GetZLayerSetting(m_bAtFirstLine) - transform.position.z);
			break;
			
		case ePoseState.ATTACK1:
			ChangeState(ePoseState.WAIT, true);
			break;
			
		case ePoseState.ATTACK2:
			ChangeState(ePoseState.WAIT, true);
			break;

		case ePoseState.CHARGEATTACK:
			ChangeState(ePoseState.WAIT, true);
			break;
			
		case ePoseState.HURT:
			ChangeState(ePoseState.WAIT, true);
			break;

		case ePoseState.SPATTACK:
			ChangeState(ePoseState.WAIT, true);
			break;
			
		case ePoseState.DASH:
			ChangeState(ePoseState.WAIT, true);
			break;
			
		case ePoseState.EMOTION:
			ChangeState(ePoseState.WAIT, true);
			break;
		}
	}

	// for derived class to override
	protected virtual void OnAnimationEvent
	(
		tk2dAnimatedSprite sprite, 
		tk2dSpriteAnimationClip clip,
		tk2dSpriteAnimationFrame frame, 
		int frameNum
	)
	{
	}
	
	public virtual void Attack1(){
		
	}
	
	public virtual void Attack2(){
		
	}
	
	// 相機與角色的管理者
	public void SetScene(CScene scene1){
		m_Scene = scene1;
	}

	//====== Move相關
	// Move
	// v_ 與 最大速度(撞到牆壁也會到最大速度, 為的是看到一些動畫反應)
	// h_ 的視覺距離時間
	// 慢慢加速
	private bool m_bStartMove = false;
	private float m_TargetPos;
	/// <summary>
	/// Adds acceleration times frame time, capped at Speed. For example, Speed 150 with a 0.5 s
	/// ramp gives acceleration 300; at 60 fps each frame adds 5, reaching top speed after 30
	/// frames.
	/// </summary>
	private void IncreaseSpeed(){
		if(m_SpeedUpMaxTime <= 0){
			return;
		}
		
		if(CurrentSpeed < Speed){
			m_fCurrentSpeed += SpeedAlpha * Time.deltaTime;
			if(m_fCurrentSpeed > Speed){
				m_fCurrentSpeed = Speed;
			}
		}
	}
	
	// 上下翻轉時， 讓角色不會移動
	private bool m_bEnableMoveforward = false;
	/// <summary>
	/// Enabling cancels a running MoveThere walk; because StopMove clears the forward flag, the
	/// flag is set again afterwards. Disabling only clears the flag and leaves the pose as it is.
	/// </summary>
	public void EnableMoveForward(bool bEnable){
		if(m_bEnableMoveforward == bEnable) return;
		
		m_bEnableMoveforward = bEnable;
		
		if(m_bEnableMoveforward){
			if(m_bStartMove){
				StopMove(false);
				m_bEnableMoveforward = true;	// StopMove 會清掉
			}		
		}else{

		}
	}
	
	/// <summary>
	/// One frame of forward-mode motion: turn to the requested side, ramp speed, step by speed
	/// times frame time, let the collision hook adjust the step, clamp when MoveInTheScene, then
	/// enter MOVE if not already in it. It is ignored while changing line. The rightward branch
	/// reads m_Scene unconditionally, so SetScene must have been called.
	/// </summary>
	public void Move(bool bForward){
		// 換線過程, 不能移動
		if(m_bChangingLine) return;
		
		if(m_bFaceRight != bForward){
			m_bFaceRight = bForward;
			if(m_Sprite != null){
				m_Sprite.FlipX();
			}
			OnFaceChange();
		}
		
		// 移動力, 與框框大小有關
		float halfX = Mathf.Abs(GetBounds().size.x) * 0.5f;
		float mvPos; 
		
		IncreaseSpeed();
		float mvDist = Time.deltaTime * CurrentSpeed;
		if(bForward)
		{	
			mvPos = transform.position.x + mvDist;

			// 偵測碰撞
			bool bCollided = _CountCollision(bForward, transform.position.x, ref mvPos);
			if(bCollided){
				OnCollision();
			}
				
			// 靠到右邊
			float rightBound = m_Scene.LevelDistance - halfX;
			if(m_Scene.PlayerOutable)
				rightBound = m_Scene.LevelDistance + halfX;
			
			if(MoveInTheScene && mvPos > rightBound){
				mvPos = rightBound;
			}
		}
		else
		{
			mvPos = transform.position.x - mvDist;
			
			// 偵測碰撞
			bool bCollided = _CountCollision(bForward, transform.position.x, ref mvPos);
			if(bCollided){
				OnCollision();
			}			
			
			// 靠到左邊			
			if(MoveInTheScene && mvPos < halfX){	
				mvPos = halfX;
			}
		}
		
		// move動畫
		transform.Translate(mvPos - transform.position.x, 0, 0);

		if(m_PoseState != ePoseState.MOVE){								
			ChangeState(ePoseState.MOVE, false);
		}
	}

	/// <summary>
	/// Receives the direction, start x and proposed end x by reference, may change the end x, and
	/// returns whether OnCollision should fire. The base reports no collision and leaves the target
	/// unchanged.
	/// </summary>
	protected virtual bool _CountCollision(bool bRight, float originpos, ref float targetpos){
		return false;
	}

	protected virtual void OnCollision(){
		
	}
		
	// MoveThere
	public void MoveThere(float x){
		if(! IsMovable()){
			return;
		}
		if(Mathf.Abs(x - transform.position.x) < m_MoveThereOffsetMin){
			return;
		}
		
		m_bStartMove = true;
		m_TargetPos = x;

		ChangeState(ePoseState.MOVE, false);	
	}
	
	/// <summary>
	/// Teleport to the position specified.
	/// </summary>
	public int Teleport(float x, float y)
	{
		transform.Translate(x - transform.position.x, y - transform.position.y, 0.0f);
		return 0;
	}
	
	// StopMove
	public void StopMove(bool bEffectPose = false){
		if(m_bStartMove){
			m_bStartMove = false;
			if(bEffectPose){
				ChangeState(ePoseState.WAIT, false);
			}
		}else if(IsDashing()){
			StopDash();
		}
		
		m_bEnableMoveforward = false;
	}
	
	public virtual void OnHit(){
		ChangeState(CCharacter.ePoseState.HURT, false);
	}
	
	/// <summary>
	/// Takes the visible span as the camera parent's x plus the scaled resolution width and tests a
	/// box centred on the position against it, unlike GetSpriteBound's back-edge box.
	/// </summary>
	public bool IsInsideScreen(){
		if(m_Sprite == null){
			return false;
		}
		
		tk2dCamera cam = CGameStage.Inst.GameLevelCamera.tk2dCamera;
		
		float scenewidth = cam.ScaledResolution.x;
		float spLeft = cam.transform.parent.position.x;
		float spRight = spLeft + scenewidth;

		float halfx = Mathf.Abs(GetBounds().size.x * 0.5f);
		float chxLeft = transform.position.x - halfx;
		float chxRight = transform.position.x + halfx;
		
		return CMath.IsInside(chxLeft, chxRight, spLeft, spRight);
	}
	
	/// <summary>
	/// Same test against a span narrowed by the full character width on each side. For example, a
	/// view of 0–960 with width 40 becomes 40–920, and a character at x=100 covers 80–120.
	/// </summary>
	public bool IsAllInsideScreen(){
		if(m_Sprite == null){
			return false;
		}
		
		tk2dCamera cam = CGameStage.Inst.GameLevelCamera.tk2dCamera;
		
		float scenewidth = cam.ScaledResolution.x;
		float spLeft = cam.transform.parent.position.x;
		float spRight = spLeft + scenewidth;

		float halfx = Mathf.Abs(GetBounds().size.x * 0.5f);
		float chxLeft = transform.position.x - halfx;
		float chxRight = transform.position.x + halfx;
		
		spLeft = spLeft + (halfx*2f);
		spRight = spRight - (halfx*2f);
		
		return CMath.IsInside(chxLeft, chxRight, spLeft, spRight);		
	}
	
	/// <summary>
	/// Only these four poses allow MoveThere; attacks, dash, line change, death and freezes refuse
	/// it.
	/// </summary>
	public bool IsMovable(){
		if(m_PoseState == ePoseState.WAIT || m_PoseState == ePoseState.MOVE || m_PoseState == ePoseState.HURT || m_PoseState == ePoseState.EMOTION){
			return true;
		}
		return false;
	}
	
	// 水平/垂直調整
	protected virtual float _GetZLayerSetting(bool bFirstLine){	// for derived class to override	
		return 0f;
	}
	
	protected virtual int DebugType{
		get { return 0; }
	}
	
	#region Sfx
	/// <summary>
	/// ID -1 creates a unit under the next id; any other ID re-initialises an existing unit, and an
	/// id that is not found returns -1. A sec above 0 passes an explicit duration. The unit is
	/// parented to the root, then moved by the gap between (x, y, z) and its world position,
	/// applied in its own axes, with z chosen by the current line.
	/// </summary>
	public int PlaySfx(int ID, string name, float x, float y, float sec, bool bAutoDel = true){
		int retID = -1;
		CSfx sfx = null;
		
		if(ID == -1){ // new id
			++m_SfxCount;
			
			sfx = new CSfx();
			m_Sfx.Add(m_SfxCount, sfx);	// add to a container!! don't release while still using...
			
			// playing
			retID = m_SfxCount;
		}else{ // exist id
			if(m_Sfx.TryGetValue(ID, out sfx) == false)	// get the CSfx...
			{
				return -1;
			}
			// playing
			retID = ID;
		}
		
		if(sec > 0f){	// 帶入時間
			sfx.Init(name, 0f, 0f, true, sec);					
		}else{	// 自己抓時間
			sfx.Init(name, 0f, 0f, true);		
		}
		
		sfx.AutoDel = bAutoDel;
			
		// 父子
		sfx.transform.parent = this.transform;
			
		// 位置
		float z = AtFirstLine ? CGlobal.m_SfxZ : CGlobal.m_SfxZ + CGlobal.m_SecondLineOffset;
		sfx.transform.Translate(x - sfx.transform.position.x, y - sfx.transform.position.y, z - sfx.transform.position.z, Space.Self);

		// ID_return
		return retID;
	}
	
	public void ShowSfx(int ID, bool bShow){
		if(ID < 0){
			return;
		}
		

		CSfx sfxUnit = null;
		if(m_Sfx.TryGetValue(ID, out sfxUnit) == false) 
		{
			return;
		}
		
		sfxUnit.Show(bShow);
	}
	
	public CSfx GetSfx(int ID){
		if(ID < 0){
			return null;
		}
		
		CSfx sfxUnit = null;
		if(m_Sfx.TryGetValue(ID, out sfxUnit) == false) 
		{
			return null;
		}
		
		return sfxUnit;		
	}
	
	/// <summary>
	/// Destroys and removes the unit immediately; ids that are not found are ignored.
	/// </summary>
	public void DelSfx(int ID){
		
		if(ID == -1){
			return;
		}
		
		CSfx sfxUnit = null;
		if(m_Sfx.TryGetValue(ID, out sfxUnit))
		{
			sfxUnit.Destroy();
			m_Sfx.Remove(ID);	
		}
	}
	
	/// <summary>
	/// Destroys every unit and empties the map without resetting the id counter.
	/// </summary>
	public void ClearAllSfx(){
		foreach(KeyValuePair<int, CSfx> item in m_Sfx){
			item.Value.Destroy();
		}
		
		m_Sfx.Clear();
	}
	#endregion
	
	
	
	#region Dash
	
	/// <summary>
	/// Forces DASH, aims dist ahead in the facing direction, lets the collision hook adjust the
	/// end, clamps like Move, then tweens x over 0.33 s scaled by the share of dist actually
	/// covered. For example, dist 100 cut to 40 takes 0.132 s. The pose returns to WAIT when the
	/// dash clip completes.
	/// </summary>
	public virtual void Dash(float dist){
		// turn good!
		ChangeState(ePoseState.DASH, true);
		
		// target pos
		float index = FaceRight? 1 : -1;
		float mvPos = transform.position.x + (index * dist);
		
		//碰撞偵測
		float distRatio = 1f;

		bool bCollided = _CountCollision(FaceRight, transform.position.x, ref mvPos);
		if(bCollided){
		}
		
		// 不能出去
		float halfx = Mathf.Abs(GetBounds().size.x) * 0.5f;
		
		float rightbound = m_Scene.LevelDistance - halfx;
		if(FaceRight){
			if(m_Scene.PlayerOutable){
				rightbound = m_Scene.LevelDistance + halfx;
			}
			
			if(MoveInTheScene && mvPos > rightbound){
				mvPos = rightbound;
			}
		}else{
			if(MoveInTheScene && mvPos < halfx){
				mvPos = halfx;
			}
		}

		// tween
		distRatio = Mathf.Abs(mvPos - transform.position.x)/ dist;
		TweenTranslateX(transform.position.x, mvPos, 0.33f * distRatio);	
	}
	
	protected virtual void StopDash(){
		if(IsDashing()){
			ChangeState(ePoseState.WAIT, true);
		}
	}
	
	public bool IsDashing(){
		return m_PoseState == ePoseState.DASH;
	}
	#endregion
}
public class CFight
{
	public enum eFightObjType
	{
		PC, 
		MOB, 
		BOSS
	}

	public enum eAttackType
	{
		ATKTYPE_ATK1,
		ATKTYPE_ATK2,
		ATKTYPE_CHARGE,
		ATKTYPE_SPATTACK,
		
		ATKTYPE_NUM
	}
	
	public enum eHitType
	{
		NORMAL,
		INVINCIBLE,		// 無敵
		NONE_TARGET,	// 沒有人可以檔
	}
	
	public enum eJOB{
		JOB_FIGHTER,
		JOB_ARCHER,
		JOB_MAGE,
		
		JOB_NUM,
		/// <summary>
		/// The aliases share JOB_FIGHTER's value, so they compare equal to it and cannot be
		/// separate switch cases; JOB_NUM still counts three jobs.
		/// </summary>
		JOB_WARRIOR = JOB_FIGHTER,	// 其他檔案用的舊名稱
		JOB_SWORDMAN = JOB_FIGHTER,
	}
	
	// Game Manager 的角色技能欄位
	public enum eSkillType{
		MELEE,		// 近戰
		FLYITEM,	// 飛行道具
		LASER,		// 光波
		SPATTACK,	// 無敵
	}
	
	public enum eSkillLvType{
		PotionSlot,
		IncMoveSpeed,
		IncDefense,
		DecChargeTime,
		ChargeRecoverHP,
		ChargeRecoverEnergy,
		IncSPMax,		// 加物品欄的部份
		MeleeCounter,	// 近戰攻擊反擊
		RangeCounter,	// 遠程攻擊反擊
		ChargeCounter,	//
		NewSkill0,		// 新技能解鎖
		NewSkill1,		// 新技能解鎖
		NewSkill2,		// 新技能解鎖
		SPIncTime,		// 無敵加長

		Num		
	}
	
	public enum eSpAttackType{
		SPATTACKTYPE_FREEZE,
		SPATTACKTYPE_INVINCIBLE,
		SPATTACKTYPE_DEAD
	}	

	// Mob.m_HitType: Good 打得到但沒有傷害, Unhurtable 打不到
	public enum eWeakType{ Normal, Good, Unhurtable }
	
	/// <summary>
	/// Turns level and sublevel into a running count; for example, level 2, sublevel 3 with
	/// m_MaxStageSubLevel 5 gives 8.
	/// </summary>
	private static int GetLevelCount(int level, int sublevel){
		return ((level - 1) * CGlobal.m_MaxStageSubLevel + sublevel);		// 目前的關卡
	}
	
	/// <summary>
	/// Starts from attack minus defense plus a level term: a PC's non-special attack subtracts 5
	/// per level count, a mob hitting a non-mob adds 10 per count, and other cases add nothing. The
	/// result is scaled by (1 + increase - reduction), divided by HitNum (at least 1), truncated,
	/// raised to at least 1, and capped at a fifth of maxhp against a boss. For example, attack
	/// 100, defense 20, a PC at count 4 gives 60, and at rate 0.5 over 2 hits yields 45.
	/// </summary>
	public static int NormalDamageCount(int attack, int defense, int maxhp, int level, int sublevel, // 主體攻防
	CFight.eFightObjType attacker, CFight.eFightObjType target, // 角色類
	CFight.eAttackType atktype, int HitNum, float attack_damage_increase_rate, float target_damage_reduce_rate = 0f // 技能
	)
	{
		
		if(level <= 0){
			level = 1;
		}
		// 敵人基礎屬性
		int addition = 0;
		if(attacker == CFight.eFightObjType.PC 
		&& atktype != CFight.eAttackType.ATKTYPE_SPATTACK){
			// mob有狀態功能變化
			addition = -5 * GetLevelCount(level, sublevel);
		}
		else if(attacker == CFight.eFightObjType.MOB 
		&& target != CFight.eFightObjType.MOB)
		{
			addition = 10 * GetLevelCount(level, sublevel);	// 怪物打
		}
		
		int dmg = attack + addition - defense;
		if(HitNum <= 0){
			HitNum = 1;
		}
		dmg = (int)(dmg * ((1f + attack_damage_increase_rate) - target_damage_reduce_rate) / (float)HitNum);
		if(dmg < 1){
			dmg = 1;
		}
		
		// BOSS每一下最多扣掉自己的20%血
		if(target == CFight.eFightObjType.BOSS && dmg > maxhp * 0.2){
			dmg = (int)(maxhp * 0.2);
		}
		return dmg;
	}
}

/// <summary>
/// Holds one hit's values; only the owner type is fixed at construction and the rest are set
/// afterwards. HitNum defaults to 1 and Direction to 1.
/// </summary>
public class CDamageUnit
{	
	public CDamageUnit(CFight.eFightObjType ownertype){
		m_DamageOwnerType = ownertype;
	}

	// damage owner
	private CFight.eFightObjType m_DamageOwnerType;
	public CFight.eFightObjType DamageOwnerType{
		get{
			return m_DamageOwnerType;
		}
	}	
	
	// damage type
	private CFight.eAttackType m_AttackType;
	
	// damage
	private int m_Damage;
	public int Damage{
		get{
			return m_Damage;
		}
		
		set{
			m_Damage = value;
		}
	}
	
	// count
	private int m_HitNum = 1;
	public int HitNum{
		get{
			return m_HitNum;
		}
		
		set{
			m_HitNum = value;
		}
	}
	
	// 傷害增加倍率
	private float m_DamageIncreaseRate;
	public float DamageIncreaseRate{
		get{
			return m_DamageIncreaseRate;
		}
		
		set{
			m_DamageIncreaseRate = value;
		}
	}
	
	// knockback info
	private float m_KnockbackDistance;	// 被牽連的距離
	public float KnockbackDistance{
		get{
			return m_KnockbackDistance;
		}
		set{
			m_KnockbackDistance = value;
		}
	}
	
	// knockback direction
	private float m_Direction = 1f;
	public float Direction{
		get{
			return m_Direction;
		}
		
		set{
			m_Direction = value;
		}
	}
	
	// 攻擊類方式
	public CFight.eAttackType AttackType{
		get{
			return m_AttackType;
		}
		
		set{
			m_AttackType = value;
		}
	}
	
	private float m_FreezeEffectTime;
	public float FreezeEffectTime{
		get{
			return m_FreezeEffectTime;
		}
		set{
			m_FreezeEffectTime = value;
		}
	}
}

/// <summary>
/// Plain holder for a body's half-width and hit points; both are stored exactly as given.
/// </summary>
public class CFightAttr
{
	private float m_HalfBound;
	public float HalfBound{
		get{
			return m_HalfBound;
		} set{
			m_HalfBound = value;
		}
	}
	
	private int m_HP;
	public int HP{
		get{
			return m_HP;
		}
		
		set{
			m_HP = value;
		}
	}
}
