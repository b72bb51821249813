/*
 * Scripted cutscene run through CStoryInterface. The constructor spawns the actors and Start
 * resets the counters. Update then advances a small state machine each frame until End clears the
 * story message, re-enables input and despawns everything. m_State picks the phase, m_StateCount
 * picks the step inside phase 1, and m_Count accumulates seconds; NextState zeroes all of them.
 * Actors are addressed by spawn order within their type, so the enum values must match the order
 * of the Spawn calls in ActorsInit.
 */
using UnityEngine;

// Chapter 9 (story id eScene.ch9 = 10): the robber with the stolen box laughs at the hero and runs off; the hero gives chase.
public class CStoryCh9 : CStoryInterface
{
    private bool m_Active;
    private int m_State;
    private int m_StateCount;
    private float m_Count;

    private CStorySound m_StorySound;
    private CStoryObj m_StoryObj;
    private CStoryCam m_StoryCam;

    /// <summary>
    /// Hero is also 0 because indices count per type. The hero is the first PLAYER, and the robber
    /// and box are the first and second MONSTER.
    /// </summary>
    private enum eActorList
    {
        Robber = 0,
        Box,

        Hero = 0,
    }

    public CStoryCh9(int arg = 0)
    {
        m_StorySound = new CStorySound();
        m_StoryObj = new CStoryObj();
        m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);

        ActorsInit();
    }

    public bool Active { get { return m_Active; } }

    private CCharacter GetChar(CStoryObj.eType type, eActorList storyID)
    {
        return m_StoryObj.getObj(type, (int)storyID);
    }

    private void ActorsInit()
    {
        m_StoryCam.Teleport(0);

        // CurrentJob is zero-based, so job 0 loads pc1.
        string hero1 = "pc" + ((int)CGameApp.App.gameinfo.CurrentJob + 1).ToString();
        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, hero1, -100, true, true, 180);

        // Spawned in this order so monster index 0 is the robber and 1 the box. The box starts 55
        // units ahead and keeps that gap when the two run to 1200 and 1255.
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", 330, true, true, 150);
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", 385, true, true, 150);
    }

    public void Start()
    {
        m_Active = true;
        m_State = 0;
        m_StateCount = 0;
        m_Count = 0;
    }

    public void End()
    {
        m_Active = false;

        m_StoryObj.StoryMessage(string.Empty, false);
        m_StoryObj.ClickBackground(false);

        m_StoryObj.InputButton(true);

        Destroy();
    }

    public void Destroy()
    {
        m_StorySound.StopAllSound();

        m_StoryObj.DeSpawnAll(CStoryObj.eType.MONSTER);
        m_StoryObj.DeSpawnAll(CStoryObj.eType.PLAYER);

        m_StoryObj.DestroyPointArrow();
    }

    void NextState()
    {
        m_State++;
        m_StateCount = 0;
        m_Count = 0;
    }

    public void Update()
    {
        if (m_Active)
        {
            if (m_State == 0)
            {
                // m_Count is zero only on the first frame of state 0, so input is turned off once.
                if (m_Count == 0)
                {
                    m_StoryObj.InputButton(false);
                }

                m_Count += Time.deltaTime;
                // A half-second pause before the hero walks in.
                if (m_Count > 0.5f)
                {
                    NextState();
                }
            }
            else if (m_State == 1)
            {
                if (m_StateCount == 0)
                {
                    // walk in
                    m_StoryObj.MoveThere(CStoryObj.eType.PLAYER, (int)eActorList.Hero, 150);
                    m_StateCount++;
                }
                else if (m_StateCount == 1)
                {
                    // Waits for the walk to 150 to finish. m_Count only starts counting on the
                    // steps after this.
                    if (!m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, (int)eActorList.Hero))
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, (int)eActorList.Hero, "e_100", 1.5f, true);
                        m_StateCount++;
                    }
                }
                else
                {
                    // Times below are measured from the moment the hero stopped: the robber laughs
                    // at 1.5 s, runs at 3.5 s, and the hero follows at 4.5 s.
                    m_Count += Time.deltaTime;

                    if (m_StateCount == 2 && m_Count >= 1.5f)
                    {
                        // the robber turns round and laughs
                        GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).FaceTo(false);
                        m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, (int)eActorList.Robber, "e_114", 2, true);
                        m_StoryObj.ShakeObj(CStoryObj.eType.MONSTER, (int)eActorList.Robber, CStoryShakeObj.eShakeType.Y, 1.5f);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.evil_laugh);
                        m_StateCount++;
                    }
                    else if (m_StateCount == 3 && m_Count >= 3.5f)
                    {
                        // and runs off with the box
                        m_StoryObj.MoveThere(CStoryObj.eType.MONSTER, (int)eActorList.Robber, 1200);
                        m_StoryObj.MoveThere(CStoryObj.eType.MONSTER, (int)eActorList.Box, 1255);
                        GetChar(CStoryObj.eType.MONSTER, eActorList.Robber).PlaySprite("other01", 0);

                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, (int)eActorList.Hero, "e_103", 2, true);
                        m_StateCount++;
                    }
                    else if (m_StateCount == 4 && m_Count >= 4.5f)
                    {
                        // the hero gives chase
                        m_StoryObj.MoveThere(CStoryObj.eType.PLAYER, (int)eActorList.Hero, 1200);
                        m_StateCount++;
                    }
                    else if (m_StateCount == 5 && !GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).IsInsideScreen())
                    {
                        // The scene ends when the hero has left the screen, not on a timer.
                        NextState();
                    }
                }
            }
            else if (m_State == 2)
            {
                // State 2 ends the story on the frame after the chase; End also destroys the
                // actors.
                End();
            }

            // Runs every active frame after the state logic, so moves and camera follow the steps
            // just issued.
            m_StoryObj.Update();
            m_StoryCam.Update();
        }
    }
}
