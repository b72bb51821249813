/*
 * Plays a scripted opening cutscene as a state machine that advances one frame at a time. The
 * constructor spawns three heroes past the left edge, plus monsters, boxes, two overlapping castle
 * sprites, a hidden boss and a transparent second scene. Start arms it, and Update must be called
 * every frame: it moves m_State from a short input lock (0), through a long chain of sub-steps
 * kept in m_StateCount (1), to teardown (2). The shared float m_Count is a seconds timer in most
 * sub-steps and an ordered 0–3 monster counter in sub-steps 2 and 6, and every step change resets
 * it to 0. End restores input and releases every spawned object through Destroy.
 */
using UnityEngine;

public class CStoryChOpening : CStoryInterface
{
	bool m_Active;
	/// <summary>
	/// m_State picks the top-level case in Update. m_StateCount picks the sub-step inside case 1
	/// and runs 0, 100, 1–11, 1101, 1102, 12, 13 in that order, so its numeric value does not
	/// follow the sequence.
	/// </summary>
	int m_State, m_StateCount;
	float m_Count;
	CStorySound m_StorySound;
	CStoryObj m_StoryObj;
	CStoryCam m_StoryCam;
	GameObject m_House;
	/// <summary>
	/// Off-screen x positions, computed once in ActorsInit after the camera is teleported to x 0.
	/// Actors start at these positions and later exit to the right one.
	/// </summary>
	float m_InitLeftPosX, m_InitRightPosX;

	string m_Hero1;
	string m_Hero2;
	string m_Hero3;
	CScene m_Scene1;

	public CStoryChOpening(int arg = 0)
	{
		m_StorySound = new CStorySound();
		m_StoryObj = new CStoryObj();
		m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);
		ActorsInit();
	}

	public bool Active
	{
		get {return m_Active;}
		set {m_Active = value;}
	}

	/// <summary>
	/// Indexes into CStoryObj's per-type lists, passed to getObj as int. Hero1–Hero3 are 0–2 within
	/// PLAYER. Monster1 restarts at 0, so Monster1–Monster4 are 0–3, Box1–Box4 are 4–7 and
	/// Castle1–Castle2 are 8–9 within MONSTER, the same order in which ActorsInit spawns each type.
	/// Reordering either the enum or the Spawn calls changes what every lookup returns.
	/// </summary>
	enum eActorList
	{
		Hero1,
		Hero2,
		Hero3,
		Monster1 = 0,
		Monster2,
		Monster3,
		Monster4,
		Box1,
		Box2,
		Box3,
		Box4,
		Castle1,
		Castle2
	}

	CCharacter GetChar(CStoryObj.eType type, eActorList storyID)
	{
		return m_StoryObj.getObj(type, (int)storyID);
	}

	void ActorsInit()
	{
		m_StoryCam.Teleport(0);
		// Example: with the camera at x 0 and a screen width of 480, left is -100 and right is
		// 580, so both start lines lie 100 units outside the view.
		m_InitLeftPosX = m_StoryCam.getPosX() - 100;
		m_InitRightPosX = m_StoryCam.getPosX() + m_StoryCam.GetScreenWidth() + 100;

		m_Hero1 = "pc1";
		m_Hero2 = "pc2";
		m_Hero3 = "pc3";
		// Heroes line up at left, left-100 and left-200, so Hero1 leads and Hero3 trails. The
		// assignments below then set each hero's y to 30 and z to 30.
		m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero1, m_InitLeftPosX, true, true, 200, true);
		m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero2, m_InitLeftPosX - 100, true, true, 200, true);
		m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero3, m_InitLeftPosX - 200, true, true, 200, true);
		GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position = new UnityEngine.Vector3(m_InitLeftPosX, 30, 30);
		GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position = new UnityEngine.Vector3(m_InitLeftPosX - 100, 30, 30);
		GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position = new UnityEngine.Vector3(m_InitLeftPosX - 200, 30, 30);

		// Monsters 0–3 queue 100 units apart beyond the right edge. The next four spawns fill the
		// Box slots 4–7, and the last two fill the castle slots 8 and 9.
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", m_InitRightPosX, true, false, 160, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", m_InitRightPosX + 100, true, false, 160, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", m_InitRightPosX + 200, true, false, 160, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "51", m_InitRightPosX + 300, true, false, 160, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", 0, true, false, 200, false);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", 0, true, false, 200, false);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", 0, true, false, 200, false);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", 0, true, false, 200, false);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "7", 112, true, true, 50, true);
		m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "8", 112, true, true, 50, true);
		GetChar(CStoryObj.eType.MONSTER, eActorList.Castle1).transform.position = new UnityEngine.Vector3(112, 215, 45);		
		GetChar(CStoryObj.eType.MONSTER, eActorList.Castle2).transform.position = new UnityEngine.Vector3(112, 215, 45);		
		// Both castles share one position. Castle2 is set to alpha 0 with duration 0, so sub-step
		// 0 of case 1 can cross-fade from Castle1 to Castle2.
		GetChar(CStoryObj.eType.MONSTER, eActorList.Castle2).TweenAlpha(1, 0, 0);

		// The boss is placed at y -150 and its object is deactivated. Sub-step 100 reactivates it
		// and tweens its y from -150 to 95.
		m_StoryObj.ShowBoss(1);
		m_StoryObj.BossTeleport(340.0f, -150.0f);
		m_StoryObj.GetBossSys().GetBossChar().BossGameObject.SetActiveRecursively(false);

		// The second scene starts fully transparent and is faded in at sub-step 0 while the
		// stage's own scene fades out.
		m_Scene1 = new CScene();
		m_Scene1.LoadScene(1, 10);
		m_Scene1.TweenAlpha(1, 0, 0);
	}

	/// <summary>
	/// Arms the cutscene. m_Count must be exactly 0 here, because case 0 tests for that value to
	/// disable input on its first frame only.
	/// </summary>
	public void Start()
	{
		m_Active = true;
		m_State = 0;
		m_StateCount = 0;
		m_Count = 0;
	}

	/// <summary>
	/// Called from case 2. It undoes the input lock from case 0, clears the story message and
	/// background click, then releases everything through Destroy.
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
	/// Stops sounds and despawns both actor types, rewards, the point arrow, the boss and m_Scene1,
	/// all of which were created in the constructor.
	/// </summary>
	public void Destroy()
	{
		m_StorySound.StopAllSound();
		m_StoryObj.DeSpawnAll(CStoryObj.eType.MONSTER);
		m_StoryObj.DeSpawnAll(CStoryObj.eType.PLAYER);
		m_StoryObj.DestroyRewardAll();
		m_StoryObj.DestroyPointArrow();
		m_StoryObj.DestroyBoss();
		m_Scene1.Destroy();
	}

	/// <summary>
	/// Centres the camera on the main player and clamps its left edge at 0. Example: with a scaled
	/// width of 480 and the player at x 100, 100 - 240 = -140, so the camera teleports to 0.
	/// </summary>
	void RestoreCameraPos()
	{
		float screenWidth = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
		float leftBorder = CGameStage.Inst.MainPlayer.transform.position.x - screenWidth / 2;

		if (leftBorder < 0)
			leftBorder = 0;

		m_StoryCam.Teleport(leftBorder);
	}
	
	/// <summary>
	/// Every top-level transition zeroes both the sub-step and the shared count, so the next case
	/// starts at sub-step 0 with a fresh timer.
	/// </summary>
	void NextState()
	{
		m_State++;
		m_StateCount = 0;
		m_Count = 0;
	}

	public void Update()
	{
		// Nothing runs until Start sets m_Active, including the scene, object and camera updates
		// at the end.
		if (m_Active)
		{
			switch (m_State)
			{
			case 0:
				{
					// The exact compare works because Start and NextState assign a literal 0 and
					// the next line adds deltaTime, so input is disabled on the first frame of
					// this state only.
					if (m_Count == 0.0f)
					{
						m_StoryObj.InputButton(false);
					}
					m_Count += Time.deltaTime;
					if (m_Count > 0.5f)
					{
						NextState();
					}
					break;
				}

			case 1:
				{
					// Each branch leaves through a break, either its own or the one after the
					// chain, so the loop body runs exactly one sub-step per frame and never
					// repeats within a frame.
					while(m_StateCount != 1000)
					{
						if (m_StateCount == 0)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 1.0f)
							{
								// After 1 s, Castle1 fades out over 2 s while Castle2 fades in
								// over 1 s, m_Scene1 fades in over 0.5 s and the stage scene fades
								// out over 1.5 s.
								GetChar(CStoryObj.eType.MONSTER, eActorList.Castle1).TweenAlpha(1, 0, 2);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Castle2).TweenAlpha(0, 1, 1);
								m_Scene1.TweenAlpha(0, 1, 0.5f);
								CGameStage.Inst.Scene.TweenAlpha(1, 0, 1.5f);
								m_Count = 0;
								m_StateCount = 100;
							}
							break;
						}
						else if (m_StateCount == 100)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 2.0f)
							{
								// Two seconds later the boss is reactivated, rises from y -150 to
								// 95 over 2 s, and the laugh sound plays.
								m_StoryObj.GetBossSys().GetBossChar().BossGameObject.SetActiveRecursively(true);
								m_StoryObj.GetBossSys().TweenTranslateY(-150, 95, 2);
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.BOSS_OP_Laugh);
								m_Count = 0;
								m_StateCount = 1;
							}
							break;
						}
						else if (m_StateCount == 1)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 0.5f)
							{
								// After 0.5 s the four monsters walk left from beyond the right
								// edge to x 100, 0, -100 and -200, keeping their 100-unit spacing.
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).MoveThere(100);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).MoveThere(0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).MoveThere(-100);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).MoveThere(-200);
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 2)
						{
							// Here m_Count is a counter, not a timer: it names the next monster to
							// handle, so monsters are processed in order 1 to 4 as each crosses x
							// 180. The ifs run in sequence, so several can fire in one frame if
							// the monsters cross together.
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform.position.x <= 180 && m_Count == 0)
							{
								// The monster shrinks from 1 to 0.8 over 0.08 s. Its box is set to
								// 0.8 at once and parented to it, so from now on the box moves
								// with the monster.
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).TweenScale(1, 0.8f, 0.08f);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box1).TweenScale(1, 0.8f, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box1).transform.parent = GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform;
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.doorSound);
								m_Count++;
							}
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).transform.position.x <= 180 && m_Count == 1)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).TweenScale(1, 0.8f, 0.08f);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box2).TweenScale(1, 0.8f, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box2).transform.parent = GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).transform;
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.doorSound);
								m_Count++;
							}
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).transform.position.x <= 180 && m_Count == 2)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).TweenScale(1, 0.8f, 0.08f);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box3).TweenScale(1, 0.8f, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box3).transform.parent = GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).transform;
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.doorSound);
								m_Count++;
							}
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).transform.position.x <= 180 && m_Count == 3)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).TweenScale(1, 0.8f, 0.08f);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box4).TweenScale(1, 0.8f, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box4).transform.parent = GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).transform;
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.doorSound);
								m_Count++;
							}
							// Once a monster's shrink reaches 0.8 it is hidden and turned. These
							// checks are not gated by m_Count and run on every frame of this step.
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform.localScale.x <= 0.8f)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).show = false;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).FaceTo(true);
							}
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).transform.localScale.x <= 0.8f)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).show = false;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).FaceTo(true);
							}
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).transform.localScale.x <= 0.8f)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).show = false;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).FaceTo(true);
							}
							// Monster4 only starts shrinking after the other three, so its
							// reaching 0.8 ends the step. m_Count is zeroed here so sub-step 3 can
							// reuse it as a timer.
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).transform.localScale.x <= 0.8f)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).show = false;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).FaceTo(true);
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 3)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 1.5f)
							{
								// Index 9 equals (int)eActorList.Castle2. The effect is placed 80
								// right of and 50 above Castle2's position, and sub-step 4 plays
								// it once more after another 2 s.
								m_StoryObj.ShakeObj(CStoryObj.eType.MONSTER, 9, CStoryShakeObj.eShakeType.XY, 5.5f);
								m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 9, "e_102", GetChar(CStoryObj.eType.MONSTER, eActorList.Castle2).transform.position.x + 80,
								                   GetChar(CStoryObj.eType.MONSTER, eActorList.Castle2).transform.position.y + 50, 1.5f, true);
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.noise);
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 4)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 2.0f)
							{
								m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 9, "e_102", GetChar(CStoryObj.eType.MONSTER, eActorList.Castle2).transform.position.x + 80,
								                   GetChar(CStoryObj.eType.MONSTER, eActorList.Castle2).transform.position.y + 50, 1.5f, true);
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 5)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 2.0f)
							{
								// After 2 s the monsters, still hidden and now turned, head back
								// to the right off-screen x they started beyond.
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).MoveThere(m_InitRightPosX);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).MoveThere(m_InitRightPosX);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).MoveThere(m_InitRightPosX);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).MoveThere(m_InitRightPosX);
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 6)
						{
							// Mirrors sub-step 2, with m_Count again an ordered 0–3 counter. As
							// each monster crosses back past x 180 it reappears and scales from
							// 0.8 to 1. Its box is shown at local x 35, rotated by the raw
							// quaternion (0, 180, 0, 0).
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).transform.position.x >= 180 && m_Count == 0)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).PlaySprite("other01", 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).show = true;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box1).transform.localPosition = new UnityEngine.Vector3(35, 0, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box1).transform.localRotation = new UnityEngine.Quaternion(0, 180, 0, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box1).show = true;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster1).TweenScale(0.8f, 1.0f, 0.08f);
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.doorSound);
								m_Count++;
							}
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).transform.position.x >= 180 && m_Count == 1)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).PlaySprite("other01", 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).show = true;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box2).transform.localPosition = new UnityEngine.Vector3(35, 0, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box2).transform.localRotation = new UnityEngine.Quaternion(0, 180, 0, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box2).show = true;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster2).TweenScale(0.8f, 1.0f, 0.08f);
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.doorSound);
								// Each box's effect fires when the next monster emerges, at the
								// previous box's position plus 15 in x and 63 in y. The slots 4–6
								// used here equal Box1–Box3; Box4's effect waits for sub-step 7.
								m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 4, "e_107", GetChar(CStoryObj.eType.MONSTER, eActorList.Box1).transform.position.x + 15,
								                   GetChar(CStoryObj.eType.MONSTER, eActorList.Box1).transform.position.y + 63, 0.8f, true);
								m_Count++;
							}
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).transform.position.x >= 180 && m_Count == 2)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).PlaySprite("other01", 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).show = true;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box3).transform.localPosition = new UnityEngine.Vector3(35, 0, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box3).transform.localRotation = new UnityEngine.Quaternion(0, 180, 0, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box3).show = true;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster3).TweenScale(0.8f, 1.0f, 0.08f);
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.doorSound);
								m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 5, "e_107", GetChar(CStoryObj.eType.MONSTER, eActorList.Box2).transform.position.x + 15,
								                   GetChar(CStoryObj.eType.MONSTER, eActorList.Box2).transform.position.y + 63, 0.8f, true);
								m_Count++;
							}
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).transform.position.x >= 180 && m_Count == 3)
							{
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).PlaySprite("other01", 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).show = true;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box4).transform.localPosition = new UnityEngine.Vector3(35, 0, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box4).transform.localRotation = new UnityEngine.Quaternion(0, 180, 0, 0);
								GetChar(CStoryObj.eType.MONSTER, eActorList.Box4).show = true;
								GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).TweenScale(0.8f, 1.0f, 0.08f);
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.doorSound);
								m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 6, "e_107", GetChar(CStoryObj.eType.MONSTER, eActorList.Box3).transform.position.x + 15,
								                   GetChar(CStoryObj.eType.MONSTER, eActorList.Box3).transform.position.y + 63, 0.8f, true);
								m_Count = 0;
								m_StateCount = 7;
							}
							break;
						}
						else if (m_StateCount == 7)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 0.5f)
							{
								m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 7, "e_107", GetChar(CStoryObj.eType.MONSTER, eActorList.Box4).transform.position.x + 15,
								                   GetChar(CStoryObj.eType.MONSTER, eActorList.Box4).transform.position.y + 63, 0.8f, true);
								// After 0.5 s the last box effect plays and the boss fades from
								// alpha 1 to 0 over 1 s.
								m_StoryObj.GetBossSys().GetBossChar().TweenAlpha(1, 0, 1);
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 8)
						{
							// Waits until the trailing monster reaches x 300, then Hero1 walks in
							// to x 50 while the other heroes stay off-screen.
							if (GetChar(CStoryObj.eType.MONSTER, eActorList.Monster4).transform.position.x >= 300)
							{
								GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).MoveThere(50);
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 9)
						{
							// Moving turns false once Hero1 has arrived at x 50. The e_100 effect
							// then plays on PLAYER slot 0, which equals Hero1.
							if (!GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).Moving)
							{
								m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 0.8f, true);
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 10)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 0.8f)
							{
								GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PlayEmotionPose("spattack");
								m_Count = 0;
								m_StateCount++;
							}
							break;
						}
						else if (m_StateCount == 11)
						{
							m_Count += Time.deltaTime;
							// The count advances here, but the wait depends only on the spattack
							// pose from sub-step 10 returning to WAIT.
							if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PoseState == CCharacter.ePoseState.WAIT)
							{
								// Hero2 is moved to (-200, 100, 45) before all three heroes walk
								// to the right off-screen x, the same exit target the monsters
								// used.
								GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position = new UnityEngine.Vector3(-200, 100, 45);
								GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).MoveThere(m_InitRightPosX);
								GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).MoveThere(m_InitRightPosX);
								GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).MoveThere(m_InitRightPosX);
								m_Count = 0;
								m_StateCount =1101;
							}
							break;
						}
						else if(m_StateCount == 1101)
						{
							// Fires once Hero1 is within 200 of the exit x: the game logo
							// animation starts and the level camera shakes. Sub-step 1102 plays
							// the logo fall sound 0.1 s later.
							if(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x > m_InitRightPosX - 200)
							{
								CGameApp.App.m_StageOpening.Comp.GameLogoAnim.Play();
								CGameStage.Inst.GameLevelCamera.OPShake();

								m_Count = 0;
								m_StateCount = 1102;
							}

						}
						else if(m_StateCount == 1102)
						{	
							m_Count += Time.deltaTime;
							if(m_Count >= 0.1f)
							{
								m_StorySound.PlaySound(CGlobal.StoryBGMTable.Logo_FallDown);
								m_Count = 0;
								m_StateCount = 12;
							}
							
						}else if (m_StateCount == 12)
					    {
							// Waits for Hero3, which started 200 behind Hero1, to come within 50
							// of the exit x. Sub-step 13 then holds for 2.5 s before NextState
							// moves to case 2.
							if(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x > m_InitRightPosX - 50)
							{
								m_Count = 0;
								m_StateCount++;
							}
						}
						else if (m_StateCount == 13)
						{
							m_Count += Time.deltaTime;
							if (m_Count > 2.5f)
							{
								NextState();
							}
						}
						// The shared exit for sub-steps 1101 onward, which have no break of their
						// own.
						break;
					}
					break;
				}
				
			case 2:
				{
					// Ends the cutscene on the first frame of state 2. End clears m_Active, so
					// later Update calls do nothing.
					End();
					break;
				}
			}

			// Runs on every active frame whatever the state: m_Scene1 is updated against the story
			// camera with the 150 argument, then the story objects and the camera are updated.
			m_Scene1.Update(m_StoryCam.CameLevelCam, 150f);
			m_StoryObj.Update();
			m_StoryCam.Update();
		}
	}
}
