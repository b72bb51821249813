/*
 * Plays a scripted scene. The hero, chosen by the current job, walks in and pauses, then passes a
 * field of monsters by dashing and switching lines before walking off screen. Each dash waits
 * until a particular monster is in its WAIT pose. Construction spawns the hero and nine monsters
 * and places the camera. Start arms the script, and Update must be called every frame to advance
 * it. m_State holds the phase, m_StateCount the step inside phase 1, and m_Count is a shared timer
 * each step reads and resets. Once the hero is off screen, End restores input and Destroy removes
 * spawned objects and stops sound.
 */
#region USER
using UnityEngine;

#endregion

/// <summary>
/// 스토리 모드 챕8 코드.
/// </summary>

public class CStoryCh8 : CStoryInterface
{
    private bool m_Active;
    /// <summary>
    /// Only 0, 1 and 2 are handled; NextState is the only place it grows, and state 2 calls End at
    /// once.
    /// </summary>
    private int m_State; // 0:스토리 시작 1:관찰자 시야 밖으로 빠져나감 2:마무리
    /// <summary>
    /// Step within state 1, running 0 through 11 in order; each step advances it by one once its
    /// condition holds.
    /// </summary>
    private int m_StateCount; // 상태 보조 변수
    /// <summary>
    /// Seconds from Time.deltaTime. Steps 3 and 10 test it for exactly 0.0f to fire an effect once,
    /// relying on the previous step having cleared it.
    /// </summary>
    private float m_Count; // 카운트 변수
    private CStorySound m_StorySound; // 스토리 관련 사운드
    private CStoryObj m_StoryObj; // 스토리 관련 오브젝트 클래스
    private CStoryCam m_StoryCam; // 스토리 관련 카메라 제어 클래스
    private string m_Hero1;

    /// <summary>
    /// Indices handed to getObj with a type: Hero with PLAYER, the Obstacle values with MONSTER.
    /// The pose of the monster at each Obstacle index gates one dash.
    /// </summary>
    private enum eActorList
    {
        Hero = 0,
        Obstacle5 = 5,
        Obstacle6=6,
        Obstacle7=7,
        Obstacle8=8,
    }

    /// <summary>
    /// The hero's starting x, left of the camera's initial 0 position.
    /// </summary>
    private float m_InitPosX = -100.0f;

    /// <summary>
    /// Actors exist from construction on, but nothing moves until Start sets m_Active.
    /// </summary>
    public CStoryCh8(int arg = 0)
    {
        m_StorySound = new CStorySound();
        m_StoryObj = new CStoryObj();
        m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);

        ActorsInit();
    }

    public bool Active
    {
        get { return m_Active; }
        set { m_Active = value; }
    }

    /// <summary>
    /// Unnamed jobs get "pc" plus enum value + 1. No hurt sound is chosen, since nothing in this
    /// scene hurts the hero.
    /// </summary>
    private void ActorsInit()
    {
        m_StoryCam.Teleport(0.0f); // 카메라 제자리

        // hero
        if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
        {
            m_Hero1 = "pc1";
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
        {
            m_Hero1 = "pc2";
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
        {
            m_Hero1 = "pc3";
        }
        else
        {
            m_Hero1 = "pc" + ((int)CGameApp.App.gameinfo.CurrentJob + 1).ToString();
        }

        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero1, m_InitPosX, true, true, 150.0f);

        //Obstacle
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "3", 280.0f, false, true, 150.0f);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "3", 460.0f, true, true, 150.0f);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "3", 670.0f, false, true, 150.0f);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "3", 790.0f, false, true, 150.0f);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "3", 900.0f, false, true, 150.0f);

        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "4", 280.0f, true, true, 150.0f);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "4", 460.0f, false, true, 150.0f);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "4", 640.0f, true, true, 150.0f);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "4", 840.0f, true, true, 150.0f);
    }

    /// <summary>
    /// Resets phase, step and timer only; actors are not respawned.
    /// </summary>
    public void Start()
    {
        m_Active = true;
        m_State = 0;
        m_StateCount = 0;
        m_Count = 0.0f;
    }

    /// <summary>
    /// Lifts the input lock from state 0, clears the message and background click, then tears down
    /// through Destroy.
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
    /// Stops sounds and removes monsters, players, rewards, the point arrow, hurt texts and the
    /// boss. The camera is left unchanged.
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
    /// Centers the camera on the main player, clamped at 0. With a width of 800 and the player at
    /// 250, camX is -150 and becomes 0. With the player at 900 it is 500.
    /// </summary>
    private void RestoreCameraPos()
    {
        float screenWidth = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
        float camX = CGameStage.Inst.MainPlayer.transform.position.x - screenWidth / 2.0f;
        if (camX < 0.0f)
        {
            camX = 0.0f;

        }

        m_StoryCam.Teleport(camX);

    }

    /// <summary>
    /// Clearing step and timer makes each phase start at step 0 with m_Count at 0.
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
            switch (m_State)
            {
                case 0: // 스토리 시작
                    // True only on the first frame after Start, so input is disabled once.
                    if (m_Count == 0.0f)
                    {
                        m_StoryObj.InputButton(false);

                    }

                    m_Count += Time.deltaTime;
                    if (m_Count > 0.5f)
                        NextState();
                    break;

                case 1: // 관찰자 시야 벗어나는 곳까지 이동
                    switch (m_StateCount)
                    {
                        case 0: // 이동 지시
                            {
                                CCharacter mainCharacter = GetChar(CStoryObj.eType.PLAYER, eActorList.Hero);
                                // The hero walks to x 100 with the camera following. The timer is
                                // cleared so the later steps start from zero.
                                mainCharacter.MoveThere(100);

                                m_StoryCam.SetFollowObj(mainCharacter, 3.0f);  // 카메라 따라가도록 지정

                                m_StateCount = 1;
                                m_Count = 0.0f;
                                break;
                            }

                        case 1: // 멈추면 행동
                            // Plays e_100 when the hero stops, and step 2 then counts the pause.
                            if (!m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0))
                            {
                                m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 1.0f, true);
                                m_StateCount++;
                            }



                            break;

                        case 2:
                            m_Count += Time.deltaTime;

                            // After 0.7 seconds the hero moves on to x 180.
                            if (m_Count > 0.7f)
                            {
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).MoveThere(180);
                                m_StateCount++;
                                m_Count = 0.0f;
                            }

                            break;

                        case 3:
                            // The timer runs only after the hero stops, so e_104 fires on the
                            // first stopped frame, and step 4 begins 1.5 seconds later.
                            if (!m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0))
                            {
                                if (m_Count == 0.0f)
                                {
                                    m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_104", 1.5f, true);

                                }

                                m_Count += Time.deltaTime;
                                if (m_Count > 1.5f)
                                {
                                    m_Count = 0.0f;
                                    m_StateCount++;
                                }

                            }

                            break;
                        case 4:
                            m_Count += Time.deltaTime;

                            // The first dash starts only once the monster at Obstacle5 is in WAIT,
                            // however long that takes.
                            if (GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle5).PoseState == CCharacter.ePoseState.WAIT)
                            {
                                m_StoryObj.GetHeroObj(0).Dash(180.0f, CGameApp.App.gameinfo.CurrentJob);

                                m_Count = 0.0f;

                                m_StateCount++;
                            }
                            break;
                        case 5:
                            // The 0.3 second gap is counted only on frames where the hero is not
                            // dashing, and then the hero changes line.
                            if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsDashing())
                            {
                                m_Count += Time.deltaTime;
                                if (m_Count > 0.3f)
                                {
                                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).ChangeLine();
                                    m_Count = 0.0f;

                                    m_StateCount++;
                                }

                            }
                            break;
                        case 6:
                            // Waits for the line change to finish and for Obstacle6 to be in WAIT
                            // before the second dash. Steps 7 and 8 repeat the pattern with
                            // Obstacle7.
                            if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).ChangingLine)
                            {
                                m_Count += Time.deltaTime;
                                if (GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle6).PoseState == CCharacter.ePoseState.WAIT)
                                {
                                    m_StoryObj.GetHeroObj(0).Dash(180.0f, CGameApp.App.gameinfo.CurrentJob);

                                    m_StateCount++;
                                    m_Count = 0.0f;
                                }

                            }
                            break;
                        case 7:
                            if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsDashing())
                            {
                                m_Count += Time.deltaTime;
                                if (m_Count > 0.3f)
                                {
                                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).ChangeLine();
                                    m_StateCount++;
                                    m_Count = 0.0f;

                                }

                            }
                            break;
                        case 8:
                            if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).ChangingLine)
                            {
                                m_Count += Time.deltaTime;
                                if (GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle7).PoseState == CCharacter.ePoseState.WAIT)
                                {
                                    m_StoryObj.GetHeroObj(0).Dash(180.0f, CGameApp.App.gameinfo.CurrentJob);

                                    m_StateCount++;
                                    m_Count = 0.0f;
                                }

                            }
                            break;
                        case 9:
                            if(!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsDashing())
                            {
                                m_Count += Time.deltaTime;
                                // The last dash needs both 0.3 seconds of non-dashing time and
                                // Obstacle8 in WAIT, and covers 200 instead of 180.
                                if(m_Count > 0.3f && GetChar(CStoryObj.eType.MONSTER, eActorList.Obstacle8).PoseState == CCharacter.ePoseState.WAIT)
                                {
                                    m_StoryObj.GetHeroObj(0).Dash(200.0f, CGameApp.App.gameinfo.CurrentJob);
                                    m_StateCount++;
                                    m_Count = 0.0f;
                                }

                            }
                            break;
                        case 10:
                            if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsDashing())
                            {
                                // Fires e_105 once, on the first frame after the final dash ends,
                                // because step 9 cleared the timer and it grows only once the dash
                                // is over.
                                if (m_Count == 0.0f)
                                {
                                    m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_105", 2.0f, true);
                                }
 

                                m_Count += Time.deltaTime;

                                if (m_Count > 1.5f)
                                {
                                       // Sends the hero toward x 2000 and turns off the camera
                                       // follow set in step 0. Step 11 then waits for the hero to
                                       // leave the screen.
                                       GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).MoveThere(2000);
                                    m_StoryCam.FollowEnable = false;

                                    m_StateCount++;
                                    m_Count = 0.0f;
                                }

                            }
                            break;
                        case 11:
                            if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsInsideScreen())
                            {
                                NextState();
                            }
                            break;
                    }
                    break;

                case 2: // 마무리
                    // End clears m_Active, yet the object and camera updates below still run this
                    // frame, after Destroy.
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
