/*
 * Plays a scripted story cutscene in which two hero characters, chosen by the current job, take
 * turns hitting a box monster until it breaks and a second monster appears. The constructor spawns
 * the actors, Start arms the sequence, and Update must then be called every frame to advance it.
 * Update runs a two-level state machine: m_State selects the phase, m_StateCount selects the step
 * inside phase 1, and m_Count is the seconds timer for the current step. Once the sequence
 * finishes, Update calls End, which restores input. Destroy removes the spawned actors, effects
 * and sounds.
 */
using UnityEngine;

public class CStoryCh11 : CStoryInterface
{
	/// <summary>
	/// Per-type actor indices passed to CStoryObj.getObj. BoxMob and Box are set explicitly, so
	/// BoxMob is 0 and Box is 1, the same values as Hero1 and Hero2. Each value only means
	/// something together with the eType it is used with.
	/// </summary>
	private enum eActorList
	{
		Hero1,
		Hero2,
		BoxMob = 0,
		Box
	}

	private bool m_Active;

	private int m_State;

	private int m_StateCount;

	private float m_Count;

	private CStorySound m_StorySound;

	private CStoryObj m_StoryObj;

	private CStoryCam m_StoryCam;

	/// <summary>
	/// Spawn X for Hero1, off the left edge of a camera placed at 0.
	/// </summary>
	private float m_InitLeftPosX = -100f;

	/// <summary>
	/// Spawn X for Hero2, set in ActorsInit so Hero2 starts off the right edge of the screen. The
	/// camera later pans back to this value.
	/// </summary>
	private float m_InitRightPosX;

	private string m_Hero1;

	private string m_Hero2;

	private AudioClip m_Hero1AttackSound;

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
	/// Builds the sound, object and camera helpers before ActorsInit, because ActorsInit uses the
	/// camera to place actors and the object helper to spawn them.
	/// </summary>
	public CStoryCh11(int arg = 0)
	{
		this.m_StorySound = new CStorySound();
		this.m_StoryObj = new CStoryObj();
		this.m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);
		this.ActorsInit();
	}

	/// <summary>
	/// Looks up a spawned actor by type and index. The same numeric index means a different actor
	/// for PLAYER than for MONSTER.
	/// </summary>
	private CCharacter GetChar(CStoryObj.eType type, CStoryCh11.eActorList storyID)
	{
		return this.m_StoryObj.getObj(type, (int)storyID);
	}

	private void ActorsInit()
	{
		// The camera is moved to 0 first so that the right spawn point is measured from a known
		// position. For example, with a screen width of 960 the right spawn X is 0 + 960 + 500 =
		// 1460.
		this.m_StoryCam.Teleport(0f);
		this.m_InitRightPosX = this.m_StoryCam.getPosX() + this.m_StoryCam.GetScreenWidth() + 500f;
		// Chooses the sprite names for both heroes and Hero1's attack sound from the current job.
		// Each known job gets a different partner as Hero2.
		if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
		{
			this.m_Hero1 = "pc1";
			this.m_Hero2 = "pc2";
			this.m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
		}
		else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
		{
			this.m_Hero1 = "pc2";
			this.m_Hero2 = "pc3";
			this.m_Hero1AttackSound = CGlobal.StoryBGMTable.att_archer;
		}
		else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
		{
			this.m_Hero1 = "pc3";
			this.m_Hero2 = "pc1";
			this.m_Hero1AttackSound = CGlobal.StoryBGMTable.att_mage;
		}
		else
		{
			// For any other job, the name is built from the job's integer value plus one. A job
			// value of 3 gives "pc4", and Hero2 falls back to "pc1" with the warrior attack sound.
			this.m_Hero1 = "pc" + ((int)(CGameApp.App.gameinfo.CurrentJob + 1)).ToString();
			this.m_Hero2 = "pc1";
			this.m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
		}
		// Both heroes and both monsters stand on the main player's first line. The monster at 335
		// is spawned with its show flag false, and step 231 of Update shows BoxMob later.
		this.m_StoryObj.Spawn(CStoryObj.eType.PLAYER, this.m_Hero1, this.m_InitLeftPosX, CGameStage.Inst.MainPlayer.AtFirstLine, true, 200f, true);
		this.m_StoryObj.Spawn(CStoryObj.eType.PLAYER, this.m_Hero2, this.m_InitRightPosX, CGameStage.Inst.MainPlayer.AtFirstLine, false, 200f, true);
		this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "69", 335f, CGameStage.Inst.MainPlayer.AtFirstLine, false, 100f, false);
		this.m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", 295f, CGameStage.Inst.MainPlayer.AtFirstLine, true, 150f, true);
	}

	/// <summary>
	/// Arms the sequence from its first phase. Update does nothing until this sets m_Active.
	/// m_Count must be exactly 0 here so that phase 0 can detect its first frame.
	/// </summary>
	public void Start()
	{
		this.m_Active = true;
		this.m_State = 0;
		this.m_StateCount = 0;
		this.m_Count = 0f;
	}

	/// <summary>
	/// Reverses the interactive state changed during the cutscene. It clears the story message,
	/// disables background clicks and re-enables the input button that phase 0 turned off.
	/// </summary>
	public void End()
	{
		this.m_Active = false;
		this.m_StoryObj.StoryMessage(string.Empty, false);
		this.m_StoryObj.ClickBackground(false);
		this.m_StoryObj.InputButton(true);
	}

	/// <summary>
	/// Tears down everything the cutscene may have created: looping sounds, both actor lists,
	/// pointer arrow, boss, rewards and hurt text.
	/// </summary>
	public void Destroy()
	{
		this.m_StorySound.StopAllSound();
		this.m_StoryObj.DeSpawnAll(CStoryObj.eType.MONSTER);
		this.m_StoryObj.DeSpawnAll(CStoryObj.eType.PLAYER);
		this.m_StoryObj.DestroyPointArrow();
		this.m_StoryObj.DestroyBoss();
		this.m_StoryObj.DestroyRewardAll();
		this.m_StoryObj.DestroyHurtText();
	}

	/// <summary>
	/// Teleports the camera so the main player is centred on screen, clamped so the camera X never
	/// goes below 0. For example, a player at x 300 on a 960-wide screen gives 300 - 480 = -180,
	/// which is clamped to 0.
	/// </summary>
	private void RestoreCameraPos()
	{
		float screenWidth = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
		float camX = CGameStage.Inst.MainPlayer.transform.position.x - screenWidth / 2f;
		if (camX < 0f)
		{
			camX = 0f;
		}
		this.m_StoryCam.Teleport(camX);
	}

	/// <summary>
	/// Advances to the next phase and resets both the step index and the timer, so each phase
	/// starts at step 0 with a fresh clock.
	/// </summary>
	private void NextState()
	{
		this.m_State++;
		this.m_StateCount = 0;
		this.m_Count = 0f;
	}

	/// <summary>
	/// Each branch waits on its own timer or on a movement or camera condition, performs its
	/// actions once, then moves to another step and zeroes m_Count. Any branch that changes steps
	/// without that reset would carry the old elapsed time into the next wait.
	/// </summary>
	public void Update()
	{
		if (this.m_Active)
		{
			if (this.m_State == 0)
			{
				// m_Count is 0 only on the first frame of phase 0, because Start zeroes it and it
				// grows right after. This disables the input button exactly once.
				if (this.m_Count == 0f)
				{
					this.m_StoryObj.InputButton(false);
				}
				this.m_Count += Time.deltaTime;
				if (this.m_Count > 0.5f)
				{
					this.NextState();
				}
			}
			else if (this.m_State == 1)
			{
				if (this.m_StateCount == 0)
				{
					// Walks Hero1 to X 200 and sets the camera to follow Hero1.
					CCharacter hero1 = this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1);
					hero1.MoveThere(200f);
					this.m_StoryCam.SetFollowObj(hero1, 3f);
					this.m_StateCount++;
					this.m_Count = 0f;
				}
				else if (this.m_StateCount == 1)
				{
					// Index 0 of PLAYER is Hero1. The 1.5 second wait starts counting only after
					// Hero1 stops walking.
					if (!this.m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0))
					{
						this.m_Count += Time.deltaTime;
						if (this.m_Count > 1.5f)
						{
							this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).PlayEmotionPose("attack1");
							this.m_StorySound.PlaySound(this.m_Hero1AttackSound);
							this.m_StateCount++;
							this.m_Count = 0f;
						}
					}
				}
				else if (this.m_StateCount == 2)
				{
					// The 0.3 second delay lets the attack pose play before the hit lands. The box
					// plays its hurt pose and is pushed 20 units right over 0.5 s, and the hit
					// effect appears 80 units ahead of and 50 above Hero1.
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 0.3f)
					{
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).PlayEmotionPose("hurt");
						this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.hurt_box);
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).TweenTranslateX(this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).transform.position.x, this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).transform.position.x + 20f, 0.5f);
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).PlaySfx(-1, "e_001", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.x + 80f, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.y + 50f, 0.2f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 3)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 1f)
					{
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_101", 1f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 4)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 1f)
					{
						// Hero1 steps forward to X 230 for the second swing, repeating the
						// wait-and-attack pattern of steps 1 and 2.
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).MoveThere(230f);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 5)
				{
					if (!this.m_StoryObj.IsMoving(CStoryObj.eType.PLAYER, 0))
					{
						this.m_Count += Time.deltaTime;
						if (this.m_Count > 1.5f)
						{
							this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).PlayEmotionPose("attack1");
							this.m_StorySound.PlaySound(this.m_Hero1AttackSound);
							this.m_StateCount++;
							this.m_Count = 0f;
						}
					}
				}
				else if (this.m_StateCount == 6)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 0.3f)
					{
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).PlayEmotionPose("hurt");
						this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.hurt_box);
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).TweenTranslateX(this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).transform.position.x, this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).transform.position.x + 20f, 0.5f);
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).PlaySfx(-1, "e_001", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.x + 80f, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.y + 50f, 0.2f, true);
						// Skips straight to step 8. No step 7 exists, so setting 7 here would
						// stall phase 1 forever.
						this.m_StateCount = 8;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 8)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 1f)
					{
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_109", 2f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 9)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 3f)
					{
						this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
						// Steps 91, 121 and 231 are inserted between consecutive numbers. Each one
						// sets the next number explicitly instead of incrementing.
						this.m_StateCount = 91;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 91)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 0.5f)
					{
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 1f, true);
						this.m_StateCount = 10;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 10)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 1f)
					{
						// Pans the camera to Hero2's spawn X over 3 seconds. Step 11 waits for
						// MoveToFinish before Hero2 moves.
						this.m_StoryCam.MoveTo(this.m_InitRightPosX, 3f);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 11)
				{
					if (this.m_StoryCam.MoveToFinish)
					{
						CCharacter hero2 = this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2);
						this.m_StoryCam.SetFollowObj(hero2, 3f);
						// Hero2 walks left from off-screen to X 440 while the camera follows it.
						hero2.MoveThere(440f);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 12)
				{
					if (!this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).Moving)
					{
						// Following is turned off first so the camera can pan to X 90 without
						// being pulled back to Hero2.
						this.m_StoryCam.FollowEnable = false;
						this.m_StoryCam.MoveTo(90f, 3f);
						this.m_StateCount = 121;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 121)
				{
					// The 1 second timer counts only after the pan to X 90 completes.
					if (this.m_StoryCam.MoveToFinish)
					{
						this.m_Count += Time.deltaTime;
						if (this.m_Count > 1f)
						{
							this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_105", 1f, true);
							this.m_StateCount = 13;
							this.m_Count = 0f;
						}
					}
				}
				else if (this.m_StateCount == 13)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 2f)
					{
						// Starts a looping charge sound on the CHARGE channel, which plays until
						// step 15 stops that channel.
						this.m_StorySound.PlayLoopSound(CBGMList.eSOUNDCHANNEL.CHARGE, CGlobal.StoryBGMTable.charging);
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_002", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.x, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.y + 50f, 2f, true);
						this.m_StateCount = 14;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 14)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 2f)
					{
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_003", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.x, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.y + 50f, 1.5f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 15)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 1.5f)
					{
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).PlayEmotionPose("attack1");
						this.m_StorySound.StopSound(CBGMList.eSOUNDCHANNEL.CHARGE);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 16)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 0.3f)
					{
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).PlayEmotionPose("hurt");
						this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.hurt_box);
						// Hero2 attacks from the right, so the box is pushed 20 units left and the
						// hit effect is placed 80 units to Hero2's left.
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).TweenTranslateX(this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).transform.position.x, this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).transform.position.x - 20f, 0.5f);
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).PlaySfx(-1, "e_001", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.x - 80f, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.y + 50f, 0.2f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 17)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 1f)
					{
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_109", 1f, true);
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_109", 1f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 18)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 1f)
					{
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_108", 1f, true);
						this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 19)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 0.5f)
					{
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_108", 0.5f, true);
						this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 20)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 1f)
					{
						// Both heroes charge together. The CHARGE loop starts here, is started
						// again in step 21, and is stopped in step 22 when both heroes attack.
						this.m_StorySound.PlayLoopSound(CBGMList.eSOUNDCHANNEL.CHARGE, CGlobal.StoryBGMTable.charging);
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_002", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.x, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.y + 50f, 2f, true);
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_002", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.x, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.y + 50f, 2f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 21)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 2f)
					{
						this.m_StorySound.PlayLoopSound(CBGMList.eSOUNDCHANNEL.CHARGE, CGlobal.StoryBGMTable.charging);
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_003", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.x, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.y + 50f, 1.5f, true);
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_003", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.x, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.y + 50f, 1.5f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 22)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 1.5f)
					{
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).PlayEmotionPose("attack1");
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).PlayEmotionPose("attack1");
						this.m_StorySound.StopSound(CBGMList.eSOUNDCHANNEL.CHARGE);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 23)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 0.3f)
					{
						// The final combined hit plays the box's dead pose, a hit effect from each
						// hero and an effect at the box, then hides the box.
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).PlayEmotionPose("dead");
						this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.hurt_box);
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).PlaySfx(-1, "e_001", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.x + 80f, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).transform.position.y + 50f, 0.2f, true);
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).PlaySfx(-1, "e_001", this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.x - 80f, this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero2).transform.position.y + 50f, 0.2f, true);
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).PlaySfx(-1, "e_020", this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).transform.position.x, this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).transform.position.y + 42f, 3f, true);
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.Box).show = false;
						this.m_StateCount = 231;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 231)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count > 0.5f)
					{
						// Half a second after the box is hidden, the monster spawned hidden is
						// revealed.
						this.GetChar(CStoryObj.eType.MONSTER, CStoryCh11.eActorList.BoxMob).show = true;
						this.m_StateCount = 24;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 24)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 1f)
					{
						this.m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 0, "e_106", 1f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 25)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 1.5f)
					{
						// Hero1 is put into the DEAD pose state while Hero2 shows a reaction
						// effect. After a further 3 seconds, step 26 ends phase 1.
						this.GetChar(CStoryObj.eType.PLAYER, CStoryCh11.eActorList.Hero1).ChangeState(CCharacter.ePoseState.DEAD, false);
						this.m_StorySound.PlaySound(CGlobal.StoryBGMTable.scream);
						this.m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_104", 2f, true);
						this.m_StateCount++;
						this.m_Count = 0f;
					}
				}
				else if (this.m_StateCount == 26)
				{
					this.m_Count += Time.deltaTime;
					if (this.m_Count >= 3f)
					{
						this.NextState();
					}
				}
			}
			else if (this.m_State == 2)
			{
				// End clears m_Active, so later frames skip all logic. The object and camera
				// updates below still run once on this frame.
				this.End();
			}
			// Both helpers are updated after the state logic on every active frame, so moves,
			// follows and effects started above begin on the same frame.
			this.m_StoryObj.Update();
			this.m_StoryCam.Update();
		}
	}
}
