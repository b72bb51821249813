/*
 * Plays a scripted cutscene as a timed state machine that Update drives. The constructor builds
 * the sound, actor and camera helpers and calls ActorsInit, which places the camera, spawns the
 * job-dependent heroes and five monsters, and puts the boss at a low Y. Start must be called next
 * to set Active and reset the counters. Each Update runs the step chosen by m_State and
 * m_StateCount, advances m_Count by frame time, and ticks m_StoryObj and m_StoryCam. State 4 calls
 * End, which resets input and messages and then despawns everything through Destroy.
 */
using UnityEngine;

public class CStoryCh2 : CStoryInterface {
	private bool m_Active;
	
	private int m_State;
	private int m_StateCount;
	/// <summary>
	/// Seconds elapsed in the current step. Several stretches of Update never reset it between
	/// sub-steps, so their thresholds are cumulative.
	/// </summary>
	private float m_Count;
	
	private CStorySound m_StorySound;
	private CStoryObj m_StoryObj;
	private CStoryCam m_StoryCam;

    private GameObject m_Black;
	private float m_InitLeftPosX;
	private float m_InitRightPosX;
    private string m_Hero1;
    private string m_Hero2;
    private string m_HeroBubble;
    private AudioClip m_Hero1HurtSound;
    private AudioClip m_Hero1AttackSound;
	
	/// <summary>
	/// Each value is a position in the spawn order for one actor type in ActorsInit, which is why
	/// Hero1 and Robber both equal 0. GetChar casts these values to look actors up, so reordering
	/// or inserting a Spawn call shifts this lookup and the raw indices used in Update.
	/// </summary>
	private enum eActorList{
		Hero1 = 0,
		Hero2 = 1,
		
		Robber = 0,
		Ghost = 1,
		Zombie = 2,
		Dog = 3,
		Box = 4,
	};
	
	public CStoryCh2(int arg = 0){
		m_StorySound = new CStorySound();
		m_StoryObj = new CStoryObj();
		m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);
        // This instance owns the instantiated sprite; Destroy releases it and nulls the field.
        m_Black = (GameObject)GameObject.Instantiate(Resources.Load("Common/BlackSprite"));
		ActorsInit();
	}
	
	public bool Active{
		get{return m_Active;}
		set{m_Active = value;}
	}
	
	private CCharacter GetChar(CStoryObj.eType type, eActorList storyID){
		return m_StoryObj.getObj(type, (int)storyID);
	}
	
	private void ActorsInit(){
		m_StoryCam.Teleport(620);
		// The left spawn X is 100 units left of the camera, and the right one is 100 units past
		// the right screen edge. For example, if getPosX returns 620 and the width is 960, these
		// are 520 and 1680.
		m_InitLeftPosX = m_StoryCam.getPosX()-100;
		m_InitRightPosX = m_StoryCam.getPosX()+m_StoryCam.GetScreenWidth()+100;

        if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
        {
            m_Hero1 = "pc1";
            m_Hero2 = "pc2";
            m_HeroBubble = "e_111";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_warrior;
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
        {
            m_Hero1 = "pc2";
            m_Hero2 = "pc3";
            m_HeroBubble = "e_112";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_archer;
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_archer;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
        {
            m_Hero1 = "pc3";
            m_Hero2 = "pc1";
            m_HeroBubble = "e_113";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_mage;
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_mage;
        }
        else
        {
            // Jobs other than the three named build the key from the job's numeric value plus one,
            // so a value of 3 gives "pc4". They reuse the warrior bubble and sounds, with "pc1" as
            // Hero2.
            m_Hero1 = "pc" + ((int)CGameApp.App.gameinfo.CurrentJob+1).ToString();
            m_Hero2 = "pc1";
            m_HeroBubble = "e_111";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_warrior;
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
        }
		
		m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero1, m_InitLeftPosX, false, true, 120, true);
		m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero2, m_InitLeftPosX, true, true, 120, true);
		// Hero2's root is moved after spawning, which overrides the spawn X. Y 40 is the start
		// value that the first tween in state 1 expects.
		GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).RootGameObject.transform.position = new Vector3(770, 40, 132);
		GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", m_InitLeftPosX, false, true, 80, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "22", m_InitLeftPosX, true, true, 120, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "42", m_InitRightPosX, true, false, 120, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "12", (m_InitRightPosX+50), true, false, 120, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", m_InitLeftPosX, false, false, 80, true);
		
		// The box is shifted 40 units, turned, and parented to the Robber's root. When state 2
		// moves monster 0 (Robber) to 1250, the box travels with it.
		GetChar(CStoryObj.eType.MONSTER, eActorList.Box).RootGameObject.transform.Translate(40, 0, 0);
		GetChar(CStoryObj.eType.MONSTER, eActorList.Box).transform.localRotation = new Quaternion(0, 180, 0, 0);
		GetChar(CStoryObj.eType.MONSTER, eActorList.Box).RootGameObject.transform.parent = GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).RootGameObject.transform;
		
		// The boss starts at Y -300 and only rises to 110 in state 2, step 1.
		m_StoryObj.ShowBoss(1);
		m_StoryObj.BossTeleport(870, -300);

		float width = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
		float height = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.y;
		// The black sprite is sized to the full scaled screen width and half its height.
		m_Black.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(width, height/2);
		m_Black.transform.position = new Vector3(620, -100, 130);
		

	}

	/// <summary>
	/// Until this runs, m_Active is false and Update does nothing.
	/// </summary>
	public void Start () {
		m_Active = true;
		m_State = 0;
		m_StateCount = 0;
		m_Count = 0;
	}
	
	/// <summary>
	/// State 0 called InputButton(false); here it is called without arguments. Destroy then removes
	/// all actors and the black sprite.
	/// </summary>
	public void End(){
		m_Active = false;
		m_StoryObj.StoryMessage(string.Empty);
		m_StoryObj.ClickBackground(false);
		m_StoryObj.InputButton();
		
		Destroy();
	}
	
	public void Destroy(){
		m_StorySound.StopAllSound();
		m_StoryObj.DeSpawnAll(CStoryObj.eType.MONSTER);
		m_StoryObj.DeSpawnAll(CStoryObj.eType.PLAYER);
		m_StoryObj.DestroyPointArrow();
		m_StoryObj.DestroyBoss();
        // End calls Destroy, and Destroy may also be called directly. The null check keeps a
        // second call from passing the already destroyed sprite again.
        if (m_Black != null)
        {
            Object.Destroy(m_Black);
            m_Black = null;
        }
	}

	private void RestoreCameraPos(){
		float screenWidth = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
		float cameraPosX = CGameStage.Inst.MainPlayer.transform.position.x-(screenWidth/2);
		
		if(cameraPosX<0) cameraPosX = 0;
		m_StoryCam.Teleport(cameraPosX);
	}
	
	/// <summary>
	/// Sub-step and timer restart at zero, so the next step's m_Count == 0 check fires on its first
	/// frame.
	/// </summary>
	private void NextState(){
		m_State = m_State+1;
		m_StateCount = 0;
		m_Count = 0.0f;
	}

	// Update is called once per frame
	public void Update () {
		if(m_Active){
			if(m_State == 0){
				// An action guarded by m_Count == 0 runs on a step's first frame only, because
				// m_Count grows right after it. A frame with zero deltaTime would run it again.
				if(m_Count == 0.0f) m_StoryObj.InputButton(false);
				m_Count += Time.deltaTime;
				if(m_Count > 0.5f) NextState();
			}
			else if(m_State == 1){
				// Steps 0–3 hop Hero2 up and down twice, teleporting it between hops, and each
				// step resets m_Count after 1.5 s.
				if(m_StateCount == 0){
					if(m_Count == 0.0f) GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).TweenTranslateY(40,110, 1);
					
					m_Count += Time.deltaTime;
					if(m_Count > 1.5f){
						m_StateCount = 1;
						m_Count = 0;
					}
				}
				else if(m_StateCount == 1){
					if(m_Count==0) GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).TweenTranslateY(110, 40, 0.3f);
					m_Count += Time.deltaTime;
					if(m_Count > 1.5f){
						m_StateCount = 2;
						m_Count = 0;
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).Teleport(1015, 60);
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).FaceTo(false);
					}
				}
				else if(m_StateCount == 2){
					if(m_Count == 0.0f) GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).TweenTranslateY(60,120, 1);
					
					m_Count += Time.deltaTime;
					if(m_Count > 1.5f){
						m_StateCount = 3;
						m_Count = 0;
					}
				}
				else if(m_StateCount == 3){
					if(m_Count==0) GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).TweenTranslateY(120, 55, 0.4f);
					m_Count += Time.deltaTime;
					if(m_Count > 1.5f){
						m_StateCount = 4;
						m_Count = 0;
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).Teleport(900, 60);
					}
				}
				else if(m_StateCount == 4){
					if(m_Count == 0.0f){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).FaceTo(true);
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).TweenTranslateY(60,136, 1);
					}
					
					m_Count += Time.deltaTime;
					// Step 4 does not reset m_Count, so steps 5 and 6 measure from the start of
					// step 4. Hero2 turns back at 2 s and the state ends at 2.33 s.
					if(m_Count>=1.5f){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).FaceTo(false);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 5){
					m_Count += Time.deltaTime;
					if(m_Count>=2){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).FaceTo(true);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 6){
					m_Count += Time.deltaTime;
					if(m_Count>=2.33f){
						m_StateCount = 5;
						m_Count = 0;
						NextState();
					}
				}
			}

			else if(m_State == 2){
				if(m_StateCount == 0){
					// At the start of state 2 the camera shakes, an effect plays on player 1
					// (Hero2) and the boss laughs. At 1.5 s Hero2 drops from 136 to 10.
					if(m_Count == 0.0f){
						m_StoryCam.Shake(50);
						m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_100", 1, true);
						m_StorySound.PlaySound(CGlobal.StoryBGMTable.BOSS_Laugh);
					}
					
					m_Count += Time.deltaTime;
					if(m_Count>1.5f){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).TweenTranslateY(136, 10, 0.25f);
						m_StateCount++;
						m_Count = 0;
					}
				}
				else if(m_StateCount == 1){
					if(m_Count == 0.0f) m_StoryObj.BossTweenTranslateY(-300, 110, 3.5f);
					
					m_Count += Time.deltaTime;
					// The boss rise takes 3.5 s, and the shaking stops at 6 s.
					if(m_Count>6){
						m_StoryCam.StopShake();
						m_StateCount++;
						m_Count = 0;
					}
				}
				else if(m_StateCount == 2){
					// From this step through step 7, m_Count is never reset, so the thresholds
					// count from the start of step 2. Monsters move at 0 s and 1 s, bubbles appear
					// at 3, 4, 5 and 6 s, Ghost turns at 7 s, and the camera pan starts at 8 s.
					if(m_Count == 0.0f){
						m_StoryObj.MoveThere(CStoryObj.eType.MONSTER, 1, 850);
						m_StoryObj.MoveThere(CStoryObj.eType.MONSTER, 2, 945);
						m_StoryObj.MoveThere(CStoryObj.eType.MONSTER, 0, 1250);
						GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).PlaySprite("other01", 0);
					}
					
					m_Count += Time.deltaTime;
					if(m_Count>=1){
						m_StoryObj.MoveThere(CStoryObj.eType.MONSTER, 3, 1030);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 3){
					m_Count += Time.deltaTime;
					if(m_Count>=3){
						m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 1, "e_108", 2, true);
						m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 4){
					m_Count += Time.deltaTime;
					if(m_Count>=4){
						m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 2, "e_108", 2, true);
						m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 5){
					m_Count += Time.deltaTime;
					if(m_Count>=5){
						CCharacter dog = GetChar(CStoryObj.eType.MONSTER, eActorList.Dog);
						m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 3, "e_100", dog.transform.position.x,
						                   dog.transform.position.y+80, 1, true);
						
						// The run order is 5, then 1000, then 6. Sub-step 1000 adds the hero
						// bubble over the Dog between them.
						m_StateCount = 1000;
					}
				}
                else if (m_StateCount == 1000)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count >= 6)
                    {
                        CCharacter dog = GetChar(CStoryObj.eType.MONSTER, eActorList.Dog);
                        m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 3, m_HeroBubble, dog.transform.position.x,
                           dog.transform.position.y + 80, 2, true);
                        m_StateCount = 6;
                    }
                }
				else if(m_StateCount == 6){
					m_Count += Time.deltaTime;
					if(m_Count>=7){
						m_StoryObj.FaceTo(CStoryObj.eType.MONSTER, 1, false);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 7){
					m_Count += Time.deltaTime;
					if(m_Count>=8){
						m_StoryCam.MoveTo(600, 3);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 8 && m_StoryCam.MoveToFinish){
					NextState();
				}
			}
			
			else if(m_State == 3){
				if(m_StateCount == 0){
					// Step 0 ends when Hero1 stops moving, not after a fixed time.
					if(m_Count == 0) m_StoryObj.MoveThere(CStoryObj.eType.PLAYER, 0, 700);
					m_Count += Time.deltaTime;
					if(!m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0)){
						m_StateCount+=1;
						m_Count = 0;
					}
				}
				
				else if(m_StateCount == 1){
					m_Count += Time.deltaTime;
					if(m_Count>=0.5f){
						m_StoryObj.PlayAnimation(CStoryObj.eType.PLAYER, 0, CCharacter.ePoseState.ATTACK1);
						m_StorySound.PlaySound(m_Hero1AttackSound);
						m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_105", 2, true);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 2){
					m_Count += Time.deltaTime;
					if(m_Count>=1.5f){
						// At 1.5 s the boss fist starts, and Dog, Zombie and Ghost (monsters 3, 2,
						// 1) all shake with hit effects.
						m_StoryObj.BossGoFist1(0, true, 800, false, 0, 5);
						m_StoryObj.ShakeObj(CStoryObj.eType.MONSTER, 3, CStoryShakeObj.eShakeType.XY, 1.5f);
						CCharacter dog = GetChar(CStoryObj.eType.MONSTER, eActorList.Dog);
						m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 3, "e_104", dog.transform.position.x,
						                   dog.transform.position.y+80, 2, true);
						m_StoryObj.ShakeObj(CStoryObj.eType.MONSTER, 2, CStoryShakeObj.eShakeType.XY, 1.5f);
						m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 2, "e_104", 2, true);
						m_StoryObj.ShakeObj(CStoryObj.eType.MONSTER, 1, CStoryShakeObj.eShakeType.XY, 1.5f);
						m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 1, "e_104", 2, true);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 3){
					m_Count += Time.deltaTime;
					if(m_Count>=3.2f){
						m_StoryObj.MoveThere(CStoryObj.eType.PLAYER, 0, 800);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 4){
					CCharacter hero1 = GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1);
					// This step waits for boss fist 0 to finish. Hero1 is then stopped, set to
					// HURT and knocked back 60 units over 0.3 s. m_Count resets here, so the
					// effect at 2 s and the exit after 3 s count from the hit.
					if(m_StoryObj.isBossGoFistDone(0)){
						hero1.PlaySfx(-1, "e_001", hero1.transform.position.x+80,
						              hero1.transform.position.y+50, 0.3f, true);
						m_StoryObj.StopMove(CStoryObj.eType.PLAYER, 0, true);
						m_StoryObj.PlayAnimation(CStoryObj.eType.PLAYER, 0, CCharacter.ePoseState.HURT);
						hero1.TweenTranslateX(hero1.transform.position.x, hero1.transform.position.x-60, 0.3f);
						m_StorySound.PlaySound(m_Hero1HurtSound);
						m_StateCount++;
						m_Count = 0;
					}
				}
				else if(m_StateCount == 5){
					m_Count += Time.deltaTime;
					if(m_Count>=2){
						m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_103", 2, true);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 6){
					m_Count += Time.deltaTime;
					if(m_Count>3){
						NextState();
					}
				}
			}
			
			else if(m_State == 4){
				// End runs inside this Update call, so the two updates below still run once after
				// Destroy in the same frame.
				End();
			}
		
			m_StoryObj.Update();
			m_StoryCam.Update();
		}
	}
}
