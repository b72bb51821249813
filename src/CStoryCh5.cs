/*
 * Plays a scripted scene. The hero walks in, two monsters carrying objects parented to them move
 * toward a house, effects play at the house, and the hero dashes off screen. The constructor
 * spawns every actor just outside the starting view and picks the hero model and house bubble from
 * the current job. Once Start arms it, Update advances a phase (m_State) and a sub-step
 * (m_StateCount), using the m_Count timer for delays and cutting the camera between shots with
 * fades. The final phase calls End, which gives input back and removes everything.
 */
using UnityEngine;

public class CStoryCh5 : CStoryInterface
{
  /// <summary>
  /// Indices within each actor type's spawn list. The monster values follow the spawn order in
  /// ActorsInit, so the house is the fifth monster spawned.
  /// </summary>
  private enum eActorList
  {
    Hero = 0,
    Hero2 = 1,
    Monster1 = 0,
    Monster2 = 1,
    Bomb1 = 2,
    Bomb2 = 3,
    house = 4
  }

  private bool m_Active = false;
  /// <summary>
  /// Scene phase: 0 is a lead-in, 1 the hero's entrance, 2 the monsters and house, and 3 calls End.
  /// </summary>
  private int m_State = 0;
  /// <summary>
  /// Sub-step within the current phase. Phase 2 jumps from 2 to 100, runs 100 to 104, then returns
  /// to 3.
  /// </summary>
  private int m_StateCount = 0;
  /// <summary>
  /// Seconds summed from Time.deltaTime. It is cleared by NextState and by several sub-steps, so
  /// each threshold counts from the last clear.
  /// </summary>
  private float m_Count = 0.0f;
  private CStorySound m_StorySound = null;
  private CStoryObj m_StoryObj = null;
  private CStoryCam m_StoryCam = null;
  /// <summary>
  /// Spawn X just outside the left and right edges of the starting view, set in ActorsInit.
  /// </summary>
  private float m_InitLeftPosX = 0.0f;
  private float m_InitRightPosX = 0.0f;
  private string m_Hero1 = "";
  /// <summary>
  /// Effect shown over the house in phase 2, chosen by job.
  /// </summary>
  private string m_Hero2Bubble = "";

  public bool Active
  {
    get
    {
      return this.m_Active;
    }
    set
    {
      this.m_Active = value;
    }
  }

  public CStoryCh5(int arg = 0)
  {
    this.m_StorySound = new CStorySound();
    this.m_StoryObj = new CStoryObj();
    this.m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);
    this.ActorsInit();
  }

  private CCharacter GetChar(CStoryObj.eType type, CStoryCh5.eActorList storyID)
  {
    return this.m_StoryObj.getObj(type, (int) storyID);
  }

  private void ActorsInit()
  {
    this.m_StoryCam.Teleport(0.0f);
    // If the camera sits at X 0 with width 480, these give -100 and 580, each 100 beyond an edge.
    this.m_InitLeftPosX = this.m_StoryCam.getPosX() - 100f;
    this.m_InitRightPosX = this.m_StoryCam.getPosX() + this.m_StoryCam.GetScreenWidth() + 100f;
    if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
    {
      this.m_Hero1 = "pc1";
      this.m_Hero2Bubble = "e_113";
    }
    else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
    {
      this.m_Hero1 = "pc2";
      this.m_Hero2Bubble = "e_111";
    }
    else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
    {
      this.m_Hero1 = "pc3";
      this.m_Hero2Bubble = "e_112";
    }
    else
    {
      // Any other job maps to "pc" plus its enum value plus one, so a value of 3 gives "pc4". The
      // bubble falls back to the archer one.
      this.m_Hero1 = "pc" + ((int) (CGameApp.App.gameinfo.CurrentJob + 1));
      this.m_Hero2Bubble = "e_111";
    }
    this.m_StoryObj.Spawn(CStoryObj.eType.PLAYER, this.m_Hero1, this.m_InitLeftPosX, true, true, 150f, true);
    // Two "64" monsters, then two "5" objects, spawn at the right edge 100 apart. This order gives
    // Monster1, Monster2, Bomb1, Bomb2.
    this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "64", this.m_InitRightPosX, true, true, 100f, true);
    this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "64", this.m_InitRightPosX + 100f, true, true, 100f, true);
    this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "5", this.m_InitRightPosX, true, true, 50f, true);
    this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "5", this.m_InitRightPosX + 100f, true, true, 50f, true);
    // Each bomb is parented to its monster and raised 90 units so it travels with that monster.
    this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Bomb1).RootGameObject.transform.parent = this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Monster1).transform;
    this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Bomb1).RootGameObject.transform.Translate(0.0f, 90f, 0.0f);
    this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Bomb2).RootGameObject.transform.parent = this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Monster2).transform;
    this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Bomb2).RootGameObject.transform.Translate(0.0f, 90f, 0.0f);
    // The house spawns fifth and is then placed explicitly at (1725, 190, 40), well right of the
    // starting view.
    this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "9", 1725f, true, true, 50f, true);
    this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.house).transform.position = new Vector3(1725f, 190f, 40f);
  }

  public void Start()
  {
    this.m_Active = true;
    this.m_State = 0;
    this.m_StateCount = 0;
    this.m_Count = 0.0f;
  }

  /// <summary>
  /// Clears the message, turns background clicks off and re-enables input (disabled in phase 0)
  /// before everything is removed.
  /// </summary>
  public void End()
  {
    this.m_Active = false;
    this.m_StoryObj.StoryMessage(string.Empty, false);
    this.m_StoryObj.ClickBackground(false);
    this.m_StoryObj.InputButton(true);
    this.Destroy();
  }

  public void Destroy()
  {
    this.m_StorySound.StopAllSound();
    this.m_StoryObj.DeSpawnAll(CStoryObj.eType.MONSTER);
    this.m_StoryObj.DeSpawnAll(CStoryObj.eType.PLAYER);
    this.m_StoryObj.DestroyRewardAll();
    this.m_StoryObj.DestroyPointArrow();
    this.m_StoryObj.DestroyBoss();
  }

  private void RestoreCameraPos()
  {
    // Centers the main player on screen, clamped at 0: a player X of 500 with width 480 puts the
    // camera at 260.
    float screenWidth = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
    float camX = CGameStage.Inst.MainPlayer.transform.position.x - screenWidth / 2f;
    if (camX < 0.0)
      camX = 0.0f;
    this.m_StoryCam.Teleport(camX);
  }

  private void NextState()
  {
    ++this.m_State;
    this.m_StateCount = 0;
    this.m_Count = 0.0f;
  }

  public void Update()
  {
    if (!this.m_Active)
      return;
    if (this.m_State == 0)
    {
      // Input is disabled only on the first frame of phase 0, while the timer is still zero.
      if (this.m_Count == 0.0)
        this.m_StoryObj.InputButton(false);
      this.m_Count += Time.deltaTime;
      if (this.m_Count > 0.5)
        this.NextState();
    }
    else if (this.m_State == 1)
    {
      if (this.m_StateCount == 0)
      {
        // The hero walks from the left edge to 200 with the camera following.
        CCharacter character = this.GetChar(CStoryObj.eType.PLAYER, CStoryCh5.eActorList.Hero);
        character.MoveThere(200f);
        this.m_StoryCam.SetFollowObj(character, 3f);
        this.m_StateCount = 1;
      }
      else if (this.m_StateCount == 1)
      {
        if (!this.m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0))
          this.m_StateCount = 2;
      }
      else if (this.m_StateCount == 2)
      {
        this.m_Count += Time.deltaTime;
        // This check is true as soon as the timer has run one frame, so the effect plays right
        // after the hero stops.
        if (this.m_Count >= 0.0)
        {
          this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 1f, true);
          ++this.m_StateCount;
        }
      }
      else if (this.m_StateCount == 3)
      {
        this.m_Count += Time.deltaTime;
        // The timer carries on from step 2, so the fade comes about 1.5 s after the hero stops.
        // The camera then jumps to 400 for the monster shot.
        if (this.m_Count >= 1.5)
        {
          CGameStage.Inst.uifightstage.FadeIn();
          this.m_StoryCam.Teleport(400f);
          this.NextState();
        }
      }
    }
    else if (this.m_State == 2)
    {
      if (this.m_StateCount == 0)
      {
        // The monsters get their orders only on the first frame of phase 2, while the timer is
        // still zero.
        if (this.m_Count == 0.0)
        {
          CCharacter character = this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Monster1);
          character.MoveThere(1700f);
          this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Monster2).MoveThere(1700f);
          this.m_StoryCam.SetFollowObj(character, 3f);
        }
        this.m_Count += Time.deltaTime;
        if (this.m_Count >= 1.5)
          ++this.m_StateCount;
      }
      else if (this.m_StateCount == 1)
      {
        this.m_Count += Time.deltaTime;
        // The timer runs on from step 0, so this fires 4.5 s into phase 2. The camera pans to 1400
        // over the house while both monsters stop and their root objects are deactivated.
        if (this.m_Count >= 4.5)
        {
          this.m_StoryCam.MoveTo(1400f, 3f);
          this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Monster1).StopMove(true);
          this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Monster1).RootGameObject.SetActiveRecursively(false);
          this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Monster2).StopMove(true);
          this.GetChar(CStoryObj.eType.MONSTER, CStoryCh5.eActorList.Monster2).RootGameObject.SetActiveRecursively(false);
          ++this.m_StateCount;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 2)
      {
        if (this.m_StoryCam.MoveToFinish)
        {
          // Once the camera pan completes, steps 100 to 104 run before step 3.
          this.m_StateCount = 100;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 100)
      {
        this.m_Count += Time.deltaTime;
        if (this.m_Count >= 0.5)
        {
          // Effects on monster index 4 (the house) play at a fixed point beside it, 0.5 s, 1.5 s
          // and 1.5 s apart. The middle one is chosen by job.
          this.m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 4, "e_107", 1775f, 250f, 1f, true);
          ++this.m_StateCount;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 101)
      {
        this.m_Count += Time.deltaTime;
        if (this.m_Count >= 1.5)
        {
          this.m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 4, this.m_Hero2Bubble, 1775f, 250f, 1f, true);
          ++this.m_StateCount;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 102)
      {
        this.m_Count += Time.deltaTime;
        if (this.m_Count >= 1.5)
        {
          this.m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 4, "e_107", 1775f, 250f, 2f, true);
          ++this.m_StateCount;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 103)
      {
        this.m_Count += Time.deltaTime;
        if (this.m_Count >= 2.0)
        {
          // Two seconds later a fade covers the jump back to X 100 for the final shot.
          CGameStage.Inst.uifightstage.FadeIn();
          this.m_StoryCam.Teleport(100f);
          ++this.m_StateCount;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 104)
      {
        this.m_Count += Time.deltaTime;
        if (this.m_Count >= 0.5)
        {
          // After a 0.5 s pause, it returns to step 3 for the dash-out.
          this.m_StateCount = 3;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 3)
      {
        this.m_Count += Time.deltaTime;
        // Dashes repeat. Each time the hero is not dashing and more than 0.4 s have passed since
        // the last dash (or since step 104), the hero dashes 150 and the mage sound or the shared
        // warrior/archer sound plays.
        if (!this.GetChar(CStoryObj.eType.PLAYER, CStoryCh5.eActorList.Hero).IsDashing() && this.m_Count > 0.400000005960464)
        {
          this.m_StoryObj.GetHeroObj(0).Dash(150f, CGameApp.App.gameinfo.CurrentJob);
          if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
            this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.dash_mage);
          else
            this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.dash_warrior_archer);
          this.m_Count = 0.0f;
        }
        // Checked every frame, whether or not a dash started. Leaving the view moves to phase 3,
        // which calls End.
        if (!this.GetChar(CStoryObj.eType.PLAYER, CStoryCh5.eActorList.Hero).IsInsideScreen())
          this.NextState();
      }
    }
    else if (this.m_State == 3)
      this.End();
    // The helpers update on every active frame, including the frame in which End runs.
    this.m_StoryObj.Update();
    this.m_StoryCam.Update();
  }
}
