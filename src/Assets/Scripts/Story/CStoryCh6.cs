/*
 * Runs a scripted cutscene frame by frame. The constructor places the camera and spawns the
 * actors: a player picked by the current job, two carrier monsters, two bomb monsters riding on
 * them, and a house monster. Start arms the scene; until then Update does nothing. Update then
 * walks a state machine in which m_State is the phase, m_StateCount the sub-step inside phase 1,
 * and m_Count the seconds spent in the current step, and finishes each active frame by updating
 * the story objects and camera. End releases input and clears messages, while Destroy despawns
 * every actor and frees the two shadows.
 */
using UnityEngine;

public class CStoryCh6 : CStoryInterface
{
	/// <summary>
	/// The values are indexes within one actor type, so Hero and Monster1 share 0; the monster
	/// values follow the order in which ActorsInit spawns monsters: "64", "64", "5", "5", "9".
	/// </summary>
	private enum eActorList { Hero=0, Hero2=1, Monster1=0,Monster2=1,Bomb1=2,Bomb2=3,house=4 };

	// Member Variables
	bool			m_Active;
	/// <summary>
	/// m_State is 0 for the short intro, 1 for the scripted sequence and 2 for ending; m_StateCount
	/// picks the sub-step in phase 1; m_Count is seconds elapsed in the current step.
	/// </summary>
	int				m_State, m_StateCount;
	float			m_Count;

	
	CStorySound		m_StorySound;
	CStoryObj		m_StoryObj;
	CStoryCam		m_StoryCam;
	GameObject		m_Bomb1Shadow,m_Bomb2Shadow;

	/// <summary>
	/// Set in ActorsInit to the camera x after its teleport plus 350; both monster pairs spawn from
	/// here.
	/// </summary>
	float			m_InitRightPosX;
	float			m_CamInitPos = 1500.0f;

	/// <summary>
	/// Chosen by job in ActorsInit: m_Hero1 is the player spawn key, m_Hero2Bubble the effect key
	/// shown when the bombs drop.
	/// </summary>
	string			m_Hero1, m_Hero2Bubble;
	AudioClip		m_Hero1AttackSound;

	public bool Active { get { return m_Active; } set { m_Active = value; } } 
	

	// Constructor
	public CStoryCh6 (int arg = 0)
	{
		m_StorySound	= new CStorySound();
		m_StoryObj		= new CStoryObj();
		m_StoryCam		= new CStoryCam(CGameStage.Inst.Scene,CGameStage.Inst.GameLevelCamera);
	
		ActorsInit();
	}

	/// <summary>
	/// Looks up a spawned actor by type and per-type index through CStoryObj.getObj.
	/// </summary>
	CCharacter GetChar(CStoryObj.eType type,eActorList storyID)
	{
		return m_StoryObj.getObj(type, (int)storyID );
	}
	
	/// <summary>
	/// The camera must teleport first, because m_InitRightPosX reads the camera x; if getPosX then
	/// reports 1500, the monsters start at 1850 and 1950.
	/// </summary>
	void ActorsInit()
	{
		m_StoryCam.Teleport(m_CamInitPos);
		m_InitRightPosX	= m_StoryCam.getPosX() + 350f ;

		if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR){
			m_Hero1 = "pc1";
			m_Hero2Bubble = "e_113";
			m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
		}else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER){
			m_Hero1 = "pc2";
			m_Hero2Bubble = "e_111";
			m_Hero1AttackSound = CGlobal.StoryBGMTable.att_archer;
		}else if(CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE){
			m_Hero1 = "pc3";
			m_Hero2Bubble = "e_112";
			m_Hero1AttackSound = CGlobal.StoryBGMTable.att_mage;
		}else{
			// Any other job builds the key from its enum value plus one, so a value of 3 gives
			// "pc4", with archer bubble and warrior attack sound.
			m_Hero1 = "pc" + ((int)CGameApp.App.gameinfo.CurrentJob+1).ToString();
			m_Hero2Bubble = "e_111";
			m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
		}
		
		// Player starts at 1400, just left of the camera start.
		m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero1, (m_CamInitPos - 100.0f) , true , true, 150);
	
		// Each actor type gets its own z (player 15, carriers 19, bombs 20, house 40), which sets
		// their depth against one another.
		GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position = 
			new Vector3(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x,
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.y,
                        15.0f);
		
		// Spawned before the "5" pair so they take monster indexes 0 and 1 (Monster1, Monster2).
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "64", m_InitRightPosX, true , true, 100);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "64", m_InitRightPosX+100, true , true, 100);
		
		GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform.position = 
			new Vector3( GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform.position.x,
			             GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform.position.y,
                         19.0f);
		
		GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).transform.position = 
			new Vector3( GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).transform.position.x,
			             GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).transform.position.y,
                         19.0f);
															

		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "5", m_InitRightPosX , true , true, 100);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "5", m_InitRightPosX + 100.0f , true , true, 100);
		
		GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform.position = 
			new Vector3( GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform.position.x,
			             GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform.position.y,
                         20.0f);
		
		GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform.position = 
			new Vector3(GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform.position.x,
			            GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform.position.y,
                        20.0f);
		
		// Shadows start inactive under each bomb, 30 units below it; they only turn on in sub-step
		// 101, once the bombs have dropped.
		m_Bomb1Shadow = Object.Instantiate( Resources.Load("Common/Shadow"))as GameObject;	
		m_Bomb1Shadow.active = false;
		m_Bomb1Shadow.transform.parent =  GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform;
		m_Bomb1Shadow.transform.localPosition = new Vector3(0, -30, 0);
		m_Bomb1Shadow.transform.localScale = new Vector3(0.4f, 1, 1);
		
		m_Bomb2Shadow = Object.Instantiate( Resources.Load("Common/Shadow"))as GameObject;
		m_Bomb2Shadow.active = false;
		m_Bomb2Shadow.transform.parent =  GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform;	
		m_Bomb2Shadow.transform.localPosition = new Vector3(0, -30, 0);
		m_Bomb2Shadow.transform.localScale = new Vector3(0.4f, 1, 1);
		
		// Each bomb's root is parented to a carrier and lifted 90 units so it rides on top;
		// sub-step 0 unparents them to start the drop.
		GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).RootGameObject.transform.parent = GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform;
		GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).RootGameObject.transform.Translate(0, 90, 0);
						
		GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).RootGameObject.transform.parent = GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).transform;		
		GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).RootGameObject.transform.Translate(0, 90, 0);

		// House monster at 1500 + 600 = 2100, then pinned at y 190.
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "9", m_CamInitPos + 600 , true, true, 50);
	
		GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position =	new Vector3( m_CamInitPos + 600, 190, 40);

	}

	/// <summary>
	/// Must be called before Update does anything; resets the state machine to the intro.
	/// </summary>
	public void Start ()
	{
		// Active 시작..
		m_Active	= true;

		// 초기화..
		m_State		= 0;
		m_StateCount	= 0;
		m_Count		= 0.0f;
	}

	/// <summary>
	/// Turns input buttons back on (state 0 turned them off) and clears any message and background
	/// click.
	/// </summary>
	public void End ()
	{
		m_Active	= false;

		m_StoryObj.StoryMessage( string.Empty,false );
		m_StoryObj.ClickBackground( false );
		m_StoryObj.InputButton( true );
	}

	/// <summary>
	/// The null checks let Destroy run twice without destroying a shadow again.
	/// </summary>
	public void Destroy ()
	{
		m_StorySound.StopAllSound();

		m_StoryObj.DeSpawnAll( CStoryObj.eType.MONSTER );
		m_StoryObj.DeSpawnAll( CStoryObj.eType.PLAYER );
		m_StoryObj.DestroyRewardAll();

		m_StoryObj.DestroyPointArrow();
		m_StoryObj.DestroyBoss();
		if ( m_Bomb1Shadow != null )
		{
			Object.Destroy( m_Bomb1Shadow );
			m_Bomb1Shadow = null;
		}
		if ( m_Bomb2Shadow != null )
		{
			Object.Destroy( m_Bomb2Shadow );
			m_Bomb2Shadow = null;
		}
	}

	/// <summary>
	/// Centres the camera on the main player, clamped at 0: player x 300 with a scaled width of 960
	/// gives -180, so it teleports to 0.
	/// </summary>
	void RestoreCameraPos ()
	{
		float screenResx = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
		float xoffset = CGameStage.Inst.MainPlayer.transform.position.x - screenResx/2f;
		if (xoffset < 0)
			xoffset = 0;
		m_StoryCam.Teleport(xoffset);
	}
		
	/// <summary>
	/// Every step change resets both the sub-step and the timer, so the next phase starts at
	/// sub-step 0.
	/// </summary>
	void NextState ()
	{
		m_State++;
		m_StateCount	= 0;
		m_Count		= 0.0f;
	}
	
	public void Update ()
	{
		if(m_Active)
		{
			if(m_State == 0)
			{
				// m_Count is exactly 0 only on a step's first frame, since it is reset to 0 and
				// then grows by deltaTime; this makes the block run once.
				if ( m_Count == 0.0f )
				{
					m_StoryObj.InputButton( false );
					m_StoryCam.Teleport(m_StoryCam.getPosX() - 10);
				}
				m_Count += Time.deltaTime;
				if ( m_Count > 0.5f )
				{

					NextState();
				}	
			}else if(m_State == 1){
				if(m_StateCount == 0){
					if(m_Count == 0){
						CCharacter monster = GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1);

						// Both carriers walk toward 3000 and the camera follows the first one.
						monster.MoveThere(m_CamInitPos + 1500);
						GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).MoveThere(m_CamInitPos + 1500);

						m_StoryCam.SetFollowObj(monster);
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, "e_107", GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.x + 80, GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.y + 50, 2.0f);
					}
					
					m_Count += Time.deltaTime;
					// True on a single frame, the one where the timer crosses 3 s: with 2.98
					// before and a delta of 0.03 it reads 3.01, so the bubble repeats once.
					if(m_Count >= 3 && m_Count - Time.deltaTime < 3){
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, "e_107", GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.x + 80, GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.y + 50, 2.0f );
					}

					// Fires when carrier 1 reaches 70 short of the house (2030 with the house at
					// 2100); the camera stops following so it stays put while the bombs fall.
					if((GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform.position.x) >= GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.x - 70){
						m_StoryCam.FollowEnable = false;
						
						GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).RootGameObject.transform.parent = null;
						GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).RootGameObject.transform.parent = null;

						// Bombs drop 90 (undoing the lift), using -3500 and 0.5 s, and drift 50
						// left over the same 0.5 s.
						GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).TweenDropY(GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform.position.y - 90, -3500, 0.5f );
						GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).TweenTranslateX( GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform.position.x, GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform.position.x - 50, 0.5f );						
												
						GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).TweenDropY(GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform.position.y - 90, -3500, 0.5f );
						GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).TweenTranslateX( GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform.position.x, GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform.position.x - 50, 0.5f );
						
						//Player Bubble
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, m_Hero2Bubble, GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.x + 80, GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.y + 50, 2.0f);
						
						// 101 is a waiting step between 0 and 1; it lasts 0.5 s to match the drop
						// tween, then jumps back to 1.
						m_StateCount = 101;
						m_Count = 0;	
					}				
				} else if(m_StateCount == 101) {
					m_Count += Time.deltaTime;
					
					if ( m_Count >= 0.5f )
					{	
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.fallSound );
						
						m_Bomb1Shadow.active = true;
						m_Bomb2Shadow.active = true;
						
						m_StateCount = 1;
						m_Count = 0;						
					}
				}else if(m_StateCount == 1){

					// Waits until carrier 2 has left the screen before replaying the bubble.
					if(!GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).IsInsideScreen()){				
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, "e_107", GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.x + 80, GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.y + 50, 2.0f );

						m_StateCount++;
													
					}
				}else if(m_StateCount == 2){
				
					
					// Camera switches from the departed carrier to the hero for the approach.
					CCharacter theChar = GetChar(CStoryObj.eType.PLAYER, eActorList.Hero);
					m_StoryCam.SetFollowObj(theChar);

					m_StateCount++;
					m_Count = 0f;
				}else if(m_StateCount == 3){
					m_Count += Time.deltaTime;
					// Issues a new dash of 120 whenever the hero is not dashing and more than 0.3
					// s have passed since the last one.
					if ( !GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsDashing() && m_Count > 0.3f )
					{	
						m_StoryObj.GetHeroObj(0).Dash(120, CGameApp.App.gameinfo.CurrentJob);
						if( CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE )
						{
							m_StorySound.PlaySound( CGlobal.StoryBGMTable.dash_mage );	// 대쉬 사운드	
						}else{
							m_StorySound.PlaySound( CGlobal.StoryBGMTable.dash_warrior_archer );	// 대쉬 사운드
						}
						
						m_Count = 0f;
					}
					// The hero stops 150 short of bomb 1's root; following ends and the camera is
					// sent by MoveTo toward 1810 over 3 s.
					if((GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x) >= GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).RootGameObject.transform.position.x - 150){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).StopMove(true);
						
						m_StoryCam.FollowEnable = false;
						m_StoryCam.MoveTo(1810, 3f);
						
						m_StateCount ++;
						m_Count = 0f;
					}
				}else if(m_StateCount == 4){
					m_Count += Time.deltaTime;
					
					// After 0.5 s the house bubble plays with the hero's attack pose and job
					// attack sound.
					if(m_Count >= 0.5f ){
						//Monster Bubble
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, "e_100", GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.x + 80, GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.y + 50, 2.0f );
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlayEmotionPose( "attack1" );
						m_StorySound.PlaySound( m_Hero1AttackSound );
						
						m_StateCount ++;
						m_Count = 0f;
					}				
				}else if(m_StateCount == 5){
					m_Count += Time.deltaTime;
					
					// 0.4 s after the attack pose, the hit lands and bomb 1 slides right by one
					// screen width over 0.5 s.
					if(m_Count >= 0.4f ){
						
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlaySfx( -1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x + 80, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.y + 50, 0.3f	);
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.hit_steel );
						
						GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).TweenTranslateX
							(GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform.position.x, GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb1).transform.position.x + m_StoryCam.GetScreenWidth(), 0.5f);
						
		
						m_StateCount ++;	
						m_Count = 0f;
					}				
						
				}else if(m_StateCount == 6){
					m_Count += Time.deltaTime;
					// Second approach, same as sub-step 3 but with dashes of 100, toward bomb 2.
					if ( !GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsDashing() && m_Count > 0.3f )
					{	
						m_StoryObj.GetHeroObj(0).Dash(100, CGameApp.App.gameinfo.CurrentJob);

						if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE) {
							m_StorySound.PlaySound (CGlobal.StoryBGMTable.dash_mage);	
							// 대쉬 사운드	
						} else {
							m_StorySound.PlaySound (CGlobal.StoryBGMTable.dash_warrior_archer);		
							// 대쉬 사운드
						}
						m_Count = 0f;
					}
					// On reaching 150 short of bomb 2 the hero stops and a boom plays.
					if((GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x) >= GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).RootGameObject.transform.position.x - 150){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).StopMove(true);

						m_StorySound.PlaySound( CGlobal.StoryBGMTable.Boom );

						m_StateCount ++;
						m_Count = 0f;
					}
				}else if(m_StateCount == 7){
					m_Count += Time.deltaTime;
					
					// Repeats the attack of sub-step 4 without the house bubble.
					if(m_Count >= 0.5f ){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlayEmotionPose( "attack1" );
						m_StorySound.PlaySound( m_Hero1AttackSound );
						
						m_StateCount ++;
						m_Count = 0f;
					}				
				}else if(m_StateCount == 8){
					m_Count += Time.deltaTime;
					
					// Same hit as sub-step 5, sending bomb 2 off by one screen width.
					if(m_Count >= 0.4f ){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlaySfx( -1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x + 80, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.y + 50, 0.3f	);
						m_StorySound.PlaySound( CGlobal.StoryBGMTable.hit_steel );
						GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).TweenTranslateX
							(GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform.position.x, GetChar(CStoryObj.eType.MONSTER, eActorList.Bomb2).transform.position.x + m_StoryCam.GetScreenWidth(), 0.5f);
	
						m_StateCount ++;
						m_Count = 0f;
					}				
						
				}else if(m_StateCount == 9){
					m_Count += Time.deltaTime;

					// A final boom 0.5 s after bomb 2 is knocked away.
					if(m_Count >= 0.5f ){

						m_StorySound.PlaySound( CGlobal.StoryBGMTable.Boom );


						m_StateCount ++;
						m_Count = 0;
					}
				}else if(m_StateCount == 10){
					m_Count += Time.deltaTime;
					
					// After 1 s the hero plays the special attack pose and the house shows its
					// last bubble.
					if(m_Count >= 1 ){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlayEmotionPose( "spattack" );
						m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, 4, "e_106", GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.x + 80, GetChar(CStoryObj.eType.MONSTER, eActorList.house).transform.position.y + 50, 2.0f );
						
						m_StateCount++;
						m_Count = 0f;
					}
				}else if(m_StateCount == 11){
					m_Count += Time.deltaTime;
					// After 2 s the phase moves to 2, whose next frame calls End and so clears
					// m_Active.
					if(m_Count >= 2f){
						NextState();
					}
				}
			}else if(m_State == 2){
				End();
			}
			

			// Runs after the state logic every active frame, including the frame in which End is
			// called, since m_Active was checked on entry.
			m_StoryObj.Update();
			m_StoryCam.Update();
		}
	}
}
