using System.Collections.Generic;
using UnityEngine;
using Xunit;

using eFightObjType = CFight.eFightObjType;
using eAttackType = CFight.eAttackType;

// The rules the fight and its screens rest on, through the game's own code.
public class RuleTests : GameTest
{
    [Fact]
    public void Fight_NormalDamageCount_LevelDefenceRatesHitsClampAndBossCap()
    {
        // level 2-3 is the 13th level: a PC's normal hit loses 5 x 13, a mob's hit on the PC gains 10 x 13
        Assert.Equal(200 - 65 - 30, CFight.NormalDamageCount(200, 30, 1000, 2, 3, eFightObjType.PC, eFightObjType.MOB, eAttackType.ATKTYPE_ATK1, 1, 0f));
        Assert.Equal(100 + 130 - 30, CFight.NormalDamageCount(100, 30, 1000, 2, 3, eFightObjType.MOB, eFightObjType.PC, eAttackType.ATKTYPE_ATK1, 1, 0f));
        // the special attack and a mob's hit on a mob: no level part
        Assert.Equal(170, CFight.NormalDamageCount(200, 30, 1000, 2, 3, eFightObjType.PC, eFightObjType.MOB, eAttackType.ATKTYPE_SPATTACK, 1, 0f));
        Assert.Equal(70, CFight.NormalDamageCount(100, 30, 1000, 2, 3, eFightObjType.MOB, eFightObjType.MOB, eAttackType.ATKTYPE_ATK1, 1, 0f));
        // level 0 (the tutorial) counts as stage 1
        Assert.Equal(100 - 15, CFight.NormalDamageCount(100, 0, 1000, 0, 3, eFightObjType.PC, eFightObjType.MOB, eAttackType.ATKTYPE_ATK1, 1, 0f));
        // (105 x (1 + 0.5 - 0.1)) over 2 hits; no hit count counts as one hit
        Assert.Equal(73, CFight.NormalDamageCount(200, 30, 1000, 2, 3, eFightObjType.PC, eFightObjType.MOB, eAttackType.ATKTYPE_ATK1, 2, 0.5f, 0.1f));
        Assert.Equal(105, CFight.NormalDamageCount(200, 30, 1000, 2, 3, eFightObjType.PC, eFightObjType.MOB, eAttackType.ATKTYPE_ATK1, 0, 0f));
        // at least 1, even through a high defence
        Assert.Equal(1, CFight.NormalDamageCount(10, 500, 1000, 1, 1, eFightObjType.PC, eFightObjType.MOB, eAttackType.ATKTYPE_ATK1, 1, 0f));
        // a boss loses at most a fifth of its HP a hit
        Assert.Equal(200, CFight.NormalDamageCount(5000, 0, 1000, 1, 1, eFightObjType.PC, eFightObjType.BOSS, eAttackType.ATKTYPE_ATK1, 1, 0f));
    }

    // as the player's attack deals it (CPlayer.ExecuteAttackCount -> CMonster.OnHit): by the level's numbers, but not
    // to a mob whose table entry says Good (hit, no damage) or Unhurtable (not hit)
    [Fact]
    public void Fight_PlayerHitsAMob_ByTheLevel_WeakTypesGoodAndUnhurtable()
    {
        StartGame();
        BeginFight(1, 2);
        CMonsterSystem mobs = CGameStage.Inst.MonsterSystem;
        // Nothing else spawns, so the spawned mob is the only one in range.
        mobs.AutoSpawnDisabled = true;
        CPlayer player = CGameStage.Inst.MainPlayer;
        float x = player.transform.position.x + 200f;
        CMonster mob = mobs.Get(mobs.Spawn(21, x, player.AtFirstLine, false));
        Mob entry = mob.FightAttr.DataEntry;
        int hp = mob.FightAttr.HP;
        try
        {
            entry.m_HitType = (int)CFight.eWeakType.Unhurtable;
            // The range x plus or minus 5 covers only that mob; the call returns how many were
            // hit.
            Assert.Equal(0, player.ExecuteAttackCount(player.AtFirstLine, eAttackType.ATKTYPE_ATK1, 0, x - 5f, x + 5f, 1f, false));
            entry.m_HitType = (int)CFight.eWeakType.Good;
            Assert.Equal(1, player.ExecuteAttackCount(player.AtFirstLine, eAttackType.ATKTYPE_ATK1, 0, x - 5f, x + 5f, 1f, false));
            Assert.Equal(hp, mob.FightAttr.HP);
            entry.m_HitType = (int)CFight.eWeakType.Normal;
            Assert.Equal(1, player.ExecuteAttackCount(player.AtFirstLine, eAttackType.ATKTYPE_ATK1, 0, x - 5f, x + 5f, 1f, false));
            PCSkillUnit skill = player.FightAttr.GetSkill(eAttackType.ATKTYPE_ATK1, false);
            // Counted as level 1-2, the level being played.
            int damage = CFight.NormalDamageCount(player.FightAttr.GetDamage(eAttackType.ATKTYPE_ATK1, false), entry.m_Defense, entry.m_MaxHP, 1, 2,
                eFightObjType.PC, eFightObjType.MOB, eAttackType.ATKTYPE_ATK1, skill.HitNum, skill.DamageIncreaseRate);
            // The hit must not kill, so the HP left tells the damage exactly.
            Assert.InRange(damage, 1, hp - 1);
            Assert.Equal(hp - damage, mob.FightAttr.HP);
        }
        finally
        {
            // The entry is changed in place; it is set back even when an assertion fails.
            entry.m_HitType = (int)CFight.eWeakType.Normal;
        }
    }

    [Fact]
    public void Spawn_ChoosesMonstersByRate_SkippingNoIDAndZeroRate()
    {
        GameLevel level = new GameLevel();
        level.Monster = new MobUnit[]
        {
            new MobUnit { m_ID = 0, m_AppearRate = 50 },
            new MobUnit { m_ID = 21, m_AppearRate = 0 },
            new MobUnit { m_ID = 34, m_AppearRate = 30 },
            new MobUnit { m_ID = 22, m_AppearRate = 10 },
        };
        CSpawnSystem spawn = new CSpawnSystem();
        spawn.Init(level);

        Dictionary<int, int> count = new Dictionary<int, int>();
        for (int i = 0; i < 4000; i++)
        {
            int id = spawn.QueryMonsterID();
            count[id] = count.ContainsKey(id) ? count[id] + 1 : 1;
        }
        // The entry with ID 0 and the one at rate 0 are never drawn.
        Assert.Equal(new int[] { 22, 34 }, new SortedSet<int>(count.Keys));
        // ID 34 has 30 of the 40 weight that counts: about 3000 of 4000 draws.
        Assert.InRange(count[34], 2800, 3200);

        level.Monster = new MobUnit[0];
        spawn.Init(level);
        // With no entries the query gives 0.
        Assert.Equal(0, spawn.QueryMonsterID());
    }

    [Fact]
    public void JobInfo_LevelUnlockAndSPLimits()
    {
        StartGame();
        CGameInfo info = new CGameInfo();
        info.UnlockJob(CFight.eJOB.JOB_FIGHTER);
        CJobInfo fighter = info.JobInfo[(int)CFight.eJOB.JOB_FIGHTER];
        fighter.UnlockLevel = 1;

        // clearing a stage's last level opens the next stage; an older level opens nothing; the last level ends it
        Assert.True(fighter.UnLockNextLevel(1, 10));
        Assert.True(fighter.IsUnlockLevel(2, 1));
        Assert.False(fighter.IsUnlockLevel(2, 2));
        Assert.False(fighter.UnLockNextLevel(1, 3));
        Assert.True(fighter.IsUnlockLevel(2, 1));
        Assert.False(fighter.UnLockNextLevel(CGlobal.m_MaxStageLevel, CGlobal.m_MaxStageSubLevel));
        // a job not bought plays only 1-1, whatever it unlocked
        CJobInfo archer = info.JobInfo[(int)CFight.eJOB.JOB_ARCHER];
        archer.UnlockLevel = 3;
        Assert.True(archer.IsUnlockLevel(1, 1));
        Assert.False(archer.IsUnlockLevel(1, 2));

        // pick-ups stop at the SP max; the shop's buy may pass it once; nothing goes below 0
        fighter.SetSPAttack(5);
        fighter.AddSPAttack(3, CJobInfo.CheckSPLimitType.Check);
        Assert.Equal(fighter.DefaultSpAttackMax, fighter.SpAttack);
        fighter.SetSPAttack(5);
        // 5 + 3 = 8 passes the max this once.
        fighter.AddSPAttack(3, CJobInfo.CheckSPLimitType.CheckIfHaveOutBound);
        Assert.Equal(8, fighter.SpAttack);
        // Once over the max, further adds keep 8.
        fighter.AddSPAttack(3, CJobInfo.CheckSPLimitType.CheckIfHaveOutBound);
        Assert.Equal(8, fighter.SpAttack);
        fighter.AddSPAttack(-10, CJobInfo.CheckSPLimitType.Check);
        Assert.Equal(0, fighter.SpAttack);
        // the SP upgrade raises the max
        fighter.SetNewSkillLevel(CFight.eSkillLvType.IncSPMax, 1);
        fighter.AddSPAttack(20, CJobInfo.CheckSPLimitType.Check);
        Assert.Equal(fighter.UpgradeSpAttackMax, fighter.SpAttack);
    }

    [Fact]
    public void Tween_LaneChangeReachesTheOtherLaneInItsTime()
    {
        StartGame();
        BeginFight(1, 2);
        CPlayer player = CGameStage.Inst.MainPlayer;
        Assert.Equal(CScene.LineHeight1, player.transform.position.y);

        m_Player.Touch("HUDFight/ChangeLineUp");
        Assert.True(player.ChangingLine, "no lane change");
        float time = 0f;
        while (player.transform.position.y != CScene.LineHeight2 && time < 1f)
        {
            // The player stays between the lanes, never past them.
            Assert.InRange(player.transform.position.y, CScene.LineHeight1, CScene.LineHeight2);
            m_Player.Wait(0.02f);
            time += 0.02f;
        }
        // Within 0.03 s of the table's lane-change time, about one 0.02 s step and a margin.
        Assert.InRange(time, CGlobal.ChangeLineTime - 0.03f, CGlobal.ChangeLineTime + 0.03f);
        Assert.Equal(CGlobal.Line2ScaleValue, player.transform.localScale.x);
        Assert.Empty(m_Player.Exceptions);
    }
}
