/*
 * Plays a scripted scene. The hero, chosen by the current job, walks in and is knocked back from
 * an obstacle, strikes it for a "-0" hit text, waits for a monster to leave, then changes lines to
 * get around and walks off screen. The constructor spawns every actor and places the camera. Start
 * arms the script, and Update must then be called each frame to advance it. m_State holds the
 * coarse phase, m_StateCount the step inside phase 1, and m_Count is the shared timer each step
 * reads and resets. Once the hero is off screen, End restores input and Destroy removes spawned
 * objects and stops sound.
 */
#region USER
using UnityEngine;

#endregion

/// <summary>
/// 스토리 모드 챕7 코드.
/// </summary>

public class CStoryCh7 :CStoryInterface
{
    private bool m_Active;
    /// <summary>
    /// Only 0, 1 and 2 are handled; NextState is the only place it grows, and state 2 calls End on
    /// its first frame.
    /// </summary>
    private int m_State; // 0:스토리 시작 1:관찰자 시야 밖으로 빠져나감 2:마무리
    /// <summary>
    /// Steps run 0, 1, 100, 101, then 2 through 17, so 100 and 101 are a camera pan placed between
    /// steps 1 and 2.
    /// </summary>
    private int m_StateCount; // 상태 보조 변수
    /// <summary>
    /// Seconds summed from Time.deltaTime; several steps test it for exactly 0.0f to run a one-shot
    /// action on their first frame, which only works if the step before left it at zero.
    /// </summary>
    private float m_Count; // 카운트 변수
    private CStorySound m_StorySound; // 스토리 관련 사운드
    private CStoryObj m_StoryObj; // 스토리 관련 오브젝트 클래스
    private CStoryCam m_StoryCam; // 스토리 관련 카메라 제어 클래스
    private string m_Hero1;
    /// <summary>
    /// Chosen in ActorsInit to match the job and played when the hero is knocked back in step 4.
    /// </summary>
    private AudioClip m_Hero1HurtSound;

    /// <summary>
    /// Each value is passed to getObj together with an actor type, so Hero and Monster1 can both be
    /// 0: one is looked up as PLAYER, the other as MONSTER.
    /// </summary>
    private enum eActorList
    {
        Hero = 0,

        Monster1 = 0,
        Obstacle = 1,
    }

    /// <summary>
    /// The hero's starting x, left of the 0 position the camera is teleported to.
    /// </summary>
    private float m_InitPosX = -100.0f;

    /// <summary>
    /// Actors are spawned here, so the scene is set up at construction even though nothing moves
    /// until Start sets m_Active.
    /// </summary>
    public CStoryCh7(int arg = 0)
    {
        m_StorySound = new CStorySound();
        m_StoryObj = new CStoryObj();
        m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);

        ActorsInit();
    }

    /// <summary>
    /// Setting it false from outside pauses Update without resetting any counters.
    /// </summary>
    public bool Active
    {
        get { return m_Active; }
        set { m_Active = value; }
    }

    /// <summary>
    /// The hero name and hurt sound follow the current job. For jobs other than the three named
    /// ones, the name is built from the enum value, so a value of 3 gives "pc4", and the warrior
    /// hurt sound is reused.
    /// </summary>
    private void ActorsInit()
    {
        m_StoryCam.Teleport(0.0f); // 카메라 제자리

        // hero
        if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
        {
            m_Hero1 = "pc1";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_warrior;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
        {
            m_Hero1 = "pc2";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_archer;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
        {
            m_Hero1 = "pc3";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_mage;
        }
        else
        {
            m_Hero1 = "pc" + ((int)CGameApp.App.gameinfo.CurrentJob + 1).ToString();
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_warrior;
        }

        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero1, m_InitPosX, true, true, 150.0f);

        // Monsters at x 680 and 600. The hero's thresholds in steps 4 and 15 (x 560 and 680) are
        // measured against this same coordinate space.
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "21", 680.0f, true, false, 150.0f);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "3", 600.0f, true, true, 100.0f, false);

    }

    /// <summary>
    /// Resets phase, step and timer only. Actors are not respawned, since that happens only in the
    /// constructor.
    /// </summary>
    public void Start()
    {
        m_Active = true;
        m_State = 0;
        m_StateCount = 0;
        m_Count = 0.0f;
    }

    /// <summary>
    /// Lifts the input lock set in state 0 and clears the message and background click, then tears
    /// down through Destroy. Update calls it when m_State reaches 2.
    /// </summary>
    public void End()
    {
        m_Active = false;
        m_StoryObj.StoryMessage(string.Empty, false);
        m_StoryObj.ClickBackground(false);
        m_StoryObj.InputButton(true);
        Destroy();

    }

    /// <summary>
    /// Stops sounds and, through m_StoryObj, removes monsters, players, rewards, the point arrow,
    /// hurt texts and the boss. The camera is left as it is.
    /// </summary>
    public void Destroy()
    {

        m_StorySound.StopAllSound();
        m_StoryObj.DeSpawnAll(CStoryObj.eType.MONSTER);
        m_StoryObj.DeSpawnAll(CStoryObj.eType.PLAYER);
        m_StoryObj.DestroyRewardAll();
        m_StoryObj.DestroyPointArrow();
        m_StoryObj.DestroyHurtText();
        m_StoryObj.DestroyBoss(); 

      
    }

    /// <summary>
    /// Centers the camera on the main player without going below x 0. With a scaled width of 960
    /// and the player at 300, camX is 300 - 480 = -180 and is clamped to 0. With the player at 1000
    /// it is 520.
    /// </summary>
    private void RestoreCameraPos()
    {
        float screenWidth = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
        float camX = CGameStage.Inst.MainPlayer.transform.position.x - screenWidth /2.0f;
        if(camX < 0.0f)
        {
            camX = 0.0f;
         
        }
      
        m_StoryCam.Teleport(camX);

    }

    /// <summary>
    /// Each phase starts at step 0 with m_Count at 0, which the m_Count == 0 checks in the first
    /// steps rely on.
    /// </summary>
    private void NextState()
    {
        m_State++;
        m_StateCount = 0;
        m_Count = 0.0f;
    }


    private CCharacter GetChar(CStoryObj.eType type, eActorList storyID)
    {
        return m_StoryObj.getObj(type, (int)storyID);
    }

    public void Update()
    {
        if (m_Active)
        {
            switch(m_State)
            {
                case 0: // 스토리 시작
                    // m_Count is 0 only on the first frame after Start, so input is disabled once.
                    if(m_Count == 0.0f)
                    {
                        m_StoryObj.InputButton(false);
                     
                    }

                   

                    m_Count += Time.deltaTime;
                    // Half a second passes before the hero is told to move.
                    if(m_Count > 0.5f)
                        NextState();
                    break;

                case 1: // 관찰자 시야 벗어나는 곳까지 이동
                    switch(m_StateCount)
                    {
                        case 0: // 이동 지시 및 카메라 이동시작
                            {
                                // m_Count is not reset here. It is already 0 from NextState and
                                // stays 0 through steps 1, 100 and 101, so step 2's first-frame
                                // check still fires.
                                CCharacter mainCharacter = GetChar(CStoryObj.eType.PLAYER, eActorList.Hero);
                                mainCharacter.MoveThere(400);

                                m_StoryCam.SetFollowObj(mainCharacter, 3.0f);  // 카메라 따라가도록 지정

                                m_StateCount = 1;
                                break;
                            }

                        case 1: // 멈추면 행동
                            // Waits for the hero to stop at x 400, plays e_100, then jumps to the
                            // camera pan at step 100.
                            if (!m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0))
                            {
                                m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 2.0f, true);
                                m_StateCount = 100;

                            }
                            break;
                        case 100:
                            // Step 100 issues the pan to x 340 once, and step 101 waits for
                            // MoveToFinish before resuming at step 2.
                            m_StoryCam.MoveTo(340, 1.1f);
                            m_StateCount = 101;
                            break;
                        case 101:
                            if (m_StoryCam.MoveToFinish)
                                m_StateCount = 2;
                            break;

                        case 2: // 카메라 멈췄을 때 행동
                            // The monster's attack pose and fireball sound fire on the first frame
                            // of step 2 only.
                            if (m_Count == 0.0f)
                            {
                                GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).PlayEmotionPose("attack1");
                                m_StorySound.PlaySound(CGlobal.StoryBGMTable.att_mobfireball);
                            }
                            m_Count += Time.deltaTime;

                            if (m_Count >= 0.5f)
                            {
                                // The obstacle is made visible only here, half a second into step
                                // 2, and the timer is cleared for step 3.
                                GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle).show = true;
                                m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 0, "e_114", 1.0f, true);
                                m_StorySound.PlaySound(CGlobal.StoryBGMTable.evil_laugh);
                                
                                m_StateCount++;
                                m_Count = 0.0f;

                            }
                            break;

                        case 3:
                            m_Count += Time.deltaTime;

                            // After 1.5 seconds the hero plays e_101, and the timer restarts for
                            // step 4.
                            if (m_Count >= 1.5f)
                            {
                                m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_101", 1.0f, true);
                                m_StateCount++;
                                m_Count = 0.0f;

                            }
                            break;
                        case 4:
                            m_Count += Time.deltaTime;

                            if(m_Count >= 1.0f)
                            {

                                // From 1 second on, a dash is reissued on every frame the hero is
                                // not dashing, until its x reaches 560. Then it is hurt, an effect
                                // is placed 30 units right and up of it, the job's hurt sound
                                // plays, and it is tweened 60 units back over 0.3 seconds, e.g.
                                // from 565 to 505.
                                if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsDashing())
                                    m_StoryObj.GetHeroObj(0).Dash(150.0f, CGameApp.App.gameinfo.CurrentJob);
 
                                if(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x >= 560)
                                {
                                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlayEmotionPose("hurt");
                                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x + 30.0f, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.y + 30.0f, 0.2f);
                                    m_StorySound.PlaySound(m_Hero1HurtSound);

                                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).TweenTranslateX(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x - 60.0f, 0.3f);

                                    m_StateCount++;
                                    m_Count = 0.0f;
                                }
                            }
                            break;
                        case 5:
                            // Fires once, because step 4 reset m_Count.
                            if (m_Count == 0.0f)
                            {
                                m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_103", 1.0f, true);
                            }

                            m_Count += Time.deltaTime;

                            if(m_Count >= 1.0f)
                            {
                                m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 0, "e_114", 1.0f, true);
                                m_StorySound.PlaySound(CGlobal.StoryBGMTable.evil_laugh);
                                m_StateCount++;
                                m_Count = 0.0f;
                            }
                            break;
                        case 6:
                            // Steps 6 to 10 share one timer that is not reset between them, so
                            // their thresholds are times since step 6 began: attack at 0.33, hit
                            // effect at 0.5, "-0" text at 0.66, e_100 at 1.33 and the monster
                            // leaving at 2.0.
                            m_Count += Time.deltaTime;
                            if(m_Count >= 0.33f)
                            {
                                m_StoryObj.PlayAnimation(CStoryObj.eType.PLAYER, 0, CCharacter.ePoseState.ATTACK1);

                                m_StateCount++;
                            }    
                            break;
                        case 7:
                            m_Count += Time.deltaTime;
                            if(m_Count >= 0.5f)
                            {
                                // The hit effect is placed 15 units right of and 40 above the
                                // obstacle, together with the steel sound.
                                GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle).PlaySfx(-1, "e_024", GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle).transform.position.x + 15.0f, GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle).transform.position.y + 40.0f, 0.2f);
                                m_StorySound.PlaySound(CGlobal.StoryBGMTable.hit_steel);


                                 m_StateCount++;
                            }
                            break;
                        case 8:
                            m_Count += Time.deltaTime;
                            if(m_Count >= 0.66f)
                            {
                                // White "-0" damage text at the obstacle's position.
                                m_StoryObj.HurtText.Create(GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle).transform.position, "-0", new Color(1.0f, 1.0f, 1.0f));
                         
                                m_StateCount++;
                            }
                            break;
                        case 9:
                            m_Count += Time.deltaTime;

                            if(m_Count >= 1.33f)
                            {
                                m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 0.5f, true);

                                m_StateCount++;
                            }
                            break;
                        case 10:
                            m_Count += Time.deltaTime;

                            if(m_Count >= 2.0f)
                            {
                                // Monster1 is turned and sent toward x 2000. Step 11 waits until
                                // it is no longer inside the screen and then clears the timer.
                                GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).FaceTo(true);
                                GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).MoveThere(2000);
                                m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_103", 3.0f, true);

                                m_StateCount++;
                            }
                            break;
                        case 11:
                            if (!GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).IsInsideScreen())
                            {
                                m_StateCount++;
                                m_Count = 0.0f;
                            }
                          
                            break;
                        case 12:
                            // Step 12 only advances, adding one frame before step 13.
                            m_StateCount++;
                            break;
                        case 13:
                            // Once the hero has stopped, it switches line. Step 14 waits until it
                            // is off the first line, then sends it toward x 2000.
                            if(!m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0))
                            {
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).ChangeLine();
                                m_StateCount++;
                            }
                            break;
                        case 14:
                            if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).AtFirstLine)
                            {
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).MoveThere(2000);
                                m_StateCount++;
                                m_Count = 0.0f;
                            }
                                m_Count++;
                            break;
                        case 15:
                            // Past x 680 the hero changes line again. Step 16 waits until it is
                            // back on the first line before sending it on toward x 2000.
                            if(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x >= 680)
                            {
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).ChangeLine();
                                m_StateCount++;
                            }
                            break;
                        case 16:
                            if(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).AtFirstLine)
                            {
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).MoveThere(2000);
                                m_StateCount++;
                            }
                            break;
                        case 17:
                            // Leaving the screen ends phase 1, and state 2 calls End on the next
                            // frame.
                            if(!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsInsideScreen())
                            {
                                NextState();
                            }
                            break;
                    }
                    break;
    
                case 2: // 마무리
                    // End sets m_Active false, but the two update calls below still run in this
                    // same frame, after Destroy.
                    End();
                    break;
            }

            // Runs after the script step on every active frame, advancing spawned objects and then
            // the camera.
            m_StoryObj.Update();
            m_StoryCam.Update();
        }
    }
}
