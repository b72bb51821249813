/*
 * Holds game-wide constants, such as depth layers, hit-effect offsets and level limits, together
 * with static references to data tables loaded from Unity Resources. LoadTable must run before the
 * table properties or GetStringValue are used. LangInfo must be set before it, because it picks
 * the string table file. LoadTable loads the assets in a fixed order and returns 0 on success, or
 * a negative code for the first required table that failed. Optional tables (debug, config, shop)
 * only log when absent. List-shaped tables are copied into dictionaries, or a 2D level array,
 * keyed by ID, and the first record seen for a key is the one kept.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Pure.Util;

public class CGlobal
{
    /// <summary>
    /// Added to both components of the two hit-effect heights below, so (56, 50) becomes (86, 80)
    /// and (36, 30) becomes (66, 60).
    /// </summary>
    public readonly static float m_Offset   = 30;
    
    public static Vector2 m_HitSfxHeight            = new Vector2(56 + m_Offset, 50 + m_Offset);
    public static Vector2 m_SpAttackHitSfxHeight    = new Vector2(36 + m_Offset, 30 + m_Offset);
    public static float m_SpAttackHitSfxOffset      = 40;
    private static readonly  float m_ChargeSfxHeight      = 56 ;

    public readonly static short m_MaxLevel = 100;
    public readonly static int m_MaxStageLevel = 5;
    public readonly static int m_MaxStageSubLevel = 10;
    public readonly static int m_MaxStageSubLevelStar = 3;

    public readonly static float m_ChangeLineCooldown = 0.3f;
    
	public static float m_SecondLineOffset = 60;

    /// <summary>
    /// With the offset at 60, this chain gives near z 130, boss body 135, medium 140 and far 150.
    /// The values are computed once during static initialization, so changing m_SecondLineOffset at
    /// runtime does not move them.
    /// </summary>
    public static float m_SceneNearZ = m_SecondLineOffset * 2 + 10;
    public static float m_BossBodyZ = m_SceneNearZ + 5;
    public static float m_SceneMediumZ = m_SceneNearZ + 10;
    public static float m_SceneFarZ = m_SceneMediumZ + 10;
    
    public static float m_TreasureBox = 50;

    public static float m_MonsterZ = 40;
    public static float m_PCZ = 30;
    public static float m_LASERTSFX2Z = 29;
    public static float m_LASERTSFX3Z = 28;
    public static float m_LASERTSFX1Z = 27;
    
	public static float m_BossZ = 20;
    public static float m_DropItemZ = 10;
    public static float m_SfxZ = 1;
	
    //developer memo :  3,2,1 : field    0,-1 : conference/lab    -2,-3,-4 : UI     -5 : message    -10 : camera

    public static float m_UIZ = -5;           //message box only (z = -5)

    public static float m_CameraZ = -10;

	public static float m_EmotionOffsetX = 40;
	public static float m_EmotionOffsetY = 125;

    public static string[] m_StringFilter = new string[] { "fuck", "shit", "bitch", "suck", "piss" };

    private static float m_Line2ScaleValue = 0.9f;
    private static float m_ChangeLineTime = 0.25f;

    private static readonly int TotalLevelNum = 5;
    private static readonly int TotalSubLevelNum = 10;

    /// <summary>
    /// Indexed as [level - 1, subLevel - 1], giving a 5 by 10 grid. Cells that get no valid record
    /// stay null.
    /// </summary>
    private static GameLevel[,] m_GameLevelTable = new GameLevel[TotalLevelNum, TotalSubLevelNum];
    /// <summary>
    /// Has one slot per job count, but LoadTable fills only indices 0 to 2.
    /// </summary>
    private static PCLevelTable[] m_PCLevelTable = new PCLevelTable[(int)CFight.eJOB.JOB_NUM];

    private static Dictionary<int, Mob> m_MonsterTable;
    private static Dictionary<int, Boss> m_BossTable;

    private static CTableLoader<string> m_StringEntry;
    private static Pure.Util.CTable<string, CTableLoader<string>> m_Table;

    private static DataTable    m_DataTable;
    private static PCJobTable   m_PCJobTable;
    private static GameInfoTable   m_GameInfoTable;

    private static DebugTable   m_DebugTable;

    private static Config       m_Config;
    private static ShopTable m_ShopTable;
    private static CIAPSellList m_IAPSellList;

    private static StoryBGMTable m_StoryBGMTable;

    /// <summary>
    /// Created once at static initialization and not cleared by LoadTable. A second LoadTable call
    /// finds every ID already present and logs each one as overlapped.
    /// </summary>
    private static Dictionary<int, CSpawnTemplate> m_SpawnTemplate = new Dictionary<int, CSpawnTemplate>();

    private static Dictionary<int, PCSkillUnit> m_PCSkillTable = new Dictionary<int, PCSkillUnit>();

    public readonly static Color m_YellowColor = new Color(1.0f, 0.9137255f, 0.6313726f, 1);

    private static LanguageInfo m_LangInfo;

    #region property

    #region data description
    /// <summary>
    /// Returns an empty string until LoadTable has found the Data asset.
    /// </summary>
    public static string BuildDate
    {
        get
        {
            if (m_DataTable != null) return m_DataTable.m_Date;
            return string.Empty;
        }
    }

    public static string BuildBundleData
    {
        get
        {
            if (m_DataTable != null) return m_DataTable.m_BundleVersion;
            return string.Empty;
        }
    }
    #endregion

    public static PCJobTable PCJobTable
    {
        get { return m_PCJobTable; }
    }
    
    public static Dictionary<int, Mob> MonsterTable
    {
        get { return m_MonsterTable; }
    }

    public static Dictionary<int, Boss> BossTable
    {
        get { return m_BossTable; }
    }

    public static DebugTable DebugTable
    {
        get { return m_DebugTable; }
    }

    public static GameInfoTable GameInfoTable
    {
        get { return m_GameInfoTable; }
    }

    public static StoryBGMTable StoryBGMTable
    {
        get { return m_StoryBGMTable; }
    }

	//! GameLevel table property
	public static GameLevel[,] GameLevel
    {
		get { return m_GameLevelTable; }
	}
	//! PC level table property
    public static PCLevelTable[] PCLevelTable
    {
        get { return m_PCLevelTable; }
    }

	public static Config ConfigTable
	{
		get { return m_Config; }
	}

    public static Dictionary<int, CSpawnTemplate> SpawnTemplate
    {
        get { return m_SpawnTemplate; }
    }

	//! shop property
	public static ShopTable ShopTable
	{
		get { return m_ShopTable; }
	}

    public static float Line2ScaleValue
    {
        get { return m_Line2ScaleValue; }
    }

    public static float ChangeLineTime
    {
        get { return m_ChangeLineTime; }
    }

    public static float ChargeSfxHeight
    {
        get { return m_ChargeSfxHeight; }
    }

    public static short MaxLevel
    {
        get { return m_MaxLevel; }
    }

    public static Dictionary<int, PCSkillUnit> PCSkillTable
    {
        get { return m_PCSkillTable; }
    }

    #region Screen property
    public static int ScreenWidth
    {
        get { return Screen.width; }
    }

    public static int ScreenHeight
    {
        get { return Screen.height; }
    }

    #endregion

    #region Camera property
    private static float m_CameraPositionOffsetRate = 0.4f;
    public static float CameraPositionOffsetRate
    {
        get { return m_CameraPositionOffsetRate; }
    }

    #endregion

    public static CIAPSellList IAPSellList
    {
        get { return m_IAPSellList; }
    }
	#endregion

	#region method
	/// <summary>
	/// Looks the key up in the loaded string table. A missing key returns the key wrapped in
	/// brackets, for example "[help_upgrade_hp]", so the gap shows in the UI instead of throwing.
	/// The result passes through the shared m_StringEntry field, and m_Table must already exist
	/// from LoadTable.
	/// </summary>
	public static string GetStringValue(string key)
	{
        m_StringEntry = m_Table.FindEntry(key);
        if (m_StringEntry == null)
        {
            return "[" + key + "]";
        }
		return m_StringEntry.m_sValue;
	}
	#endregion

    #region Get
    public static LanguageInfo LangInfo
    {
        get
        {
            return m_LangInfo;
        }
        set
        {
            m_LangInfo = value;
        }
    }
    #endregion

	#region load that script
	public static int LoadTable()
	{
		// This asset is not checked. If it is missing, the build-description properties fall back
		// to empty strings.
		m_DataTable = (DataTable)Resources.Load("Data", typeof(DataTable));
		// PCJobTable
		m_PCJobTable = (PCJobTable)Resources.Load("Table/PCJobTable", typeof(PCJobTable));
        if (m_PCJobTable == null) return -1;
        Debug.Log(String.Format("PCJOb Table load ok"));
		
		// MonsterTable
		m_MonsterTable = new Dictionary<int, Mob>();
        MonsterTable monsterTable = (MonsterTable)Resources.Load("Table/MonsterTable", typeof(MonsterTable));
        if (monsterTable == null) return -2;
        foreach (Mob info in monsterTable.m_Data)
        {
			Mob value;
            // A duplicate monster ID is skipped silently and the first record stays. The boss loop
            // below follows the same rule.
            if (!m_MonsterTable.TryGetValue(info.m_ID, out value))
            {
				m_MonsterTable.Add(info.m_ID, info);
            }
            else
            {
                // only one key exist
            }
        }
        Debug.Log(String.Format("Monster Table load {0} records", m_MonsterTable.Count));

		// BossTable
		m_BossTable = new Dictionary<int, Boss>();
        BossTable bossTable = (BossTable)Resources.Load("Table/BossTable", typeof(BossTable));
        if (bossTable == null) return -3;
        foreach (Boss info in bossTable.m_Data)
        {
			Boss value;
            if (!m_BossTable.TryGetValue(info.m_ID, out value))
            {
				m_BossTable.Add(info.m_ID, info);
            }
            else
            {
                // only one key exist
            }
        }
        Debug.Log(String.Format("Boss Table load {0} records", m_BossTable.Count));

        // StringTable
        // Load language text table depending on setting data
        m_Table = new CTable<string, CTableLoader<string>>(false);
		int nType = 0;
		string szFilename = string.Empty;
        // The language type string forms the file name; a type string X loads Table/StringTable_X.
        string szLangType = LangInfo.GetTypeStr();
        szFilename = string.Format("Table/StringTable_{0}", szLangType);
		// A false result returns -4 before any later table is assigned, so GameInfoTable, the
		// level tables and the rest keep their earlier values.
		if( !m_Table.Load(szFilename, nType) )	
			return -4;
        Debug.Log(String.Format("String Table load {0} records", m_Table.GetSize()));
        

        // DebugTable
        m_DebugTable = (DebugTable)Resources.Load("Table/DebugTable", typeof(DebugTable));
        if (m_DebugTable == null)
        {
            Debug.Log(String.Format("Debug Table load fail but it's ok"));
        }
        else
        {
            Debug.Log(String.Format("Debug Table load ok"));
        }
		
		// GameInfoTable
		m_GameInfoTable = (GameInfoTable)Resources.Load("Table/GameInfoTable", typeof(GameInfoTable));
		if( m_GameInfoTable == null)
			return -5;
		// Init is called only after the null check has passed.
		m_GameInfoTable.Init();
        Debug.Log(String.Format("GameInfo Table load ok"));

        // GameLevelTable2D.
        // GameLevelTable has level & sub level in one list.
        // To use it, make it as 5(level) by 10(sub level) 2D dimension.
        GameLevelTable gameLevelTable = (GameLevelTable)Resources.Load("Table/GameLevelTable", typeof(GameLevelTable));
        // The index counts records from 0 and is used only to report a record's position in
        // warnings.
        int index = -1;
        foreach (GameLevel i in gameLevelTable.m_Data)
        {
            index++;
            // IDs are 1-based, so level 2, sub level 3 lands in cell [1, 2]. An ID of zero or
            // less, or one above 5 or 10, is logged and dropped. A second record for a cell that
            // is already filled is logged and ignored.
            if (i.m_LevelID <= 0 || i.m_LevelID > TotalLevelNum)
            {
                Debug.LogWarning(String.Format("GameLevel table LevelID {0} is out of range, order {1}", i.m_LevelID, index));
            }
            else if (i.m_SubLevelID <= 0 || i.m_SubLevelID > TotalSubLevelNum)
            {
                Debug.LogWarning(String.Format("GameLevel table SubLevelID {0} is out of range, order {1}", i.m_SubLevelID, index));
            }
            else if (m_GameLevelTable[i.m_LevelID - 1, i.m_SubLevelID - 1] == null)
            {
                m_GameLevelTable[i.m_LevelID - 1, i.m_SubLevelID - 1] = i;
            }
            else
            {
                Debug.LogWarning(String.Format("GameLevel table record {0}, {1} is overlapped order {2}", i.m_LevelID, i.m_SubLevelID, index));
            }
        }

        // PCLevelTable for 3 PC
        m_PCLevelTable[0] = (PCLevelTable)Resources.Load("Table/PCLevelTable0", typeof(PCLevelTable));
        if (m_PCLevelTable[0] == null) return -6;
        Debug.Log(String.Format("Level Table0 load ok"));

        m_PCLevelTable[1] = (PCLevelTable)Resources.Load("Table/PCLevelTable1", typeof(PCLevelTable));
        if (m_PCLevelTable[1] == null) return -7;
        Debug.Log(String.Format("Level Table1 load ok"));

        m_PCLevelTable[2] = (PCLevelTable)Resources.Load("Table/PCLevelTable2", typeof(PCLevelTable));
        if (m_PCLevelTable[2] == null) return -8;
        Debug.Log(String.Format("Level Table2 load ok"));

		// Config
		m_Config = (Config)Resources.Load("Table/Config", typeof(Config));
        if (m_Config == null)
        {
            Debug.Log(String.Format("Config load fail but it's ok"));
        }
        else
        {
            Debug.Log(String.Format("Config load ok"));
        }

        // Spawn Template Table
        SpawnTemplateTable spawnTemplateTable = (SpawnTemplateTable)Resources.Load("Table/SpawnTemplateTable", typeof(SpawnTemplateTable));
        index = -1;
        foreach (CSpawnTemplate i in spawnTemplateTable.m_Data)
        {
            index++;
            // Only positive IDs are accepted. For each ID the first record is kept, and any later
            // one is logged as overlapped.
            if (i.m_ID <= 0)
            {
                Debug.LogWarning(String.Format("SpawnTemplate table ID {0} is out of range, order {1}", i.m_ID, index));
            }
            else
            {
				CSpawnTemplate value;
				if (!m_SpawnTemplate.TryGetValue(i.m_ID, out value))
				{
					m_SpawnTemplate.Add(i.m_ID, i);
				}
				else
					{
						Debug.LogWarning(string.Format("SpawnTemplate table record {0} is overlapped, order {1}", i.m_ID, index));
					}
            }
        }
		
		// Shop Table
		m_ShopTable = (ShopTable)Resources.Load("Table/ShopTable", typeof(ShopTable));
		if( m_ShopTable == null)
		{
			Debug.Log( string.Format("Shop Table load fail but it's ok") );
		}
		else
		{
			// Init runs only when the shop asset exists, so ShopTable stays null when the asset is
			// absent.
			m_ShopTable.Init();
			Debug.Log( string.Format("Shop Table load ok") );
		}
		

        PCSkillTable pcSkillTable = (PCSkillTable)Resources.Load("Table/PCSkillTable", typeof(PCSkillTable));
        if (pcSkillTable == null) return -9;
        index = -1;
        foreach (PCSkillUnit i in pcSkillTable.m_Data)
        {
            index++;
			PCSkillUnit value;
			// Skill IDs get no range check here, unlike spawn template IDs. Duplicates are logged
			// and the first record is kept.
			if (!m_PCSkillTable.TryGetValue(i.m_ID, out value))
            {
                m_PCSkillTable.Add(i.m_ID, i);
            }
            else
            {
                Debug.LogWarning(String.Format("PCSkillTable table record {0} is overlapped, order {1}", i.m_ID, index));
            }
        }
        Debug.Log(String.Format("PCSkillTable Table load {0} records", m_PCSkillTable.Count));

        // The IAP list is built directly instead of being loaded from Resources.
        m_IAPSellList = new CIAPSellList();
		// StoryBGMTable
		m_StoryBGMTable = (StoryBGMTable)Resources.Load("Table/StoryBGMTable", typeof(StoryBGMTable));
        if (m_StoryBGMTable == null) return -10;
        Debug.Log(String.Format("Story BGM Table load ok"));

        // Reached only when every required table loaded. Any earlier negative return leaves the
        // tables after it unassigned by this call.
        return 0;
	}
	#endregion
}
