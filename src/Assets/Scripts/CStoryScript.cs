/*
 * Runs one story scene at a time as a frame-driven state machine on top of the game stage. Play
 * checks the chapter number, stops any running scene, clears effects, the boss and monsters, and
 * turns off monster auto-spawn, then leaves the state at 0 for Update. Update, called each frame,
 * builds the chapter's scene object and starts it, drives it until it reports inactive, then
 * records the chapter as played and calls Stop. A 50-second escape timer forces Stop if a scene
 * runs too long, and Stop hides and resets the skip button.
 */
using UnityEngine;

public class CStoryScript{
	#region Field
    public enum eScene
    {
        ch1 = 1,//Chapter 1
        ch2 = 2,//Chapter 2
        ch3 = 3,//Chapter 3
        ch4 = 4,//Chapter 4
        ch5 = 5,//Chapter 5
        ch6 = 6,//Chapter 6
        ch7 = 7,//Chapter 7
        ch8 = 8,//Chapter 8
        ch9 = 10,
        ch10 = 9,//Chapter 10
        ch11 = 11,
        ch12 = 12,//Chapter 12
        ch13 = 13,//Chapter13
        chOP = 14,//chOP
        chMax = 15,//Max
    }

    /// <summary>
    /// Indexed by eScene value, so the array length of 15 covers ids 1 to 14, and slot 0 is not
    /// used by Play or Update.
    /// </summary>
    private bool []isScenePlayed = new bool[(int)eScene.chMax];
    
    private eScene m_eStoryScene = eScene.ch1;
    /// <summary>
    /// Passed unchanged to the chapter scene's constructor when Update builds it.
    /// </summary>
    private int m_StorySceneArg = 0;

    /// <summary>
    /// Seconds added from Time.deltaTime while a story is enabled; once this exceeds m_EscapeTime
    /// (50), Update calls Stop even if the scene is still active.
    /// </summary>
    private float m_EscapeTimeCount = 0;
    private float m_EscapeTime = 50;

    private bool m_StoryEnable = false;
    /// <summary>
    /// 0 means the scene object is not built yet, 1 means the scene is running, and 2 means it has
    /// finished and is waiting to be recorded; Play resets it to 0.
    /// </summary>
    private int m_SceneState = 0;
    private CStoryInterface m_SceneData = null;
	#endregion

    #region Broperty
    public bool[] IsScenePlayed
    {
        get { return isScenePlayed; }
        // A replacement array needs at least 15 entries, because Update and ReloadScene index it
        // by eScene value up to 14.
        set { isScenePlayed = value; }
    }
    #endregion

	#region Method
    public void ReloadScene(eScene ch)
    {
        // Clears the flag that Update sets in state 2.
        isScenePlayed[(int)ch] = false;
    }
    public CStoryScript () {		
	}
    public bool isPlaying
    {
        get { return m_StoryEnable; }
    }

	public void Init(){
	}
    public void Play(int chapter, int arg = 0)
    {
        // Accepts 1 to 14 only; for example, 0 or 15 (chMax) logs a warning and leaves any running
        // scene untouched.
        if (chapter <= 0 || chapter >= (int)eScene.chMax)
        {
            Debug.LogWarning(string.Format("CStoryScript.cs, invalid story id {0}!", chapter));
            return;
        }

        // Stop runs first so a scene already in progress gets End before its chapter and state are
        // overwritten.
        Stop();
        m_StoryEnable = true;
        m_eStoryScene = (eScene)chapter;
        m_StorySceneArg = arg;
        m_SceneState = 0;

        if (CGameStage.Inst.uifightstage != null)
            CGameStage.Inst.uifightstage.FadeIn();

        // Clear special effects
        CGameStage.Inst.MainPlayer.ClearAllSfx();

        // Clear boss
        CGameStage.Inst.BossSystem.Destroy();

        // Clear monsters
        CGameStage.Inst.MonsterSystem.DespawnAll();

        // Disable auto spawn
        CGameStage.Inst.MonsterSystem.AutoSpawnDisabled = true;

        // Restarts the 50-second escape window for the new scene.
        m_EscapeTimeCount = 0;
    }
    public void Stop()
    {
        if (m_SceneData != null)
        {
            // End is called but the reference is kept; only Destroy releases it.
            m_SceneData.End();
        }
        m_StoryEnable = false;
        if (CGameStage.Inst.uifightstage != null)
        {
            CGameStage.Inst.uifightstage.Comp.Exit.enabled = false;
            // The skip button is parked at y = -20 and deactivated here; Update moves it to y = 78
            // when it should be shown.
            CGameStage.Inst.uifightstage.Comp.Exit.transform.localPosition = new Vector3(0, -20, 0);
            CGameStage.Inst.uifightstage.Comp.ExitText.text = CGlobal.GetStringValue("skip");
            CGameStage.Inst.uifightstage.Comp.Exit.gameObject.SetActiveRecursively(false);
            CGameStage.Inst.uifightstage.FadeIn();
        }
        m_EscapeTimeCount = 0;
    }
    public void Destroy()
    {
        if (m_SceneData != null)
        {
            m_SceneData.Destroy();
            m_SceneData = null;
        }
    }
    public void Update()
    {
        if (m_StoryEnable == true)
        {
            // This branch runs once per Play: it builds the scene object for the chapter, decides
            // on the skip button, then starts the scene.
            if (m_SceneState == 0)
            {
                switch (m_eStoryScene)
                {
                    case eScene.chOP:
                        m_SceneData = new CStoryChOpening(m_StorySceneArg);
                        break;
                    case eScene.ch1:
                        m_SceneData = new CStoryCh1(m_StorySceneArg);
                        break;
                    case eScene.ch2:
                        m_SceneData = new CStoryCh2(m_StorySceneArg);
                        break;
                    case eScene.ch3:
                        m_SceneData = new CStoryCh3(m_StorySceneArg);
                        break;
                    case eScene.ch4:
                        m_SceneData = new CStoryCh4(m_StorySceneArg);
                        break;
                    case eScene.ch5:
                        m_SceneData = new CStoryCh5(m_StorySceneArg);
                        break;
                    case eScene.ch6:
                        m_SceneData = new CStoryCh6(m_StorySceneArg);
                        break;
                    case eScene.ch7:
                        m_SceneData = new CStoryCh7(m_StorySceneArg);
                        break;
                    case eScene.ch8:
                        m_SceneData = new CStoryCh8(m_StorySceneArg);
                        break;
                    case eScene.ch9:
                        m_SceneData = new CStoryCh9(m_StorySceneArg);
                        break;
                    case eScene.ch10:
                        m_SceneData = new CStoryCh10(m_StorySceneArg);
                        break;
                    case eScene.ch11:
                        m_SceneData = new CStoryCh11(m_StorySceneArg);
                        break;
                    case eScene.ch12:
                        m_SceneData = new CStoryCh12(m_StorySceneArg);
                        break;
                    case eScene.ch13:
                        m_SceneData = new CStoryCh13(m_StorySceneArg);
                        break;
                    default:
                        Stop();
                        return;
                }
                if (CGameStage.Inst.gamestate != CGameStage.eGameState.Opening)//進遊戲不讓skip按鈕出現
                {

                    // The skip button appears only when this chapter is the current level's begin
                    // or end story and that story was already played for the current job; level
                    // and sub-level ids are 1-based, hence the -1 on each index.
                    if (CGameStage.Inst.gamelevel.m_BeginStory == (int)m_eStoryScene &&
                        CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].
                            LevelRecord[CGameStage.Inst.gamelevel.m_LevelID - 1, CGameStage.Inst.gamelevel.m_SubLevelID - 1].
                                BeginStoryPlayed)
                    {
                        CGameStage.Inst.uifightstage.Comp.Exit.gameObject.SetActiveRecursively(true);
                        CGameStage.Inst.uifightstage.Comp.Exit.enabled = true;
                        CGameStage.Inst.uifightstage.Comp.Exit.transform.localPosition = new Vector3(0, 78, 0);
                    }
                    if (CGameStage.Inst.gamelevel.m_EndStory == (int)m_eStoryScene &&
                        CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].
                            LevelRecord[CGameStage.Inst.gamelevel.m_LevelID - 1, CGameStage.Inst.gamelevel.m_SubLevelID - 1].
                                EndStoryPlayed)
                    {
                        CGameStage.Inst.uifightstage.Comp.Exit.gameObject.SetActiveRecursively(true);
                        CGameStage.Inst.uifightstage.Comp.Exit.enabled = true;
                        CGameStage.Inst.uifightstage.Comp.Exit.transform.localPosition = new Vector3(0, 78, 0);
                    }
                }
                m_SceneData.Start();
                m_SceneState = 1;
            }
            else if (m_SceneState == 1)
            {
                m_SceneData.Update();
                // Active turning false is the scene's own signal that it has finished.
                if (m_SceneData.Active == false)
                    m_SceneState = 2;
            }
            else if (m_SceneState == 2)
            {
                // Reached only after the scene completes on its own, so a timeout or an outside
                // Stop does not mark the chapter as played.
                IsScenePlayed[(int)m_eStoryScene] = true;
                Stop();
            }
            // The timer counts in every state, including the frame that builds the scene.
            m_EscapeTimeCount += Time.deltaTime;
            if (m_EscapeTimeCount > m_EscapeTime)
            {
                Stop();
            }
        }
    }

	#endregion
}
