/*
 * Plays a short cutscene as a timed state machine. The constructor puts the camera at 0 and spawns
 * the job-dependent hero and two monsters. Start arms the scene, and Update steps through m_State
 * and m_StateCount, advances m_Count and ticks m_StoryObj and m_StoryCam. The hero walks in with
 * the camera following, attacks, the box is hidden and the slime shown, and then the hero is set
 * to DEAD. End resets input and messages but leaves the actors spawned; despawning happens only in
 * Destroy.
 */
using UnityEngine;

public class CStoryCh3 : CStoryInterface {
	private bool m_Active;
	
	private int m_State;
	private int m_StateCount;
	private float m_Count;
	
	private CStorySound m_StorySound;
	private CStoryObj m_StoryObj;
	private CStoryCam m_StoryCam;
	
	private float m_InitPosX = -100;

    private AudioClip m_Hero1AttackSound;
    private string m_Hero1;
	/// <summary>
	/// Each value is a position in the spawn order per actor type, so Hero shares 0 with Slime
	/// ("63") and Box is "6".
	/// </summary>
	private enum eActorList{
		Hero = 0,
		
		Slime = 0,
		Box = 1,
	};
	
	public CStoryCh3(int arg = 0){
		m_StorySound = new CStorySound();
		m_StoryObj = new CStoryObj();
		m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);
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
		m_StoryCam.Teleport(0);

        if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
        {
            m_Hero1 = "pc1";
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
        {
            m_Hero1 = "pc2";
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_archer;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
        {
            m_Hero1 = "pc3";
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_mage;
        }
        else
        {
            // Jobs other than the three named build the key from the job's numeric value plus one,
            // so a value of 3 gives "pc4", and they use the warrior attack sound.
            m_Hero1 = "pc" + ((int)CGameApp.App.gameinfo.CurrentJob + 1).ToString();
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
        }

        // Hero의 움직임
        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero1, m_InitPosX, CGameStage.Inst.MainPlayer.AtFirstLine, true, 200, true);
		
		//몬스터들의 움직임
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "63", 720, CGameStage.Inst.MainPlayer.AtFirstLine, false, 100, false);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", 720, CGameStage.Inst.MainPlayer.AtFirstLine, true, 150, true);
	}

	public void Start () {
		m_Active = true;
		m_State = 0;
		m_StateCount = 0;
		m_Count = 0;
	}
	
	public void End(){
		m_Active = false;
		m_StoryObj.StoryMessage(string.Empty);
		m_StoryObj.ClickBackground(false);
		m_StoryObj.InputButton();
	}
	
	public void Destroy(){
		m_StorySound.StopAllSound();
		m_StoryObj.DeSpawnAll(CStoryObj.eType.MONSTER);
		m_StoryObj.DeSpawnAll(CStoryObj.eType.PLAYER);
		m_StoryObj.DestroyPointArrow();
		m_StoryObj.DestroyBoss();
	}
	
	private void RestoreCameraPos(){
		float screenWidth = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
		float cameraPosX = CGameStage.Inst.MainPlayer.transform.position.x-(screenWidth/2);
		
		if(cameraPosX<0) cameraPosX = 0;
		m_StoryCam.Teleport(cameraPosX);
	}
	
	private void NextState(){
		m_State = m_State+1;
		m_StateCount = 0;
		m_Count = 0.0f;
	}

	// Update is called once per frame
	public void Update () {
		if(m_Active){
			if(m_State == 0){
				if(m_Count == 0.0f) m_StoryObj.InputButton(false);
				m_Count += Time.deltaTime;
				if(m_Count > 0.5f) NextState();
			}
			else if(m_State == 1){
				// Steps 0 and 1 never advance m_Count, so it is still 0 when step 2 begins and its
				// one-time effects fire on that step's first frame.
				if(m_StateCount == 0){
					CCharacter hero = GetChar(CStoryObj.eType.PLAYER, eActorList.Hero);
					hero.MoveThere(620);
					m_StoryCam.SetFollowObj(hero);
					m_StateCount++;
				}
				else if(m_StateCount == 1){
					if(!m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0)){
						m_StateCount++;
					}
				}
				else if(m_StateCount == 2){
					if(m_Count == 0.0f){
						m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_106", 3, true);
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlayEmotionPose("spattack");
					}
					m_Count += Time.deltaTime;
					if(m_Count>=3.33f){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlayEmotionPose("attack1");
						m_StorySound.PlaySound(m_Hero1AttackSound);
						// Sub-steps 201 and 202 sit between 2 and 4. m_Count is not reset from
						// step 2 on, so thresholds are cumulative: attack at 3.33 s, box hidden at
						// 3.6 s, slime shown at 3.8 s, effect at 4.5 s, hero dead at 5.5 s and
						// exit at 8.5 s.
						m_StateCount = 201;
					}
				}
				else if(m_StateCount == 201){
					m_Count += Time.deltaTime;
					if(m_Count>=3.6f){
						m_StorySound.PlaySound(CGlobal.StoryBGMTable.hurt_box);
						GetChar(CStoryObj.eType.MONSTER, eActorList.Box).show = false;
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x+80,
						                                                         GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.y+50, 0.3f, true);
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlaySfx(-1, "e_020", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x+95,
						                                                         GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.y+55, 3, true);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 202){
					m_Count += Time.deltaTime;
					if(m_Count>=3.8f){
						GetChar(CStoryObj.eType.MONSTER, eActorList.Slime).show = true;
						m_StateCount = 4;
					}
				}
				else if(m_StateCount == 4){
					m_Count += Time.deltaTime;
					if(m_Count>=4.5f){
						m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 0, "e_104", 4, true);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 5){
					m_Count += Time.deltaTime;
					if(m_Count>=5.5f){
						GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).ChangeState(CCharacter.ePoseState.DEAD, false);
						m_StorySound.PlaySound(CGlobal.StoryBGMTable.scream);
						m_StateCount++;
					}
				}
				else if(m_StateCount == 6){
					m_Count += Time.deltaTime;
					if(m_Count>=8.5f){
						NextState();
						
					}
				}
			}
			
			else if(m_State == 2){
				// End runs inside this Update call, so the updates below still run once more this
				// frame.
				End();
			}
			
			m_StoryObj.Update();
			m_StoryCam.Update();
		}
	}
}
