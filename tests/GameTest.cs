using System;
using System.IO;
using UnityEngine;
using UnityPlayer;
using Xunit;

// The engine stand-in is one static scene: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests: the game started by the host, as the program runs it, with a save folder of its own.
public abstract class GameTest : IDisposable
{
    protected readonly Player m_Player;
    protected readonly StringWriter m_Log = new StringWriter();
    protected readonly string m_SaveFolder;

    protected GameTest()
    {
        // Every test gets a fresh folder so one test's save never leaks into another; Dispose
        // removes it again.
        m_SaveFolder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_SaveFolder);
        m_Player = new Player(m_Log);
        // Set before any StartGame, so every start within one test reads and writes the same save.
        // The "later start" cases depend on this.
        m_Player.PersistentDataPath = m_SaveFolder;
    }

    // starts (or starts again, on the same save) and runs until the title screen is up
    protected void StartGame()
    {
        // each start is the game's process starting anew: the billing callbacks earlier starts subscribed go
        CAndroidIAP.m_OnBuySucceed = null;
        CAndroidIAP.m_OnBuyCanceled = null;
        m_Player.Start();
        Assert.True(WaitFor(() => CGameApp.App.gameui != null && CurrentStage is CUIStageComment, 10f), "no title screen");
    }

    // runs the game until the condition holds (true) or the time is over (false)
    protected bool WaitFor(System.Func<bool> condition, float seconds)
    {
        // Steps run 0.1 s at a time, so 2 seconds is about 20 steps. The condition is checked
        // before each step and once more after the last step, so a state reached in the final step
        // still counts.
        for (float t = 0f; t < seconds; t += 0.1f)
        {
            if (condition())
            {
                return true;
            }
            m_Player.Wait(0.1f);
        }
        return condition();
    }

    // the trial check stays in force: a test begins behind it by setting the stage itself
    protected void BeginAt(CGameApp.Stage stage)
    {
        CGameApp.App.SetStage(stage);
        // Half a second gives the game time to finish the stage change before the test looks at
        // the screen.
        m_Player.Wait(0.5f);
    }

    // a level as its sub-level card starts it (SubLevelCardComponent.OnClick)
    protected void BeginLevel(int level, int sublevel)
    {
        CGameApp.App.gameinfo.CurrentLevel = level;
        CGameApp.App.gameinfo.CurrentSubLevel = sublevel;
        BeginAt(CGameApp.Stage.FIGHT);
    }

    // a level, run until the player has control (after its begin story, if it has one)
    protected void BeginFight(int level, int sublevel)
    {
        BeginLevel(level, sublevel);
        Assert.True(WaitFor(() => CGameStage.Inst != null && CGameStage.Inst.gamestate == CGameStage.eGameState.Normal, 60f), "the fight did not start");
    }

    protected static bool Shows(string path)
    {
        return GameObject.Find(path) != null;
    }

    protected static string Text(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null ? go.GetComponent<UILabel>().text : null;
    }

    protected static string Sprite(string path)
    {
        return GameObject.Find(path).GetComponent<UISprite>().spriteName;
    }

    protected CUIStage CurrentStage
    {
        get { return CGameApp.App.gameui.currentstage; }
    }

    /// <summary>
    /// The hit is returned so a test can assert that a touch found nothing that took it, as the
    /// locked sub-level case does.
    /// </summary>
    protected string Touch(string path, float seconds = 0f)
    {
        string hit = m_Player.Touch(path, seconds);
        // The short wait lets the game handle the touch before the caller checks the result.
        m_Player.Wait(0.2f);
        return hit;
    }

    public void Dispose()
    {
        // The delete is recursive because the game writes its save files inside the folder.
        Directory.Delete(m_SaveFolder, true);
    }
}
