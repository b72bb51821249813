/*
 * Ranking data holders. CRankUnit is one read-only row whose Name is set separately, and CRankPage
 * is a page of rows with page counters and a freshness stamp. The caller fills Data and then calls
 * UpdateTimeStamp. IsNeedUpdate stays true until that first call, and becomes true again once 60
 * seconds of Time.time have passed.
 */
using System.Collections.Generic;
using UnityEngine;

// 排行榜的一筆
public class CRankUnit
{
	public CRankUnit(int order, int level, int job, int star, int score)
	{
		m_Order = order;
		m_Level = level;
		m_Job = job;
		m_Star = star;
		m_Score = score;
	}

	private int m_Order;
	public int Order
	{
		get { return m_Order; }
	}

	private int m_Level;
	public int Level
	{
		get { return m_Level; }
	}

	private int m_Job;
	public int Job
	{
		get { return m_Job; }
	}

	private int m_Star;
	public int Star
	{
		get { return m_Star; }
	}

	private int m_Score;
	public int Score
	{
		get { return m_Score; }
	}

	private string m_Name = string.Empty;
	public string Name
	{
		get { return m_Name; }
		set { m_Name = value; }
	}
}

// 從伺服器取得的一頁排行 (24h 或歷史, 一個關卡), 一段時間內不重複查詢
public class CRankPage
{
	private static readonly float m_UpdatePeriod = 60.0f;

	private List<CRankUnit> m_Data = new List<CRankUnit>();
	public List<CRankUnit> Data
	{
		get { return m_Data; }
	}

	private int m_TotalPage;
	public int TotalPage
	{
		get { return m_TotalPage; }
		set { m_TotalPage = value; }
	}

	private int m_CurrentPage;
	public int CurrentPage
	{
		get { return m_CurrentPage; }
		set { m_CurrentPage = value; }
	}

	/// <summary>
	/// False until the first UpdateTimeStamp. Clear resets neither this flag nor the stamp, so
	/// clearing the rows alone does not ask for a refetch.
	/// </summary>
	private bool m_bUpdated = false;
	private float m_TimeStamp;

	public void Clear()
	{
		m_Data.Clear();
	}

	public void UpdateTimeStamp()
	{
		m_bUpdated = true;
		m_TimeStamp = Time.time;
	}

	// 沒查過或資料太舊 (要換頁時由 Ranking 比對 CurrentPage)
	public bool IsNeedUpdate()
	{
		// Example: stamped at 100 s, the page reports it needs an update again from 160 s.
		return !m_bUpdated || Time.time - m_TimeStamp >= m_UpdatePeriod;
	}
}
