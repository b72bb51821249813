/*
 * Plays a scripted cutscene in which a robber carries a box off-screen and the lead hero is
 * knocked back by the boss. The constructor builds the sound, object and camera helpers and spawns
 * every actor for the player's current job. Start arms the scene, and Update must then run once
 * per frame. Update steps a state machine in which m_State picks the phase, m_StateCount picks the
 * step inside phase 1, and m_Count times the current step. When the last phase is reached, End
 * restores input and calls Destroy to remove everything spawned.
 */
using System;
using UnityEngine;

/// <summary>
/// 第十二章S1(加入戰盟，神秘地)：《離開祖國》
/// </summary>
public class CStoryCh12 : CStoryInterface
{   
    /* 通用變數 */
    private bool m_Active;
    /// <summary>
    /// Top-level phase: 0 is a short delay with input locked, 1 is the scripted sequence, and 2
    /// ends the scene.
    /// </summary>
    private Int32 m_State;
    /// <summary>
    /// Step within phase 1. The values are not sequential; the order is 1, 101, 2 to 9, 901, 902,
    /// then 10 to 12.
    /// </summary>
    private Int32 m_StateCount;
    /// <summary>
    /// Seconds spent in the current step. It is reset to 0 on every step change so each timed wait
    /// starts fresh.
    /// </summary>
    private float m_Count;

    /* 外部Class物件 */
    private CStorySound m_StorySound;
    private CStoryObj m_StoryObj;
    private CStoryCam m_StoryCam;

    private float m_InitLeftPosX = -100f;
    /// <summary>
    /// Set in ActorsInit to 436 + screen width + m_InitLeftPosX. For example, a width of 800 gives
    /// 436 + 800 - 100 = 1136.
    /// </summary>
    private float m_InitRightPosX;

    private String m_Hero1;
    private String m_Hero2;
    private String m_Hero3;

    private AudioClip m_Hero1HurtSound;

    /// <summary>
    /// m_StoryCam must be created before ActorsInit runs, because ActorsInit reads the screen width
    /// from it.
    /// </summary>
    public CStoryCh12(int arg = 0)
    {               
        m_StorySound = new CStorySound();
        m_StoryObj = new CStoryObj();
        m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);

        ActorsInit();
    }

    public bool Active { get { return m_Active; } set { m_Active = value; } }

    /// <summary>
    /// The eActorList value is cast to an index. The player and monster names share values, so the
    /// eType argument decides which list the index refers to. The values follow the spawn order
    /// used in ActorsInit.
    /// </summary>
    private CCharacter GetChar(CStoryObj.eType type, eActorList storyID)
    {
        return m_StoryObj.getObj(type, (int)storyID);
    }
    
    private void ActorsInit()
    {
        m_InitRightPosX = 436f + m_StoryCam.GetScreenWidth() + m_InitLeftPosX;

        // The three hero ids are rotated so that m_Hero1, the actor scripted below, matches the
        // current job.
        if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
        {
            m_Hero1 = "pc1";
            m_Hero2 = "pc2";
            m_Hero3 = "pc3";

            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_warrior;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
        {
            m_Hero1 = "pc2";
            m_Hero2 = "pc3";
            m_Hero3 = "pc1";

            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_archer;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
        {
            m_Hero1 = "pc3";
            m_Hero2 = "pc1";
            m_Hero3 = "pc2";

            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_mage;
        }
        else
        {
            // Any other job builds its id from the job value plus one, so a value of 3 gives
            // "pc4". It uses the warrior hurt sound.
            m_Hero1 = "pc" + (((Int32)CGameApp.App.gameinfo.CurrentJob) + 1).ToString();
            m_Hero2 = "pc1";
            m_Hero3 = "pc2";

            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_warrior;
        }

        /* 玩家 */
        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero1, m_InitLeftPosX, true, true, 150f, true);
        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero2, 700f, false, true, 150f, true);
        // Hero2 and Hero3 are spawned at 700 and put straight into the DEAD pose without playing a
        // transition.
        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).ChangeState(CCharacter.ePoseState.DEAD, false);
        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero3, 700f, true, false, 150f, true);
        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).ChangeState(CCharacter.ePoseState.DEAD, false);

        /* 怪物 */
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", 100f, false, true, 100f, true);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", 100f, false, true, 150f, true);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "52", 575f, true, true, 150f, true);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "42", 840f, true, false, 150f, true);

        // Robber and Box are moved -50 on z.
        GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).transform.Translate(0f, 0f, -50f);
        GetChar(CStoryObj.eType.MONSTER, eActorList.Box).transform.Translate(0f, 0f, -50f);

        /* 沙米路 */
        GetChar(CStoryObj.eType.MONSTER, eActorList.Box).RootGameObject.transform.Translate(40f, 0f, 0f);
        // Box is shifted 40 on x and then parented to Robber's root, so it moves with Robber
        // during phase 1.
        GetChar(CStoryObj.eType.MONSTER, eActorList.Box).RootGameObject.transform.parent = GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).RootGameObject.transform;

        /* BOSS */
        m_StoryObj.ShowBoss(5);
        m_StoryObj.BossTeleport(686f, 120f);
    }

    /// <summary>
    /// 關卡開始
    /// </summary>
    public void Start()
    {
        // Update returns at once until this sets m_Active. Resetting m_Count to 0 also lets state
        // 0 lock input on its first frame.
        m_Active = true;
        m_State = 0;
        m_StateCount = 0;
        m_Count = 0f;
    }

    /// <summary>
    /// 關卡結束
    /// </summary>
    public void End()
    {
        m_Active = false;

        // Clears the message and the background click and re-enables the input that state 0
        // disabled.
        m_StoryObj.StoryMessage(String.Empty, false);
        m_StoryObj.ClickBackground(false);
        m_StoryObj.InputButton(true);

        Destroy();
    }

    /// <summary>
    /// 關卡物件移除
    /// </summary>
    public void Destroy()
    {
        m_StorySound.StopAllSound();
        m_StoryObj.DeSpawnAll(CStoryObj.eType.MONSTER);
        m_StoryObj.DeSpawnAll(CStoryObj.eType.PLAYER);
        m_StoryObj.DestroyPointArrow();
        m_StoryObj.DestroyBoss();
        m_StoryObj.DestroyRewardAll();
        m_StoryObj.DestroyHurtText();
    }

    /// <summary>
    /// 恢復鏡頭位置
    /// </summary>
    private void RestoreCameraPos()
    {
        float width = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
        // Puts the camera's left edge half a screen left of the main player, clamped at 0. A
        // player at x 300 with a width of 800 gives -100, which is clamped to 0.
        float posx = CGameStage.Inst.MainPlayer.transform.position.x - width / 2f;
        if (posx < 0f) posx = 0f;

        m_StoryCam.Teleport(posx);
    }

    /// <summary>
    /// 移動到下一個狀態
    /// </summary>
    private void NextState()
    {
        m_State++;
        m_StateCount = 0;
        m_Count = 0f;
    }

    /// <summary>
    /// 每個關卡對話內容皆不相同
    /// </summary>
    public void Update()
    {
        if (!m_Active) return;

        if (m_State == 0)
        {
            // m_Count is exactly 0 only on the first frame of state 0, so input is disabled just
            // once.
            if (m_Count == 0f)
            {
                m_StoryObj.InputButton(false);
            }

            m_Count += Time.deltaTime;
            if (m_Count > 0.5f)
            {
                NextState();
            }
        }
        else if (m_State == 1)
        {
            if (m_StateCount == 0)
            {
                CCharacter monster = GetChar(CStoryObj.eType.MONSTER, eActorList.Robber);
                monster.MoveThere(1300f);
                monster.PlaySprite("other01", 0f);
                // The camera follows Robber while he walks toward 1300.
                m_StoryCam.SetFollowObj(monster, 3f);

                m_StateCount = 1;
                m_Count = 0f;
            }
            else if (m_StateCount == 1)
            {
                // Once Robber passes x 300, effect e_105 plays on monster indexes 2 and 3, which
                // are Monster1 and Monster2.
                if (GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).transform.position.x >= 300f)
                {
                    m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 2, "e_105", 10f, true);
                    m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 3, "e_105", 10f, true);

                    m_StateCount = 101;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 101)
            {
                // When Robber is within 110 of m_InitRightPosX, the camera stops following. Robber
                // keeps walking so that he can leave the screen.
                if (GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).transform.position.x >= m_InitRightPosX - 110f)
                {
                    m_StoryCam.FollowEnable = false;

                    m_StateCount = 2;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 2)
            {
                if (!GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).IsInsideScreen())
                {
                    // Once Robber is off-screen, the camera pans back to x 0.
                    m_StoryCam.MoveTo(0f, 3f);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 3)
            {
                if (m_StoryCam.MoveToFinish)
                {
                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).MoveThere(100f);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 4)
            {
                // Waits until Hero1 has stopped at 100 and then another second before effect e_100
                // plays.
                if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).Moving)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1f)
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 1f, true);

                        m_StateCount++;
                        m_Count = 0f;
                    }
                }
            }
            else if (m_StateCount == 5)
            {
                m_Count += Time.deltaTime;
                if (m_Count > 1.5f)
                {
                    // The camera pans to 436, the x used in m_InitRightPosX, to show the monsters.
                    // The next step turns Monster1 with FaceTo(false).
                    m_StoryCam.MoveTo(436f, 3f);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 6)
            {
                if (m_StoryCam.MoveToFinish)
                {
                    GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).FaceTo(false);

                    m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 2, "e_104", 1f, true);
                    m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 3, "e_104", 1f, true);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 7)
            {
                m_Count += Time.deltaTime;
                if (m_Count > 1.5f)
                {
                    m_StoryCam.MoveTo(0f, 3f);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 8)
            {
                if (m_StoryCam.MoveToFinish)
                {
                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).MoveThere(280f);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 9)
            {
                if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).Moving)
                {
                    // Hero1 changes line while the boss launches two fists, which are index 0 at
                    // 540 and index 1 at 350.
                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).ChangeLine();

                    m_StorySound.PlaySound(CGlobal.StoryBGMTable.changeline);

                    m_StoryObj.BossGoFist1(0, false, 540f, false, 0f, 10f);
                    m_StoryObj.BossGoFist1(1, true, 350f, false, 0f, 10f);

                    m_StateCount = 901;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 901)
            {
                // Following and the walk to 570 start only after the line change has finished.
                if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).ChangingLine)
                {
                    CCharacter character = GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1);
                    m_StoryCam.SetFollowObj(character, 3f);
                    character.MoveThere(570f);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 902)
            {
                // This step fires as soon as fist 0 is done, whether or not Hero1 has reached 570.
                // It stops Hero1, shows the hurt pose and an effect 80 ahead of and 50 above him,
                // and pushes him back 100 over 0.3 s.
                if (m_StoryObj.isBossGoFistDone(0))
                {
                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x + 80f, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.y + 50f, 0.3f, true);

                    m_StoryObj.StopMove(CStoryObj.eType.PLAYER, 0, true);
                    m_StoryObj.PlayAnimation(CStoryObj.eType.PLAYER, 0, CCharacter.ePoseState.HURT);

                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).TweenTranslateX(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x - 100f, 0.3f);

                    m_StorySound.PlaySound(m_Hero1HurtSound);

                    m_StateCount = 10;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 10)
            {
                m_Count += Time.deltaTime;
                if (m_Count > 0.5f)
                {
                    m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 0.5f, true);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 11)
            {
                m_Count += Time.deltaTime;
                // This wait uses >= while the other waits use >.
                if (m_Count >= 0.6f)
                {
                    m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_103", 3f, true);

                    m_StateCount++;
                    m_Count = 0f;
                }
            }
            else if (m_StateCount == 12)
            {
                m_Count += Time.deltaTime;
                if (m_Count > 2.5f)
                {                    
                    // After 2.5 s the camera shake is stopped and the scene moves to phase 2.
                    CGameStage.Inst.GameLevelCamera.StopShake();
                    NextState();
                }
            }
        }
        else if (m_State == 2)
        {
            // End runs on the first frame of phase 2, and the helper updates below still run
            // afterward on that frame.
            End();
        }

        // The object and camera helpers update on every active frame, after the state logic has
        // issued its commands.
        m_StoryObj.Update();
        m_StoryCam.Update();
    }
    
    /// <summary>
    /// The player and monster names share the values 0 to 2, so a name only identifies an actor
    /// when paired with a CStoryObj.eType.
    /// </summary>
    private enum eActorList
    {
        Hero1 = 0,
        Hero2 = 1,
        Hero3 = 2,

        Robber = 0,
        Box = 1,
        Monster1 = 2,
        Monster2 = 3,
    }
}
