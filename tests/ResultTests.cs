/*
 * Covers the fight's pause, the level result screen and the upgrade shop. Each test starts the
 * game and enters a level's fight with BeginFight, or enters the shop with BeginShop. Outcomes are
 * forced by writing into CGameStage.Inst's GameStageInfo (time left, gold, diamonds), by
 * teleporting the player past the level's distance, or by hitting the player for huge damage. The
 * helpers ReachTheExit, RunOutOfTime and Die each carry a fight through to the CUIStageClear
 * result. Further StartGame calls reuse the save folder, which is how the saved scores, money and
 * unlocks are checked.
 */
using UnityEngine;
using Xunit;

// Pause, the level result and the upgrade shop between levels, begun behind the trial check at a level's fight.
public class ResultTests : GameTest
{
    /// <summary>
    /// DialogText and DialogOK are the comment dialog's message label and its OK/Yes button.
    /// </summary>
    const string DialogText = "HUDComment/Anchor/MainText";
    const string DialogOK = "HUDComment/Anchor/OK";
    /// <summary>
    /// The buy button of the document panel that shows the upgrade card selected last.
    /// </summary>
    const string Buy = "HUDSelectLevel/UpgradeDoc/BuyButton";
    /// <summary>
    /// The tests append a card index. As asserted, on Tab2 card 4 is max HP; on Tab1 card 0 refills
    /// energy, card 1 buys SP and card 2 is the gold pack.
    /// </summary>
    const string Card = "HUDSelectLevel/UpgradeCardGrid/UpgradePanel";
    /// <summary>
    /// The shop's Next button, which starts the chosen level.
    /// </summary>
    const string Next = "HUDSelectLevel/NextAnchor/NextBase/Next";

    [Fact]
    public void Pause_ShowsTheQuest_ResumeOptionsRestartAndQuitToLevelSelect()
    {
        StartGame();
        BeginFight(1, 2);
        // Kept so that a restart can be shown to reuse this same stage object.
        CGameStage stage = CGameStage.Inst;

        Touch("HUDFight/GamePause");
        Assert.IsType<CUIStagePause>(CurrentStage);
        // Pausing stops game time entirely.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CGlobal.GetStringValue(stage.gamelevel.m_LevelMainQuestTitle), Text("HUDPause/QuestPanel/LevelTitle"));
        // The requirement line for 1-2 is expected to be 2 minutes 30 seconds, built from the
        // minutes and and_seconds strings.
        Assert.Equal(string.Format(CGlobal.GetStringValue("task_normal_requirement"), string.Format(CGlobal.GetStringValue("minutes"), 2) + " " + string.Format(CGlobal.GetStringValue("and_seconds"), 30)), Text("HUDPause/QuestPanel/RequirementText"));
        Assert.Equal(stage.gamelevel.m_3StarScoreBound.ToString(), Text("HUDPause/QuestPanel/Score3"));

        // options over the pause, and back; the option screen is not under its fade (tweens run while paused)
        Touch("HUDPause/PausePanel/Option");
        Assert.IsType<CUIStageOption>(CurrentStage);
        // Half a second gives the fade time to finish before the test checks that its black
        // overlay is gone.
        m_Player.Wait(0.5f);
        Assert.DoesNotContain("HUDOption/Anchor_black/black", m_Player.Screen());
        Touch("HUDOption/BackBt");
        Assert.IsType<CUIStagePause>(CurrentStage);

        Touch("HUDPause/PausePanel/Return");
        Assert.IsType<CUIStageFight>(CurrentStage);
        // Leaving the pause restores normal game time.
        Assert.Equal(1f, Time.timeScale);

        // a shot costs energy; restart puts the clock back
        int ammo = CGameApp.App.gameinfo.CurrentJobInfo.Ammo;
        // Touches AttackLong with a 0.5 s hold; the one-second wait lets the shot go off and spend
        // energy.
        Touch("HUDFight/AttackLong", 0.5f);
        m_Player.Wait(1f);
        Assert.True(CGameApp.App.gameinfo.CurrentJobInfo.Ammo < ammo, "attack 2 took no energy");
        Touch("HUDFight/GamePause");
        Touch("HUDPause/PausePanel/Restart");
        Assert.IsType<CUIStageFight>(CurrentStage);
        // Restart resets the existing CGameStage in place instead of building a new one.
        Assert.Same(stage, CGameStage.Inst);
        // The clock is back within a second of the level's full time.
        Assert.InRange(stage.GameStageInfo.Time, stage.gamelevel.m_MaxTime - 1f, stage.gamelevel.m_MaxTime);

        // quitting gives back the energy spent in the run
        Touch("HUDFight/AttackLong", 0.5f);
        m_Player.Wait(1f);
        Touch("HUDFight/GamePause");
        // Quitting clears CGameStage.Inst and leads to level select.
        Touch("HUDPause/PausePanel/ToStart");
        m_Player.Wait(0.3f);
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        Assert.Null(CGameStage.Inst);
        // The ammo is compared with the value from before the first shot, so the energy spent
        // before the restart is also given back.
        Assert.Equal(ammo, CGameApp.App.gameinfo.CurrentJobInfo.Ammo);
        Assert.True(Shows("HUDSelectLevel/SubLevelCardGrid"), "not back at the level's sub-level list");

        // a switch asked twice, then a push, before the screens update (a device's frames can outrun the fixed step)
        CGameApp.App.gameui.SetStage(new CUIStageEmpty());
        // Both switches and the push happen in one frame with no wait. The pushed options screen
        // must be on top, and its Back must return to the last stage set, not to the empty one.
        CGameApp.App.gameui.SetStage(new CUIStageSelectLevel());
        CGameApp.App.gameui.PushStage(new CUIStageOption());
        Assert.IsType<CUIStageOption>(CurrentStage);
        Touch("HUDOption/BackBt");
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        // the back key in the frame that switches the screen
        CGameApp.App.SetStage(CGameApp.Stage.SELECT_LEVEL);
        // The Escape key is sent with no wait after App.SetStage, so it lands in the frame of the
        // switch, and the screen must still end at level select.
        m_Player.Key(KeyCode.Escape);
        m_Player.Wait(0.2f);
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Result_Clear_RollsScores_StarsByTheBounds_SavesBestScoreMoneyAndDiamonds()
    {
        StartGame();
        BeginFight(1, 2);
        CGameInfo info = CGameApp.App.gameinfo;
        // Read before the run, so that the gold and diamonds it adds can be checked after a
        // restart.
        int money = info.CurrentJobMoney;
        int diamond = info.Diamond;
        CGameStage stage = CGameStage.Inst;
        // the run picked up 150 gold and 2 diamonds and has 100 s left: 10000 points, between the 2 and 3 star bounds
        stage.GameStageInfo.Money = 150;
        stage.GameStageInfo.Diamond = 2;
        // The score comes to 100 points per whole second left: 100.9 s gives 10000, and gold and
        // diamonds do not count, since the time bonus and the total are both 10000.
        stage.GameStageInfo.Time = 100.9f;
        ReachTheExit();

        Assert.True(WaitFor(() => CurrentStage is CUIStageClear, 2f), "no result");
        Assert.Equal(CGlobal.GetStringValue("clear_pass"), Text("HUDClear/Message"));
        // The score label is hidden until its roll begins.
        Assert.False(Shows("HUDClear/YourScoreValue"));
        // the score rolls and ends on its total by itself, before the display's end would set every number
        CUIStageClear clear = (CUIStageClear)CurrentStage;
        Assert.True(WaitFor(() => clear.DisplayState == CUIStageClear.eDisplayState.YOURSCORE, 5f), "the scores did not roll");
        m_Player.Wait(0.5f);
        // Half a second into the roll, the number is partway.
        Assert.InRange(int.Parse(Text("HUDClear/YourScoreValue")), 1, 9999);
        Assert.True(WaitFor(() => Text("HUDClear/YourScoreValue") == "10000", 0.6f), "the score rolled to " + Text("HUDClear/YourScoreValue"));
        // The roll has reached 10000 while the display is still running, so the count ended on its
        // own.
        Assert.False(clear.IsDisplayFinished);
        Assert.True(WaitFor(() => Shows("HUDClear/YourScoreValue") && clear.IsDisplayFinished, 10f), "the display did not finish");
        Assert.Equal("10000", Text("HUDClear/TimeBonusValue"));
        Assert.Equal("10000", Text("HUDClear/YourScoreValue"));
        Assert.Equal("150", Text("HUDClear/GoldValue"));
        Assert.Equal("2", Text("HUDClear/DiamondValue"));
        // The 10000 points reach two star bounds, so two gold stars are shown and the third is
        // silver.
        Assert.Equal(new[] { "Score_StarGold", "Score_StarGold", "Hurdle scoring_StarSlive" }, new[] { Sprite("HUDClear/Star0"), Sprite("HUDClear/Star1"), Sprite("HUDClear/Star2") });
        Assert.True(Shows("HUDClear/Crown"), "a first score is a new best");
        Assert.Equal("10000", Text("HUDClear/BestScore"));

        // saved: shown again on the next start
        StartGame();
        info = CGameApp.App.gameinfo;
        Assert.Equal(10000, info.CurrentJobInfo.GetLevelScore(1, 2));
        Assert.Equal(2, info.CurrentJobInfo.GetLevelStar(1, 2));
        Assert.Equal(money + 150, info.CurrentJobMoney);
        Assert.Equal(diamond + 2, info.Diamond);
        // Clearing 1-2 unlocks 1-3, and the saved state keeps it.
        Assert.True(info.CurrentJobInfo.IsUnlockLevel(1, 3), "the next level stays locked");

        // a lower score keeps the best, and shows it
        StartGame();
        BeginFight(1, 2);
        // 50.9 s left gives 5000 points: one gold star, no crown, and the best of 10000 kept both
        // on screen and in the save.
        CGameStage.Inst.GameStageInfo.Time = 50.9f;
        ReachTheExit();
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear && ((CUIStageClear)CurrentStage).IsDisplayFinished, 10f), "no result");
        Assert.Equal("5000", Text("HUDClear/YourScoreValue"));
        Assert.Equal("Score_StarGold", Sprite("HUDClear/Star0"));
        Assert.Equal("Hurdle scoring_StarSlive", Sprite("HUDClear/Star1"));
        Assert.False(Shows("HUDClear/Crown"));
        Assert.Equal("10000", Text("HUDClear/BestScore"));
        Assert.Equal(10000, CGameApp.App.gameinfo.CurrentJobInfo.GetLevelScore(1, 2));

        // a new best with three stars over the two-star one shows all three gold
        StartGame();
        BeginFight(1, 2);
        // 130.9 s left gives 13000 points, over the three-star bound, so the best-star row turns
        // all gold.
        CGameStage.Inst.GameStageInfo.Time = 130.9f;
        ReachTheExit();
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear && ((CUIStageClear)CurrentStage).IsDisplayFinished, 10f), "no result");
        Assert.True(Shows("HUDClear/Crown"), "no new best");
        Assert.Equal("13000", Text("HUDClear/BestScore"));
        Assert.Equal(new[] { "Score_StarGold", "Score_StarGold", "Score_StarGold" }, new[] { Sprite("HUDClear/BestStar0"), Sprite("HUDClear/BestStar1"), Sprite("HUDClear/BestStar2") });
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Result_QuestHintRestartAndExit()
    {
        StartGame();
        BeginFight(1, 2);
        RunOutOfTime();
        Assert.Equal(CGlobal.GetStringValue("clear_timeout"), Text("HUDClear/Message"));
        // Next level is offered only after a clear.
        Assert.False(Shows("HUDClear/NextLevel"));

        // the quest hint over the result, closed by its OK
        Touch("HUDClear/Task");
        // Task opens the pause stage as a quest hint: it shows the hint text, its Exit button
        // reads OK, and Restart is hidden.
        Assert.IsType<CUIStagePause>(CurrentStage);
        Assert.Equal(CGlobal.GetStringValue("task_normal_hint"), Text("HUDPause/QuestPanel/HintText"));
        Assert.Equal(CGlobal.GetStringValue("okbt"), Text("HUDPause/PausePanel/ExitText"));
        Assert.False(Shows("HUDPause/PausePanel/Restart"));
        Touch("HUDPause/PausePanel/Exit");
        Assert.IsType<CUIStageClear>(CurrentStage);

        // restart: the same level again, from the start
        CGameStage stage = CGameStage.Inst;
        Touch("HUDClear/Restart");
        Assert.IsType<CUIStageFight>(CurrentStage);
        // The same stage object is reused, running and not paused.
        Assert.Same(stage, CGameStage.Inst);
        Assert.Equal(CGameStage.eGameState.Normal, stage.gamestate);
        Assert.False(stage.pause);
        m_Player.Wait(1f);
        // After one second the clock is between full time minus 2 s and minus 0.5 s, which shows
        // it restarted full and is running.
        Assert.InRange(stage.GameStageInfo.Time, stage.gamelevel.m_MaxTime - 2f, stage.gamelevel.m_MaxTime - 0.5f);

        // exit: the level's sub-level list
        RunOutOfTime();
        Touch("HUDClear/ExitGame");
        m_Player.Wait(0.3f);
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        Assert.Null(CGameStage.Inst);
        // Exiting clears the current sub-level and shows that level's sub-level list.
        Assert.Equal(0, CGameApp.App.gameinfo.CurrentSubLevel);
        Assert.True(Shows("HUDSelectLevel/SubLevelCardGrid"), "not at the sub-level list");
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Result_ContinueAfterDeath_ForADiamond_TooFewOffersTheDiamondShop()
    {
        StartGame();
        BeginFight(1, 2);
        CGameInfo info = CGameApp.App.gameinfo;
        int diamond = info.Diamond;
        // The continue cost, taken from the game info table.
        int cost = CGlobal.GameInfoTable.ContinuteGameCostDiamond;
        Die();
        Assert.Equal(CGlobal.GetStringValue("clear_levelfail"), Text("HUDClear/Message"));

        Touch("HUDClear/Continue");
        Assert.Equal(string.Format(CGlobal.GetStringValue("continuegameinfo"), cost), Text(DialogText));
        // Yes pays the cost and revives the player in the same run.
        Touch(DialogOK);
        m_Player.Wait(0.3f);
        Assert.IsType<CUIStageFight>(CurrentStage);
        Assert.False(CGameStage.Inst.MainPlayer.IsDead());
        Assert.Equal(CGameStage.eGameState.Normal, CGameStage.Inst.gamestate);
        Assert.Equal(diamond - cost, info.Diamond);
        // the run goes on, the player unhurt for a while
        float time = CGameStage.Inst.GameStageInfo.Time;
        // Waiting past the invincible time shows that the clock is running again.
        m_Player.Wait(CGlobal.GameInfoTable.RecoverInvincibleTime + 0.5f);
        Assert.True(CGameStage.Inst.GameStageInfo.Time < time, "the clock stands");

        // without the diamonds: Yes opens the diamond shop over the result
        info.Diamond = 0;
        // A second death, in the same run, now with no diamonds.
        Die();
        Touch("HUDClear/Continue");
        Assert.Equal(string.Format(CGlobal.GetStringValue("continuegamenotenough"), cost), Text(DialogText));
        Touch(DialogOK);
        m_Player.Wait(0.3f);
        Assert.IsType<CUIStageIAP>(CurrentStage);
        // Backing out of the diamond shop returns to the result, and the player stays dead because
        // nothing was paid.
        Touch("HUDIAP/Back");
        Assert.IsType<CUIStageClear>(CurrentStage);
        Assert.True(CGameStage.Inst.MainPlayer.IsDead());
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Shop_FirstVisitFromNextLevel_TutorialBuysHpEnergyAndSp_NextPlaysTheNextLevel()
    {
        StartGame();
        BeginFight(1, 2);
        // A clear with the run's own time and pickups left unchanged.
        ReachTheExit();
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear && ((CUIStageClear)CurrentStage).IsDisplayFinished, 10f), "no result");
        // Next level opens the upgrade shop, and because this is the first visit its tutorial
        // starts.
        Touch("HUDClear/NextLevel");
        m_Player.Wait(0.5f);

        CGameInfo info = CGameApp.App.gameinfo;
        CJobInfo job = info.CurrentJobInfo;
        int money = info.CurrentJobMoney;
        int diamond = info.Diamond;
        // Read before shopping so that the SP purchase can be checked as a difference.
        int sp = job.SpAttack;
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        // The current sub-level has already moved on to 3.
        Assert.Equal(3, info.CurrentSubLevel);
        Assert.Equal(CGlobal.GetStringValue("upgrade_tutorial_start"), Text("HUDSelectLevel/TutorialBox/Label"));
        // only the tutorial's way is open
        Touch(Next);
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);

        // Touching the black overlay moves the tutorial on, and it then points at Tab2.
        Touch("HUDSelectLevel/Black");
        Touch("HUDSelectLevel/Tab2");
        Assert.Equal(CGlobal.GetStringValue("upgrade_tutorial_hp"), Text("HUDSelectLevel/TutorialBox/Label"));
        Touch(Card + 4);
        Assert.Equal(CGlobal.GetStringValue("upgradename_maxhp"), Text("HUDSelectLevel/UpgradeDoc/Upgrade_Title"));
        Touch(Buy);
        // Max HP goes from level 1 to 2, and the card and the document panel both show the new
        // level against MaxHPLevel.
        Assert.Equal(2, job.HPLevel);
        Assert.Equal("2", Text(Card + "4/IconValue"));
        Assert.Equal("2/" + CGlobal.GameInfoTable.MaxHPLevel, Text("HUDSelectLevel/UpgradeDoc/Upgrade_MaxLevelValue"));
        // Checks that the max-level value is not drawn on top of the first stage-level label.
        Assert.NotEqual(GameObject.Find("HUDSelectLevel/UpgradeDoc/Upgrade_StageLevel0").transform.position, GameObject.Find("HUDSelectLevel/UpgradeDoc/Upgrade_MaxLevelValue").transform.position);
        Assert.Equal(CGlobal.GetStringValue("upgrade_tutorial_hpup"), Text("HUDSelectLevel/TutorialBox/Label"));

        // Each wait lets the tutorial step's transition finish before the overlay is touched
        // again.
        m_Player.Wait(0.5f);
        Touch("HUDSelectLevel/Black");
        Touch("HUDSelectLevel/Tab1");
        Touch(Card + 0);
        Touch(Buy);
        // Card 0 on Tab1 refills energy to the maximum.
        Assert.Equal(job.MaxAmmo, job.Ammo);

        m_Player.Wait(0.5f);
        Touch("HUDSelectLevel/Black");
        Touch(Card + 1);
        Touch(Buy);
        Assert.Equal(sp + CGlobal.GameInfoTable.UpgradeShop_BuySPAmount, job.SpAttack);

        // The HP price at level 1 is the first data row for the current job in PCLevelTable. The
        // gold drop is that price plus the ammo price, and the diamond drop is the SP price.
        int hpPrice = CGlobal.PCLevelTable[(int)info.CurrentJob].m_Data[0].m_HPMoney;
        Assert.Equal(money - hpPrice - CGlobal.GameInfoTable.UpgradeShop_BuyAmmoPrice, info.CurrentJobMoney);
        Assert.Equal(diamond - CGlobal.GameInfoTable.UpgradeShop_BuySPPrice, info.Diamond);
        Assert.Equal(info.CurrentJobMoney.ToString(), Text("HUDSelectLevel/Anchor_Top/UIAttr(Clone)/ExpValue"));

        m_Player.Wait(0.5f);
        Touch("HUDSelectLevel/Black");
        Assert.Equal(CGlobal.GetStringValue("upgrade_tutorial_finish"), Text("HUDSelectLevel/TutorialBox/Label"));
        // When the tutorial has finished, Next starts 1-3 and the first-visit flag is cleared.
        Touch(Next);
        m_Player.Wait(0.5f);
        Assert.IsType<CUIStageFight>(CurrentStage);
        Assert.Equal(1, CGameStage.Inst.gamelevel.m_LevelID);
        Assert.Equal(3, CGameStage.Inst.gamelevel.m_SubLevelID);
        Assert.False(info.FirstEnterUpgradeUI);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Shop_TooLittleGold_OffersTheExchange_TooFewDiamonds_OffersTheDiamondShop()
    {
        BeginShop(1, 3);
        CGameInfo info = CGameApp.App.gameinfo;
        int hpPrice = CGlobal.PCLevelTable[(int)info.CurrentJob].m_Data[0].m_HPMoney;
        // One gold short of the level-1 HP price.
        info.CurrentJobMoney = hpPrice - 1;
        int diamond = info.Diamond;

        Touch("HUDSelectLevel/Tab2");
        Touch(Card + 4);
        Touch(Buy);
        // Too little gold brings up an offer to exchange diamonds for UpgradeShop_BuyExpAmount
        // gold.
        Assert.Equal(string.Format(CGlobal.GetStringValue("moneynotenough1"), CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount), Text(DialogText));
        Touch(DialogOK);
        // Yes adds the gold and takes the exchange price in diamonds without buying the upgrade.
        // Only the next Buy spends the new gold.
        Assert.Equal(hpPrice - 1 + CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount, info.CurrentJobMoney);
        Assert.Equal(diamond - CGlobal.GameInfoTable.UpgradeShop_BuyExpPrice, info.Diamond);
        Assert.Equal(1, info.CurrentJobInfo.HPLevel);
        Touch(Buy);
        Assert.Equal(2, info.CurrentJobInfo.HPLevel);

        // the gold pack for diamonds, on the first tab
        Touch("HUDSelectLevel/Tab1");
        Touch(Card + 2);
        // Read just before buying the pack, so that the gain is checked as a difference.
        int money = info.CurrentJobMoney;
        Touch(Buy);
        Assert.Equal(money + CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount, info.CurrentJobMoney);

        // no diamonds for the SP: Yes opens the diamond shop
        info.Diamond = 0;
        // SP costs diamonds, so with none the not-enough dialog names diamonds.
        Touch(Card + 1);
        Touch(Buy);
        Assert.Equal(string.Format(CGlobal.GetStringValue("moneynotenough"), CGlobal.GetStringValue("diamond")), Text(DialogText));
        Touch(DialogOK);
        m_Player.Wait(0.3f);
        Assert.IsType<CUIStageIAP>(CurrentStage);
        // The game info records that the diamond shop was opened from level select.
        Assert.Equal(CGameUI.eIAPFromUI.SelectLevel, info.IAPFromUI);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Shop_HelpUpgradeHint_AfterThreeFailedRuns_LeadsToMaxHpAndBackToTheLevel()
    {
        StartGame();
        BeginFight(1, 2);
        // Cleared so that the shop opens without its first-visit tutorial.
        CGameApp.App.gameinfo.FirstEnterUpgradeUI = false;
        RunOutOfTime();
        Touch("HUDClear/Restart");
        Die();
        Touch("HUDClear/Restart");
        Assert.IsType<CUIStageFight>(CurrentStage);
        // The third failed run, after a timeout and a death. This time the help-upgrade dialog
        // comes instead of the result.
        CGameStage.Inst.GameStageInfo.Time = 0.05f;
        Assert.True(WaitFor(() => CurrentStage is CUIStageComment, 1f), "no help-upgrade dialog at the third failed run");
        Assert.Equal(CGlobal.GetStringValue("help_upgrade_dialog"), Text(DialogText));

        // OK leads into the shop, with a help tutorial whose first step names the tab from
        // upgrade_tab_txt1.
        Touch(DialogOK);
        m_Player.Wait(0.5f);
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        Assert.Equal(string.Format(CGlobal.GetStringValue("help_upgrade_start"), CGlobal.GetStringValue("upgrade_tab_txt1")), Text("HUDSelectLevel/TutorialBox/Label"));
        Touch("HUDSelectLevel/Tab2");
        Assert.Equal(CGlobal.GetStringValue("help_upgrade_hp"), Text("HUDSelectLevel/TutorialBox/Label"));
        Touch(Card + 4);
        Touch(Buy);
        Assert.Equal(2, CGameApp.App.gameinfo.CurrentJobInfo.HPLevel);
        Assert.Equal(CGlobal.GetStringValue("help_upgrade_finish"), Text("HUDSelectLevel/TutorialBox/Label"));

        // Next goes back to 1-2, the level that kept failing, rather than moving on.
        Touch(Next);
        m_Player.Wait(0.5f);
        Assert.IsType<CUIStageFight>(CurrentStage);
        Assert.Equal(2, CGameStage.Inst.gamelevel.m_SubLevelID);
        Assert.Empty(m_Player.Exceptions);
    }

    // the upgrade shop before that level, as the result's Next opens it (CGameApp.GoNextStage), after the first visit
    void BeginShop(int level, int sublevel)
    {
        StartGame();
        CGameInfo info = CGameApp.App.gameinfo;
        // The first-visit flag is cleared and GoInGameUpgrade is set before switching to level
        // select, so the stage opens as the shop without its tutorial.
        info.FirstEnterUpgradeUI = false;
        info.CurrentLevel = level;
        info.CurrentSubLevel = sublevel;
        info.GoInGameUpgrade = true;
        BeginAt(CGameApp.Stage.SELECT_LEVEL);
        Assert.True(Shows(Next), "not in the upgrade shop");
    }

    // the player walks out at the level's exit (CGameStage's own level end)
    static void ReachTheExit()
    {
        CPlayer player = CGameStage.Inst.MainPlayer;
        // Moves the player one unit past the level's distance at the same height, and the stage
        // then ends the level by itself.
        player.Teleport(CGameStage.Inst.Scene.LevelDistance + 1f, player.transform.position.y);
    }

    void RunOutOfTime()
    {
        // With 0.05 s left the clock runs out within the first wait step. The failure message
        // lists the stage, the game state, the pause flag, the time and whether the player is
        // dead.
        CGameStage.Inst.GameStageInfo.Time = 0.05f;
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear, 1f), "no result at time out " + CurrentStage + " " + CGameStage.Inst.gamestate + " " + CGameStage.Inst.pause + " " + CGameStage.Inst.GameStageInfo.Time + " " + CGameStage.Inst.MainPlayer.IsDead());
    }

    // a monster's hit beyond the player's HP
    void Die()
    {
        // A monster hit of one million damage, far beyond any HP.
        CDamageUnit hit = new CDamageUnit(CFight.eFightObjType.MOB);
        hit.Damage = 1000000;
        CGameStage.Inst.MainPlayer.OnHit(hit);
        // Five seconds for the death to lead to the result screen.
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear, 5f), "no result after death");
    }
}
