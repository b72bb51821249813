/*
 * Checks that the game's info survives a restart on one save folder: the first start changes
 * progress and returns to the title, and the second start reads every value back. The sound test
 * reads the played music and sounds from the screen text. A save truncated mid-ID must make the
 * next start a fresh game.
 */
using System;
using Xunit;

using eJOB = CFight.eJOB;

// The save, and the music and sounds, across starts of the game on one save folder.
public class SaveTests : GameTest
{
    [Fact]
    public void Progress_SavedAndLoadedOnTheNextStart()
    {
        StartGame();
        CGameInfo info = CGameApp.App.gameinfo;
        // The RankID tells a loaded save from a new one, since a fresh start gets another ID.
        Guid rankID = info.RankID;
        info.Name = "Tester";
        info.FirstInputPlayerName = false;
        info.Diamond = 123;
        info.UnlockJob(eJOB.JOB_MAGE);
        CJobInfo mage = info.JobInfo[(int)eJOB.JOB_MAGE];
        mage.Exp = 4567;
        mage.UnLockNextLevel(2, 10);
        // The record array is zero-based, so [1, 9] is level 2-10, the level GetLevelScore(2, 10)
        // reads after the reload.
        CLevelRecord record = mage.LevelRecord[1, 9];
        record.Score = 8800;
        record.Star = 3;
        record.ClearCount = 2;
        // Only the begin flag is set, so the reload shows that the two story flags are kept apart.
        record.BeginStoryPlayed = true;
        // back at the title, the game saves
        BeginAt(CGameApp.Stage.START);

        StartGame();
        info = CGameApp.App.gameinfo;
        Assert.Equal(rankID, info.RankID);
        Assert.Equal("Tester", info.Name);
        Assert.False(info.FirstInputPlayerName);
        Assert.Equal(123, info.Diamond);
        Assert.True(info.IsUnlockJob(eJOB.JOB_FIGHTER));
        Assert.False(info.IsUnlockJob(eJOB.JOB_ARCHER));
        Assert.True(info.IsUnlockJob(eJOB.JOB_MAGE));
        mage = info.JobInfo[(int)eJOB.JOB_MAGE];
        Assert.Equal(4567, mage.Exp);
        Assert.True(mage.IsUnlockLevel(3, 1));
        Assert.False(mage.IsUnlockLevel(3, 2));
        Assert.Equal(8800, mage.GetLevelScore(2, 10));
        Assert.Equal(3, mage.GetLevelStar(2, 10));
        Assert.Equal(2, mage.GetLevelClearCount(2, 10));
        Assert.True(mage.LevelRecord[1, 9].BeginStoryPlayed);
        Assert.False(mage.LevelRecord[1, 9].EndStoryPlayed);
        // The fighter's record for the same level stays 0, so records are kept per job.
        Assert.Equal(0, info.JobInfo[(int)eJOB.JOB_FIGHTER].GetLevelScore(2, 10));
        Assert.Empty(m_Player.Exceptions);

        // a save cut short in the ID after the name (an interrupted write): the next start begins anew
        string path = System.IO.Path.Combine(m_SaveFolder, CGameInfo.m_SaveFileName);
        byte[] save = System.IO.File.ReadAllBytes(path);
        // Guid.ToByteArray gives 16 bytes, so keeping 8 bytes past where the ID starts leaves half
        // the ID and nothing after it.
        System.IO.File.WriteAllBytes(path, save[..(save.AsSpan().IndexOf(rankID.ToByteArray()) + 8)]);
        StartGame();
        Assert.NotEqual(rankID, CGameApp.App.gameinfo.RankID);
        Assert.Equal(CGlobal.GameInfoTable.InitDiamond, CGameApp.App.gameinfo.Diamond);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Sound_MusicPerScreenAndTheClickSound()
    {
        StartGame();
        Assert.Contains("music \"BGM_Menu\"", m_Player.Screen());

        CGameApp.App.gameinfo.FirstInputPlayerName = false;
        BeginAt(CGameApp.Stage.SELECT_CHARACTER);
        m_Player.Screen();      // a look takes the sounds played so far
        Touch("HUDSelectCharacter/CardPanel/CharacterCardGrid/CharacterCardPanel(Clone)/Submit#0");
        Assert.Contains("sound \"" + CGlobal.GameInfoTable.UIClickSound.name + "\"", m_Player.Screen());

        CGameApp.App.gameinfo.CurrentLevel = 1;
        CGameApp.App.gameinfo.CurrentSubLevel = 2;
        BeginAt(CGameApp.Stage.FIGHT);
        // A single look after the fight begins shows the fight music and no menu music, so the
        // track was replaced rather than added.
        string screen = m_Player.Screen();
        Assert.Contains("music \"BGM_Fight\"", screen);
        Assert.DoesNotContain("music \"BGM_Menu\"", screen);
        Assert.Empty(m_Player.Exceptions);
    }
}
