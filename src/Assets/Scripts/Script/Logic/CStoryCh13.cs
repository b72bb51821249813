/*
 * Runs a scripted cutscene as a state machine that advances at most one step per Update call, once
 * the step's timer or actor condition is met. The constructor spawns three heroes, a box monster
 * and the boss through CStoryObj, and Start only rewinds the counters. ActorsInit picks the hero
 * names, attack clips and effect names from the current job, and Update compares those names to
 * place each attack. Phase 1 has the heroes break the boss's two fists and kill the boss, then
 * spawns a second monster. The summed stage score then picks phase 2 or phase 3, and phase 4 calls
 * End to restore input and screen state; Destroy releases everything afterwards.
 */
using UnityEngine;

public class CStoryCh13 : CStoryInterface
{
    /// <summary>
    /// Hero1 to Hero3 take 0, 1 and 2, then Box restarts at 0 so BoxMob is 1. The numbers overlap
    /// on purpose: GetChar pairs each value with a CStoryObj.eType, so Box (0) and Hero1 (0) are
    /// looked up in different lists.
    /// </summary>
    enum eActorList
    {
        Hero1,
        Hero2,
        Hero3,
        Box = 0,
        BoxMob,
    };
	/// <summary>
	/// Gates Update: while false, Update does nothing, including the helper updates at its end.
	/// </summary>
	bool m_Active;
    /// <summary>
    /// m_State is the phase (0 to 4), m_StateCount is the step inside that phase, and m_Count holds
    /// the seconds spent in the current step, summed from Time.deltaTime and set back to 0 whenever
    /// the step changes.
    /// </summary>
    int m_State;
    int m_StateCount;
    float m_Count;
    CStorySound m_StorySound;
    CStoryObj m_StoryObj;
    CStoryCam m_StoryCam;
    GameObject m_Black;
	
    /// <summary>
    /// Horizontal scale of a laser effect. Hero2's pc3 attack grows it by 8 per frame until it
    /// reaches 8. Hero3's pc3 attack shrinks it by 5 per frame until it reaches -5, and the
    /// negative scale mirrors the effect.
    /// </summary>
    float m_LaserlenX;
    /// <summary>
    /// Special attacks left before the boss is set dead. It starts at 5 and drops once in step 903
    /// and once on each pass through step 1101.
    /// </summary>
    int m_SPAttackBossTimes;

    /// <summary>
    /// Spawn x values 100 units beyond the camera's left and right edges, computed once after
    /// ActorsInit moves the camera to 0.
    /// </summary>
    float m_InitLeftPosX;
    float m_InitRightPosX;
    /// <summary>
    /// X position of the box monster. The second monster spawns here in step 23, Hero1 walks to 100
    /// units left of it, and the bad ending moves the second monster relative to it.
    /// </summary>
    float m_BoxPos;
    /// <summary>
    /// Names of the three spawned heroes, set by job in ActorsInit. Update compares Hero2 and Hero3
    /// against "pc1", "pc2" and "pc3" to choose effect offsets, dash clips and how an attack plays
    /// out.
    /// </summary>
    string m_Hero1;
    string m_Hero2;
    string m_Hero3;
    string m_Hero3AttackSfx;
    string m_Hero2AttackSfx;
    AudioClip m_Hero3AttackSound;
    AudioClip m_Hero2AttackSound;
    AudioClip m_Hero1HurtSound;
    AudioClip m_Hero1AttackSound;
    /// <summary>
    /// Ids returned by PlaySfx for the latest Hero2 and Hero3 attack effects, set to -1 before any
    /// attack. Steps 4 and 6 pass them, and id+1 and id+2 for the effects played right after, to
    /// GetSfx.
    /// </summary>
    int m_Hero2attackSfxID;
    int m_Hero3attackSfxID;
    /// <summary>
    /// Stage score pair read once in step 23. Step 26 reuses the sum so that the monster spawned
    /// and the ending chosen agree.
    /// </summary>
    int m_TimeScore;
    int m_LevelScore;
    /// <summary>
    /// Attacks each fist must take. Steps 301 and 501 decrement it per attack. The pc1 and pc2
    /// attacks loop back until it is 0 or less, which is three attacks from the starting value of
    /// 3. The pc3 laser attack runs only once.
    /// </summary>
    int m_AttackBossFist1Times;
    int m_AttackBossFist2Times;
    /// <summary>
    /// Time since the last laser hit effect. It fires a hit every 0.4 seconds during the 1.5-second
    /// laser, which gives about three hits. It is not reset between the two heroes' steps.
    /// </summary>
    float m_LaserAttackCount;

    /// <summary>
    /// Builds the helpers and then spawns every actor through ActorsInit, so the scene is set up at
    /// construction rather than in Start. CStoryCam takes the scene and level camera from
    /// CGameStage.Inst, so the stage must already exist. The black sprite is a new instance that
    /// Destroy frees.
    /// </summary>
    public CStoryCh13(int arg = 0)
    {
        m_StorySound = new CStorySound();
        m_StoryObj = new CStoryObj();
        m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);
        m_Black = GameObject.Instantiate(Resources.Load("Common/BlackSprite")) as GameObject;
        ActorsInit();
    }
    public bool Active
    {
        get { return m_Active; }
        set { m_Active = value; }
    }
    /// <summary>
    /// Casts the actor enum to its integer for getObj. The type argument decides which list that
    /// integer indexes.
    /// </summary>
    CCharacter GetChar(CStoryObj.eType type, eActorList storyID)
    {
        return m_StoryObj.getObj(type, (int)storyID);
    }
    /// <summary>
    /// Sets up the cutscene's starting layout. It must run before Start because Update assumes all
    /// actors, the boss and the fist counters already exist.
    /// </summary>
    void ActorsInit()
    {
        // -1 marks that no attack effect has been played yet.
        m_Hero2attackSfxID = -1;
        m_Hero3attackSfxID = -1;
        // The camera moves to 0 before the edge positions are taken, so they are fixed off-screen
        // values. With a screen width of 480, for example, left is 0 - 100 = -100 and right is 0 +
        // 480 + 100 = 580.
        m_StoryCam.Teleport(0);
        m_InitLeftPosX = m_StoryCam.getPosX() - 100f;
        m_InitRightPosX = m_StoryCam.getPosX() + m_StoryCam.GetScreenWidth() + 100f;
        m_LaserlenX = 0;
        // Each named job puts its own hero name in m_Hero1 and rotates the other two names into
        // Hero2 and Hero3, along with matching clips and attack effect names.
        if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
        {
            m_Hero1 = "pc1";
            m_Hero2 = "pc2";
            m_Hero3 = "pc3";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_warrior;
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
            m_Hero2AttackSound = CGlobal.StoryBGMTable.att_archer;
            m_Hero3AttackSound = CGlobal.StoryBGMTable.att_magelaser;
            m_Hero2AttackSfx = "e_011";
            m_Hero3AttackSfx = "e_013";
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
        {
            m_Hero1 = "pc2";
            m_Hero2 = "pc3";
            m_Hero3 = "pc1";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_archer;
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_archer;
            m_Hero2AttackSound = CGlobal.StoryBGMTable.att_magelaser;
            m_Hero3AttackSound = CGlobal.StoryBGMTable.att_warrior;
            m_Hero2AttackSfx = "e_013";
            m_Hero3AttackSfx = "e_026";
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
        {
            m_Hero1 = "pc3";
            m_Hero2 = "pc1";
            m_Hero3 = "pc2";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_mage;
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_mage;
            m_Hero2AttackSound = CGlobal.StoryBGMTable.att_warrior;
            m_Hero3AttackSound = CGlobal.StoryBGMTable.att_archer;
            m_Hero2AttackSfx = "e_026";
            m_Hero3AttackSfx = "e_011";
        }
        else
        {
            // Any other job builds Hero1's name from the job's integer value, for example value 3
            // gives "pc4". Hero2 and Hero3 fall back to "pc1" and "pc2" with warrior and archer
            // clips.
            m_Hero1 = "pc" + ((int)CGameApp.App.gameinfo.CurrentJob + 1);
            m_Hero2 = "pc1";
            m_Hero3 = "pc2";
            m_Hero1HurtSound = CGlobal.StoryBGMTable.hurt_warrior;
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
            m_Hero2AttackSound = CGlobal.StoryBGMTable.att_warrior;
            m_Hero3AttackSound = CGlobal.StoryBGMTable.att_archer;
            m_Hero2AttackSfx = "e_026";
            m_Hero3AttackSfx = "e_011";
        }

        // Hero1 starts on screen at x 280, Hero2 off the left edge and Hero3 off the right edge.
        // Update addresses them as player indexes 0, 1 and 2 in this spawn order. Only Hero1 and
        // Hero2 get their z replaced here (28 and 27); x and y keep their spawned values.
        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero1, 280, true, true, 200, true);
        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position = new Vector3(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.y, 28);
        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero2, m_InitLeftPosX, true, true, 200, true);
        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position = new Vector3(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y, 27);
        m_StoryObj.Spawn(CStoryObj.eType.PLAYER, m_Hero3, m_InitRightPosX, true, false, 200, true);
        m_BoxPos = 350;
        // First monster, addressed as Box (index 0). Its quaternion (0, 1, 0, 0) is a 180-degree
        // turn about the y axis.
        m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "6", m_BoxPos, true, false, 200, false);
        GetChar(CStoryObj.eType.MONSTER, eActorList.Box).transform.localRotation = new Quaternion(0f, 1f, 0f, 0f);
        // The boss starts at y -160, which is the start value of the vertical tween in step 1, and
        // is tilted 340 degrees about z.
        m_StoryObj.ShowBoss(5);
        m_StoryObj.BossTeleport(365f, -160f);
        m_StoryObj.GetBossSys().GetBossChar().RootGameObject.transform.Rotate(0, 0, 340);
        // Sizes the black sprite to the full scaled width and half the scaled height. For example,
        // a 480 by 320 resolution gives 480 by 160, placed at y -100 and z 130.
        float width = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
        float height = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.y;
        m_Black.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(width, height / 2);
        m_Black.transform.position = new Vector3(0, -100, 130);
        // Background music stays off for the whole scene. Destroy turns it back on.
        m_StorySound.BGMEnable(false);
        // Five special attacks kill the boss, and each fist takes three hits. The laser timer
        // starts empty.
        m_SPAttackBossTimes = 5;
        m_AttackBossFist1Times = 3;
        m_AttackBossFist2Times = 3;
        m_LaserAttackCount = 0;
    }
	/// <summary>
	/// Only rewinds the state machine to phase 0, step 0. Actors spawned at construction are not
	/// respawned, so calling Start again replays from whatever state the actors are in.
	/// </summary>
	public void Start()
	{
		m_Active = true;
        m_State = 0;
        m_StateCount = 0;
        m_Count = 0;
	}
	/// <summary>
	/// Update calls this from phase 4, and other code can call it to cut the scene short. It undoes
	/// the screen and input changes the phases make: slow motion, black screen, camera shake, story
	/// message, background click, and the input buttons disabled in phase 0.
	/// </summary>
	public void End()
	{
        m_Active = false;
        // The boss system is checked for null here, unlike in Update, so End can run after the
        // boss is gone.
        if (m_StoryObj.GetBossSys() != null)
        {
            m_StoryObj.GetBossSys().SlowMotinFinish();
        }
        CGameStage.Inst.Scene.blackcolor = false;
        m_StoryCam.StopShake();
        m_StoryObj.StoryMessage(string.Empty, false);
        m_StoryObj.ClickBackground(false);
        m_StoryObj.InputButton(true);
	}
    /// <summary>
    /// Separate from End. It despawns all monsters and players, the boss, rewards and hurt text,
    /// and turns background music back on to undo ActorsInit.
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
        m_StorySound.BGMEnable(true); 
        // Nulling the field after destroying it makes a second Destroy call skip this block.
        if (m_Black != null)
        {
            Object.Destroy(m_Black);
            m_Black = null;
        }
    }
    /// <summary>
    /// Centers the camera on the main player, clamped so it never goes left of 0. For example, a
    /// player at x 200 with width 480 gives 200 - 240 = -40, which is clamped to 0.
    /// </summary>
    void RestoreCameraPos()
    {
        float width = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
        float newPosX = CGameStage.Inst.MainPlayer.transform.position.x - width / 2;
        if (newPosX < 0)
        {
            newPosX = 0;
        }
        m_StoryCam.Teleport(newPosX); ;
    }
    /// <summary>
    /// Advances the phase and clears the step and the timer. Only phases 0 and 3 use it; steps
    /// inside a phase, and the jumps from phase 1 to 2 or 3 and from 2 to 4, assign the fields
    /// directly.
    /// </summary>
    void NextState()
    {
        m_State++;
        m_StateCount = 0;
        m_Count = 0;
    }
    
    /// <summary>
    /// Runs one frame of the scene. Each branch adds Time.deltaTime to m_Count and moves on once a
    /// threshold or an actor condition holds. Steps such as 301, 501, 901 and 1101 are sub-steps
    /// inserted between whole-number steps and are reached only by assignment.
    /// </summary>
    public void Update()
    {
        if (m_Active == true)
        {
            if (m_State == 0)
            {
                // m_Count is exactly 0 only on the first frame of a step, before any
                // Time.deltaTime is added. That makes this check, and the same check in later
                // steps, a run-once entry action.
                if (m_Count == 0)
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
                // Boss attack: the first fist comes in, and once the boss has risen Hero1 is hit
                // twice.
                if (m_StateCount == 0)
                {
                    if (m_Count == 0)
                    {
                        // Launches fist 0 and plays an effect over Hero1 and a sound, all once on
                        // the step's first frame.
                        m_StoryObj.BossGoFist1(0, false, 330, true, 0, 100);
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_100", 1, true);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.BOSS_Dying);
                    }
                    m_Count += Time.deltaTime;
                    if (m_Count > 1.5f)
                    {
                        // After 1.5 seconds the camera shakes and the boss rises from -160 to 108
                        // over 0.8 seconds.
                        m_StoryCam.Shake(5);
                        m_StoryObj.BossTweenTranslateY(-160, 108, 0.8f);
                        m_StateCount = 1;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 1)
                {
                    // Waits 0.8 seconds, the length of the rise, then hits Hero1. Hero1 takes the
                    // hurt pose, slides 100 units left over 0.3 seconds (for example from 280 to
                    // 180), and fist 1 is launched.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.8f)
                    {
                        m_StoryObj.GetBossSys().GetBossChar().PlaySfx(-1, "e_001", 310, 120, 0.2f, true);
                        m_StoryObj.PlayAnimation(CStoryObj.eType.PLAYER, 0, CCharacter.ePoseState.HURT);
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).TweenTranslateX(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x - 100, 0.3f);
                        m_StorySound.PlaySound(m_Hero1HurtSound);
                        m_StoryObj.BossGoFist1(1, true, 206, true, 0, 100);
                        m_StateCount = 2;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 2)
                {
                    // A second hit 2.3 seconds later pushes Hero1 another 100 units left, for
                    // example from 180 to 80.
                    m_Count += Time.deltaTime;
                    if (m_Count > 2.3f)
                    {
                        m_StoryObj.PlayAnimation(CStoryObj.eType.PLAYER, 0, CCharacter.ePoseState.HURT);
                        m_StoryObj.GetBossSys().GetBossChar().PlaySfx(-1, "e_001", 180, 120, 0.2f, true);
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).TweenTranslateX(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x - 100, 0.3f);
                        m_StorySound.PlaySound(m_Hero1HurtSound);
                        m_StateCount = 3;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 3)
                {
                    // Hero2 dashes in from the left. A new dash starts only after the previous one
                    // ends and 0.4 seconds have passed. The position check below runs every frame,
                    // so Hero2 is stopped as soon as it reaches x 30, even in the middle of a
                    // dash.
                    m_Count += Time.deltaTime;
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).IsDashing() == false && m_Count > 0.4f)
                    {
                        m_StoryObj.GetHeroObj(1).Dash(65, CGameApp.App.gameinfo.CurrentJob);
                        // Hero2's dash clip depends only on whether its name is "pc3".
                        if (m_Hero2 == "pc3")
                        {
                            m_StorySound.PlaySound(CGlobal.StoryBGMTable.dash_mage);
                        }
                        else
                        {
                            m_StorySound.PlaySound(CGlobal.StoryBGMTable.dash_warrior_archer);
                        }
                        m_Count = 0;
                    }

                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x >= 30)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).StopMove(true);
                        m_StateCount = 301;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 301)
                {
                    // Each pass starts one attack 0.1 seconds after the step begins and uses up
                    // one fist-1 hit. The effect is placed relative to Hero2 by hero name.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.1f)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).ChangeState(CCharacter.ePoseState.ATTACK2, false);
                        m_AttackBossFist1Times--;
                        m_StorySound.PlaySound(m_Hero2AttackSound);
                        if (m_Hero2 == "pc2")
                        {
                            m_Hero2attackSfxID = m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, m_Hero2AttackSfx, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x + 20, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y + 50, 3, false);
                        }
                        else if (m_Hero2 == "pc1")
                        {
                            m_Hero2attackSfxID = m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, m_Hero2AttackSfx, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x - 40, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y + 20, 3, false);
                        }
                        else if (m_Hero2 == "pc3")
                        {
                            // The pc3 attack plays three effects. Later steps reach them by id,
                            // id+1 and id+2, so these three PlaySfx calls must stay in this order.
                            m_Hero2attackSfxID = m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, m_Hero2AttackSfx, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x + 100, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y + 50, 3, false);
                            // Overrides the position of the effect just played with a fixed local
                            // offset of (100, 50, -25).
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).transform.localPosition = new Vector3(100, 50, -25);
                            m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_014", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x + 160, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y + 50, 3, false);
                            // The second effect (id+1) starts hidden, and step 4 shows it once the
                            // laser has stretched.
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID + 1).gameObject.SetActiveRecursively(false);
                            m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_012", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x + 110, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y + 50, 3, false);
                        }
                        // Step 4 resolves the attack by hero name. The pc1 and pc2 attacks return
                        // to step 301 until the fist-1 count is used up. The pc3 attack finishes
                        // in one go.
                        m_StateCount = 4;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 4)
                {
                    // The pc1 attack lasts 0.2 seconds. Then its effect is hidden, a hit effect
                    // plays 172 units ahead of Hero2, and the boss color is tweened.
                    if (m_Hero2 == "pc1")
                    {
                        m_Count += Time.deltaTime;
                        if (m_Count > 0.2f)
                        {
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).gameObject.SetActiveRecursively(false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x + 172, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y + 50, 0.2f, true);
                            m_StoryObj.GetBossSys().TweenColor(new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.1f, 0.8f);
                            // m_Count is only reset when the step changes. Until IsShow reports
                            // false, the hide, hit and tween above run again on every following
                            // frame.
                            if (m_AttackBossFist1Times <= 0)
                            {
                                if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).IsShow() == false)
                                {
                                    m_StoryObj.GetBossFist1(1).TweenAlpha(1, 0, 0.3f);
                                    m_StateCount++;
                                    m_Count = 0;
                                }
                            }
                            else
                            {
                                if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).IsShow() == false)
                                {
                                    m_StateCount = 301;
                                    m_Count = 0;
                                }
                            }
                        }
                    }
                    else if (m_Hero2 == "pc2")
                    {
                        // The pc2 effect moves 6 units per frame along its own x axis until its
                        // local x reaches 100, then it is hidden and the hit plays. The movement
                        // per frame does not depend on Time.deltaTime.
                        if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).transform.localPosition.x < 100)
                        {
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).transform.Translate(6, 0, 0);
                        }
                        else
                        {
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).gameObject.SetActiveRecursively(false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x + 170, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y + 50, 0.2f, true);
                            m_StoryObj.GetBossSys().TweenColor(new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.1f, 0.8f);
                        }
                        // This check runs every frame, also while the effect is still moving. The
                        // step only changes once the effect reports hidden.
                        if (m_AttackBossFist1Times <= 0)
                        {
                            if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).IsShow() == false)
                            {
                                m_StoryObj.GetBossFist1(1).TweenAlpha(1, 0, 0.3f);
                                m_StateCount++;
                                m_Count = 0;
                            }
                        }
                        else
                        {
                            if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).IsShow() == false)
                            {
                                m_StateCount = 301;
                                m_Count = 0;
                            }
                        }
                    }
                    else if (m_Hero2 == "pc3")
                    {
                        // The pc3 laser stretches first. After a frame's Time.deltaTime is added,
                        // m_Count > 0 holds on any frame where it is positive, so the scale grows
                        // by 8 per frame; from 0 it reaches 8 in one frame and stops. The same
                        // frame shows the id+1 effect.
                        if (m_LaserlenX < 8)
                        {
                            m_Count += Time.deltaTime;
                            if (m_Count > 0)
                            {
                                m_LaserlenX += 8;
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).transform.localScale = new Vector3(m_LaserlenX, 1, 1);
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID + 1).gameObject.SetActiveRecursively(true);
                                m_Count = 0;
                            }
                        }
                        else
                        {
                            // For 1.5 seconds the laser fires hit effects every 0.4 seconds. Then
                            // all three effects are hidden, Hero2 returns to WAIT, fist 1 fades
                            // out and the scene moves to step 5.
                            m_Count += Time.deltaTime;
                            if (m_Count < 1.5f)
                            {
                                m_LaserAttackCount += Time.deltaTime;
                                if (m_LaserAttackCount > 0.4f)
                                {
                                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.x + 170, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).transform.position.y + 50, 0.2f, true);
                                    m_StoryObj.GetBossSys().TweenColor(new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.1f, 0.8f);
                                    m_LaserAttackCount = 0;
                                }
                            }
                            else
                            {
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID).gameObject.SetActiveRecursively(false);
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID + 1).gameObject.SetActiveRecursively(false);
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).GetSfx(m_Hero2attackSfxID + 2).gameObject.SetActiveRecursively(false);
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).ChangeState(CCharacter.ePoseState.WAIT, true);
                                m_StoryObj.GetBossFist1(1).TweenAlpha(1, 0, 0.3f);
                                m_StateCount++;
                                m_Count = 0;
                            }
                        }
                    }
                }
                else if (m_StateCount == 5)
                {
                    // Hero3 dashes in from the right, repeating dashes 0.4 seconds apart until its
                    // x is 480 or less.
                    m_Count += Time.deltaTime;
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).IsDashing() == false && m_Count > 0.4f)
                    {
                        m_StoryObj.GetHeroObj(2).Dash(65, CGameApp.App.gameinfo.CurrentJob);
                        if (m_Hero3 == "pc3")
                        {
                            m_StorySound.PlaySound(CGlobal.StoryBGMTable.dash_mage);
                        }
                        else
                        {
                            m_StorySound.PlaySound(CGlobal.StoryBGMTable.dash_warrior_archer);
                        }
                        m_Count = 0;
                    }
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x <= 480)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).StopMove(true);
                        m_StateCount = 501;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 501)
                {
                    // Hero3's attack mirrors Hero2's. It uses up one fist-2 hit and plays the
                    // effects facing the other way by turning them 180 degrees about the up axis.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.1f)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).ChangeState(CCharacter.ePoseState.ATTACK2, false);
                        m_AttackBossFist2Times--;
                        m_StorySound.PlaySound(m_Hero3AttackSound);
                        if (m_Hero3 == "pc3")
                        {
                            // Here e_012 is played before e_014, the reverse of Hero2's order, so
                            // the hidden e_014 effect is id+2 rather than id+1. Step 6 shows id+2
                            // to match.
                            m_Hero3attackSfxID = m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 2, m_Hero3AttackSfx, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x - 90, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.y + 50, 3, false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).transform.localPosition = new Vector3(-90, 50, -25);
                            m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 2, "e_012", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x - 105, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.y + 50, 3, false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID + 1).transform.Rotate(Vector3.up, 180);
                            m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 2, "e_014", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x - 120, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.y + 50, 3, false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID + 2).transform.Rotate(Vector3.up, 180);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID + 2).gameObject.SetActiveRecursively(false);
                        }
                        else if (m_Hero3 == "pc1")
                        {
                            // For pc1 the effect sits 55 units right of Hero3 at the same height
                            // and is turned to face left.
                            m_Hero3attackSfxID = m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 2, m_Hero3AttackSfx, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x + 55, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.y, 3, false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).transform.Rotate(Vector3.up, 180);
                        }
                        else if (m_Hero3 == "pc2")
                        {
                            m_Hero3attackSfxID = m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 2, m_Hero3AttackSfx, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.y + 50, 3, false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).transform.Rotate(Vector3.up, 180);
                        }
                        // Fist 1, which started fading in step 4, is destroyed here. This line
                        // runs again on each pass of the pc1 and pc2 loop.
                        m_StateCount = 6;
                        m_Count = 0;
                        m_StoryObj.GetBossFist1(1).Destroy();
                    }
                }
                else if (m_StateCount == 6)
                {
                    // Hero3's pc3 laser shrinks by 5 per frame while its scale is above -5. With
                    // the job table above, Hero3 is "pc3" only when Hero2 is "pc2", so the scale
                    // is still 0 here and reaches -5 in one frame, which mirrors the effect.
                    if (m_Hero3 == "pc3")
                    {
                        if (m_LaserlenX > -5)
                        {
                            m_Count += Time.deltaTime;
                            if (m_Count > 0)
                            {
                                m_LaserlenX -= 5;
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).transform.localScale = new Vector3(m_LaserlenX, 1, 1);
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID + 2).gameObject.SetActiveRecursively(true);
                                m_Count = 0;
                            }
                        }
                        else
                        {
                            // Same timing as Hero2's laser: hits every 0.4 seconds for 1.5
                            // seconds, placed 120 units left of Hero3. Then the effects are
                            // hidden, fist 0 fades and the scene moves to step 7.
                            m_Count += Time.deltaTime;
                            if (m_Count < 1.5f)
                            {
                                m_LaserAttackCount += Time.deltaTime;
                                if (m_LaserAttackCount > 0.4f)
                                {
                                    GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x - 120, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.y + 50, 0.2f, true);
                                    m_StoryObj.GetBossSys().TweenColor(new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.1f, 0.8f);
                                    m_LaserAttackCount = 0;
                                }
                            }
                            else
                            {
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).gameObject.SetActiveRecursively(false);
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID + 1).gameObject.SetActiveRecursively(false);
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID + 2).gameObject.SetActiveRecursively(false);
                                GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).ChangeState(CCharacter.ePoseState.WAIT, true);
                                m_StoryObj.GetBossFist1(0).TweenAlpha(1, 0, 0.3f);
                                m_StateCount++;
                                m_Count = 0;
                            }
                        }
                    }
                    else if (m_Hero3 == "pc1")
                    {
                        // Mirror of Hero2's pc1 branch with the hit 120 units to the left. Once
                        // the fist-2 count is used up it goes to step 7; otherwise it returns to
                        // step 501. As with Hero2, these lines repeat each frame until the effect
                        // reports hidden.
                        m_Count += Time.deltaTime;
                        if (m_Count > 0.2f)
                        {
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).gameObject.SetActiveRecursively(false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x - 120, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.y + 50, 0.2f, true);
                            m_StoryObj.GetBossSys().TweenColor(new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.1f, 0.8f);
                            if (m_AttackBossFist2Times <= 0)
                            {
                                if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).IsShow() == false)
                                {
                                    m_StoryObj.GetBossFist1(0).TweenAlpha(1, 0, 0.3f);
                                    m_StateCount = 7;
                                    m_Count = 0;
                                }
                            }
                            else
                            {
                                if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).IsShow() == false)
                                {
                                    m_StateCount = 501;
                                    m_Count = 0;
                                }
                            }
                        }
                    }
                    else if (m_Hero3 == "pc2")
                    {
                        // The effect was turned 180 degrees in step 501, so Translate(6, 0, 0) in
                        // its own space is expected to carry it toward the -60 limit tested here.
                        if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).transform.localPosition.x > -60)
                        {
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).transform.Translate(6, 0, 0);
                        }
                        else
                        {
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).gameObject.SetActiveRecursively(false);
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.x - 120, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).transform.position.y + 50, 0.2f, true);
                            m_StoryObj.GetBossSys().TweenColor(new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.1f, 0.8f);
                            if (m_AttackBossFist2Times <= 0)
                            {
                                if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).IsShow() == false)
                                {
                                    m_StoryObj.GetBossFist1(0).TweenAlpha(1, 0, 0.3f);
                                    m_StateCount = 7;
                                    m_Count = 0;
                                }
                            }
                            else
                            {
                                if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).GetSfx(m_Hero3attackSfxID).IsShow() == false)
                                {
                                    m_StateCount = 501;
                                    m_Count = 0;
                                }
                            }
                        }
                    }
                }
                else if (m_StateCount == 7)
                {
                    // After 0.5 seconds fist 0 is removed and Hero3 returns to WAIT.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.5f)
                    {
                        m_StoryObj.GetBossFist1(0).Destroy();
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).ChangeState(CCharacter.ePoseState.WAIT, true);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 8)
                {
                    // Hero1 dashes right until its x reaches 200. The clip follows the current job
                    // instead of Hero1's name, so the else job branch gets the warrior and archer
                    // clip.
                    m_Count += Time.deltaTime;
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).IsDashing() == false && m_Count > 0.3f)
                    {
                        m_StoryObj.GetHeroObj(0).Dash(65, CGameApp.App.gameinfo.CurrentJob);
                        if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
                        {
                            m_StorySound.PlaySound(CGlobal.StoryBGMTable.dash_mage);
                        }
                        else
                        {
                            m_StorySound.PlaySound(CGlobal.StoryBGMTable.dash_warrior_archer);
                        }
                        m_Count = 0;
                    }
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x >= 200)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).StopMove(true);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 9)
                {
                    // After 0.4 seconds Hero1 plays attack1. The following sub-steps wait for its
                    // pose to return to WAIT before chaining ATTACK2 and then SPATTACK.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.4f)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PlayEmotionPose("attack1");
                        m_StateCount = 901;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 901)
                {
                    // Waits with no timer, so this step lasts exactly as long as the attack1 pose.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PoseState == CCharacter.ePoseState.WAIT)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).ChangeState(CCharacter.ePoseState.ATTACK2, true);
                        m_StateCount = 902;
                    }
                }
                else if (m_StateCount == 902)
                {
                    // Hero1 is forced back to WAIT after 0.7 seconds of ATTACK2, and step 903 then
                    // sees WAIT.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.7f)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).ChangeState(CCharacter.ePoseState.WAIT, true);
                        m_Count = 0;
                        m_StateCount = 903;
                    }
                }
                else if (m_StateCount == 903)
                {
                    // First special attack: this decrement takes the count from 5 to 4.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PoseState == CCharacter.ePoseState.WAIT)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).ChangeState(CCharacter.ePoseState.SPATTACK, false);
                        m_SPAttackBossTimes--;
                        m_StateCount = 10;
                    }
                }
                else if (m_StateCount == 10)
                {
                    // Time only counts while Hero1 is in SPATTACK. After 0.2 seconds the hit lands
                    // with effects, a black screen, a boss color tween and a short camera shake.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PoseState == CCharacter.ePoseState.SPATTACK)
                    {
                        m_Count += Time.deltaTime;
                        if (m_Count > 0.2)
                        {
                            m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_006", 400, 176, 3, true);
                            m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_005", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.y + 150, 0.5f, true);
                            CGameStage.Inst.Scene.blackcolor = true;
                            m_StorySound.PlaySound(CGlobal.StoryBGMTable.sp_mage);
                            m_StoryObj.GetBossSys().TweenColor(new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.1f, 0.8f);
                            m_StoryCam.Shake(0.5f);
                            m_StateCount = 101;
                            m_Count = 0;
                        }
                    }
                }
                else if (m_StateCount == 101)
                {
                    // The black screen lasts 0.5 seconds.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.5f)
                    {
                        CGameStage.Inst.Scene.blackcolor = false;
                        m_StateCount = 11;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 11)
                {
                    // Steps 11, 1101 and 1102 repeat the special attack. The count goes 4, 3, 2,
                    // 1, 0 over four passes, so the boss takes five special attacks in total
                    // before step 12.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.2f)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).ChangeState(CCharacter.ePoseState.SPATTACK, false);
                        m_StateCount = 1101;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 1101)
                {
                    // Unlike step 10, the hit lands on the first frame SPATTACK is seen, and the
                    // count drops before the 0 check in step 1102.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PoseState == CCharacter.ePoseState.SPATTACK)
                    {
                        m_SPAttackBossTimes--;
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_005", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.y + 150, 0.5f, true);
                        CGameStage.Inst.Scene.blackcolor = true;
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_006", 400, 176, 3, true);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.sp_mage);
                        m_StoryObj.GetBossSys().TweenColor(new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.1f, 0.8f);
                        m_StoryCam.Shake(0.5f);
                        m_StateCount = 1102;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 1102)
                {
                    // After 0.5 seconds the black screen ends. A count of 0 or less moves on to
                    // step 12; otherwise the scene returns to step 11.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.5f)
                    {
                        CGameStage.Inst.Scene.blackcolor = false;
                        if (m_SPAttackBossTimes <= 0)
                        {
                            m_StateCount = 12;
                        }
                        else
                        {
                            m_StateCount = 11;
                        }
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 12)
                {
                    // The boss is set dead 0.2 seconds after the last hit.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.2f)
                    {
                        m_StoryObj.GetBossSys().SetDead();
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 13)
                {
                    // After 1.5 seconds slow motion ends and Hero3 and Hero2 walk to x 330 and x
                    // 130.
                    m_Count += Time.deltaTime;
                    if (m_Count > 1.5f)
                    {
                        m_StoryObj.GetBossSys().SlowMotinFinish();
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).MoveThere(330f);
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).MoveThere(130f);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 14)
                {
                    // Waits until both walkers have stopped, however long that takes, then plays
                    // the first talk effect over Hero1.
                    m_Count += Time.deltaTime;
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).Moving == false && GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).Moving == false)
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_108", 1, true);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 15)
                {
                    // Talk effects follow over Hero3 after 1.5 seconds and then over Hero2 after a
                    // further 0.8 seconds.
                    m_Count += Time.deltaTime;
                    if (m_Count > 1.5f)
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 2, "e_108", 2, true);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 16)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.8f)
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 1, "e_108", 2, true);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.talk);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 17)
                {
                    // Hero1 walks to 100 units past the right edge, computed from the camera's
                    // current position rather than from m_InitRightPosX.
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        float posX = m_StoryCam.getPosX() + m_StoryCam.GetScreenWidth() + 100;
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).MoveThere(posX);
                        m_StateCount = 171;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 171)
                {
                    // Hero3 turns once Hero1 passes x 400, before Hero1 leaves the screen.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x >= 400)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).FaceTo(true);
                        m_StateCount = 18;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 18)
                {
                    // Once Hero1 is off screen, the screen fades in while Hero1 is moved to x
                    // -100, Hero2 and Hero3 are hidden and the box is shown. Hero1's y and z are
                    // kept.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).IsInsideScreen() == false)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).StopMove(true);
                        CGameStage.Inst.uifightstage.FadeIn();
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position = new Vector3(-100, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.y, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.z);
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero2).RootGameObject.SetActiveRecursively(false);
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero3).RootGameObject.SetActiveRecursively(false);
                        GetChar(CStoryObj.eType.MONSTER, eActorList.Box).show = true;
                        m_StateCount = 181;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 181)
                {
                    // A 0.5-second pause, then step 19 waits another second before Hero1 walks
                    // back in to x 100.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.5f)
                    {
                        m_StateCount = 19;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 19)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).MoveThere(100f);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 20)
                {
                    // The timer only runs after Hero1 stops, so the one-second pause starts on
                    // arrival.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).Moving == false)
                    {
                        m_Count += Time.deltaTime;
                        if (m_Count > 1)
                        {
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PlayEmotionPose("attack1");
                            m_StorySound.PlaySound(m_Hero1AttackSound);
                            m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_106", 2, true);
                            m_StateCount++;
                            m_Count = 0;
                        }
                    }

                }
                else if (m_StateCount == 21)
                {
                    // attack2 starts as soon as attack1 has ended, with no delay.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PoseState == CCharacter.ePoseState.WAIT)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PlayEmotionPose("attack2");
                        m_StorySound.PlaySound(m_Hero1AttackSound);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 22)
                {
                    // If attack2 has not ended on its own after 0.7 seconds, it is forced to WAIT.
                    // The check below then starts SPATTACK in that same frame.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.7f)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).ChangeState(CCharacter.ePoseState.WAIT, true);
                    }
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PoseState == CCharacter.ePoseState.WAIT)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).ChangeState(CCharacter.ePoseState.SPATTACK, false);
                        m_StorySound.PlaySound(m_Hero1AttackSound);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 23)
                {
                    // On the step's first frame the score is read and the second monster is
                    // spawned at the box position. Its id depends on whether the sum reaches the
                    // level's three-star bound. For example, with a bound of 3000, 1800 + 1200 =
                    // 3000 meets it and spawns "10", while 2999 spawns "20".
                    if (m_Count == 0)
                    {
                        CGameStage.Inst.GetStageScore(out m_TimeScore, out m_LevelScore);
                        if (m_TimeScore + m_LevelScore >= CGameStage.Inst.gamelevel.m_3StarScoreBound)
                        {
                            m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "10", m_BoxPos, true, false, 200, false);
                        }
                        else
                        {
                            m_StoryObj.Spawn(CStoryObj.eType.MONSTER, "20", m_BoxPos, true, false, 200, false);
                        }
                    }
                    m_Count += Time.deltaTime;
                    // After one second Hero1 walks to m_BoxPos - 100, which is 250 with the box at
                    // 350.
                    if (m_Count > 1)
                    {
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).MoveThere(m_BoxPos - 100f);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 24)
                {
                    // Hero1 attacks one second after arriving.
                    if (GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).Moving == false)
                    {
                        m_Count += Time.deltaTime;
                        if (m_Count > 1)
                        {
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PlayEmotionPose("attack1");
                            m_StateCount++;
                            m_Count = 0;
                        }
                    }
                }
                else if (m_StateCount == 25)
                {
                    // 0.3 seconds into the attack the box plays its dead pose, a hit effect plays
                    // 80 units ahead of Hero1, and an effect plays 42 units above the box before
                    // the box is hidden.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.3f)
                    {
                        GetChar(CStoryObj.eType.MONSTER, eActorList.Box).PlayEmotionPose("dead");
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.hurt_box);
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PlaySfx(-1, "e_001", GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x + 80, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.y + 50, 0.2f, true);
                        GetChar(CStoryObj.eType.MONSTER, eActorList.Box).PlaySfx(-1, "e_020", GetChar(CStoryObj.eType.MONSTER, eActorList.Box).transform.position.x, GetChar(CStoryObj.eType.MONSTER, eActorList.Box).transform.position.y + 42, 3, true);
                        GetChar(CStoryObj.eType.MONSTER, eActorList.Box).show = false;
                        m_StateCount = 26;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 26)
                {
                    // After 0.5 seconds the second monster is shown in the box's place.
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.5f)
                    {
                        GetChar(CStoryObj.eType.MONSTER, eActorList.BoxMob).show = true;
                        // Repeats step 23's test on the saved scores. Reaching the bound goes to
                        // phase 3 with looping good-end music; falling short goes to phase 2 with
                        // one-shot bad-end music. The phase is assigned directly and the step and
                        // timer are cleared.
                        if (m_TimeScore + m_LevelScore >= CGameStage.Inst.gamelevel.m_3StarScoreBound)
                        {
                            m_State = 3;
                            m_StorySound.PlayLoopSound(CBGMList.eSOUNDCHANNEL.NORMAL, CGlobal.StoryBGMTable.good_end_music);
                        }
                        else
                        {
                            m_State = 2;
                            m_StorySound.PlaySound(CGlobal.StoryBGMTable.bad_end_music);
                        }
                        m_StateCount = 0;
                        m_Count = 0;
                    }
                }
            }
            else if (m_State == 2) //Bad Ending
            {
                // The second monster chases Hero1 off screen, with animal sounds spaced 0.3
                // seconds apart in the 200, 400, 600 and 601 sub-steps.
                if (m_StateCount == 0)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 1, "e_106", 10, true);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.pigsound);
                        m_StateCount = 1;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 1)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_104", 10, true);
                        m_StoryObj.ShakeObj(CStoryObj.eType.PLAYER, 0, CStoryShakeObj.eShakeType.Y, 0.5f);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 2)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        // The monster steps to m_BoxPos - 35, which is 315 with the box at 350.
                        GetChar(CStoryObj.eType.MONSTER, eActorList.BoxMob).MoveThere(m_BoxPos - 35);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.pigsound);
                        m_StateCount = 200;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 200)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.3f)
                    {
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.pigsound);
                        m_StateCount = 3;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 3)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        // Hero1 backs away 50 units over 0.3 seconds, then the monster closes in
                        // again to m_BoxPos - 80, which is 270.
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).TweenTranslateX(GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x, GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).transform.position.x - 50, 0.3f);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 4)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        GetChar(CStoryObj.eType.MONSTER, eActorList.BoxMob).MoveThere(m_BoxPos - 80);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.pigsound);
                        m_StateCount = 400;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 400)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.3f)
                    {
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.pigsound);
                        m_StateCount = 5;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 5)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        // Hero1 leaves toward x -100, and 0.8 seconds later the monster follows to
                        // the same x.
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).MoveThere(-100f);
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 6)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.8f)
                    {
                        GetChar(CStoryObj.eType.MONSTER, eActorList.BoxMob).MoveThere(-100f);
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.pigsound);
                        m_StateCount = 600;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 600)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.3f)
                    {
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.pigsound);
                        m_StateCount = 601;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 601)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.3f)
                    {
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.pigsound);
                        m_StateCount = 7;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 7)
                {
                    // Waits with no timer until the monster has left the screen, then jumps
                    // straight to phase 4.
                    if (GetChar(CStoryObj.eType.MONSTER, eActorList.BoxMob).IsInsideScreen() == false)
                    {
                        m_State = 4;
                        m_StateCount = 0;
                        m_Count = 0;
                    }
                }
            }
            else if (m_State == 3) //Good Ending
            {
                // The monster and Hero1 play effects and poses in turn, then the monster returns
                // to wait. Three seconds later NextState moves from phase 3 to phase 4.
                if (m_StateCount == 0)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1)
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.MONSTER, 1, "e_106", 3, true);
                        GetChar(CStoryObj.eType.MONSTER, eActorList.BoxMob).PlayEmotionPose("other01");
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 1)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 0.5f)
                    {
                        m_StoryObj.PlaySfx(CStoryObj.eType.PLAYER, 0, "e_106", 3, true);
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero1).PlayEmotionPose("other01");
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 2)
                {
                    m_Count += Time.deltaTime;
                    if (m_Count > 1.5f)
                    {
                        GetChar(CStoryObj.eType.MONSTER, eActorList.BoxMob).PlayEmotionPose("wait");
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if (m_StateCount == 3)
                {
                    // The final three-second hold before the scene ends.
                    m_Count += Time.deltaTime;
                    if (m_Count > 3)
                    {
                        NextState();
                    }
                }
            }
            else if (m_State == 4)
            {
                // End clears m_Active, so this branch runs for a single frame.
                End();
            }
            // The story object and camera helpers update after the step logic on every active
            // frame, including the frame End runs.
            m_StoryObj.Update();
            m_StoryCam.Update();
        }
    }
}
