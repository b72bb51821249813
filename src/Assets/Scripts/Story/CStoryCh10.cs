/*
 * Plays a scripted scene in which the hero, whose sprite is picked from the current job, walks
 * right, breaks five boxes, knocks away a dropped bomb and is then struck down by a monster that
 * replaces the last box. The constructor spawns every actor at a fixed x and attaches a hidden
 * shadow to the bomb. Start arms the scene, and each Update call then advances a two-level state
 * machine: m_State holds the coarse phase and m_StateCount holds the step inside phase 1. m_Count
 * is a per-step timer built from Time.deltaTime, and it is reset whenever the step changes. End
 * gives input back to the player, and Destroy removes everything that was spawned.
 */
using UnityEngine;

public class CStoryCh10 : CStoryInterface
{
	/// <summary>
	/// Gates Update entirely. Start sets it, End clears it, and the Active property can also change
	/// it from outside.
	/// </summary>
	private bool m_Active;
	/// <summary>
	/// Coarse phase: 0 disables input and waits, 1 runs the whole scene, and 2 calls End.
	/// </summary>
	private int m_State;
	/// <summary>
	/// Step inside phase 1. Steps 101–103, 131, 151 and 300 are detours inserted between the
	/// sequential numbers. They assign the next step explicitly, because ++ from them would land on
	/// a step that doesn't exist.
	/// </summary>
	private int m_StateCount;
	/// <summary>
	/// Seconds spent in the current step. Several steps also treat a value of exactly 0 as the
	/// first frame of the step.
	/// </summary>
	private float m_Count;

	private CStorySound m_StorySound;
	private CStoryObj m_StoryObj;
	private CStoryCam m_StoryCam;

	private GameObject m_Bomb1Shadow;


	/// <summary>
	/// Values are per-type indices passed to CStoryObj.getObj, so Hero and BoxMob can both be 0.
	/// Hero is the first PLAYER and BoxMob the first MONSTER. The monster values follow the spawn
	/// order in ActorsInit: "66" first, then the five "6" boxes, then "5".
	/// </summary>
	private enum eActorList
	{
	     Hero = 0,
		Box1 = 1,
		Box2 = 2,
		Box3 = 3,
		Box4 = 4,
		Box5 = 5,
		Bomb1 = 6,
		/// <summary>
		/// Shares index 0 with Hero, but it is only ever looked up as a MONSTER.
		/// </summary>
		BoxMob = 0
	}
	
	/// <summary>
	/// The hero starts at x = -100, left of the camera origin of 0, and walks into view in step 0.
	/// </summary>
	private float m_InitLeftPosX = -100f;

	/// <summary>
	/// Sprite name passed to Spawn for the player, such as "pc1".
	/// </summary>
	private string m_Hero1;

	// Sound
	private AudioClip m_Hero1AttackSound;

	/// <summary>
	/// The argument is ignored. Spawning happens here rather than in Start, so the actors exist
	/// before the scene is armed.
	/// </summary>
	public CStoryCh10( int arg = 0 )
	{
		m_StorySound = new CStorySound();
		m_StoryObj = new CStoryObj();
		m_StoryCam = new CStoryCam( CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera );
		ActorsInit();
	}

	/// <summary>
	/// Read and written by the caller. Setting it to true skips the counter reset that Start
	/// performs.
	/// </summary>
	public bool Active {
		get {
			return m_Active;
		}
		set {
			m_Active = value;
		}
	}

	// Obj
	private CCharacter GetChar( CStoryObj.eType type, eActorList storyID )
	{
		// Casts the enum value to the per-type index that CStoryObj looks up.
		return m_StoryObj.getObj( type, (int)storyID );
	}

	private void ActorsInit()
	{
		// Puts the camera at x = 0 before the actors are placed.
		m_StoryCam.Teleport( 0 );
		
		// Jobs other than the three listed build the name from the job's integer value plus one,
		// so a job that casts to 3 gives "pc4", and they reuse the warrior attack sound.
		if( CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR ) { m_Hero1 = "pc1"; m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior; }
		else if( CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER ) { m_Hero1 = "pc2"; m_Hero1AttackSound = CGlobal.StoryBGMTable.att_archer; }
		else if( CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE ) { m_Hero1 = "pc3"; m_Hero1AttackSound = CGlobal.StoryBGMTable.att_mage; }
		else{ m_Hero1 = "pc" + ( (int)CGameApp.App.gameinfo.CurrentJob + 1 ).ToString(); m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior; }
		
		// SPAWN
		//  - 이름, x, y, flip, HP, npc
		m_StoryObj.Spawn( CStoryObj.eType.PLAYER, m_Hero1, m_InitLeftPosX, CGameStage.Inst.MainPlayer.AtFirstLine, true, 200f, true ); 	// 주인공
		
		// The boss box is spawned first so that it becomes MONSTER index 0. It sits at x 1100, the
		// same spot as box5, and step 20 shows it there when box5 is hidden.
		m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "66", 1100, CGameStage.Inst.MainPlayer.AtFirstLine, false, 100, false ); 	// boss BoxMob
	
		// The boxes sit at 300, 500, 700, 900 and 1100. The hero's walk targets in Update (200,
		// 400, 600, 800, 1000) are each 100 to the left of them, so moving a box means moving its
		// target too.
		m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "6", 300, CGameStage.Inst.MainPlayer.AtFirstLine, true, 150, true ); 		// box1
		m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "6", 500, CGameStage.Inst.MainPlayer.AtFirstLine, true, 150, true ); 		// box2
		m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "6", 700, CGameStage.Inst.MainPlayer.AtFirstLine, true, 150, true ); 		// box3
		m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "6", 900, CGameStage.Inst.MainPlayer.AtFirstLine, true, 150, true ); 		// box4
		m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "6", 1100, CGameStage.Inst.MainPlayer.AtFirstLine, true, 150, true ); 		// box5

		// The bomb is spawned at box4's x. Step 13 shows it and drops it when box4 breaks.
		m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "5", 900, CGameStage.Inst.MainPlayer.AtFirstLine, true, 150, false );		// Boom1

		// Keeps the spawned y and x = 900 and sets z to 40.
		GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).transform.position = new Vector3( 900, GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).transform.position.y, 40 );
		
		// Creates a shadow from the Resources prefab "Common/Shadow". It stays inactive until step
		// 131.
		m_Bomb1Shadow = ( GameObject )Object.Instantiate( Resources.Load( "Common/Shadow" ) );
		m_Bomb1Shadow.active = false;
		// Parents the shadow to the bomb, so it follows the bomb's drop and its later horizontal
		// tween without any per-frame code.
		m_Bomb1Shadow.transform.parent = GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).transform;
		// The local offset puts it 30 units below the bomb's origin, and the local scale narrows
		// it to 0.4 of its width.
		m_Bomb1Shadow.transform.localPosition = new Vector3( 0, -30, 0 );
		m_Bomb1Shadow.transform.localScale = new Vector3( 0.4f, 1, 1 );
	}
	
	/// <summary>
	/// Arms or restarts the scene from phase 0. The actors keep whatever positions and visibility
	/// they already have, because only the counters are reset.
	/// </summary>
	public void Start()
	{
		m_Active = true;
		m_State = 0;
		m_StateCount = 0;
		m_Count = 0;
	}
	
	
	/// <summary>
	/// Stops Update from running further. It also undoes the input lock from phase 0 and clears any
	/// message and background click.
	/// </summary>
	public void End()
	{
		m_Active = false;
		m_StoryObj.StoryMessage( string.Empty, false );
		m_StoryObj.ClickBackground( false );
		m_StoryObj.InputButton( true );
	}
	
	
	/// <summary>
	/// The shadow is a child of the bomb, but it is destroyed explicitly and nulled, so a second
	/// Destroy call skips it.
	/// </summary>
	public void Destroy()
	{
		m_StorySound.StopAllSound();
		m_StoryObj.DeSpawnAll( CStoryObj.eType.MONSTER );
		m_StoryObj.DeSpawnAll( CStoryObj.eType.PLAYER );
		m_StoryObj.DestroyPointArrow();
		m_StoryObj.DestroyBoss();
		m_StoryObj.DestroyRewardAll();
		
		if( m_Bomb1Shadow != null )
		{
			Object.Destroy( m_Bomb1Shadow );
			m_Bomb1Shadow = null;
		}
	}


	/// <summary>
	/// Centres the camera on the main player and clamps it at the left edge. For example, with a
	/// scaled width of 960 and a player x of 300, cam_x = 300 − 480 = −180, which is clamped to 0.
	/// </summary>
	private void RestoreCameraPos()
	{
		float screen_width_half = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x / 2f;
		float cam_x = CGameStage.Inst.MainPlayer.transform.position.x - screen_width_half;

		if( cam_x < 0 )
			cam_x = 0;

		m_StoryCam.Teleport( cam_x );
	}


	/// <summary>
	/// Moves to the next phase and zeroes both the step and the timer, so the new phase starts at
	/// its step 0 with a fresh clock.
	/// </summary>
	private void NextState()
	{
		m_State++;
		m_StateCount = 0;
		m_Count = 0;
	}


	public void Update()
	{
		if( m_Active == true )
		{
			// ready
			if( m_State == 0 )
			{
				// m_Count is 0 only on the first frame of this phase, so the input button is
				// disabled once.
				if( m_Count == 0 )
				{
					m_StoryObj.InputButton( false );				// disable input button
				}

				m_Count += Time.deltaTime;
				// After about half a second the scene moves to phase 1.
				if( m_Count > 0.5f ) NextState();
			}
			
			// Hero go to box1
			else if( m_State == 1 )
			{
				if( m_StateCount == 0 )
				{
					CCharacter hero = GetChar( CStoryObj.eType.PLAYER, eActorList.Hero );
					hero.MoveThere( 100 );
					
					// The camera follows the hero during the first walk.
					m_StoryCam.SetFollowObj( hero, 3 );
					
					m_StateCount++;
					m_Count = 0;
				}

				else if( m_StateCount == 1 )
				{
					// Waits until the hero stops. m_Count does not grow while the hero moves, so
					// the m_Count == 0 check below fires on the first stopped frame only.
					if( !m_StoryObj.IsMoving( CStoryObj.eType.PLAYER, 0 ) )
					{
						if( m_Count == 0 )
						{
							m_StoryObj.PlaySfx( CStoryObj.eType.PLAYER, 0, "e_101", 2, true );
						}
						
						m_Count += Time.deltaTime;
						if( m_Count > 1.5f )
						{
							// After 1.5 s the camera pans to 1200 (step 101) and then back to 0
							// (step 102). Each pan waits for MoveToFinish plus 1 s.
							m_StoryCam.MoveTo( 1200, 1 );
							m_StateCount = 101;
							m_Count = 0;
						}
					}
				}
				
				else if( m_StateCount == 101 )
				{
					if( m_StoryCam.MoveToFinish == true )
					{
						m_Count += Time.deltaTime;
						if( m_Count > 1 )
						{
							m_StoryCam.MoveTo( 0, 1 );
							m_StateCount = 102;
							m_Count = 0;
						}
					}
				}
				
				else if( m_StateCount == 102 )
				{
					if( m_StoryCam.MoveToFinish == true )
					{
						m_Count += Time.deltaTime;
						if( m_Count > 1 )
						{
							m_StateCount = 103;
							m_Count = 0;
						}
					}
				}

				else if( m_StateCount == 103 )
				{
					// Runs for one frame only. It starts the walk to 200 and re-attaches the
					// camera follow, which the pans in steps 101–102 replaced.
					CCharacter hero = GetChar( CStoryObj.eType.PLAYER, eActorList.Hero );
					hero.MoveThere( 200 );
					
					m_StoryCam.SetFollowObj( hero, 3 );
					m_StateCount = 2;
					m_Count = 0;
				}
				
				else if( m_StateCount == 2 )
				{
					if( !m_StoryObj.IsMoving( CStoryObj.eType.PLAYER, 0 ) )
					{
						m_StateCount++;
					}
				}
				
				else if( m_StateCount == 3 )
				{
					// Steps 3–4 form a pattern repeated for every box: the attack pose and sound,
					// then 0.3 s later the box is hidden and break effects play at its position,
					// raised 45 and 50 units.
					m_Count += Time.deltaTime;
					if( m_Count > 1.5f )
					{
						GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "attack1" );
						m_StorySound.PlaySound( m_Hero1AttackSound );
				
						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 4 )
				{
					m_Count += Time.deltaTime;
					if( m_Count > 0.3f )
					{
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.hurt_box );
						
						// The box is hidden before its position is read for the effects. Its
						// transform is still valid.
						GetChar( CStoryObj.eType.MONSTER, eActorList.Box1 ).show = false;
						
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 1, "e_020", GetChar( CStoryObj.eType.MONSTER, eActorList.Box1 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box1 ).transform.localPosition.y + 45, 2, true );
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 1, "e_001", GetChar( CStoryObj.eType.MONSTER, eActorList.Box1 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box1 ).transform.localPosition.y + 50, 0.3f, true ); // 부서짐

				m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 5 )
				{
					// After 1.5 s the hero walks to the next box (400). Steps 6–7 then repeat the
					// attack-and-break pattern on box2.
					m_Count += Time.deltaTime;
					if( m_Count > 1.5f )
					{
						GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).MoveThere( 400 );
						
						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 6 )
				{
					if( !m_StoryObj.IsMoving( CStoryObj.eType.PLAYER, 0 ) )
					{
						m_Count += Time.deltaTime;
						if( m_Count > 1.5f )
						{
							GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "attack1" );
							m_StorySound.PlaySound( m_Hero1AttackSound );
							m_StateCount++;
							m_Count = 0;
						}
					}
				}
				
				else if( m_StateCount == 7 )
				{
					m_Count += Time.deltaTime;
					if( m_Count > 0.3f )
					{
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.hurt_box );
						
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 2, "e_020", GetChar( CStoryObj.eType.MONSTER, eActorList.Box2 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box2 ).transform.localPosition.y + 45, 2, true );
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 2, "e_001", GetChar( CStoryObj.eType.MONSTER, eActorList.Box2 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box2 ).transform.localPosition.y + 50, 0.3f, true ); // 부서짐
				
						GetChar( CStoryObj.eType.MONSTER, eActorList.Box2 ).show = false;
						
						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 8 )
				{
					// The same walk, at 600, is followed by steps 9–10 on box3.
					m_Count += Time.deltaTime;
					if( m_Count > 1.5f )
					{
						GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).MoveThere( 600 );
						
						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 9 )
				{
					if( !m_StoryObj.IsMoving( CStoryObj.eType.PLAYER, 0 ) )
					{
						m_Count += Time.deltaTime;
						if( m_Count > 1.5f )
						{
							GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "attack1" );
							m_StorySound.PlaySound( m_Hero1AttackSound );
							m_StateCount++;
							m_Count = 0;
						}
					}
				}
				
				else if( m_StateCount == 10 )
				{
					m_Count += Time.deltaTime;
					if( m_Count > 0.3f )
					{
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.hurt_box );
						
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 3, "e_020", GetChar( CStoryObj.eType.MONSTER, eActorList.Box3 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box3 ).transform.localPosition.y + 45, 2, true );
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 3, "e_001", GetChar( CStoryObj.eType.MONSTER, eActorList.Box3 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box3 ).transform.localPosition.y + 50, 0.3f, true ); // 부서짐
						
						GetChar( CStoryObj.eType.MONSTER, eActorList.Box3 ).show = false;
						
						// Box3 breaks and the scene detours through step 300, which plays the
						// e_103 effect on the hero after 1 s before the scene resumes at step 11.
						m_StateCount = 300;
						m_Count = 0;
					}
				}

				else if( m_StateCount == 300 )
				{
					m_Count += Time.deltaTime;
					if( m_Count > 1f  )
					{
						m_StoryObj.PlaySfx( CStoryObj.eType.PLAYER, 0, "e_103", 2, true );
						
						m_StateCount = 11;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 11 )
				{
					m_Count += Time.deltaTime;
					// A longer 2 s pause follows e_103 before the walk to box4 at 800.
					if( m_Count > 2 )
					{
						GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).MoveThere( 800 );
						
						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 12 )
				{
					if( !m_StoryObj.IsMoving( CStoryObj.eType.PLAYER, 0 ) )
					{
						m_Count += Time.deltaTime;
						if( m_Count > 1.5f )
						{
							GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "attack1" );
							m_StorySound.PlaySound( m_Hero1AttackSound );
							m_StateCount++;
							m_Count = 0;
						}
					}
				}
				
				else if( m_StateCount == 13 )
				{
					m_Count += Time.deltaTime;
					if( m_Count > 0.3f )
					{
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.hurt_box );
						
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, "e_020", GetChar( CStoryObj.eType.MONSTER, eActorList.Box4 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box4 ).transform.localPosition.y + 45, 2, true );
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, "e_001", GetChar( CStoryObj.eType.MONSTER, eActorList.Box4 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box4 ).transform.localPosition.y + 50, 0.3f, true ); // 부서짐
						
						GetChar( CStoryObj.eType.MONSTER, eActorList.Box4 ).show = false;
				
						// When box4 breaks, the bomb at the same x is shown and TweenDropY is
						// called with its current y, -2000 and 0.5.
						GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).show = true;
						GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).TweenDropY( GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).transform.position.y, -2000, 0.5f );

						m_StoryObj.PlaySfx( CStoryObj.eType.PLAYER, 0, "e_100", 1, true );
						
						m_StateCount = 131;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 131 )
				{
					m_Count += Time.deltaTime;
					// The wait matches the 0.5 passed to TweenDropY just before, so the shadow
					// appears once that interval has passed.
					if( m_Count >= 0.5f )
					{
						m_Bomb1Shadow.active = true;
						
						m_StateCount = 14;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 14 )
				{
					m_Count += Time.deltaTime;
					if( m_Count > 1f )
					{
						GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "attack1" );
						m_StorySound.PlaySound( m_Hero1AttackSound );
				
						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 15 )
				{
					m_Count += Time.deltaTime;
					if( m_Count >= 0.4f )
					{
						// The hit_steel sound and a small break effect at box4's old position mark
						// the hit on the bomb.
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.hit_steel );

						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, "e_001", GetChar( CStoryObj.eType.MONSTER, eActorList.Box4 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box4 ).transform.localPosition.y + 30, 0.2f, true ); // 부서짐
						
						// Tweens the bomb's x by one screen width from its current x over 0.5 s,
						// pushing it off-screen. The shadow follows because it is a child.
						GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).TweenTranslateX( GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).transform.position.x,  
							GetChar( CStoryObj.eType.MONSTER, eActorList.Bomb1 ).transform.position.x + m_StoryCam.GetScreenWidth(), 0.5f );

						m_StateCount = 151;
						m_Count = 0;
					}
				}

				else if( m_StateCount == 151 )
				{
					m_Count += Time.deltaTime;
					// Waits out the same 0.5 s before the Boom sound.
					if( m_Count >= 0.5f )
					{
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.Boom );
						
						m_StateCount = 16;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 16 )
				{
					m_Count += Time.deltaTime;
					if( m_Count >= 1 )
					{
						m_StoryObj.PlaySfx( CStoryObj.eType.PLAYER, 0, "e_104", 2, true );
						
						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 17 )
				{
					m_Count += Time.deltaTime;
					if( m_Count >= 1.5f )
					{
						// After e_104 plays and 1.5 s pass, the hero walks to box5 at 1000.
						GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).MoveThere( 1000 );
						
						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 18 )
				{
					if( !m_StoryObj.IsMoving( CStoryObj.eType.PLAYER, 0 ) )
					{
						m_Count += Time.deltaTime;
						if( m_Count > 1.5f )
						{
							// This is the only wait after a walk that ends in an effect, e_109 on
							// the hero, instead of an attack. The attack follows in step 19.
							m_StoryObj.PlaySfx( CStoryObj.eType.PLAYER, 0, "e_109", 3, true );
							
							
							m_StateCount++;
							m_Count = 0;
						}
					}
				}

				else if( m_StateCount == 19 )
				{
					m_Count += Time.deltaTime;
					if( m_Count > 1.5f )
					{
						GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "attack1" );
						m_StorySound.PlaySound( m_Hero1AttackSound );

						m_StateCount++;
						m_Count = 0;
					}
				}
				
				else if( m_StateCount == 20 )
				{
					m_Count += Time.deltaTime;
					if( m_Count > 0.3f )
					{
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.hurt_box );

						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 5, "e_020", GetChar( CStoryObj.eType.MONSTER, eActorList.Box5 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box5 ).transform.localPosition.y + 45, 2, true );
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 5, "e_001", GetChar( CStoryObj.eType.MONSTER, eActorList.Box5 ).transform.localPosition.x, GetChar( CStoryObj.eType.MONSTER, eActorList.Box5 ).transform.localPosition.y + 50, 0.3f, true ); // 부서짐
						
						// Box5 is hidden and the boss box at the same x is shown in the same
						// frame, so it appears to take the box's place.
						GetChar( CStoryObj.eType.MONSTER, eActorList.Box5 ).show = false;
				
						GetChar( CStoryObj.eType.MONSTER, eActorList.BoxMob ).show = true;
						m_StateCount++;
						m_Count = 0;
					}
				}

				else if( m_StateCount == 21 )
				{
					m_Count += Time.deltaTime;
					if( m_Count >= 1  )
					{
						// Plays the e_106 effect on MONSTER index 0, which is BoxMob.
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 0, "e_106", 3, true );
						
						m_StateCount++;
						m_Count = 0;
					}
				}

				else if( m_StateCount == 22 )
				{
					m_Count += Time.deltaTime;
					if( m_Count >= 1.5f )
					{
						// The hero is put into the DEAD pose along with the scream sound.
						GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).ChangeState( CCharacter.ePoseState.DEAD, false );
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.scream );
				
						m_StateCount++;
						m_Count = 0;
					}
				}		
						
				else if( m_StateCount == 23 )
				{
					m_Count += Time.deltaTime;
					// After the DEAD pose holds for 3 s, NextState moves to phase 2, which calls
					// End on the following frame.
					if( m_Count >= 3 )
					{
						NextState();
					}
				}
			}
		
			// done
			else if( m_State == 2 )
			{
				// End clears m_Active, but the two updates below still run in this frame because
				// the check has already passed.
				End();
			}
		
			
			// Advances the actors and the camera once for every active frame, whatever the state,
			// after that frame's step logic has run.
			m_StoryObj.Update();
			m_StoryCam.Update();
		}
	}
}
