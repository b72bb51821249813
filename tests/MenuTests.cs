/*
 * Drives the menu screens past the title through the GameTest host. Each test starts the game,
 * jumps to a stage with BeginAt, then touches screen paths and types keys, and checks the current
 * UI stage, label texts and the game info. A second StartGame in the same test reuses the same
 * save folder, so it checks what the first run saved: the seen opening, the entered name and the
 * options. The helpers at the end give a named player at character select, run the name dialog,
 * and check refused names. Each test ends by asserting that the host logged no exceptions.
 */
using UnityEngine;
using Xunit;

// The menus past the title (begun behind the trial check): the opening story, the player's name, the characters,
// buying and trying one; options, help and credits.
public class MenuTests : GameTest
{
    /// <summary>
    /// The tests append a card index to this path. As the tests assert, index 0 is the unlocked
    /// fighter, 1 the archer and 2 the mage.
    /// </summary>
    const string Card = "HUDSelectCharacter/CardPanel/CharacterCardGrid/CharacterCardPanel(Clone)#";
    /// <summary>
    /// The IDName label under this box shows the player's name, and touching the box opens it for
    /// renaming.
    /// </summary>
    const string IDBox = "HUDSelectCharacter/Anchor_LeftTop/SelectCharID/IDBackground";
    /// <summary>
    /// Closes hint and error dialogs, and acts as Yes in YesNo dialogs.
    /// </summary>
    const string DialogOK = "HUDComment/Anchor/OK";

    [Fact]
    public void Opening_PlaysToCharacterSelect_SkippedByATouchOnALaterStart()
    {
        // On a fresh save, a touch does not skip the opening and no skip message is shown.
        StartGame();
        BeginAt(CGameApp.Stage.OPENING);
        Touch("HUDOpening/Black");
        Assert.IsType<CUIStageOpening>(CurrentStage);
        Assert.DoesNotContain("HUDOpening/SkipMsg", m_Player.Screen());

        // Sixty seconds, because the opening has to play out by itself on the first run.
        Assert.True(WaitFor(() => CurrentStage is CUIStageNewID, 60f), "the opening did not end at character select");
        EnterName("bob");

        // This start reads the same save, which now holds the seen opening and the name.
        StartGame();
        BeginAt(CGameApp.Stage.OPENING);
        Assert.Equal(CGlobal.GetStringValue("opening_skip"), Text("HUDOpening/SkipMsg"));
        Touch("HUDOpening/Black");
        // A further wait after the touch's own 0.2 s, so the stage switch that the skip starts has
        // completed.
        m_Player.Wait(0.2f);

        // It ends at SelectRole rather than NewID because the saved name means no name dialog is
        // needed.
        Assert.IsType<CUIStageSelectRole>(CurrentStage);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void PlayerName_EnteredTheFirstTime_RenamedLater()
    {
        StartGame();
        BeginAt(CGameApp.Stage.SELECT_CHARACTER);
        // With no saved name, character select opens the first-time input dialog.
        Assert.Equal(CGlobal.GetStringValue("newid_title"), Text("HUDInputDialog/MainText"));
        EnterName("bob");
        Assert.Equal("bob", Text(IDBox + "/IDName"));

        StartGame();
        BeginAt(CGameApp.Stage.SELECT_CHARACTER);
        // On the second start the saved name is loaded, so the stage goes straight to character
        // selection.
        Assert.IsType<CUIStageSelectRole>(CurrentStage);
        Assert.Equal("bob", Text(IDBox + "/IDName"));

        // the box keeps the old name; a bad word is refused and the old name comes back
        Touch(IDBox);
        // The keys add to the kept "bob", so "bobsuck" is confirmed and the word check refuses it.
        Type(KeyCode.S, KeyCode.U, KeyCode.C, KeyCode.K, KeyCode.Return);
        Assert.Equal(CGlobal.GetStringValue("newid_name_error"), Text("HUDComment/Anchor/MainText"));
        Touch(DialogOK);
        Assert.Equal("bob", Text(IDBox + "/IDName"));

        Touch(IDBox);
        // Three backspaces clear "bob" before "amy" is typed, and Return confirms it into both the
        // game info and the label.
        Type(KeyCode.Backspace, KeyCode.Backspace, KeyCode.Backspace, KeyCode.A, KeyCode.M, KeyCode.Y, KeyCode.Return);
        Assert.Equal("amy", CGameApp.App.gameinfo.Name);
        Assert.Equal("amy", Text(IDBox + "/IDName"));
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void PlayerName_RefusesBlankNonEnglishSpacesAndBadWords_WithTheirMessages()
    {
        StartGame();
        BeginAt(CGameApp.Stage.SELECT_CHARACTER);
        // Focuses the input box so that the typed keys go into it.
        Touch("HUDInputDialog/Input");

        // First an empty input is confirmed. Each refusal below checks its own message, and the
        // name stays "".
        AssertNameRefused("newid_input_error");
        // The text is set on the UIInput itself, because Player.Key only takes KeyCode values.
        GameObject.Find("HUDInputDialog/Input").GetComponent<UIInput>().text = "小明";
        AssertNameRefused("newid_input_english");
        Type(KeyCode.Space, KeyCode.Space);
        AssertNameRefused("newid_space_error");
        GameObject.Find("HUDInputDialog/Input").GetComponent<UIInput>().text = "BigShit";
        AssertNameRefused("newid_name_error");
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void PickCharacter_UnlockedGoesToLevelSelect_LockedToTheBuyScreen()
    {
        BeginAtSelectCharacter();

        Touch(Card + "1");
        Assert.IsType<CUIStageBuyChar>(CurrentStage);
        // Screen() lists each shown object with its position and sprite, so the whole line is
        // matched.
        Assert.Contains("HUDBuyChar/JobName (220,390) sprite \"JobCard_Buy_Job1\"", m_Player.Screen());
        Touch("HUDBuyChar/CancelBt");
        Assert.IsType<CUIStageSelectRole>(CurrentStage);

        // The unlocked card goes straight to level select and sets the current job.
        Touch(Card + "0");
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        Assert.Equal(CFight.eJOB.JOB_FIGHTER, CGameApp.App.gameinfo.CurrentJob);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void BuyCharacter_WithDiamonds_UnlocksItForPlay()
    {
        BeginAtSelectCharacter();
        // Read before the purchase so the price can be checked as a difference.
        int diamonds = CGameApp.App.gameinfo.Diamond;

        Touch(Card + "1");
        Touch("HUDBuyChar/BuyBt");

        Assert.True(CGameApp.App.gameinfo.IsUnlockJob(CFight.eJOB.JOB_ARCHER));
        Assert.Equal(diamonds - CGlobal.GameInfoTable.BuyCharDiamondPrice, CGameApp.App.gameinfo.Diamond);
        Assert.Equal(CGlobal.GetStringValue("buycharsucceed"), Text("HUDComment/Anchor/MainText"));
        // The top diamond label already shows the new total while the success dialog is still
        // open.
        Assert.Equal(CGameApp.App.gameinfo.Diamond.ToString(), Text("HUDSelectCharacter/Anchor_Top/UIAttr(Clone)/DiamondValue"));
        Touch(DialogOK);
        Touch(Card + "1");
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        Assert.Equal(CFight.eJOB.JOB_ARCHER, CGameApp.App.gameinfo.CurrentJob);
        Assert.Empty(m_Player.Exceptions);
    }

    // A YesNo dialog's Yes runs its callback (CommentComponent.OnOK)
    [Fact]
    public void BuyCharacter_TooFewDiamonds_YesOpensTheDiamondShop()
    {
        BeginAtSelectCharacter();
        // The console command sets the diamond count to 5, as the check at the end confirms.
        m_Player.Console("diamond 5");

        Touch(Card + "2");
        Touch("HUDBuyChar/BuyBt");
        // The message names the missing currency, and the OK button reads yesbt because this is a
        // YesNo dialog.
        Assert.Equal(string.Format(CGlobal.GetStringValue("moneynotenough"), CGlobal.GetStringValue("diamond")), Text("HUDComment/Anchor/MainText"));
        Assert.Equal(CGlobal.GetStringValue("yesbt"), Text("HUDComment/Anchor/OKText"));
        Touch(DialogOK);
        // Extra time for the Yes callback to bring up the diamond shop stage.
        m_Player.Wait(0.2f);

        Assert.IsType<CUIStageIAP>(CurrentStage);
        Assert.False(CGameApp.App.gameinfo.IsUnlockJob(CFight.eJOB.JOB_MAGE));
        // Neither the unlock nor the payment happened.
        Assert.Equal(5, CGameApp.App.gameinfo.Diamond);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void TryLockedCharacter_PlaysOnlyLevel1_1()
    {
        BeginAtSelectCharacter();
        Touch(Card + "2");
        // Trying a character sets it as the current job without unlocking it.
        Touch("HUDBuyChar/TrialBt");
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        Assert.Equal(CFight.eJOB.JOB_MAGE, CGameApp.App.gameinfo.CurrentJob);

        // even with the job's progress at 1-5, a locked job opens 1-1 only
        m_Player.Console("unlocklv 1 5");
        // Back to character select, so the trial is entered again with the new progress.
        Touch("HUDSelectLevel/Back");
        Touch(Card + "2");
        Touch("HUDBuyChar/TrialBt");
        Touch("HUDSelectLevel/CardGrid/LevelCardPanel(Clone)#1");
        // Touch returns null when nothing takes the touch, so the second sub-level card cannot be
        // chosen.
        Assert.Null(Touch("HUDSelectLevel/SubLevelCardGrid/SubLevelCardPanel(Clone)#1"));
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);

        Touch("HUDSelectLevel/SubLevelCardGrid/SubLevelCardPanel(Clone)#0");
        // The first sub-level card starts the fight within two seconds, and the level is then 1-1.
        Assert.True(WaitFor(() => CurrentStage is CUIStageFight, 2f), "1-1 did not start");
        Assert.Equal(1, CGameApp.App.gameinfo.CurrentLevel);
        Assert.Equal(1, CGameApp.App.gameinfo.CurrentSubLevel);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Options_ControlMusicSound_SavedAndShownOnTheNextStart()
    {
        StartGame();
        BeginAt(CGameApp.Stage.OPTION);
        // As asserted on the next start, ControlBt1 picks control type 1 (type_b), and MusicBt0
        // and SoundBt1 turn music and sound off.
        Touch("HUDOption/ControlBt1");
        Touch("HUDOption/MusicBt0");
        Touch("HUDOption/SoundBt1");
        // The menu music is muted as soon as it is switched off.
        Assert.Contains("music \"BGM_Menu\" mute", m_Player.Screen());
        Touch("HUDOption/BackBt");
        Assert.IsType<CUIStageComment>(CurrentStage);

        StartGame();
        // The mute is loaded from the save at start, before the options screen is opened.
        Assert.Contains("music \"BGM_Menu\" mute", m_Player.Screen());
        Assert.True(CGameApp.App.soundmute);
        BeginAt(CGameApp.Stage.OPTION);
        Assert.Equal(CGlobal.GetStringValue("type_b"), Text("HUDOption/ControlValue"));
        Assert.Equal(CGlobal.GetStringValue("off"), Text("HUDOption/MusicValue"));
        Assert.Equal(CGlobal.GetStringValue("off"), Text("HUDOption/SoundValue"));
        Assert.Equal(1, CGameApp.App.gameinfo.ControlType);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Help_ThreePagesThenBack()
    {
        StartGame();
        BeginAt(CGameApp.Stage.HELP);
        // Each touch on the background moves to the next teaching page sprite.
        Assert.Contains("HUDHelp/Background (400,240) sprite \"Novice_teaching_1\"", m_Player.Screen());
        Touch("HUDHelp/Background");
        Assert.Contains("sprite \"Novice_teaching_2\"", m_Player.Screen());
        Touch("HUDHelp/Background");
        Assert.Contains("sprite \"Novice_teaching_3\"", m_Player.Screen());
        // The touch on the third page closes help and removes its HUD entirely.
        Touch("HUDHelp/Background");

        Assert.IsType<CUIStageComment>(CurrentStage);
        Assert.DoesNotContain("HUDHelp", m_Player.Screen());
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Credits_PagesThenMainMenuBackToTheTitle()
    {
        StartGame();
        BeginAt(CGameApp.Stage.CREDITS);
        Assert.Equal(CGlobal.GetStringValue("credit_text1"), Text("HUDGameOver/Text1"));
        // Next moves to the page whose Text3 holds the third credit text.
        Touch("HUDGameOver/Next");
        Assert.Equal(CGlobal.GetStringValue("credit_text3"), Text("HUDGameOver/Text3"));
        Touch("HUDGameOver/MainMenu");
        // Time for the switch back to the title stage.
        m_Player.Wait(0.3f);

        Assert.IsType<CUIStageComment>(CurrentStage);
        Assert.Contains("HUDStart/StartGame", m_Player.Screen());
        Assert.Empty(m_Player.Exceptions);
    }

    // the character select of a player who has a name (the first-time name dialog answered)
    void BeginAtSelectCharacter()
    {
        // A fresh save, so the first-time name dialog is open and EnterName answers it.
        StartGame();
        BeginAt(CGameApp.Stage.SELECT_CHARACTER);
        EnterName("bob");
    }

    // types the name into the first-time name dialog; the hint that follows is closed
    void EnterName(string name)
    {
        Touch("HUDInputDialog/Input");
        foreach (char c in name)
        {
            // Unity's KeyCode values for lowercase letters and digits equal their ASCII codes ('a'
            // is 97, KeyCode.A), so only such names type correctly.
            m_Player.Key((KeyCode)c);
        }
        Touch("HUDInputDialog/OK");
        // A valid name brings up a hint dialog, which has to be closed before the stage takes
        // input again.
        Assert.Equal(CGlobal.GetStringValue("newid_hint_input"), Text("HUDComment/Anchor/MainText"));
        Touch(DialogOK);
        Assert.Equal(name, CGameApp.App.gameinfo.Name);
        // The first-input flag is cleared once a name is accepted.
        Assert.False(CGameApp.App.gameinfo.FirstInputPlayerName);
    }

    void AssertNameRefused(string message)
    {
        // Confirms whatever is in the input box, then expects its error dialog, stays at NewID,
        // and checks that nothing was stored as the name.
        Touch("HUDInputDialog/OK");
        Assert.Equal(CGlobal.GetStringValue(message), Text("HUDComment/Anchor/MainText"));
        Touch(DialogOK);
        Assert.IsType<CUIStageNewID>(CurrentStage);
        Assert.Equal("", CGameApp.App.gameinfo.Name);
    }

    void Type(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            m_Player.Key(key);
        }
    }
}
