/*
 * Drives the story system through the player harness. It covers the 4-1 begin chapter playing to
 * its end or being skipped, and the good and bad endings of 5-10, chosen by how well the boss is
 * beaten. Each test starts a game and reaches a level. It then polls StoryScript.isPlaying with
 * WaitFor and checks the stage's game state, the LevelRecord flags and the screen text. The two
 * helpers at the end share the last-level setup, so both ending tests start from the same fight.
 */
using UnityEngine;
using Xunit;

// The story chapters that play before and after their levels, and the ending after the last level.
public class StoryTests : GameTest
{
    [Fact]
    public void Story_BeginChapter_PlaysToItsEnd_ActorsCleanedUp_ControlHandedBack()
    {
        // 4-1 begins with chapter 9 (story id 10)
        StartGame();
        // BeginLevel takes 1-based numbers while LevelRecord is indexed from 0, so 4-1 is
        // LevelRecord[3, 0] and 5-10 is LevelRecord[4, 9].
        BeginLevel(4, 1);
        CGameStage stage = CGameStage.Inst;
        Assert.True(WaitFor(() => CGameApp.App.StoryScript.isPlaying, 2f), "the chapter did not start");
        Assert.Equal(CGameStage.eGameState.BeginStory, stage.gamestate);
        // The wait gives the chapter time to place its actors before the screen is read.
        m_Player.Wait(1f);
        string screen = m_Player.Screen();
        Assert.Contains("mob51_", screen);
        Assert.DoesNotContain("HUDFight/GamePause", screen);
        Assert.DoesNotContain("HUDFight/Exit/ExitBt", screen);

        Assert.True(WaitFor(() => !CGameApp.App.StoryScript.isPlaying, 50f), "the chapter did not end");
        // A short wait after the script stops gives the stage time to switch back to Normal.
        m_Player.Wait(0.2f);
        Assert.Equal(CGameStage.eGameState.Normal, stage.gamestate);
        // The skip test sets this same flag by hand to get the skip button on the first showing.
        Assert.True(CGameApp.App.gameinfo.CurrentJobInfo.LevelRecord[3, 0].BeginStoryPlayed);
        screen = m_Player.Screen();
        Assert.DoesNotContain("mob51_", screen);
        Assert.DoesNotContain("mob6_", screen);
        Assert.Contains("HUDFight/GamePause", screen);

        // the player moves again
        float x = stage.MainPlayer.transform.position.x;
        // One second of holding MoveRight must carry the player more than 50 units past x.
        Touch("HUDFight/MoveRight", 1f);
        Assert.True(stage.MainPlayer.transform.position.x > x + 50f, "the player does not move after the chapter");

        // a story's monster of a kind the monster table lacks is left out; the pointing arrow turns as told each time
        CStoryObj storyObj = new CStoryObj();
        storyObj.Spawn(CStoryObj.eType.MONSTER, "0", x, true, true);
        // Slot 0 stays empty, and the spawn must log no exception either.
        Assert.Null(storyObj.getObj(CStoryObj.eType.MONSTER, 0));
        storyObj.ShowPointArrow(x, 0f, 0f, true, CStoryObj.eArrowDir.RIGHT);
        Transform arrow = GameObject.Find("ArrowPoint(Clone)").transform;
        Quaternion right = arrow.localRotation;
        // Asking for RIGHT a second time must not turn the arrow again, so the rotation stays as
        // it was after the first call.
        storyObj.ShowPointArrow(x, 0f, 0f, true, CStoryObj.eArrowDir.RIGHT);
        Assert.Equal(right, arrow.localRotation);
        storyObj.ShowPointArrow(x, 0f, 0f, true, CStoryObj.eArrowDir.DOWN);
        // DOWN leaves the arrow with no rotation at all.
        Assert.Equal(Quaternion.identity, arrow.localRotation);
        storyObj.DestroyPointArrow();
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Story_PlayedBefore_SkipButtonEndsTheChapter()
    {
        StartGame();
        // The flag is set before BeginLevel, so the chapter already counts as seen when it starts
        // and the exit button reads as skip.
        CGameApp.App.gameinfo.CurrentJobInfo.LevelRecord[3, 0].BeginStoryPlayed = true;
        BeginLevel(4, 1);
        Assert.True(WaitFor(() => CGameApp.App.StoryScript.isPlaying, 2f), "the chapter did not start");
        m_Player.Wait(0.5f);
        Assert.Equal(CGlobal.GetStringValue("skip"), Text("HUDFight/Exit/ExitText"));

        Touch("HUDFight/Exit/ExitBt");
        // There is no wait after the touch, because skipping ends the chapter and restores Normal
        // at once.
        Assert.False(CGameApp.App.StoryScript.isPlaying);
        Assert.Equal(CGameStage.eGameState.Normal, CGameStage.Inst.gamestate);
        string screen = m_Player.Screen();
        Assert.DoesNotContain("mob51_", screen);
        Assert.DoesNotContain("HUDFight/Exit/ExitBt", screen);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Story_LastLevel_BossBeatenWell_GoodEnding_ThenAllClearPagesAndBackToTheLogo()
    {
        StartGame();
        BeginLastLevelFight();
        BeatTheBoss();
        Assert.True(WaitFor(() => CGameApp.App.StoryScript.isPlaying, 20f), "no ending after the boss bonus");
        Assert.Equal(CGameStage.eGameState.EndStory, CGameStage.Inst.gamestate);
        // Screen text includes the script's music command, and good_end_music marks the good
        // ending.
        Assert.True(WaitFor(() => m_Player.Screen().Contains("music \"good_end_music\""), 60f), "no good ending");
        Assert.Contains("mob10_", m_Player.Screen());

        // the ending stays behind the result
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear && ((CUIStageClear)CurrentStage).IsDisplayFinished, 60f), "no result after the ending");
        Assert.Equal(CGlobal.GetStringValue("clear_pass"), Text("HUDClear/Message"));
        // EndStoryPlayed is already set by the time the result is displayed.
        Assert.True(CGameApp.App.gameinfo.CurrentJobInfo.LevelRecord[4, 9].EndStoryPlayed);

        // next: the all-clear pages, with its actors gone
        Touch("HUDClear/NextLevel");
        m_Player.Wait(0.5f);
        Assert.IsType<CUIStageGameOver>(CurrentStage);
        string screen = m_Player.Screen();
        Assert.Contains("HUDGameOver/Cong", screen);
        Assert.DoesNotContain("mob10_", screen);
        Assert.DoesNotContain("BlackSprite", screen);
        Assert.DoesNotContain("good_end_music", screen);
        // The all-clear pages and the ClearAllLevel flag come from the result's next button, not
        // from the ending itself.
        Assert.True(CGameApp.App.gameinfo.CurrentJobInfo.ClearAllLevel);

        // the pages turn by themselves; the share offer is declined, then the main menu
        Assert.True(WaitFor(() => CurrentStage is CUIStageComment, 20f), "the pages did not turn");
        // The share prompt is the format string with the game table's all-clear reward filled in.
        Assert.Equal(string.Format(CGlobal.GetStringValue("fbpublish_tip_stage"), CGlobal.GameInfoTable.FBClearAllReward), Text("HUDComment/Anchor/MainText"));
        Touch("HUDComment/Anchor/Cancel1");
        Touch("HUDGameOver/MainMenu");
        m_Player.Wait(0.3f);
        Assert.IsType<CUIStageLogo>(CurrentStage);
        Assert.True(WaitFor(() => m_Player.Screen().Contains("HUDStart/StartGame"), 10f), "the logo did not lead to the title");
        // Exactly one full clear has been counted by the time the title is reached again.
        Assert.Equal(1, CGameApp.App.gameinfo.ClearAllStageCount);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Story_LastLevel_LowScore_BadEnding()
    {
        StartGame();
        BeginLastLevelFight();
        // little time left and the special attack used: below the 3 star bound
        CGameStage.Inst.GameStageInfo.Time = 10f;
        CGameStage.Inst.GameStageInfo.UseSP = 1;
        BeatTheBoss();
        // The bad ending's track shows as a sound command rather than music, and the wait allows
        // it 80 seconds instead of 60.
        Assert.True(WaitFor(() => m_Player.Screen().Contains("sound \"bad_end_music\""), 80f), "no bad ending");
        string screen = m_Player.Screen();
        Assert.Contains("mob20_", screen);
        Assert.DoesNotContain("good_end_music", screen);
        Assert.Empty(m_Player.Exceptions);
    }

    // 5-10 after its begin story (chapter 12); the player unhurt for a while, as after the special attack
    void BeginLastLevelFight()
    {
        BeginFight(5, 10);
        // This is set after BeginFight returns, so it covers the boss fight and the ending waits
        // that follow.
        CGameStage.Inst.MainPlayer.GlobalSpInvincibleDuration = 30f;
    }

    // the player's hit that takes the boss's last HP (CBossSystem.OnHit: the boss dies, the bonus time begins)
    static void BeatTheBoss()
    {
        // The hit is marked as coming from the player (PC), so OnHit counts it as the player's
        // blow.
        CDamageUnit hit = new CDamageUnit(CFight.eFightObjType.PC);
        hit.Damage = 1000000;
        // Ten hits of 1,000,000 each, 10,000,000 in all, empty any boss HP up to that sum.
        for (int i = 0; i < 10; i++)
        {
            CGameStage.Inst.BossSystem.OnHit(hit);
        }
    }
}
