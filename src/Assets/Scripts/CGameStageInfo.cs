// 一場關卡的計數 (時間, 擊殺, 金錢, 寶石, SP)
// 戰鬥中的彈藥與SP直接寫在 CJobInfo 上, 開場時記下, 失敗或放棄時還原
public class CGameStageInfo
{
	private float m_Time;
	private int m_Diamond;
	private int m_Money;
	private int m_KillCount;
	private int m_UseSP;
	private int m_GetSP;
	private int m_OutLimitSP;

	/// <summary>
	/// Snapshot of the current job's ammo and special-attack value. It is taken at construction and
	/// by SyncAmmoSpFromGameInfo, and written back by RollbackAmmoSP.
	/// </summary>
	private int m_Ammo;
	private int m_SpAttack;

	public CGameStageInfo(float time)
	{
		m_Time = time;
		// CGameApp.App.gameinfo.CurrentJobInfo must already be set up when a stage info is
		// created.
		SyncAmmoSpFromGameInfo();
	}

	// 剩餘時間(秒)
	public float Time
	{
		get { return m_Time; }
		set { m_Time = value; }
	}

	public int Diamond
	{
		get { return m_Diamond; }
		set { m_Diamond = value; }
	}

	public int Money
	{
		get { return m_Money; }
		set { m_Money = value; }
	}

	public int KillCount
	{
		get { return m_KillCount; }
		set { m_KillCount = value; }
	}

	public int UseSP
	{
		get { return m_UseSP; }
		set { m_UseSP = value; }
	}

	public int GetSP
	{
		get { return m_GetSP; }
		set { m_GetSP = value; }
	}

	public int OutLimitSP
	{
		get { return m_OutLimitSP; }
		set { m_OutLimitSP = value; }
	}

	// 還原到開場(或上次結算)時的彈藥與SP
	public void RollbackAmmoSP()
	{
		CJobInfo info = CGameApp.App.gameinfo.CurrentJobInfo;
		info.Ammo = m_Ammo;
		// SP is restored through SetSPAttack, while ammo is assigned directly.
		info.SetSPAttack(m_SpAttack);
	}

	// 以目前的彈藥與SP為準
	public void SyncAmmoSpFromGameInfo()
	{
		CJobInfo info = CGameApp.App.gameinfo.CurrentJobInfo;
		m_Ammo = info.Ammo;
		m_SpAttack = info.SpAttack;
	}
}
