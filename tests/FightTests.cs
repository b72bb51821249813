/*
 * Plays level choice, the tutorial and fights the way a player would, through GameTest's player.
 * It touches UI paths (a second number is how long the touch is held), runs console commands and
 * waits in game time, then asserts on CGameStage, its systems, the result screen and the text dump
 * from m_Player.Screen(). Fights start through StartLevel, which unlocks the level with a console
 * command and then touches the two level-select cards. Until repeats a step while play runs, with
 * a time limit, and PickUp records the run's values before touching a reward, then checks what
 * that kind changed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

using eTutorialState = CTutorialLevel.eTutorialState;

// Choosing a level, the tutorial and the fight (CGameStage), through the fight screen's buttons.
public class FightTests : GameTest
{
    /// <summary>
    /// A "#n" suffix picks one of these clones. Stage cards go by level number, since #0 is the
    /// tutorial, and sub-level cards go by sublevel - 1.
    /// </summary>
    const string LevelCard = "HUDSelectLevel/CardGrid/LevelCardPanel(Clone)";
    const string SubLevelCard = "HUDSelectLevel/SubLevelCardGrid/SubLevelCardPanel(Clone)";

    [Fact]
    public void ChooseLevel_StarsQuestIcons_LockedLevelsGreyedAndClosed()
    {
        StartGame();
        BeginAt(CGameApp.Stage.SELECT_LEVEL);
        // a new player has only the tutorial: the five stages are greyed, a touch on one opens nothing
        Assert.Equal(5, Count(m_Player.Screen(), LevelCard + "/GrayBox "));
        // The touch on the locked stage is expected to land on its grey cover, not on the card.
        Assert.Equal(LevelCard + "/GrayBox", Touch(LevelCard + "#1"));
        Assert.False(Shows(SubLevelCard), "a locked stage opened");

        // open to 1-5, with two stars on 1-1
        m_Player.Console("unlocklv 1 5");
        // Both indexes start at 0, so [0, 0] is level 1-1. Its two stars should give two gold
        // stars and one silver on card 0.
        CGameApp.App.gameinfo.CurrentJobInfo.LevelRecord[0, 0].Star = 2;
        BeginAt(CGameApp.Stage.SELECT_LEVEL);
        // Unlocking stage 1 leaves 4 of the 5 stage cards grey.
        Assert.Equal(4, Count(m_Player.Screen(), LevelCard + "/GrayBox "));
        Touch(LevelCard + "#1");
        string screen = m_Player.Screen();
        Assert.Equal(new[] { "Hurdle scoring_StarGold", "Hurdle scoring_StarGold", "Hurdle scoring_StarSlive" },
            new[] { "star1", "star2", "star3" }.Select(star => CardSprite(0, star)));
        Assert.Equal("Hurdle scoring_StarSlive", CardSprite(1, "star1"));
        // Card 2 is level 1-3, card 4 is 1-5 and card 9 is 1-10, since sub-level cards start at 0.
        Assert.Equal("Item_Necklace", CardSprite(2, "QuestCollection"));
        Assert.Equal("Quest_Time", CardSprite(4, "QuestTime"));
        Assert.Equal("Quest_Boss", CardSprite(9, "QuestBoss"));
        // past 1-5 the levels are greyed and closed
        Assert.Equal(5, Count(screen, "sprite \"Crossing02\""));
        // Card #5 is level 1-6, the first locked one. Touching it yields null, and the level
        // select stays open.
        Assert.Null(Touch(SubLevelCard + "#5"));
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);

        Touch(SubLevelCard + "#4");
        Assert.True(WaitFor(() => CGameStage.Inst != null && CurrentStage is CUIStageFight, 2f), "no fight");
        // Card #4 was touched, and m_SubLevelID starts at 1, so it reads 5.
        Assert.Equal(5, CGameStage.Inst.gamelevel.m_SubLevelID);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Tutorial_GuidedStepsPlayToTheirEnd_ExitUnlocksTheFirstStage()
    {
        StartGame();
        BeginAt(CGameApp.Stage.SELECT_LEVEL);
        Touch(LevelCard + "#0");
        // Waiting for the Normal state makes sure the tutorial stage has been set up before its
        // fields are read.
        Assert.True(WaitFor(() => CGameStage.Inst != null && CGameStage.Inst.gamestate == CGameStage.eGameState.Normal, 2f), "no tutorial");
        CGameStage stage = CGameStage.Inst;
        CTutorialLevel tutorial = stage.TutorialLevel;
        CPlayer player = stage.MainPlayer;
        Assert.Equal(CGlobal.GetStringValue("tutorial_start"), Text("HUDFight/HUDMessage"));

        Touch("HUDFight/Black");
        Assert.Equal(eTutorialState.forward, tutorial.m_TutorialState);
        // Holding right for 4 s ends the forward step, and holding left for 2 s ends the backward
        // step.
        Touch("HUDFight/MoveRight", 4f);
        Assert.Equal(eTutorialState.backward, tutorial.m_TutorialState);
        Touch("HUDFight/MoveLeft", 2f);
        Assert.Equal(eTutorialState.changelineup, tutorial.m_TutorialState);
        Touch("HUDFight/ChangeLineUp");
        Assert.True(WaitFor(() => tutorial.m_TutorialState == eTutorialState.changelinedown, 1f), "no lane change up");
        // The second of play after each lane change lets it finish before the next input.
        m_Player.Wait(1f);
        Touch("HUDFight/ChangeLineDown");
        Assert.True(WaitFor(() => tutorial.m_TutorialState == eTutorialState.dash, 1f), "no lane change down");
        m_Player.Wait(1f);
        Touch("HUDFight/MoveRight");
        // Two right touches in quick succession start a dash.
        Touch("HUDFight/MoveRight");
        Assert.True(player.IsDashing(), "no dash");
        Assert.True(WaitFor(() => tutorial.m_TutorialState == eTutorialState.pause, 1f), "the dash step did not end");
        m_Player.Wait(0.5f);
        Touch("HUDFight/Black");

        // the slime, by the sword
        Assert.Equal(eTutorialState.melee, tutorial.m_TutorialState);
        Touch("HUDFight/AttackShort");
        Touch("HUDFight/MoveRight", 1.5f);
        // Swings every half second until the melee step ends, which takes the first kill.
        Until(() => tutorial.m_TutorialState != eTutorialState.melee, () => Touch("HUDFight/AttackShort", 0f, 0.5f));
        Assert.Equal(1, stage.GameStageInfo.KillCount);

        // the fireball, hit back when it waits before the player, until it kills its shooter
        Assert.Equal(eTutorialState.counterAttack, tutorial.m_TutorialState);
        Until(() => tutorial.m_TutorialState != eTutorialState.counterAttack, () =>
        {
            // Touches the black overlay only when the shooter is dead (kill 2) or no fireball is
            // flying. Otherwise it swings when a fireball is at most 160.5 units to the player's
            // right, or anywhere to the left.
            if (Shows("HUDFight/Black") && (stage.GameStageInfo.KillCount == 2 || stage.FlyItemList.Count == 0))
            {
                Touch("HUDFight/Black");
            }
            else if (stage.FlyItemList.Any(f => f.transform.position.x - player.transform.position.x <= 160.5f))
            {
                Touch("HUDFight/AttackShort", 0.25f);
            }
        });
        Assert.Equal(2, stage.GameStageInfo.KillCount);

        // the slime on the back lane, by shots that cost energy
        Assert.Equal(eTutorialState.range, tutorial.m_TutorialState);
        Touch("HUDFight/AttackLong", 0f, 0.5f);
        // One shot is fired, then the lane changes, so AtFirstLine being false means the player is
        // on the back lane.
        Touch("HUDFight/ChangeLineUp", 0f, 0.5f);
        Assert.False(player.AtFirstLine);
        Until(() => tutorial.m_TutorialState != eTutorialState.range, () => Touch("HUDFight/AttackLong", 0f, 0.5f));
        Assert.True(player.FightAttr.AmmoNum < player.FightAttr.MaxAmmoNum, "the shots cost no energy");

        // the charge: held past the charge time, then near the slime
        Assert.Equal(eTutorialState.charge, tutorial.m_TutorialState);
        int ammo = player.FightAttr.AmmoNum;
        // Holding 0.2 s past m_ChargeTime makes the attack a charge. Energy should then drop by
        // exactly the charge skill's m_AmmoCost.
        Touch("HUDFight/AttackShort", CGlobal.PCJobTable.m_ChargeTime + 0.2f);
        Assert.Equal(ammo - player.FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_CHARGE, false).m_AmmoCost, player.FightAttr.AmmoNum);
        Until(() => tutorial.m_TutorialState != eTutorialState.charge, () =>
        {
            // While any monster is more than 100 units to the right, the player walks half a
            // second toward it; otherwise the player charges again.
            if (stage.MonsterSystem.Data.Values.Any(m => m.transform.position.x - player.transform.position.x > 100f))
            {
                Touch("HUDFight/MoveRight", 0.5f);
            }
            else
            {
                Touch("HUDFight/AttackShort", CGlobal.PCJobTable.m_ChargeTime + 0.2f);
            }
        });
        Assert.Equal(4, stage.GameStageInfo.KillCount);

        // the treasure box: shot open, its reward picked up by a touch
        Assert.Equal(eTutorialState.box, tutorial.m_TutorialState);
        Touch("HUDFight/Black");
        // Shoots until the box drops a reward. The 1.5 s wait lets the reward settle before it is
        // touched by its object name, i_001.
        Until(() => stage.RewardList.Count > 0, () => Touch("HUDFight/AttackLong", 0f, 0.5f));
        m_Player.Wait(1.5f);
        Assert.Null(Touch("i_001"));
        Assert.True(WaitFor(() => tutorial.m_TutorialState == eTutorialState.sp, 3f), "the box step did not end");
        Assert.Empty(stage.RewardList);

        // the special attack, then the four slimes around
        int sp = CGameApp.App.gameinfo.CurrentJobSpAttack;
        Touch("HUDFight/SpAttack");
        m_Player.Wait(1.5f);
        // Using the special attack takes exactly one SP.
        Assert.Equal(sp - 1, CGameApp.App.gameinfo.CurrentJobSpAttack);
        Assert.True(player.Invincible, "the fighter's special attack gave no invincibility");
        // Charges, turns left with a 0.1 s touch, then charges again, to reach slimes on both
        // sides.
        Touch("HUDFight/AttackShort", CGlobal.PCJobTable.m_ChargeTime + 0.2f, 0.5f);
        Touch("HUDFight/MoveLeft", 0.1f);
        Touch("HUDFight/AttackShort", CGlobal.PCJobTable.m_ChargeTime + 0.2f);
        Assert.True(WaitFor(() => tutorial.m_TutorialState == eTutorialState.finish, 5f), "the slimes are not beaten");
        m_Player.Wait(0.5f);
        Assert.Equal(CGlobal.GetStringValue("tutorial_finish"), Text("HUDFight/HUDMessage"));

        Touch("HUDFight/Exit/ExitBt");
        Assert.IsType<CUIStageSelectLevel>(CurrentStage);
        CJobInfo job = CGameApp.App.gameinfo.CurrentJobInfo;
        Assert.True(job.ClearTutorial);
        Assert.True(job.IsUnlockLevel(1, 1));
        string screen = m_Player.Screen();
        // The tutorial card shows Clear, and only stages 2 to 5 stay grey.
        Assert.Contains(LevelCard + "/Clear ", screen);
        Assert.Equal(4, Count(screen, LevelCard + "/GrayBox "));

        // the mage charges on the sword button too
        CGameApp.App.gameinfo.CurrentJob = CFight.eJOB.JOB_MAGE;
        BeginFight(1, 2);
        player = CGameStage.Inst.MainPlayer;
        ammo = player.FightAttr.AmmoNum;
        // The charge is made through m_Player.Touch here, with no wait after it, so the pose and
        // energy are read while the charge is still under way.
        m_Player.Touch("HUDFight/AttackShort", CGlobal.PCJobTable.m_ChargeTime + 0.2f);
        Assert.Equal(CCharacter.ePoseState.CHARGEATTACK, player.PoseState);
        Assert.Equal(ammo - player.FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_CHARGE, false).m_AmmoCost, player.FightAttr.AmmoNum);

        // her laser (attack 2) turns with her before it shows
        Assert.True(WaitFor(() => player.IsControlable(), 2f), "the charge did not end");
        player.Attack2();
        // FaceTo(false) is called after Attack2 and before the laser shows; the laser still has to
        // be up half a second later.
        player.FaceTo(false);
        m_Player.Wait(0.5f);
        Assert.True(player.IsLaserAttacking(), "no laser");
        player.EndAttack2();
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Fight_PotionEnergyAndSp_OnTheFightScreen_MonstersWalkAttackAndDie()
    {
        StartGame();
        // The upgrade command gives the potion, so PotionState starts at 2 and drops to 1 once the
        // potion is used.
        m_Player.Console("upgrade");
        StartLevel(1, 2);
        CGameStage stage = CGameStage.Inst;
        CPlayer player = stage.MainPlayer;
        CGameInfo info = CGameApp.App.gameinfo;

        // the monsters come and hit; the potion (an upgrade) fills the HP once
        Assert.Equal(2, stage.uifightstage.PotionState);
        // Waits up to 30 s for a monster to do any damage, so the potion has HP to fill.
        Assert.True(WaitFor(() => player.FightAttr.HP < player.FightAttr.MaxHP, 30f), "no monster hit the player");
        Touch("HUDFight/PotionSlot");
        Assert.Equal(player.FightAttr.MaxHP, player.FightAttr.HP);
        Assert.Equal(1, stage.uifightstage.PotionState);
        Assert.Equal("Blood_syrup_04", Sprite("HUDFight/PotionItem"));

        // and die under the sword
        Until(() => stage.GameStageInfo.KillCount > 0, () => Touch("HUDFight/AttackShort", 0f, 0.3f));
        Assert.Equal(stage.GameStageInfo.KillCount.ToString(), Text("HUDFight/KillCount"));

        // attack 2 takes the last energy, then says it is out
        m_Player.Console("ammo 1");
        Touch("HUDFight/AttackLong", 0f, 0.6f);
        Assert.Equal(0, player.FightAttr.AmmoNum);
        Touch("HUDFight/AttackLong");
        Assert.Equal(CGlobal.GetStringValue("outofenergy"), Text("HUDFight/HUDMessage"));

        // each special attack takes one SP, then it says there is none
        int sp = info.CurrentJobSpAttack;
        // Each special attack touch waits a second. UseSP must then equal the SP the player had at
        // the start.
        Until(() => info.CurrentJobSpAttack == 0, () => Touch("HUDFight/SpAttack", 0f, 1f));
        Assert.Equal(sp, stage.GameStageInfo.UseSP);
        Touch("HUDFight/SpAttack");
        Assert.Equal(CGlobal.GetStringValue("outofsp"), Text("HUDFight/HUDMessage"));

        // a monster sent forward while it walks to a place goes on forward; frozen, it moves again when it waits
        int type = CGlobal.MonsterTable.Values.First(m => m.m_Type == 0 && m.m_MoveSpeed > 0).m_ID;
        stage.MonsterSystem.AutoSpawnDisabled = true;
        stage.MonsterSystem.DespawnAll();
        CMonster mob = stage.MonsterSystem.Get(stage.MonsterSystem.Spawn(type, player.transform.position.x + 200f, !player.AtFirstLine, false));
        // With its AI off, only the calls below move it. Moving to a place and being sent forward
        // must still carry it more than 10 units within half a second.
        mob.DisableAI = true;
        float x = mob.transform.position.x;
        mob.MoveThere(x + 100f);
        mob.EnableMoveForward(true);
        m_Player.Wait(0.5f);
        Assert.True(mob.transform.position.x > x + 10f, "the monster stopped");
        mob.ChangeState(CCharacter.ePoseState.WAIT, true);
        mob.ChangeState(CCharacter.ePoseState.FREEZE1);
        // Freezing between two forced WAIT states must not leave its animated sprite paused.
        mob.ChangeState(CCharacter.ePoseState.WAIT, true);
        Assert.False(mob.RootGameObject.transform.GetComponentInChildren<tk2dAnimatedSprite>().Paused, "the monster stayed frozen");

        // the screen's buttons hidden and shown again: one by its name, then all
        stage.uifightstage.HideInput("GamePause");
        Assert.False(Shows("HUDFight/GamePause"));
        stage.uifightstage.ShowInput("GamePause");
        Assert.True(Shows("HUDFight/GamePause"), "the hidden button stayed hidden");
        // Hiding every input and showing them all again must restore a button that was hidden by
        // name just before.
        stage.uifightstage.HideAllInput();
        stage.uifightstage.ShowAllInput();
        Assert.True(Shows("HUDFight/GamePause"), "the hidden buttons stayed hidden");
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Fight_TreasureBoxBreaks_RewardsOfEachKindPickedUpByATouch()
    {
        StartGame();
        StartLevel(1, 2);
        CGameStage stage = CGameStage.Inst;
        CPlayer player = stage.MainPlayer;
        stage.MonsterSystem.AutoSpawnDisabled = true;
        // Energy stays at 0 while the player is moved and changes lane, then 10 allows the shots
        // at the box.
        m_Player.Console("ammo 0");

        // the level's first box, shot open from its lane
        CMonster box = stage.MonsterSystem.Data.Values.First(m => m.FightAttr.DataEntry.m_Type == (int)CMonster.eMobType.TBOX);
        // Places the player 250 units before the box. With only two lanes, one lane change lines
        // the player up with the box when they differ.
        player.Teleport(box.transform.position.x - 250f, player.transform.position.y);
        if (box.AtFirstLine != player.AtFirstLine)
        {
            Touch("HUDFight/ChangeLineUp", 0f, 0.5f);
        }
        m_Player.Console("ammo 10");
        Until(() => stage.RewardList.Count > 0, () => Touch("HUDFight/AttackLong", 0f, 0.5f));
        // Breaking the box does not count as a kill.
        Assert.Equal(0, stage.GameStageInfo.KillCount);
        m_Player.Wait(1f);
        // Moves to 100 units before the first reward, then touches and checks it by its own kind.
        player.Teleport(stage.RewardList[0].gameobject.transform.position.x - 100f, player.transform.position.y);
        m_Player.Wait(0.1f);
        PickUp(stage.RewardList[0].Type);

        // one of each kind, dropped before the player
        CDamageUnit hit = new CDamageUnit(CFight.eFightObjType.MOB);
        hit.Damage = 100;
        // A 100-damage hit from a monster leaves HP below the maximum, so the HP reward has
        // something to fill, and energy 0 lets the Ammo reward show its increase.
        player.OnHit(hit);
        m_Player.Console("ammo 0");
        foreach (CReward.eReward kind in new[] { CReward.eReward.Money, CReward.eReward.MoreMoney, CReward.eReward.HP, CReward.eReward.Ammo,
            CReward.eReward.AddTime, CReward.eReward.SpAttackCount, CReward.eReward.Diamond, CReward.eReward.CollectionItem1,
            CReward.eReward.CollectionItem2, CReward.eReward.CollectionItem3 })
        {
            CReward reward = new CReward();
            // Each kind is placed 60 units ahead on the player's lane, added to RewardList by
            // hand, then picked up before the next one.
            reward.Init(kind, player.transform.position.x + 60f, player.AtFirstLine);
            stage.RewardList.Add(reward);
            PickUp(kind);
        }
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Fight_CollectionQuest_MonstersDropItems_TheExitOpensWhenEnoughArePicked()
    {
        StartGame();
        StartLevel(1, 3);
        CGameStage stage = CGameStage.Inst;
        CPlayer player = stage.MainPlayer;
        CollectionQuest quest = stage.gamelevel.m_CollectionQuestSetting;
        stage.MonsterSystem.AutoSpawnDisabled = true;
        stage.MonsterSystem.DespawnAll();

        // the exit is shut
        player.Teleport(stage.Scene.LevelDistance - 100f, player.transform.position.y);
        Touch("HUDFight/MoveRight", 2f);
        Assert.IsType<CUIStageFight>(CurrentStage);
        Assert.True(player.transform.position.x < stage.Scene.LevelDistance, "the player left through a shut exit");

        // its monsters, beaten before the player, drop the items now and then
        player.Teleport(1500f, player.transform.position.y);
        int[] items = stage.QuestSystem.CollectionItemNum;
        // Item IDs start at 1, while CollectionItemNum starts at 0, hence m_ItemID - 1.
        Until(() => items[quest.m_ItemID - 1] >= quest.m_ItemNum, () =>
        {
            // Each round does one thing: picks up a lying reward, spawns a quest monster 80 units
            // ahead, walks toward a monster more than 90 units off, or else swings.
            CMonster mob = stage.MonsterSystem.Data.Values.FirstOrDefault(m => m.FightAttr.TypeID == quest.m_MonsterID && m.FightAttr.HP > 0);
            if (stage.RewardList.Count > 0)
            {
                m_Player.Wait(1f);
                Touch("i_001");
            }
            else if (mob == null)
            {
                stage.MonsterSystem.Get(stage.MonsterSystem.Spawn(quest.m_MonsterID, player.transform.position.x + 80f, player.AtFirstLine, false)).FaceTo(false);
            }
            else if (mob.transform.position.x - player.transform.position.x > 90f)
            {
                Touch("HUDFight/MoveRight", 0.2f);
            }
            else
            {
                Touch("HUDFight/AttackShort", 0f, 0.3f);
            }
        });
        Assert.Equal(quest.m_ItemNum.ToString(), Text("HUDFight/CollectionPanel/CollectionItemCount").Trim());

        // With enough items, the same walk now reaches the result screen with the pass message.
        player.Teleport(stage.Scene.LevelDistance - 100f, player.transform.position.y);
        Touch("HUDFight/MoveRight", 2f);
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear, 1f), "the exit stayed shut");
        Assert.Equal(CGlobal.GetStringValue("clear_pass"), Text("HUDClear/Message"));
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Level_StartsWithThePlayerInPlace_MonstersSpawn()
    {
        StartGame();
        StartLevel(1, 2);
        CGameStage stage = CGameStage.Inst;
        CPlayer player = stage.MainPlayer;
        Assert.Equal(CScene.InitPoint.x, player.transform.position.x);
        Assert.True(player.AtFirstLine);
        Assert.Equal(stage.gamelevel.m_Distance, stage.Scene.LevelDistance);
        // Loading takes some of the level's time, so up to 3 s may already be gone.
        Assert.InRange(stage.GameStageInfo.Time, stage.gamelevel.m_MaxTime - 3f, stage.gamelevel.m_MaxTime);
        Assert.Contains("pc1/pc1 ", m_Player.Screen());

        // Waits up to 10 s for at least two ordinary monsters (type 0), then checks that at least
        // two screen lines show a mob.
        Assert.True(WaitFor(() => stage.MonsterSystem.Data.Values.Count(m => m.FightAttr.DataEntry.m_Type == 0) >= 2, 10f), "no monsters spawned");
        Assert.True(Count(m_Player.Screen(), "/mob") >= 2, "the monsters are not shown");

        // the scene loaded again, a boss stage's after a level's: the new far layer takes the fade, both halves
        // of a layer fade, and the old exit's blink goes with the exit
        CScene scene = stage.Scene;
        scene.TweenAlpha(1, 1, 0);
        scene.LoadScene(2, 10);
        Assert.Null(scene.ExitBlink);
        scene.TweenAlpha(1, 0, 0);
        m_Player.Wait(0.1f);
        Assert.DoesNotContain("Far(Clone)", m_Player.Screen());
        // m_NearNext is not public, so it is read through reflection. Its first batched sprite's
        // alpha must reach 0 with the rest of the layer.
        tk2dStaticSpriteBatcher nearNext = (tk2dStaticSpriteBatcher)typeof(CScene).GetField("m_NearNext", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scene);
        Assert.Equal(0f, nearNext.batchedSprites[0].color.a);
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Level_ExitOrBeatenBoss_ClearsIt_AndOpensTheResult()
    {
        StartGame();
        StartLevel(1, 2);
        CPlayer player = CGameStage.Inst.MainPlayer;
        player.Teleport(CGameStage.Inst.Scene.LevelDistance - 100f, player.transform.position.y);
        Touch("HUDFight/MoveRight", 2f);
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear, 1f), "no result at the exit");
        Assert.Equal(CGlobal.GetStringValue("clear_pass"), Text("HUDClear/Message"));
        // The result screen leaves the stage paused, and the next level is unlocked.
        Assert.True(CGameStage.Inst.pause);
        Assert.True(CGameApp.App.gameinfo.CurrentJobInfo.IsUnlockLevel(1, 3));

        // a boss level has no exit: beating the boss sprays the bonus, its time runs out, then the result
        StartLevel(2, 10);
        CGameStage stage = CGameStage.Inst;
        player = stage.MainPlayer;
        // A boss level cannot be left by walking.
        Assert.False(stage.Scene.PlayerOutable);
        Touch("HUDFight/SpAttack", 0f, 1.5f);
        // Starts 50 units before BossTriggerPosition and walks right, then allows BossTriggerTime
        // plus a second for the boss fight to begin.
        player.Teleport(CGlobal.GameInfoTable.BossTriggerPosition - 50f, player.transform.position.y);
        Touch("HUDFight/MoveRight", 1f);
        Assert.True(WaitFor(() => stage.BossSystem.Enable, CGlobal.GameInfoTable.BossTriggerTime + 1f), "the boss fight did not start");
        Assert.True(Shows("HUDFight/BossHealth"), "no boss HP bar");
        CDamageUnit hit = new CDamageUnit(CFight.eFightObjType.PC);
        hit.Damage = 1000000;
        // Hits the boss until its HP is gone. RewardList must then hold exactly BossBonusNumber
        // rewards, so nothing else may be lying there.
        Until(() => stage.BossSystem.HPPercent <= 0f, () => stage.BossSystem.OnHit(hit));
        Assert.Equal(CGlobal.GameInfoTable.BossBonusNumber, stage.RewardList.Count);
        // (the boss's fall runs a second at quarter speed)
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear, CGlobal.GameInfoTable.BossBonusTime + 5f), "no result after the boss");
        Assert.Equal(CGlobal.GetStringValue("clear_pass"), Text("HUDClear/Message"));
        int time, score;
        stage.GetStageScore(out time, out score);
        Assert.True(score >= CGlobal.GameInfoTable.BossKillScoreRatio, "no boss score");
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Level_DeathAndTimeOut_OpenTheirFailResults()
    {
        StartGame();
        StartLevel(1, 2);
        CGameStage stage = CGameStage.Inst;
        CDamageUnit hit = new CDamageUnit(CFight.eFightObjType.MOB);
        hit.Damage = 1000000;
        // The lethal hit stops spawning at once, and the fail result follows within 3 s with the
        // player in the DEAD pose.
        stage.MainPlayer.OnHit(hit);
        Assert.Equal(CGameStage.eGameState.Dead, stage.gamestate);
        Assert.True(stage.MonsterSystem.AutoSpawnDisabled);
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear, 3f), "no result after death");
        Assert.Equal(CGlobal.GetStringValue("clear_levelfail"), Text("HUDClear/Message"));
        Assert.Equal(CCharacter.ePoseState.DEAD, stage.MainPlayer.PoseState);

        StartLevel(1, 2);
        stage = CGameStage.Inst;
        // With one second left, the fight must still run after half a second and end within the
        // next second. Time stops at 0, and the player is not killed by the timeout.
        stage.GameStageInfo.Time = 1f;
        m_Player.Wait(0.5f);
        Assert.IsType<CUIStageFight>(CurrentStage);
        Assert.True(WaitFor(() => CurrentStage is CUIStageClear, 1f), "no result at time out");
        Assert.Equal(CGlobal.GetStringValue("clear_timeout"), Text("HUDClear/Message"));
        Assert.Equal(0f, stage.GameStageInfo.Time);
        Assert.False(stage.MainPlayer.IsDead());
        Assert.Empty(m_Player.Exceptions);
    }

    [Fact]
    public void Restart_PutsTheRunBackToItsStart()
    {
        StartGame();
        StartLevel(2, 10);
        CGameStage stage = CGameStage.Inst;
        CPlayer player = stage.MainPlayer;
        // Energy is recorded before the run changes it. The special attack, the shot, the lane
        // change, the boss start and Money = 100 must all be undone by the restart.
        int ammo = player.FightAttr.AmmoNum;
        Touch("HUDFight/SpAttack", 0f, 1.5f);
        Touch("HUDFight/AttackLong", 0f, 0.5f);
        player.Teleport(CGlobal.GameInfoTable.BossTriggerPosition - 50f, player.transform.position.y);
        Touch("HUDFight/ChangeLineUp");
        Touch("HUDFight/MoveRight", 1f);
        Assert.True(WaitFor(() => stage.BossSystem.Enable, CGlobal.GameInfoTable.BossTriggerTime + 1f), "the boss fight did not start");
        stage.GameStageInfo.Money = 100;
        System.Collections.Generic.List<CMonster> before = stage.MonsterSystem.Data.Values.ToList();
        Assert.NotEmpty(before);

        Touch("HUDFight/GamePause");
        Touch("HUDPause/PausePanel/Restart");
        Assert.IsType<CUIStageFight>(CurrentStage);
        // The restart reuses the same CGameStage instead of making a new one.
        Assert.Same(stage, CGameStage.Inst);
        Assert.Equal(CScene.InitPoint.x, player.transform.position.x);
        Assert.True(player.AtFirstLine);
        Assert.False(player.Invincible);
        Assert.Equal(ammo, player.FightAttr.AmmoNum);
        Assert.Equal(0, stage.GameStageInfo.Money);
        Assert.Equal(0, stage.GameStageInfo.UseSP);
        Assert.InRange(stage.GameStageInfo.Time, stage.gamelevel.m_MaxTime - 0.5f, stage.gamelevel.m_MaxTime);
        Assert.False(stage.BossSystem.Enable);
        Assert.Equal(1f, stage.BossSystem.HPPercent);
        Assert.False(Shows("HUDFight/BossHealth"));
        // Compared by reference, no monster from before the restart may still be in MonsterSystem.
        Assert.Empty(stage.MonsterSystem.Data.Values.Intersect(before));
        Assert.Empty(stage.FlyItemList);
        Assert.Equal(CGameStage.eGameState.Normal, stage.gamestate);
        Assert.Empty(m_Player.Exceptions);
    }

    // the fight of that level as the player starts it: its stage's card, then its own card on the level select
    void StartLevel(int level, int sublevel)
    {
        // Unlocks up to that level first, so its cards can be touched.
        m_Player.Console("unlocklv " + level + " " + sublevel);
        BeginAt(CGameApp.Stage.SELECT_LEVEL);
        Touch(LevelCard + "#" + level);
        Touch(SubLevelCard + "#" + (sublevel - 1));
        // Allows 3 s for the fight to load and reach the Normal state.
        Assert.True(WaitFor(() => CGameStage.Inst != null && CGameStage.Inst.gamestate == CGameStage.eGameState.Normal, 3f), "the fight did not start");
    }

    /// <summary>
    /// Holds the touch for seconds, waits wait seconds of play, and returns what the touch gave.
    /// </summary>
    string Touch(string path, float seconds, float wait)
    {
        string hit = Touch(path, seconds);
        m_Player.Wait(wait);
        return hit;
    }

    // a touch on the reward lying there, and what that kind gives
    void PickUp(CReward.eReward kind)
    {
        CGameStage stage = CGameStage.Inst;
        CGameStageInfo run = stage.GameStageInfo;
        CPlayerFightAttr attr = stage.MainPlayer.FightAttr;
        CGameInfo info = CGameApp.App.gameinfo;
        GameInfoTable table = CGlobal.GameInfoTable;
        // Records the run's values before the touch. CollectionItemNum is cloned so the counts
        // before the pickup can be compared with those after.
        int money = run.Money, diamond = run.Diamond, ammo = attr.AmmoNum, sp = info.CurrentJobSpAttack, getSp = run.GetSP;
        float time = run.Time;
        int[] items = (int[])stage.QuestSystem.CollectionItemNum.Clone();
        Reward amount = stage.gamelevel.m_Reward;

        Assert.Null(Touch("i_001"));
        Assert.Empty(stage.RewardList);
        // Assert.False on a GameObject uses Unity's bool conversion, which is false when the
        // object is gone, so the reward must have left the scene.
        Assert.False(GameObject.Find("i_001"), kind + " was not picked up");
        switch (kind)
        {
            case CReward.eReward.Money:
                // The amount must lie within m_Money ± m_MoneyOffset, for example 80 to 120 for
                // 100 ± 20. MoreMoney multiplies both ends by TreasureBoxMoneyRatio, so a ratio of
                // 3 gives 240 to 360.
                Assert.InRange(run.Money - money, amount.m_Money - amount.m_MoneyOffset, amount.m_Money + amount.m_MoneyOffset);
                break;
            case CReward.eReward.MoreMoney:
                Assert.InRange(run.Money - money, (amount.m_Money - amount.m_MoneyOffset) * table.TreasureBoxMoneyRatio, (amount.m_Money + amount.m_MoneyOffset) * table.TreasureBoxMoneyRatio);
                break;
            case CReward.eReward.HP:
                Assert.Equal(attr.MaxHP, attr.HP);
                break;
            case CReward.eReward.Ammo:
                // Energy is capped at MaxAmmoNum. For example, 8 energy plus a reward of 5 with a
                // maximum of 10 gives 10.
                Assert.Equal(System.Math.Min(ammo + table.Reward_Ammo, attr.MaxAmmoNum), attr.AmmoNum);
                break;
            case CReward.eReward.AddTime:
                // The clock keeps running during the touch, so the gain can fall up to half a
                // second short of Reward_Time.
                Assert.InRange(run.Time - time, table.Reward_Time - 0.5f, table.Reward_Time);
                break;
            case CReward.eReward.SpAttackCount:
                // The SP count is capped at the job's maximum, but GetSP counts the whole reward.
                Assert.Equal(System.Math.Min(sp + table.Reward_SpAttack, info.CurrentJobSpAttackMax), info.CurrentJobSpAttack);
                Assert.Equal(getSp + table.Reward_SpAttack, run.GetSP);
                break;
            case CReward.eReward.Diamond:
                Assert.Equal(diamond + table.Reward_Diamond, run.Diamond);
                break;
            default:
                // The kind's offset from CollectionItem1 is the index into CollectionItemNum.
                int n = kind - CReward.eReward.CollectionItem1;
                Assert.Equal(items[n] + 1, stage.QuestSystem.CollectionItemNum[n]);
                break;
        }
    }

    // does that until the condition holds, for at most a minute of play
    void Until(System.Func<bool> condition, System.Action step)
    {
        // Checks the condition, then fails if 60 s of game time have passed, waits 0.02 s and runs
        // the step, so the step never runs once the condition holds. The 0.1 s after success lets
        // the last step settle.
        for (float t = Time.time + 60f; !condition(); step())
        {
            Assert.True(Time.time < t, "gave up waiting");
            m_Player.Wait(0.02f);
        }
        m_Player.Wait(0.1f);
    }

    // a sprite on the n-th sub-level card
    static string CardSprite(int n, string child)
    {
        // Children of the sub-level grid are taken in order from 0, and the named child's UISprite
        // gives its sprite name.
        return GameObject.Find("HUDSelectLevel/SubLevelCardGrid").transform.GetChild(n).FindChild(child).GetComponent<UISprite>().spriteName;
    }

    static int Count(string text, string part)
    {
        // Counts the dump's lines that contain the fragment, so a fragment that appears twice on
        // one line counts once.
        return text.Split('\n').Count(line => line.Contains(part));
    }
}
