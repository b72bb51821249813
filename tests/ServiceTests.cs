/*
 * Runs the online features against a GameServer.Server bound to a port the system picks, with
 * StartAs pointing the game's rank and invite URLs at it. Each player is its own save folder under
 * the test's save folder, so switching players means starting the game again on another folder.
 * StartAs(null, ...) restarts on the last folder to check what the save kept. xUnit builds a new
 * instance of the class for each test, so every test gets its own server with no rankings or
 * invites. Dispose stops that server before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

using AdWhirl = com.ixneren.summon.AndroidAdWhirlActivity;

// The services (begun behind the trial check): rankings and invites through the stand-in server on a free port,
// the diamond shop and its daily diamond, Facebook sharing, rating the game, and the GM console.
// Several players are several saves (RankIDs) started one after another against the same server.
public class ServiceTests : GameTest, IDisposable
{
    const string DialogText = "HUDComment/Anchor/MainText";
    const string DialogOK = "HUDComment/Anchor/OK";
    /// <summary>
    /// An index is appended to pick a card: card 0 is the daily diamond and card n+1 shows
    /// IAPSellList.Data[n], as the shop test's dialogs show.
    /// </summary>
    const string Card = "HUDIAP/Grid/IAPPanel(Clone)#";

    readonly GameServer.Server m_Server = new GameServer.Server();
    readonly int m_Port;

    public ServiceTests()
    {
        // Port 0 lets the system choose a free port, and Start returns the one it bound, which
        // StartAs builds the URLs from.
        m_Port = m_Server.Start(0);
    }

    [Fact]
    public void Rankings_TwoPlayersScoresComeBackInOrder_LocalAllTimeAnd24HPerStage()
    {
        // Alice gets 5000 on level 1-1 and 700 on 2-1, so her first ranking lists one row per
        // stage.
        StartAs("alice", 5000, 700);
        BeginAt(CGameApp.Stage.RANK);
        Assert.Equal(new[] { "1 alice L1 5000", "2 alice L2 700" }, Rows());
        Assert.Equal("1/1", Text("HUDRank/PageNum"));

        StartAs("bob", 3000, 0);
        BeginAt(CGameApp.Stage.RANK);
        Tap("HUDRank/TabBt2");
        // the player's own place first (highlighted), then the page
        Assert.Equal(new[] { "2 bob L1 3000", "1 alice L1 5000", "2 bob L1 3000" }, Rows());
        // GameObject.Find returns the first matching row, the player's own place, whose name is
        // drawn in the highlight colour.
        Assert.Equal(CGlobal.m_YellowColor, GameObject.Find("HUDRank/Grid/RankRow(Clone)/Name").GetComponent<UILabel>().color);

        Tap("HUDRank/TabBt1");
        Tap("HUDRank/LevelButton2");
        // Bob's stage-2 score of 0 does not appear, so only Alice is listed.
        Assert.Equal(new[] { "1 alice L2 700" }, Rows());
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Rankings_NextPreviousAndTopPageThroughTheServer()
    {
        // Nine players with level 1-1 scores of 100 to 900, each opening the ranking so the server
        // receives their score.
        for (int i = 1; i <= 9; ++i)
        {
            StartAs("p" + i, i * 100, 0);
            BeginAt(CGameApp.Stage.RANK);
        }
        Tap("HUDRank/TabBt2");
        Assert.Equal("1/2", Text("HUDRank/PageNum"));
        // Page 1 shows the own-place row plus ranks 1 to 7, p9 down to p3, so ranks 8 and 9 fall
        // to page 2.
        Assert.Equal(8, Rows().Length);

        Tap("HUDRank/NextBt");
        Assert.Equal("2/2", Text("HUDRank/PageNum"));
        Assert.Equal(new[] { "1 p9 L1 900", "8 p2 L1 200", "9 p1 L1 100" }, Rows());

        Tap("HUDRank/NextBt");
        // Next on the last page keeps the page at 2/2.
        Assert.Equal("2/2", Text("HUDRank/PageNum"));

        Tap("HUDRank/PreviousBt");
        Assert.Equal("1/2", Text("HUDRank/PageNum"));
        // Row 0 is the own place and row 1 is rank 1, so row 2 is rank 2.
        Assert.Equal("2 p8 L1 800", Rows()[2]);

        Tap("HUDRank/NextBt");
        Tap("HUDRank/TopBt");
        Assert.Equal("1/2", Text("HUDRank/PageNum"));
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void DiamondShop_ListsProducts_BuyEndsNotPaid_DailyDiamondOnceADay()
    {
        // A new save has 100 diamonds here, the value every check below counts from.
        StartAs("bob", 0, 0);
        BeginAt(CGameApp.Stage.IAP);
        string screen = m_Player.Screen();
        foreach (CIAPSellUnit unit in CGlobal.IAPSellList.Data)
        {
            Assert.Contains("label \"X " + unit.Amount + "\"", screen);
            Assert.Contains("label \"" + unit.CurrencyName + " " + unit.Price + "\"", screen);
        }

        // A paid card with no finished purchase ends in the cancel dialog naming the first product
        // and leaves diamonds and PurchaseMoney unchanged.
        Touch(Card + "1");
        Assert.Equal(string.Format(CGlobal.GetStringValue("cancel_purchase"), CGlobal.IAPSellList.Data[0].Name), Text(DialogText));
        Touch(DialogOK);
        Assert.Equal(100, CGameApp.App.gameinfo.Diamond);
        Assert.Equal(0f, CGameApp.App.gameinfo.PurchaseMoney);

        Touch(Card + "0");
        // The daily diamond adds 1, so the bar shows 101.
        Assert.Equal(string.Format(CGlobal.GetStringValue("daily_success_msg"), 1), Text(DialogText));
        Assert.Equal("101", Text("HUDIAP/Anchor_Top/UIAttr(Clone)/DiamondValue"));
        Touch(DialogOK);
        // A second touch on the same day is refused with the already-received message.
        Touch(Card + "0");
        Assert.Equal(CGlobal.GetStringValue("daily_received"), Text(DialogText));
        Touch(DialogOK);

        // the server out of reach: the waiting ends and the player is told
        m_Server.Stop();
        Touch(Card + "0");
        Assert.Equal(CGlobal.GetStringValue("timeout"), Text(DialogText));
        Touch(DialogOK);
        // The timeout dialog must also end the shop's waiting state, or the screen would stay
        // blocked.
        Assert.False(((CUIStageIAP)CurrentStage).IsWaiting());

        StartAs(null, 0, 0);
        // The daily diamond was saved before the server went down, so the restart still has 101.
        Assert.Equal(101, CGameApp.App.gameinfo.Diamond);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Purchase_SucceededByTheTestsOwnCall_GivesDiamondsEndsAdsForGood_SharingGivesItsBonus()
    {
        // The flag is cleared first, so the next check proves that entering the shop turned the ad
        // on.
        AdWhirl.m_bShowAD = false;
        StartAs("bob", 0, 0);
        BeginAt(CGameApp.Stage.IAP);
        Assert.True(CGameApp.App.IsADEnabled());
        Assert.True(AdWhirl.m_bShowAD, "no ad");
        CIAPSellUnit unit = CGlobal.IAPSellList.Data[1];

        // The test calls the purchase callback itself with product index 1 and its sell unit, the
        // way a finished store purchase would.
        CAndroidIAP.m_OnBuySucceed(1, unit);
        m_Player.Wait(0.5f);
        CGameInfo info = CGameApp.App.gameinfo;
        Assert.Equal(100 + unit.Amount, info.Diamond);
        Assert.Equal(1, info.GetIAPCount(1));
        // This purchase sets AdFree, which turns the ads off at once.
        Assert.True(info.AdFree);
        Assert.False(CGameApp.App.IsADEnabled());
        Assert.False(AdWhirl.m_bShowAD, "the ad stays");
        Assert.Equal((100 + unit.Amount).ToString(), Text("HUDIAP/Anchor_Top/UIAttr(Clone)/DiamondValue"));

        // the thank-you dialog offers a Facebook post for a bonus
        Touch(DialogOK);
        // The post's result dialog can take some time, so the test allows up to 5 seconds before
        // checking the bonus.
        Assert.True(WaitFor(() => Text(DialogText) == string.Format(CGlobal.GetStringValue("fbpublish_buy_success"), CGlobal.GameInfoTable.FBIAPReward), 5f));
        Assert.Equal(100 + unit.Amount + CGlobal.GameInfoTable.FBIAPReward, CGameApp.App.gameinfo.Diamond);

        // the save keeps the purchase: the next start is ad-free
        StartAs(null, 0, 0);
        Assert.True(CGameApp.App.gameinfo.AdFree);
        Assert.Equal(1, CGameApp.App.gameinfo.GetIAPCount(1));
        // The restart loads AdFree from the save and never shows the ad.
        Assert.False(AdWhirl.m_bShowAD, "an ad on an ad-free game");
        Assert.False(CGameApp.App.IsADEnabled());
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Invite_FriendsIDGivesTheDiamondsOnce_RaisesTheFriendsCount_Mail()
    {
        StartAs("alice", 0, 0);
        BeginAt(CGameApp.Stage.INVITE);
        string id = Text("HUDInvite/Page1Panel/YourInviteID");
        // Each save gets an invite ID of eight characters.
        Assert.Equal(8, id.Length);
        Assert.Equal("100", Text("HUDInvite/AnchorTop/UIAttr(Clone)/DiamondValue"));
        // the diamond bar is on the screen
        Match at = Regex.Match(m_Player.Screen(), "HUDInvite/AnchorTop/UIAttr\\(Clone\\)/Diamond \\((-?\\d+),(-?\\d+)\\)");
        Assert.InRange(int.Parse(at.Groups[1].Value), 0, Screen.width);
        Assert.InRange(int.Parse(at.Groups[2].Value), 0, Screen.height);

        StartAs("bob", 0, 0);
        BeginAt(CGameApp.Stage.INVITE);
        Assert.NotEqual(id, Text("HUDInvite/Page1Panel/YourInviteID"));
        // An ID that belongs to no player is refused.
        EnterInviteID("00000000");
        Assert.Equal(CGlobal.GetStringValue("invite_input_fail"), Text(DialogText));
        Touch(DialogOK);
        EnterInviteID(id);
        // Alice's ID gives Bob 10 diamonds, taking him from 100 to 110.
        Assert.Equal(string.Format(CGlobal.GetStringValue("invite_input_success"), 10), Text(DialogText));
        Assert.Equal(110, CGameApp.App.gameinfo.Diamond);
        Touch(DialogOK);
        // Touching OK again, without a new ID, is refused as already received.
        Touch("HUDInvite/Page2Panel/OKBt");
        Assert.Equal(CGlobal.GetStringValue("invite_input_received"), Text(DialogText));

        StartAs(null, 0, 0);
        Assert.Equal(110, CGameApp.App.gameinfo.Diamond);
        // The save records that the one-time invite entry was used.
        Assert.False(CGameApp.App.gameinfo.FirstInputInviteID);

        StartAs("alice", 0, 0);
        BeginAt(CGameApp.Stage.INVITE);
        // Alice's first count marker is lit and the second is off, so one friend was counted.
        Assert.Equal("Round_frame_1", GameObject.Find("HUDInvite/Page1Panel/InputTimes0").GetComponent<UISprite>().spriteName);
        Assert.Equal("Invite_Times_Off", GameObject.Find("HUDInvite/Page1Panel/InputTimes1").GetComponent<UISprite>().spriteName);
        Touch("HUDInvite/Page1Panel/MailBt");
        Assert.StartsWith("mailto:?subject=", m_Player.LastOpenedURL);
        Assert.Contains(id, m_Player.LastOpenedURL);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Invite_MilestonesPayUpToTheirTotalOnce_AgainAfterTheGMReset()
    {
        StartAs("alice", 0, 0);
        BeginAt(CGameApp.Stage.INVITE);
        string id = Text("HUDInvite/Page1Panel/YourInviteID");
        // Five new saves each enter Alice's ID.
        for (int i = 0; i < 5; ++i)
        {
            StartAs("friend" + i, 0, 0);
            BeginAt(CGameApp.Stage.INVITE);
            EnterInviteID(id);
        }

        // five friends at the first look: the 2 and 5 milestones together, 7 diamonds
        StartAs("alice", 0, 0);
        BeginAt(CGameApp.Stage.INVITE);
        // The message is formatted with 5 friends and 7 diamonds, taking her from 100 to 107.
        Assert.Equal(string.Format(CGlobal.GetStringValue("invite_times_reward"), 5, 7), Text(DialogText));
        Assert.Equal(107, CGameApp.App.gameinfo.Diamond);
        Touch(DialogOK);

        // Looking again pays nothing and shows no reward dialog, so the stage stays the invite
        // screen.
        StartAs("alice", 0, 0);
        BeginAt(CGameApp.Stage.INVITE);
        Assert.IsType<CUIStageInvite>(CurrentStage);
        Assert.Equal(107, CGameApp.App.gameinfo.Diamond);

        // After the console reset of the invite times, the next visit pays the same 7 again: 107
        // becomes 114.
        m_Player.Console("clsinvitetimes");
        BeginAt(CGameApp.Stage.INVITE);
        Assert.Equal(114, CGameApp.App.gameinfo.Diamond);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void FacebookShare_AllClearPostThroughTheSignInGivesItsGold()
    {
        StartAs("bob", 0, 0);
        // The job's gold is read before the game-over screen to measure the share reward.
        int money = CGameApp.App.gameinfo.CurrentJobMoney;
        BeginAt(CGameApp.Stage.GAMEOVER);
        string ask = string.Format(CGlobal.GetStringValue("fbpublish_tip_stage"), CGlobal.GameInfoTable.FBClearAllReward);
        // The all-clear pages come before the share dialog, so up to 60 seconds are allowed.
        Assert.True(WaitFor(() => Text(DialogText) == ask, 60f), "no share dialog after the all-clear pages");

        Touch(DialogOK);
        Assert.True(WaitFor(() => Text(DialogText) == string.Format(CGlobal.GetStringValue("fbpublish_stage_success"), CGlobal.GameInfoTable.FBClearAllReward), 5f));
        // The reward is gold for the current job, not diamonds.
        Assert.Equal(money + CGlobal.GameInfoTable.FBClearAllReward, CGameApp.App.gameinfo.CurrentJobMoney);

        StartAs(null, 0, 0);
        Assert.Equal(money + CGlobal.GameInfoTable.FBClearAllReward, CGameApp.App.gameinfo.CurrentJobMoney);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void RateGame_AfterClearing1_3_OpensTheStoreAndRewardsOnce()
    {
        StartAs("bob", 0, 0);
        ClearLevel(1, 3);
        Touch("HUDClear/NextLevel");
        Assert.Equal(string.Format(CGlobal.GetStringValue("comment"), CGlobal.GameInfoTable.GiveCommentRewardDiamond), Text(DialogText));
        // OK opens the store page from the config table and pays the reward at the same time.
        Touch(DialogOK);
        Assert.Equal(CGlobal.ConfigTable.URL_Comment_Android, m_Player.LastOpenedURL);
        Assert.Equal(100 + CGlobal.GameInfoTable.GiveCommentRewardDiamond, CGameApp.App.gameinfo.Diamond);

        StartAs(null, 0, 0);
        ClearLevel(1, 3);
        Touch("HUDClear/NextLevel");
        // A second clear shows no rating dialog and goes straight to level select, with no second
        // reward.
        m_Player.Wait(0.5f);
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        Assert.Equal(100 + CGlobal.GameInfoTable.GiveCommentRewardDiamond, CGameApp.App.gameinfo.Diamond);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void ContactSupport_MailsTheSupportAddress()
    {
        StartGame();
        // the title's buttons sit behind the trial-end dialog: the test sends the Contact button's message itself
        GameObject.Find("HUDStart").SendMessage("ToContact");
        Assert.Equal("mailto:" + CGlobal.ConfigTable.SupportEmail_Android, m_Player.LastOpenedURL);
    }

    [Fact]
    public void GMConsole_CommandsChangeTheSaveAndAreCounted()
    {
        StartAs("bob", 0, 0);
        BeginAt(CGameApp.Stage.IAP);
        // Each known command answers with a confirmation line, and the change shows at once on the
        // open screen.
        Assert.Equal("set diamond 250", m_Player.Console("diamond 250"));
        Assert.Equal("250", Text("HUDIAP/Anchor_Top/UIAttr(Clone)/DiamondValue"));
        Assert.Equal("set money 5000", m_Player.Console("money 5000"));
        Assert.Equal("FirstInputInviteID = False", m_Player.Console("firstiid"));
        // The first number becomes the job's UnlockLevel.
        m_Player.Console("unlocklv 3 5");
        Assert.Equal(3, CGameApp.App.gameinfo.CurrentJobInfo.UnlockLevel);
        Assert.Equal("unknown command: nosuch", m_Player.Console("nosuch"));
        // A second money command overwrites the first, so 6000 is what the save keeps.
        m_Player.Console("money 6000");

        StartAs(null, 0, 0);
        CGameInfo info = CGameApp.App.gameinfo;
        Assert.Equal(250, info.Diamond);
        Assert.Equal(6000, info.CurrentJobMoney);
        // GetDiamondDev is 150, the 250 set by the console minus the save's 100.
        Assert.Equal(150, info.GetDiamondDev);
        // Four of the six commands sent are counted at priority LV2.
        Assert.Equal(4, info.GetGMCommandCount(CGMCommand.Priority.LV2));
        Assert.Empty(m_Player.Exceptions);
    }

    // ---- helpers ----

    // starts the game on the save of that player (a new save the first time), points it at the test's server and
    // writes the player's name and stage 1 / stage 2 scores (level x-1) into the save; null: the last save again
    void StartAs(string name, int stage1Score, int stage2Score)
    {
        // Null keeps the current data path, so the game restarts on the last player's save.
        string folder = name == null ? m_Player.PersistentDataPath : Path.Combine(m_SaveFolder, name);
        Directory.CreateDirectory(folder);
        m_Player.PersistentDataPath = folder;
        StartGame();
        // The URLs are set after the start, on the config table the game loaded.
        string server = "http://127.0.0.1:" + m_Port;
        CGlobal.ConfigTable.URL_Rank_Update = server + "/rank/update";
        CGlobal.ConfigTable.URL_Rank_Show = server + "/rank/show";
        CGlobal.ConfigTable.URL_Invite_Update = server + "/invite/update";
        // Returning early for a save that already has this name keeps an earlier score: a later
        // StartAs("alice", 0, 0) does not wipe her 5000.
        if (name == null || CGameApp.App.gameinfo.Name == name)
        {
            return;
        }
        CGameInfo info = CGameApp.App.gameinfo;
        info.Name = name;
        // Job 0's [0, 0] is level 1-1 and [1, 0] is level 2-1, zero-based as in the save test; any
        // score above 0 also gets stars.
        info.JobInfo[0].LevelRecord[0, 0].Score = stage1Score;
        info.JobInfo[0].LevelRecord[0, 0].Star = stage1Score > 0 ? 3 : 0;
        info.JobInfo[0].LevelRecord[1, 0].Score = stage2Score;
        info.JobInfo[0].LevelRecord[1, 0].Star = stage2Score > 0 ? 2 : 0;
        // Saving at once puts the name and scores in the save before any screen reads them.
        info.Save();
    }

    // the ranking rows shown, top to bottom: "order name level score"
    string[] Rows()
    {
        List<string> rows = new List<string>();
        // Group 1 is the label kind and group 2 its text, taken in screen order.
        MatchCollection labels = Regex.Matches(m_Player.Screen(), "RankRow\\(Clone\\)/(Order|Name|Level|Score) \\S+ label \"([^\"]*)\"");
        // Labels are read four at a time, so each row must give Order, Name, Level and Score in
        // that order; an incomplete last group is dropped by the i + 3 check.
        for (int i = 0; i + 3 < labels.Count; i += 4)
        {
            rows.Add(string.Join(" ", labels[i].Groups[2].Value, labels[i + 1].Groups[2].Value, labels[i + 2].Groups[2].Value, labels[i + 3].Groups[2].Value));
        }
        return rows.ToArray();
    }

    // a touch on the ranking screen, then the wait for the server's page (the screen takes no touch until it is in)
    void Tap(string path)
    {
        Touch(path);
        Assert.True(WaitFor(() => !((CUIStageRank)CurrentStage).IsQueryLoading(), 5f), "no page from the server");
    }

    void EnterInviteID(string id)
    {
        Touch("HUDInvite/Page1Panel/EnterIDBt");
        Touch("HUDInvite/Page2Panel/Input");
        // Clearing the input first keeps an earlier entry from being prepended to the new ID.
        GameObject.Find("HUDInvite/Page2Panel/Input").GetComponent<UIInput>().text = string.Empty;
        foreach (char c in id)
        {
            // Digits map onto Alpha0 to Alpha9 by offset, so '7' becomes Alpha0 + 7; any other
            // character is cast to its KeyCode value.
            m_Player.Key(char.IsDigit(c) ? KeyCode.Alpha0 + (c - '0') : (KeyCode)c);
        }
        Touch("HUDInvite/Page2Panel/OKBt");
        // A short wait after OK before the caller reads the dialog.
        m_Player.Wait(0.3f);
    }

    // plays that level to its result: the collection quest filled and the player at the exit
    void ClearLevel(int level, int sublevel)
    {
        BeginFight(level, sublevel);
        int[] items = CGameStage.Inst.QuestSystem.CollectionItemNum;
        for (int i = 0; i < items.Length; ++i)
        {
            // Setting every collection count to 99 fills the quest without picking anything up.
            items[i] = 99;
        }
        CPlayer player = CGameStage.Inst.MainPlayer;
        // The player is placed 10 past the level's distance, beyond the exit.
        player.Teleport(CGameStage.Inst.gamelevel.m_Distance + 10f, player.transform.position.y);
        // The result screen must exist and have finished displaying, within 15 seconds, before the
        // caller touches its buttons.
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear && ((CUIStageClear)CurrentStage).IsDisplayFinished, 15f), "no result screen");
    }

    /// <summary>
    /// The class lists IDisposable itself, so the interface call made by xUnit reaches this method,
    /// which stops the server and then runs the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        m_Server.Stop();
        base.Dispose();
    }
}
