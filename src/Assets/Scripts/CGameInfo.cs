/*
 * Keeps the player's saved progress and settings in memory and writes them to one binary file.
 * Init loads that file, or, if it is missing or a read fails with an IOException, seeds first-play
 * values from GameInfoTable and saves at once. Save and Load must handle fields in exactly the
 * same order and types, because nothing in the file names them. Job records follow in eJOB order,
 * each preceded by its unlock flag. Load also copies each job's play time into CGameApp's
 * PlayTime.
 */
using System;
using System.IO;
using UnityEngine;

using eJOB = CFight.eJOB;

// The player's save: one binary file in Application.persistentDataPath.
// Layout: CGameInfoHeader, the player's own values (see Save), then CJobInfo.Save of each job.
public class CGameInfo
{
    public static readonly string m_SaveFileName = "gameinfo.dat";

    /// <summary>
    /// Field initializers have already sized m_JobInfo and m_UnlockJob to JOB_NUM before this body
    /// runs, so this fills every slot with a CJobInfo that links back to this object.
    /// </summary>
    public CGameInfo()
    {
        for (int i = 0; i < m_JobInfo.Length; i++)
        {
            m_JobInfo[i] = new CJobInfo(i, this);
        }
        // The IAP array's length comes from the current sell list, not the save, and Load fills it
        // in place.
        m_IAPCount = new int[CGlobal.IAPSellList.Data.Count];
    }

    #region Save file
    // 讀檔, 沒有存檔就當作第一次進入遊戲
    public void Init()
    {
        if (Load(m_SaveFileName))
            return;

        // A new save gets a fresh random Guid as its RankID, and Save writes the file at once so
        // the next start takes the Load path.
        FirstTimeEnterGameInit(Guid.NewGuid());
        Save();
    }

    // 第一次進入遊戲的初始值 (GameInfoTable 的 Init* 欄位), RankID 由呼叫者決定 (reset 時保留原本的)
    public void FirstTimeEnterGameInit(Guid rankID)
    {
        GameInfoTable table = CGlobal.GameInfoTable;

        m_RankID = rankID;
        m_Diamond = table.InitDiamond;
        // The starting diamonds are also counted in GetDiamondSys, just as each job's starting
        // money is counted in its GetExpSys below.
        m_GetDiamondSys = table.InitDiamond;

        for (int i = 0; i < m_JobInfo.Length; i++)
        {
            CJobInfo job = m_JobInfo[i];
            // Every job gets the same starting money, which is stored in Exp (see
            // CurrentJobMoney).
            job.Exp = table.InitMoney;
            job.GetExpSys = table.InitMoney;
            job.SetSPAttack(table.InitSpAttack);
            job.Ammo = table.InitAmmo;
        }
        // Only JOB_FIGHTER is unlocked here, and the other jobs' unlock flags are not cleared.
        UnlockJob(eJOB.JOB_FIGHTER);
    }

    static string _GetPath(string file)
    {
        return Application.persistentDataPath + "/" + file;
    }

    public void Save()
    {
        Save(m_SaveFileName);
    }

    public void Save(string file)
    {
        // File.Create replaces any existing file, and the using block closes the writer even if a
        // write throws.
        using (BinaryWriter bw = new BinaryWriter(File.Create(_GetPath(file))))
        {
            CGameInfoHeader header = new CGameInfoHeader();
            // The header carries BuildNo, and Load hands the header it reads to every
            // CJobInfo.Load.
            header.m_BuildNo = BuildNo;
            header.Save(bw);

            // BinaryWriter writes the string with a length prefix to match ReadString in Load, and
            // it throws on null, so Name must not be set to null.
            bw.Write(m_Name);
            // The Guid is written as its 16 raw bytes, and Load reads exactly 16 back.
            bw.Write(m_RankID.ToByteArray(), 0, 16);
            bw.Write(m_Diamond);
            bw.Write(m_GetDiamondSys);
            bw.Write(m_GetDiamondDev);
            bw.Write(m_UseDiamondDev);
            // PurchaseMoney is written as a 4-byte float and read back with ReadSingle; AdFree
            // tests whether it is above zero.
            bw.Write(m_PurchaseMoney);
            // Each array is written with its count first, so Load can read a save made when the
            // list was longer or shorter.
            bw.Write(m_IAPCount.Length);
            for (int i = 0; i < m_IAPCount.Length; i++)
            {
                bw.Write(m_IAPCount[i]);
            }
            bw.Write(m_GMCommandCount.Length);
            for (int i = 0; i < m_GMCommandCount.Length; i++)
            {
                bw.Write(m_GMCommandCount[i]);
            }

            // options
            bw.Write(m_ControlType);
            bw.Write(m_bMusicOn);
            bw.Write(m_bSoundOn);

            // first time flags
            bw.Write(m_bFirstShowOpening);
            bw.Write(m_bFirstInputPlayerName);
            bw.Write(m_bFirstEnterUpgradeUI);
            bw.Write(m_bFirstInputInviteID);
            bw.Write(m_FirstGetInviteReward);
            bw.Write(m_bScoreFacebookPostAsk);
            bw.Write(m_bAskComment);
            bw.Write(m_bGiveComment);
            bw.Write(m_ClearAllStageCount);

            // jobs
            bw.Write((int)m_CurrentJob);
            // Each job writes its unlock flag and then its own record, in eJOB order, which is the
            // order Load reads them back in.
            bw.Write(m_JobInfo.Length);
            for (int i = 0; i < m_JobInfo.Length; i++)
            {
                bw.Write(m_UnlockJob[i]);
                m_JobInfo[i].Save(bw);
            }
        }
    }

    public bool Load(string file)
    {
        string path = _GetPath(file);
        // No file means first play, and returning false lets Init create one.
        if (!File.Exists(path))
            return false;

        // Only IOException and its subclasses, including EndOfStreamException from a short file,
        // turn into a false return.
        try
        {
            using (BinaryReader br = new BinaryReader(File.OpenRead(path)))
            {
                CGameInfoHeader header = new CGameInfoHeader();
                header.Load(br);

                m_Name = br.ReadString();
                byte[] rankID = br.ReadBytes(16);
                // a file cut short here fails the load as the other reads do
                if (rankID.Length < 16)
                    throw new EndOfStreamException();
                m_RankID = new Guid(rankID);
                m_Diamond = br.ReadInt32();
                m_GetDiamondSys = br.ReadInt32();
                m_GetDiamondDev = br.ReadInt32();
                m_UseDiamondDev = br.ReadInt32();
                m_PurchaseMoney = br.ReadSingle();
                // Stored counts beyond the current sell list are still read, so later fields stay
                // aligned, and then dropped; for example, with 5 stored and 3 products all 5 are
                // read and the last 2 ignored, while missing counts stay 0.
                int count = br.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int iapCount = br.ReadInt32();
                    if (i < m_IAPCount.Length)
                        m_IAPCount[i] = iapCount;
                }
                // GM command counts follow the same rule, checked against CGMCommand.Priority.NUM.
                count = br.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int commandCount = br.ReadInt32();
                    if (i < m_GMCommandCount.Length)
                        m_GMCommandCount[i] = commandCount;
                }

                // options
                m_ControlType = br.ReadInt32();
                m_bMusicOn = br.ReadBoolean();
                m_bSoundOn = br.ReadBoolean();

                // first time flags
                m_bFirstShowOpening = br.ReadBoolean();
                m_bFirstInputPlayerName = br.ReadBoolean();
                m_bFirstEnterUpgradeUI = br.ReadBoolean();
                m_bFirstInputInviteID = br.ReadBoolean();
                m_FirstGetInviteReward = br.ReadInt32();
                m_bScoreFacebookPostAsk = br.ReadBoolean();
                m_bAskComment = br.ReadBoolean();
                m_bGiveComment = br.ReadBoolean();
                m_ClearAllStageCount = br.ReadInt32();

                // jobs
                m_CurrentJob = (eJOB)br.ReadInt32();
                count = br.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    m_UnlockJob[i] = br.ReadBoolean();
                    // CGameApp.App and its PlayTime must already exist, because each job's play
                    // time is pushed into them as soon as that job is read.
                    m_JobInfo[i].Load(br, header);
                    // 遊戲時間記錄在 CPlayTime
                    CGameApp.App.PlayTime.TimeRecord[i] = m_JobInfo[i].PlayFightLevelTimeFromFile;
                }
            }
        }
        catch (IOException e)
        {
            // The warning names the path, but the caller only sees false.
            Debug.LogWarning(string.Format("load {0} fail: {1}", path, e.Message));
            return false;
        }
        return true;
    }

    // < 0 : 刪除失敗
    public static int DeleteSaveFile()
    {
        // This returns -1 when there is no file and 0 after deleting it; values in memory are
        // untouched, and errors from File.Delete are thrown rather than returned.
        string path = _GetPath(m_SaveFileName);
        if (!File.Exists(path))
            return -1;
        File.Delete(path);
        return 0;
    }
    #endregion

    #region Player
    /// <summary>
    /// The build number is made from (1, 0, 0) in code and written into every save header; Load
    /// does not copy the header's number back into it.
    /// </summary>
    private CBuildNo m_BuildNo = new CBuildNo(1, 0, 0);
    public CBuildNo BuildNo
    {
        get { return m_BuildNo; }
    }

    private string m_Name = string.Empty;
    public string Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    /// <summary>
    /// RankID has no setter, so only Load and FirstTimeEnterGameInit assign it.
    /// </summary>
    private Guid m_RankID;
    public Guid RankID
    {
        get { return m_RankID; }
    }

    private int m_Diamond;
    public int Diamond
    {
        get { return m_Diamond; }
        set { m_Diamond = value; }
    }

    private int m_ClearAllStageCount;
    public int ClearAllStageCount
    {
        get { return m_ClearAllStageCount; }
        set { m_ClearAllStageCount = value; }
    }
    #endregion

    #region Statistics
    /// <summary>
    /// Outside callers can only read this value; here it is set only by first-time init and Load.
    /// </summary>
    private int m_GetDiamondSys;
    public int GetDiamondSys
    {
        get { return m_GetDiamondSys; }
    }

    private int m_GetDiamondDev;
    public int GetDiamondDev
    {
        get { return m_GetDiamondDev; }
        set { m_GetDiamondDev = value; }
    }

    private int m_UseDiamondDev;
    public int UseDiamondDev
    {
        get { return m_UseDiamondDev; }
        set { m_UseDiamondDev = value; }
    }

    /// <summary>
    /// The array is sized by CGMCommand.Priority.NUM, so a priority outside 0..NUM-1 throws
    /// IndexOutOfRangeException in the get and set methods below.
    /// </summary>
    private int[] m_GMCommandCount = new int[(int)CGMCommand.Priority.NUM];
    public int GetGMCommandCount(CGMCommand.Priority priority)
    {
        return m_GMCommandCount[(int)priority];
    }
    public void SetGMCommandCount(CGMCommand.Priority priority, int count)
    {
        m_GMCommandCount[(int)priority] = count;
    }
    #endregion

    #region IAP
    private float m_PurchaseMoney;
    public float PurchaseMoney
    {
        get { return m_PurchaseMoney; }
        set { m_PurchaseMoney = value; }
    }

    // 買過東西就不顯示廣告
    public bool AdFree
    {
        // Any recorded purchase money above zero, such as 0.99, turns ads off, while 0 keeps them
        // on.
        get { return m_PurchaseMoney > 0; }
    }

    // 每個商品 (CGlobal.IAPSellList.Data 的順序) 買過的次數
    private int[] m_IAPCount;
    /// <summary>
    /// This can differ from the count stored in an older save file.
    /// </summary>
    public int IAPCountSize
    {
        get { return m_IAPCount.Length; }
    }
    public int GetIAPCount(int order)
    {
        return m_IAPCount[order];
    }
    public void SetIAPCount(int order, int count)
    {
        m_IAPCount[order] = count;
    }

    /// <summary>
    /// Save does not write this value, so it goes back to the enum default on every launch.
    /// </summary>
    private CGameUI.eIAPFromUI m_IAPFromUI;
    public CGameUI.eIAPFromUI IAPFromUI
    {
        get { return m_IAPFromUI; }
        set { m_IAPFromUI = value; }
    }
    #endregion

    #region Option
    // 0 : ControlType.Sideways, 1 : 一體按鍵
    private int m_ControlType;
    public int ControlType
    {
        get { return m_ControlType; }
        set { m_ControlType = value; }
    }

    /// <summary>
    /// Music and sound are on by default, and a new player's first Save writes them as on.
    /// </summary>
    private bool m_bMusicOn = true;
    public bool MusicOn
    {
        get { return m_bMusicOn; }
        set { m_bMusicOn = value; }
    }

    private bool m_bSoundOn = true;
    public bool SoundOn
    {
        get { return m_bSoundOn; }
        set { m_bSoundOn = value; }
    }
    #endregion

    #region First time
    /// <summary>
    /// Most first-time flags start as true, so a new save writes them that way until callers turn
    /// them off.
    /// </summary>
    private bool m_bFirstShowOpening = true;
    public bool FirstShowOpening
    {
        get { return m_bFirstShowOpening; }
        set { m_bFirstShowOpening = value; }
    }

    private bool m_bFirstInputPlayerName = true;
    public bool FirstInputPlayerName
    {
        get { return m_bFirstInputPlayerName; }
        set { m_bFirstInputPlayerName = value; }
    }

    private bool m_bFirstEnterUpgradeUI = true;
    public bool FirstEnterUpgradeUI
    {
        get { return m_bFirstEnterUpgradeUI; }
        set { m_bFirstEnterUpgradeUI = value; }
    }

    private bool m_bFirstInputInviteID = true;
    public bool FirstInputInviteID
    {
        get { return m_bFirstInputInviteID; }
        set { m_bFirstInputInviteID = value; }
    }

    // 已領到第幾個邀請獎勵 (0..3)
    private int m_FirstGetInviteReward;
    public int FirstGetInviteReward
    {
        get { return m_FirstGetInviteReward; }
        set { m_FirstGetInviteReward = value; }
    }

    private bool m_bScoreFacebookPostAsk = true;
    public bool ScoreFacebookPostAsk
    {
        get { return m_bScoreFacebookPostAsk; }
        set { m_bScoreFacebookPostAsk = value; }
    }

    /// <summary>
    /// AskComment and GiveComment start as false, unlike the other first-time flags.
    /// </summary>
    private bool m_bAskComment;
    public bool AskComment
    {
        get { return m_bAskComment; }
        set { m_bAskComment = value; }
    }

    private bool m_bGiveComment;
    public bool GiveComment
    {
        get { return m_bGiveComment; }
        set { m_bGiveComment = value; }
    }
    #endregion

    #region Session (not saved)
    /// <summary>
    /// CurrentLevel starts at 0 on every launch, so IsTutorialLevel is true until a level is set.
    /// </summary>
    private int m_CurrentLevel;
    public int CurrentLevel
    {
        get { return m_CurrentLevel; }
        set { m_CurrentLevel = value; }
    }

    private int m_CurrentSubLevel;
    public int CurrentSubLevel
    {
        get { return m_CurrentSubLevel; }
        set { m_CurrentSubLevel = value; }
    }

    // level 0 是教學關
    public bool IsTutorialLevel()
    {
        return m_CurrentLevel == 0;
    }

    private bool m_bGoInGameUpgrade;
    public bool GoInGameUpgrade
    {
        get { return m_bGoInGameUpgrade; }
        set { m_bGoInGameUpgrade = value; }
    }

    private bool m_bHelpToGame;
    public bool HelpToGame
    {
        get { return m_bHelpToGame; }
        set { m_bHelpToGame = value; }
    }

    private bool m_bBuyCharTrialBtOn;
    public bool BuyCharTrialBtOn
    {
        get { return m_bBuyCharTrialBtOn; }
        set { m_bBuyCharTrialBtOn = value; }
    }
    #endregion

    #region Job
    /// <summary>
    /// The array is indexed by (int)eJOB, so a job outside 0..JOB_NUM-1 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private bool[] m_UnlockJob = new bool[(int)eJOB.JOB_NUM];
    public bool IsUnlockJob(eJOB job)
    {
        return m_UnlockJob[(int)job];
    }
    public void UnlockJob(eJOB job)
    {
        m_UnlockJob[(int)job] = true;
    }

    private CJobInfo[] m_JobInfo = new CJobInfo[(int)eJOB.JOB_NUM];
    /// <summary>
    /// This returns the live array, so callers change the job records directly.
    /// </summary>
    public CJobInfo[] JobInfo
    {
        get { return m_JobInfo; }
    }

    private eJOB m_CurrentJob = eJOB.JOB_FIGHTER;
    public eJOB CurrentJob
    {
        get { return m_CurrentJob; }
        set { m_CurrentJob = value; }
    }

    public CJobInfo CurrentJobInfo
    {
        // Changing CurrentJob switches which job's money and SP attack the properties below read
        // and change.
        get { return m_JobInfo[(int)m_CurrentJob]; }
    }

    // 金錢記在每個職業的 Exp
    public int CurrentJobMoney
    {
        get { return CurrentJobInfo.Exp; }
        set { CurrentJobInfo.Exp = value; }
    }

    public int CurrentJobSpAttack
    {
        get { return CurrentJobInfo.SpAttack; }
    }

    public int CurrentJobSpAttackMax
    {
        get { return CurrentJobInfo.SpAttackMax; }
    }

    /// <summary>
    /// This passes the call to the current job's AddSPAttack with CheckLimit unchanged, and the
    /// limit rule is applied there.
    /// </summary>
    public void AddCurrentJobSPAttack(int amount, CJobInfo.CheckSPLimitType CheckLimit)
    {
        CurrentJobInfo.AddSPAttack(amount, CheckLimit);
    }
    #endregion
}
