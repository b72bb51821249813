/*
 * Holds one job's saved progress (ammo and upgrade levels, skill levels, the special-attack gauge,
 * tutorial and unlock flags, a per-stage grid of CLevelRecord results and a set of counters) and
 * reads and writes it as binary. CJobInfo is built with a job ID and a CGameInfo. The ID indexes
 * the global level, shop and play-time tables, and CGameInfo is asked whether the job is unlocked.
 * Public stage methods take 1-based (level, sublevel) pairs and map them to 0-based cells of the
 * grid. Save writes every field in a fixed order. Load reads that order back, using the CBuildNo
 * in a CGameInfoHeader to decide which fields an older file contains.
 */
using System;
using System.Text;
using UnityEngine;

using eJOB = CFight.eJOB;
using eSkillLvType = CFight.eSkillLvType;

public class CJobInfo
{
    /// <summary>
    /// Every grid cell gets its own CLevelRecord before anything else runs, so the score and star
    /// getters, and Load, which writes into these existing instances, never meet a null cell.
    /// </summary>
    public CJobInfo(int JobID, CGameInfo gameinfo)
  {
      for (int i = 0; i < CGlobal.m_MaxStageLevel; i++)
      {
          for (int j = 0; j < CGlobal.m_MaxStageSubLevel; j++)
          {
              m_LevelRecord[i, j] = new CLevelRecord();
          }
      }
      m_JobID = JobID;

      m_GameInfo = gameinfo;
  }


#region Levles


  /// <summary>
  /// Indexed as [level - 1, sublevel - 1]; the public getters convert from 1-based stage numbers
  /// and return 0 or do nothing for out-of-range input instead of throwing.
  /// </summary>
  CLevelRecord[,] m_LevelRecord = new CLevelRecord[CGlobal.m_MaxStageLevel, CGlobal.m_MaxStageSubLevel];
  public CLevelRecord[,] LevelRecord
  {
      get { return m_LevelRecord; }
  }
  #endregion


#region Ammo

  #region Ammo
  private int m_Ammo;
  public int Ammo
  {
    get
    {
      return m_Ammo;
    }
    set
    {
      // Clamps to the range 0..MaxAmmo, so setting 15 with a MaxAmmo of 10 stores 10 and setting
      // -3 stores 0; Load writes m_Ammo directly and so skips this clamp.
      m_Ammo = value;
			if (m_Ammo < 0)
			{
				m_Ammo = 0;
			}
			else if (m_Ammo > MaxAmmo)
			{
				m_Ammo = MaxAmmo;
			}
    }
  }

  public int MaxAmmo
  {
    get
    {
      // AmmoLevel is 1-based, so level 1 reads m_Data[0]; this getter also runs on every Ammo set,
      // so AmmoLevel must be a valid table level before ammo is assigned.
      return CGlobal.PCLevelTable[m_JobID].m_Data[AmmoLevel - 1].m_Ammo;
    }
  }

  public bool AmmoFull
  {
    get
    {
      // Uses >= so that a stored value above the cap, which Load can produce, still counts as
      // full.
      return Ammo >= MaxAmmo;
    }
  }
  #endregion

  #region Level
  private int m_HPLevel = 1;
  public int HPLevel
  {
    get
    {
      return m_HPLevel;
    }
    set
    {
      m_HPLevel = value;
    }
  }

  private int m_AmmoLevel = 1;
  public int AmmoLevel
  {
    get
    {
      return m_AmmoLevel;
    }
    set
    {
      m_AmmoLevel = value;
    }
  }

  private int m_DefenseLevel = 1;
  public int DefenseLevel
  {
    get
    {
      return m_DefenseLevel;
    }
    set
    {
      m_DefenseLevel = value;
    }
  }

  /// <summary>
  /// Three older skill levels starting at 1, written and read as three Int32 values in index order
  /// by Save and Load.
  /// </summary>
  public int[] m_SkillLevel = new int[3] {1,1,1};


  /// <summary>
  /// One slot per eSkillLvType below Num, starting at 0; a level of 0 means the upgrade is not
  /// owned, which both SpAttackMax and the sparse save format rely on.
  /// </summary>
  private ushort[] m_NewSkillLevel = new ushort[(int)eSkillLvType.Num];
  public int GetNewSkillLevel(eSkillLvType type)
  {
      return m_NewSkillLevel[(int)type];
  }
  public void SetNewSkillLevel(eSkillLvType type, int value)
  {
      m_NewSkillLevel[(int)type] = (ushort)value;
  }

  /// <summary>
  /// The cap is the number of Units in the shop entry for this job and type, and 0 when the shop
  /// table has no such entry.
  /// </summary>
  public int GetNewSkillLevelMax(eSkillLvType type)
  {
      ShopData data = CGlobal.ShopTable.GetData((eJOB)m_JobID, type);
      if (data == null)
          return 0;
      return data.Units.Length;
  }

  #endregion

#endregion

  #region Statistics
  private bool m_bEnterTutorial;
  public bool EnterTutorial
  {
      get { return m_bEnterTutorial; }
      set { m_bEnterTutorial = value; }
  }

  private bool m_bClearTutorial;
  public bool ClearTutorial
  {
      get { return m_bClearTutorial; }
      set { m_bClearTutorial = value; }
  }

  private bool m_bClearAllLevel;
  public bool ClearAllLevel
  {
      get { return m_bClearAllLevel; }
      set { m_bClearAllLevel = value; }
  }

  private int m_Exp;
  public int Exp
  {
      get { return m_Exp; }
      set { m_Exp = value;}
  }

  private int m_SpAttack;
  public int SpAttack
  {
      get { return m_SpAttack; }
  }
  /// <summary>
  /// The mode decides how the gauge is bounded. With Check, a gain applies only while below
  /// SpAttackMax and is cut back to it: 5 + 3 with a max of 6 gives 6. With CheckIfHaveOutBound a
  /// gain still needs a below-max start but is not cut, so 5 + 3 gives 8 and later gains are
  /// blocked. NoCheck adds anything. In every mode a loss floors at 0, so 2 - 5 gives 0, and an
  /// amount of 0 changes nothing.
  /// </summary>
  public void AddSPAttack(int amount, CheckSPLimitType CheckLimit = CheckSPLimitType.Check)
  {
      if (CheckLimit == CheckSPLimitType.Check)
      {
          if (amount > 0)
          {
              if (SpAttack < SpAttackMax)
              {
                  m_SpAttack += amount;
                  if (m_SpAttack > SpAttackMax)
                      m_SpAttack = SpAttackMax;
              }
          }
          else if (amount < 0)
          {
              if (SpAttack + amount < 0)
                  m_SpAttack = 0;
              else
                  m_SpAttack += amount;
          }
      }
      else if (CheckLimit == CheckSPLimitType.CheckIfHaveOutBound)
      {
          if (amount > 0)
          {
              if (SpAttack < SpAttackMax)
              {
                  m_SpAttack += amount;
              }
          }
          else if (amount < 0)
          {
              if (SpAttack + amount < 0)
                  m_SpAttack = 0;
              else
                  m_SpAttack += amount;
          }
      }
      else
      {
          m_SpAttack += amount;
          if (m_SpAttack < 0)
              m_SpAttack = 0;
      }
  }
  /// <summary>
  /// Only an upper bound of 20 is applied here, not SpAttackMax, so 12 stays 12 and 25 becomes 20.
  /// </summary>
  public void SetSPAttack(int value)
  {
      if (value > 20)
          value = 20;
      m_SpAttack = value;
  }

  public int DefaultSpAttackMax
  {
      get
      {
          return 6;
      }
  }

  public int UpgradeSpAttackMax
  {
      get
      {
          return 9;
      }
  }

  public int SpAttackMax
  {
      get
      {
          // Any non-zero IncSPMax level lifts the cap from 6 to 9; higher IncSPMax levels do not
          // raise it further.
          if (GetNewSkillLevel(CFight.eSkillLvType.IncSPMax) == 0)
              return DefaultSpAttackMax;
          return UpgradeSpAttackMax;
      }
  }

  /// <summary>
  /// Unlock state is kept in the shared CGameInfo, not in this class; IsUnlockLevel consults it
  /// through this call.
  /// </summary>
  public bool IsUnlock()
  {
      return m_GameInfo.IsUnlockJob((eJOB)m_JobID);
  }

  bool _IsUseDebugUnlockLevel()
  {
      return false;
  }

  private int m_UnlockLevel;
  public int UnlockLevel
  {
      get { return m_UnlockLevel; }
      set { m_UnlockLevel = value; }
  }
  private int m_UnlockSubLevel = 1;
  public int UnlockSubLevel
  {
      get { return m_UnlockSubLevel; }
      set { m_UnlockSubLevel = value; }
  }
  /// <summary>
  /// Turns each (level, sublevel) pair into one number, level * m_MaxStageSubLevel + sublevel, so
  /// positions compare in play order. With m_MaxStageSubLevel of 3 and an unlock point of 1-3,
  /// stage 1-3 gives 6 &lt;= 6 and is open, while 2-1 gives 7 and is locked.
  /// </summary>
  public bool IsUnlockLevel(int level, int sublevel)
  {
      int stage = CGlobal.m_MaxStageSubLevel * level + sublevel;
      int unlockStage = CGlobal.m_MaxStageSubLevel * UnlockLevel + UnlockSubLevel;

      if (!IsUnlock()) // 해당 직업이 unlock 되지 않았을 때 최대 unlock 가능한 레벨은 레벨1-1로 한다.
      {
          // Only this comparison value is capped; the stored UnlockLevel and UnlockSubLevel are
          // left unchanged, so they apply again once the job is unlocked.
          int lockStage = CGlobal.m_MaxStageSubLevel * 1 + 1;

          if (unlockStage > lockStage)
              unlockStage = lockStage;
      }

      return stage <= unlockStage;
  }
  /// <summary>
  /// Both arguments are 1-based, so only the last sublevel of the last level counts as final.
  /// </summary>
  public static bool IsFinalLevel(int currentlevel, int currentsublevel)
  {
      if (currentlevel == CGlobal.m_MaxStageLevel && currentsublevel == CGlobal.m_MaxStageSubLevel)
          return true;
      return false;
  }
  /// <summary>
  /// Steps to the stage after the given one, wrapping past the last sublevel to sublevel 1 of the
  /// next level. It moves the unlock point there only if that stage is further on, and returns true
  /// only when the point changed. With 3 sublevels, clearing 1-3 targets 2-1, which raises an
  /// unlock point of 1-3 but leaves 3-1 alone. The final stage has no successor and returns false.
  /// </summary>
  public bool UnLockNextLevel(int currentlevel, int currentsublevel)
  {
      if (IsFinalLevel(currentlevel, currentsublevel))
          return false;
      currentsublevel++;
      if (currentsublevel > CGlobal.m_MaxStageSubLevel)
      {
          currentlevel++;
          currentsublevel = 1;
      }

      if (currentlevel > UnlockLevel)
      {
          UnlockLevel = currentlevel;
          UnlockSubLevel = currentsublevel;
          return true;
      }
      else if (currentlevel == UnlockLevel)
      {
          if (currentsublevel > UnlockSubLevel)
          {
              UnlockLevel = currentlevel;
              UnlockSubLevel = currentsublevel;
              return true;
          }
      }
      return false;
  }





  /// <summary>
  /// Load stores the file's play time here rather than into the shared per-job record that
  /// PlayFightLevelTime reads and Save writes.
  /// </summary>
  private float m_PlayFightLevelTimeFromFile;
  public float PlayFightLevelTimeFromFile
  {
      get { return m_PlayFightLevelTimeFromFile;}
  }

  #region Debug Statistics
  private int m_GetExp;
  public int GetExp
  {
      get { return m_GetExp; }
      set { m_GetExp = value; }
  }

  private int m_GetExpSys;
  public int GetExpSys
  {
      get { return m_GetExpSys; }
      set { m_GetExpSys = value; }
  }

  private int m_GetExpDev;
  public int GetExpDev
  {
      get { return m_GetExpDev; }
      set { m_GetExpDev = value; }
  }

  private int m_UseExp;
  public int UseExp
  {
      get { return m_UseExp; }
      set { m_UseExp = value; }
  }

  private int m_UseExpDev;
  public int UseExpDev
  {
      get { return m_UseExpDev; }
      set { m_UseExpDev = value; }
  }

  private int m_GetDiamond;
  public int GetDiamond
  {
      get { return m_GetDiamond; }
      set { m_GetDiamond = value; }
  }

  private int m_UseDiamond;
  public int UseDiamond
  {
      get { return m_UseDiamond; }
      set { m_UseDiamond = value; }
  }

  private int m_GetSP;
  public int GetSP
  {
      get { return m_GetSP; }
      set { m_GetSP = value; }
  }

  private int m_BuySP;
  public int BuySP
  {
      get { return m_BuySP; }
      set { m_BuySP = value; }
  }

  private int m_OutLimitSP;
  public int OutLimitSP
  {
      get { return m_OutLimitSP; }
      set { m_OutLimitSP = value; }
  }

  private int m_UseSP;
  public int UseSP
  {
      get { return m_UseSP; }
      set { m_UseSP = value; }
  }

  private int m_Diamond2ExpCount;
  public int Diamond2ExpCount
  {
      get { return m_Diamond2ExpCount; }
      set { m_Diamond2ExpCount = value; }
  }

  /// <summary>
  /// Serves both as the eJOB value and as the index into PCLevelTable and the shared play-time
  /// record, so it must be valid for each of them.
  /// </summary>
  private int m_JobID;

  /// <summary>
  /// Has no backing field in this class; it reads and writes this job's entry in
  /// CGameApp.App.PlayTime.TimeRecord.
  /// </summary>
  public float PlayFightLevelTime
  {
      get { return CGameApp.App.PlayTime.TimeRecord[m_JobID];}
      set { CGameApp.App.PlayTime.TimeRecord[m_JobID] = value;}
  }
  #endregion #Debug Statistics

  /// <summary>
  /// Returns 0 for a level or sublevel outside 1..maximum instead of throwing.
  /// </summary>
  public int GetLevelScore(int level, int sublevel)
  {
    if( level < 1 || level > CGlobal.m_MaxStageLevel )
    	return 0;
		if( sublevel< 1 || sublevel > CGlobal.m_MaxStageSubLevel )
			return 0;
		return m_LevelRecord[level-1, sublevel-1].Score;
  }
  /// <summary>
  /// Sums the scores of every sublevel of a 1-based level; an out-of-range level yields 0.
  /// </summary>
  public int GetLevelScore(int level)
  {
      if (level < 1 || level > CGlobal.m_MaxStageLevel)
          return 0;
      int ret = 0;
      for (int i = 0; i < CGlobal.m_MaxStageSubLevel; i++)
      {
          ret += m_LevelRecord[level - 1, i].Score;
      }
      return ret;
  }
  public int GetLevelStar(int level, int sublevel)
  {
    if( level < 1 || level > CGlobal.m_MaxStageLevel )
    	return 0;
		if( sublevel< 1 || sublevel > CGlobal.m_MaxStageSubLevel )
			return 0;

    return m_LevelRecord[level-1, sublevel-1].Star;
  }
  /// <summary>
  /// Sums the stars of every sublevel of a 1-based level; an out-of-range level yields 0.
  /// </summary>
  public int GetLevelStar(int level)
  {
      if (level < 1 || level > CGlobal.m_MaxStageLevel)
          return 0;
      int ret = 0;
      for (int i = 0; i < CGlobal.m_MaxStageSubLevel; i++)
      {
          ret += m_LevelRecord[level - 1, i].Star;
      }
      return ret;
  }
  public int GetLevelClearCount(int level, int sublevel)
  {
      if (level < 1 || level > CGlobal.m_MaxStageLevel)
          return 0;
      if (sublevel < 1 || sublevel > CGlobal.m_MaxStageSubLevel)
          return 0;
      return m_LevelRecord[level - 1, sublevel - 1].ClearCount;
  }
  /// <summary>
  /// Out-of-range positions are ignored without any signal to the caller.
  /// </summary>
  public void SetLevelClearCount(int level, int sublevel, int count)
  {
      if (level < 1 || level > CGlobal.m_MaxStageLevel)
          return;
      if (sublevel < 1 || sublevel > CGlobal.m_MaxStageSubLevel)
          return;
      m_LevelRecord[level - 1, sublevel - 1].ClearCount = count;
  }
  /// <summary>
  /// The last level has no next level to unlock, so ClearAllLevel decides it. Any other level
  /// counts as cleared only when sublevel 1 of the next level is unlocked and the last sublevel
  /// here has a score above 0, so an unlock alone is not enough.
  /// </summary>
  public bool IsClearLevel(int level)
  {
      if (level < 1 || level > CGlobal.m_MaxStageLevel)
          return false;

      int sublevel = CGlobal.m_MaxStageSubLevel;

      if (IsFinalLevel(level, sublevel))
          return ClearAllLevel;

      return IsUnlockLevel(level + 1, 1) && GetLevelScore(level, CGlobal.m_MaxStageSubLevel) > 0;
  }
  #endregion
  #region Upgrade
  private int m_UpgradeTab;
  public int UpgradeTab
  {
      get { return m_UpgradeTab; }
      set { m_UpgradeTab = value; }
  }

  /// <summary>
  /// One remembered selection per upgrade tab 0..2; other tabs read 0, and writes to them are
  /// dropped.
  /// </summary>
  private int[] m_UpgradeSelect = new int[3];
  public int GetUpgradeSelect(int tab)
  {
      if (tab < 0 || tab > 2)
          return 0;
      return m_UpgradeSelect[tab];
  }
  public void SetUpgradeSelect(int tab, int value)
  {
      if (tab < 0 || tab > 2)
          return;
      m_UpgradeSelect[tab] = value;
  }
  #endregion

  private CGameInfo m_GameInfo;
  /// <summary>
  /// Picks how AddSPAttack bounds a gain; in every mode a loss floors at 0.
  /// </summary>
  public enum CheckSPLimitType
  {
      NoCheck = 0,
      Check = 1,
      CheckIfHaveOutBound = 2,
  };
  /// <summary>
  /// Writes every field in one fixed order with no version check. Load reads the same order but
  /// skips blocks that a file's build number shows it lacks, so a new field must go into both
  /// methods at matching positions, behind a new version check in Load. Returns 0.
  /// </summary>
  public int Save(System.IO.BinaryWriter bw)
  {
    bw.Write(m_Exp);
    bw.Write(m_SpAttack);
    bw.Write(m_Ammo);
    bw.Write(m_HPLevel);
    bw.Write(m_AmmoLevel);
    bw.Write(m_DefenseLevel);
    bw.Write(m_SkillLevel[0]);
    bw.Write(m_SkillLevel[1]);
    bw.Write(m_SkillLevel[2]);

    // New Skill Levels
    int ncount = 0;
    // Only non-zero levels are written: first their count, then one (type index, level) pair of
    // Int32 values for each, so types never bought take no space.
    for (int i = 0; i < (int)eSkillLvType.Num; i++)
    {
        if (GetNewSkillLevel((eSkillLvType)i) > 0)
            ncount++;
    }
    bw.Write(ncount);
    for (int i = 0; i < (int)eSkillLvType.Num; i++)
    {
        if (GetNewSkillLevel((eSkillLvType)i) > 0)
        {
            bw.Write(i);
            bw.Write(GetNewSkillLevel((eSkillLvType)i));
        }
    }

    bw.Write(EnterTutorial);
    bw.Write(ClearTutorial);
    bw.Write(ClearAllLevel);
    bw.Write(UnlockLevel);
    bw.Write(UnlockSubLevel);
    bw.Write(m_GetExp);
    bw.Write(m_GetExpSys);
    bw.Write(m_GetExpDev);
    bw.Write(m_UseExp);
    bw.Write(m_UseExpDev);
    bw.Write(m_GetDiamond);
    bw.Write(m_UseDiamond);
    bw.Write(m_GetSP);
    bw.Write(m_BuySP);
    bw.Write(m_OutLimitSP);
    bw.Write(m_UseSP);
    bw.Write(m_Diamond2ExpCount);
    // The play time comes from the shared per-job record, not from m_PlayFightLevelTimeFromFile.
    bw.Write(PlayFightLevelTime);
    // The grid's dimensions are written before its cells so that Load can walk a file made with a
    // different number of stages.
    bw.Write(CGlobal.m_MaxStageLevel);
    bw.Write(CGlobal.m_MaxStageSubLevel);
    for (int i = 0; i < CGlobal.m_MaxStageLevel; i++)
    {
        for (int j = 0; j < CGlobal.m_MaxStageSubLevel; j++)
        {
            bw.Write(m_LevelRecord[i, j].Score);
            bw.Write(m_LevelRecord[i, j].Star);
            bw.Write(m_LevelRecord[i, j].ClearCount);
            bw.Write(m_LevelRecord[i, j].BeginStoryPlayed);
            bw.Write(m_LevelRecord[i, j].EndStoryPlayed);
        }
    }
      return 0;
    }

    /// <summary>
    /// Reads fields in Save's order. Each IsNewerThan(0, 0, n) test is strict, so a block guarded
    /// by n is read only from files built after 0.0.n. A file at 0.0.11 skips Exp and the gauge,
    /// which then keep their current values, while a file at 0.0.12 reads them.
    /// </summary>
    public int Load(System.IO.BinaryReader br, CGameInfoHeader header)
  {
      if (header.m_BuildNo.IsNewerThan(0, 0, 11))
      {
          Exp = br.ReadInt32();
          m_SpAttack = br.ReadInt32();
      }
      m_Ammo = br.ReadInt32();
      m_HPLevel = br.ReadInt32();
      m_AmmoLevel = br.ReadInt32();
      m_DefenseLevel = br.ReadInt32();
      m_SkillLevel[0] = br.ReadInt32();
      m_SkillLevel[1] = br.ReadInt32();
      m_SkillLevel[2] = br.ReadInt32();

      // New Skill Levels
      if (header.m_BuildNo.IsNewerThan(0, 0, 14))
      {
          // Clears every type first, because the file lists only non-zero levels and any type not
          // listed must end at 0 rather than keep an earlier value.
          for (int i = 0; i < (int)eSkillLvType.Num; i++)
          {
              SetNewSkillLevel((eSkillLvType)i, 0);
          }
          int ncount = br.ReadInt32();
          for (int i = 0; i < ncount; i++)
          {
              int skilltype = br.ReadInt32();
              int skilllevel = br.ReadInt32();
              SetNewSkillLevel((eSkillLvType)skilltype, skilllevel);
          }
      }

      if( header.m_BuildNo.IsNewerThan(0, 0, 8)  )
      {
          EnterTutorial = br.ReadBoolean();
      }
      if (header.m_BuildNo.IsNewerThan(0, 0, 9))
      {
          ClearTutorial = br.ReadBoolean();
      }
      if (header.m_BuildNo.IsNewerThan(0, 0, 10))
      {
          ClearAllLevel = br.ReadBoolean();
      }
      // The unlock point has no version guard, so it is present in every format.
      UnlockLevel = br.ReadInt32();
      UnlockSubLevel = br.ReadInt32();

      if (header.m_BuildNo.IsNewerThan(0, 0, 12))
      {
          m_GetExp = br.ReadInt32();
          m_GetExpSys = br.ReadInt32();
          m_GetExpDev = br.ReadInt32();
          m_UseExp = br.ReadInt32();
          m_UseExpDev = br.ReadInt32();
          m_GetDiamond = br.ReadInt32();
          m_UseDiamond = br.ReadInt32();
          m_GetSP = br.ReadInt32();
          m_BuySP = br.ReadInt32();
          m_OutLimitSP = br.ReadInt32();
          m_UseSP = br.ReadInt32();
          m_Diamond2ExpCount = br.ReadInt32();
          m_PlayFightLevelTimeFromFile = br.ReadSingle();
      }
      // Grid cells inside the current grid but outside the file's dimensions are not touched and
      // keep their present values.
      int levelCount = br.ReadInt32();
      int subLevelCount = br.ReadInt32();
      for (int i = 0; i < levelCount; i++)
      {
          for (int j = 0; j < subLevelCount; j++)
          {
              // levels the current game no longer has are read past
              CLevelRecord record = (i < CGlobal.m_MaxStageLevel && j < CGlobal.m_MaxStageSubLevel) ? m_LevelRecord[i, j] : new CLevelRecord();
              record.Score = br.ReadInt32();
              record.Star = br.ReadInt32();

              // Older files stored only score and star for each cell, so ClearCount and the story
              // flags keep their current values when the build is not new enough.
              if (header.m_BuildNo.IsNewerThan(0, 0, 12))
              {
                  record.ClearCount = br.ReadInt32();
              }
              if (header.m_BuildNo.IsNewerThan(0, 0, 13))
              {
                  record.BeginStoryPlayed = br.ReadBoolean();
                  record.EndStoryPlayed = br.ReadBoolean();
              }
          }
      }

      return 0;
  }
}

/// <summary>
/// One stage's saved result; the default constructor leaves every field at 0 or false.
/// </summary>
public class CLevelRecord
{
  public CLevelRecord()
  {
  }
  private int m_Score;
  public int Score
  {
    get { return m_Score; }
    set { m_Score = value;}
  }
  private int m_Star;
  public int Star
  {
    get { return m_Star; }
    set { m_Star = value;}
  }

  private int m_ClearCount;
  public int ClearCount
  {
      get { return m_ClearCount; }
      set { m_ClearCount = value; }
  }

  private bool m_BeginStoryPlayed;
  public bool BeginStoryPlayed
  {
      get { return m_BeginStoryPlayed; }
      set { m_BeginStoryPlayed = value; }
  }
  private bool m_EndStoryPlayed;
  public bool EndStoryPlayed
  {
      get { return m_EndStoryPlayed; }
      set { m_EndStoryPlayed = value; }
  }
}

/// <summary>
/// A three-part build number compared part by part, major part first.
/// </summary>
public class CBuildNo
{
  public CBuildNo()
  {
  }
  public CBuildNo(int MajorBuildNo, int BuildNo, int SubBuildNo)
  {
      m_MajorBuildNo = MajorBuildNo;
      m_BuildNo = BuildNo;
  m_SubBuildNo = SubBuildNo;
  }
  private int m_MajorBuildNo;
  public int MajorBuildNo
  {
    get { return m_MajorBuildNo; }
    set { m_MajorBuildNo = value;}
  }
  private int m_BuildNo;
  public int BuildNo
  {
    get { return m_BuildNo; }
    set { m_BuildNo = value;}
  }
  private int m_SubBuildNo;
  public int SubBuildNo
  {
    get { return m_SubBuildNo; }
    set { m_SubBuildNo = value;}
  }

  /// <summary>
  /// Compares major, then build, then sub build, and decides at the first part that differs. Equal
  /// numbers return false here and from IsNewerThan, so the two tests are strict and are not
  /// complements. For example, 0.1.0 is newer than 0.0.14, because 1 &gt; 0 decides before 14 is
  /// looked at.
  /// </summary>
  public bool IsOlderThan(int MajorBuildNo1, int BuildNo1, int SubBuildNo1)
  {
    if( MajorBuildNo < MajorBuildNo1 )
      return true;
    if( MajorBuildNo > MajorBuildNo1 )
      return false;
    if( BuildNo < BuildNo1 )
      return true;
    if( BuildNo > BuildNo1 )
      return false;
    if( SubBuildNo < SubBuildNo1 )
      return true;
    if( SubBuildNo > SubBuildNo1 )
      return false;
    return false;
  }

  public bool IsNewerThan(int MajorBuildNo1, int BuildNo1, int SubBuildNo1)
  {
    if( MajorBuildNo > MajorBuildNo1 )
      return true;
    if( MajorBuildNo < MajorBuildNo1 )
      return false;
    if( BuildNo > BuildNo1 )
      return true;
    if( BuildNo < BuildNo1 )
      return false;
    if( SubBuildNo > SubBuildNo1 )
      return true;
    if( SubBuildNo < SubBuildNo1 )
      return false;
    return false;
  }
};

public class CGameInfoHeader
{

  /// <summary>
  /// Filled by Load and handed to CJobInfo.Load to choose which fields a file contains.
  /// </summary>
  public CBuildNo m_BuildNo = new CBuildNo();
  public char[]  m_Doc = new char[256];

  public CGameInfoHeader()
  {
  }

  /// <summary>
  /// Writes the three build parts as Int32 values, then the same number as text in a 32-byte buffer
  /// padded with zero bytes, then 256 characters of m_Doc encoded by the writer. The formatted text
  /// must fit in 32 bytes, or Array.Copy throws.
  /// </summary>
  public int Save(System.IO.BinaryWriter bw)
  {
    bw.Write(m_BuildNo.MajorBuildNo);
    bw.Write(m_BuildNo.BuildNo);
    bw.Write(m_BuildNo.SubBuildNo);
    byte[] buf = new byte[32];
    string s = String.Format("{0}.{1}.{2}", m_BuildNo.MajorBuildNo, m_BuildNo.BuildNo, m_BuildNo.SubBuildNo);
    System.Array.Copy(System.Text.Encoding.UTF8.GetBytes(s), buf, System.Text.Encoding.UTF8.GetByteCount(s));
    bw.Write(buf, 0, 32);
    bw.Write(m_Doc, 0, 256);
    return 0;
  }

  /// <summary>
  /// Restores only the build number; the 288 characters read next are discarded to move past the
  /// text and doc block that Save writes, so m_Doc is not read back.
  /// </summary>
  public int Load(System.IO.BinaryReader br)
  {
    m_BuildNo.MajorBuildNo = br.ReadInt32();
    m_BuildNo.BuildNo = br.ReadInt32();
    m_BuildNo.SubBuildNo = br.ReadInt32();
    br.ReadChars(288);
    return 0;
  }
};
