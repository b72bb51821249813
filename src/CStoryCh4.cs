/*
 * Plays a short scripted scene with the player's hero and two monsters, run one frame at a time by
 * Update once Start has armed it. The constructor spawns the actors and picks the hero model and
 * attack sound from the current job. Update then steps through a phase (m_State) and, inside phase
 * 1, a sub-step (m_StateCount), using the m_Count timer for delays. Reaching the last phase calls
 * End, which gives input back and removes the actors through Destroy.
 */
using UnityEngine;

public class CStoryCh4 : CStoryInterface
{
  /// <summary>
  /// Values are indices within each actor type's spawn list, so Hero (the only player) and Monster1
  /// (the first monster) both map to 0.
  /// </summary>
  private enum eActorList
  {
    Hero = 0,
    Monster1 = 0,
    Monster2 = 1
  }

  private bool m_Active = false;
  /// <summary>
  /// Scene phase: 0 is a short lead-in, 1 the scripted sequence, and 2 calls End.
  /// </summary>
  private int m_State = 0;
  /// <summary>
  /// Sub-step within phase 1, advanced by one as each step's condition is met.
  /// </summary>
  private int m_StateCount = 0;
  /// <summary>
  /// Seconds summed from Time.deltaTime. NextState and some sub-steps clear it, so each threshold
  /// counts from the last clear.
  /// </summary>
  private float m_Count = 0.0f;
  private CStorySound m_StorySound = null;
  private CStoryObj m_StoryObj = null;
  private CStoryCam m_StoryCam = null;
  private AudioClip m_Hero1AttackSound = null;
  private float m_InitPosX = -100.0f;
  private string m_Hero1 = "";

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

  /// <summary>
  /// Builds the helpers and spawns every actor right away. The scene does not run until Start sets
  /// m_Active.
  /// </summary>
  public CStoryCh4(int arg = 0)
  {
    this.m_StorySound = new CStorySound();
    this.m_StoryObj = new CStoryObj();
    this.m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);
    this.ActorsInit();
  }

  private CCharacter GetChar(CStoryObj.eType type, CStoryCh4.eActorList storyID)
  {
    return this.m_StoryObj.getObj(type, (int) storyID);
  }

  /// <summary>
  /// Puts the camera at 0, then spawns one hero and two "51" monsters. The spawn order fixes the
  /// indices used by eActorList.
  /// </summary>
  private void ActorsInit()
  {
    this.m_StoryCam.Teleport(0.0f);
    if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
    {
      this.m_Hero1 = "pc1";
      this.m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
    }
    else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
    {
      this.m_Hero1 = "pc2";
      this.m_Hero1AttackSound = CGlobal.StoryBGMTable.att_archer;
    }
    else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
    {
      this.m_Hero1 = "pc3";
      this.m_Hero1AttackSound = CGlobal.StoryBGMTable.att_mage;
    }
    else
    {
      // Any other job maps to "pc" plus its enum value plus one, so a value of 3 gives "pc4". It
      // reuses the warrior attack sound.
      this.m_Hero1 = "pc" + ((int) (CGameApp.App.gameinfo.CurrentJob + 1));
      this.m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
    }
    this.m_StoryObj.Spawn(CStoryObj.eType.PLAYER, this.m_Hero1, this.m_InitPosX, true, true, 150f, true);
    this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", 300f, true, true, 150f, true);
    this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", 350f, true, false, 150f, true);
  }

  /// <summary>
  /// Arms the scene and rewinds it to the first phase. Update does nothing before this.
  /// </summary>
  public void Start()
  {
    this.m_Active = true;
    this.m_State = 0;
    this.m_StateCount = 0;
    this.m_Count = 0.0f;
  }

  /// <summary>
  /// Clears the message, turns background clicks off and re-enables input (disabled in phase 0)
  /// before the actors are removed.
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
    this.m_StoryObj.DestroyPointArrow();
    this.m_StoryObj.DestroyBoss();
  }

  /// <summary>
  /// Places the camera so the main player sits mid-screen, clamped at 0. A player X of 500 with
  /// width 480 gives 260; a player X of 100 gives -140, which becomes 0.
  /// </summary>
  private void RestoreCameraPos()
  {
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
      // Input is disabled only on the first frame of phase 0, while the timer is still exactly
      // zero.
      if (this.m_Count == 0.0)
        this.m_StoryObj.InputButton(false);
      this.m_Count += Time.deltaTime;
      if (this.m_Count > 0.5)
        this.NextState();
    }
    else if (this.m_State == 1)
    {
      // The timer runs across sub-steps 0 to 2 without a reset, so their thresholds (1, 2 and 4.5
      // s) are measured from entering phase 1.
      this.m_Count += Time.deltaTime;
      if (this.m_StateCount == 0)
      {
        if (this.m_Count >= 1.0)
        {
          this.m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 0, "e_110", this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster1).transform.position.x + 20f, this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster1).transform.position.y + 110f, 4f, true);
          this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
          ++this.m_StateCount;
        }
      }
      else if (this.m_StateCount == 1)
      {
        if (this.m_Count >= 2.0)
        {
          this.m_StoryObj.ShakeObj(CStoryObj.eType.MONSTER, 0, CStoryShakeObj.eShakeType.Y, 1.5f);
          this.m_StoryObj.ShakeObj(CStoryObj.eType.MONSTER, 1, CStoryShakeObj.eShakeType.Y, 1.5f);
          this.m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 1, "e_114", this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster2).transform.position.x + 20f, this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster2).transform.position.y + 110f, 3f, true);
          this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.evil_laugh);
          ++this.m_StateCount;
        }
      }
      else if (this.m_StateCount == 2)
      {
        if (this.m_Count >= 4.5)
        {
          CCharacter character = this.GetChar(CStoryObj.eType.PLAYER, CStoryCh4.eActorList.Hero);
          character.MoveThere(150f);
          ++this.m_StateCount;
        }
      }
      else if (this.m_StateCount == 3)
      {
        // Waits for the hero's walk to 150 to finish, then clears the timer so steps 4 to 7 count
        // from the moment the hero stops.
        if (!this.GetChar(CStoryObj.eType.PLAYER, CStoryCh4.eActorList.Hero).Moving)
        {
          ++this.m_StateCount;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 4)
      {
        // This check is always true, so Monster1 turns on the next frame after the hero stops.
        if (this.m_Count >= 0.0)
        {
          this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster1).FaceTo(false);
          ++this.m_StateCount;
        }
      }
      else if (this.m_StateCount == 5)
      {
        // The hero attacks 0.5 s after stopping, with the sound chosen by job in ActorsInit.
        if (this.m_Count >= 0.5)
        {
          this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_110", 1f, true);
          this.GetChar(CStoryObj.eType.PLAYER, CStoryCh4.eActorList.Hero).PlayEmotionPose("attack1");
          this.m_StorySound.PlaySound(this.m_Hero1AttackSound);
          ++this.m_StateCount;
        }
      }
      else if (this.m_StateCount == 6)
      {
        // One second after the attack, both monsters start moving to 1200, each with its own
        // effect.
        if (this.m_Count >= 1.5)
        {
          this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster1).MoveThere(1200f);
          this.m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 0, "e_107", this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster1).transform.position.x - 10f, this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster1).transform.position.y + 110f, 3f, true);
          this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster2).MoveThere(1200f);
          this.m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 1, "e_104", this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster2).transform.position.x - 5f, this.GetChar(CStoryObj.eType.MONSTER, CStoryCh4.eActorList.Monster2).transform.position.y + 110f, 3f, true);
          ++this.m_StateCount;
        }
      }
      else if (this.m_StateCount == 7)
      {
        if (this.m_Count >= 2.0)
        {
          this.GetChar(CStoryObj.eType.PLAYER, CStoryCh4.eActorList.Hero).MoveThere(1200f);
          ++this.m_StateCount;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 8)
      {
        // Once the hero leaves the view, step 9 advances to phase 2, and that phase's frame calls
        // End.
        if (!this.GetChar(CStoryObj.eType.PLAYER, CStoryCh4.eActorList.Hero).IsInsideScreen())
        {
          ++this.m_StateCount;
          this.m_Count = 0.0f;
        }
      }
      else if (this.m_StateCount == 9)
      {
        this.NextState();
      }
    }
    else if (this.m_State == 2)
      this.End();
    // The helpers update on every active frame, including the frame in which End runs, because
    // these calls follow the phase branch.
    this.m_StoryObj.Update();
    this.m_StoryCam.Update();
  }
}
