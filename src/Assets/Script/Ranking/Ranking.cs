/*
 * Keeps the online leaderboard in step with the player. UpdateRecord uploads every unlocked job's
 * scored levels plus a block of account statistics. From the reply it stores the player's own
 * ranks, all-time and 24-hour, keyed by level type. QueryRank fetches one page of a board, caches
 * it per board kind and level type, and hands it with the player's own row to the rank stage when
 * that stage is current. Running UpdateRecord first lets QueryRank reserve a row for the player;
 * without it, pages come back with no own row.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Xml;

public class Ranking : MonoBehaviour {
	

	/// <summary>
	/// Its values serve as the first index of m_RankData, so H24 is slot 0 and History is slot 1.
	/// </summary>
	private enum eRankType {
		H24,
		History,		
	}
	
	/// <summary>
	/// m_bDebug picks the debug URLs and logs replies; m_bNeedDebugInfo alone asks the server for
	/// an info element and logs that.
	/// </summary>
	readonly bool		m_bDebug = false;
	readonly bool		m_bNeedDebugInfo = false;
	/// <summary>
	/// Sent as the three buildno fields with every request.
	/// </summary>
	readonly CBuildNo	m_BuildNo = new CBuildNo(1,0,0);
	
	/// <summary>
	/// The player's own all-time rank per level type, from rows with in24h 0; rows with any other
	/// in24h value go to m_MyIn24HRank.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, CRankUnit> m_MyRank = new System.Collections.Generic.Dictionary<int, CRankUnit>();
	private System.Collections.Generic.Dictionary<int, CRankUnit> m_MyIn24HRank = new System.Collections.Generic.Dictionary<int, CRankUnit>();
	/// <summary>
	/// Cached pages indexed by [board kind, level type]. Level types run from 0 to m_MaxStageLevel,
	/// and each entry is created on first use.
	/// </summary>
	private CRankPage[,] m_RankData = new CRankPage[2, CGlobal.m_MaxStageLevel + 1];
	/// <summary>
	/// Rows on screen per page, the player's own row included.
	/// </summary>
	private readonly int m_PageRowNum = 8;
	
	/// <summary>
	/// The request QueryRank is waiting on. A query that finds another value here after its wait
	/// has been replaced or cancelled.
	/// </summary>
	private WWW				m_QueryWWW = null;
	private string			m_Str;	
	private int				update = 0;
	
	// Use this for initialization
	IEnumerator Start () 
	{
		return null;
	}
	
	/// <summary>
	/// Builds a binary record: RankID's 16 bytes, the device code, and the number of jobs with
	/// scores. Then, for each such job, come its id, its scored level count, and a level, star,
	/// score triple per scored level. _AppendLogInfo's block follows. Example: job 0 with scores on
	/// levels 1 and 3 writes 0, 2, 1, star, score, 3, star, score.
	/// </summary>
	public IEnumerator UpdateRecord() {
		++update;
		WWWForm		form = new WWWForm();
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		CGameInfo info = CGameApp.App.gameinfo;
		form.AddField("querykey", "QUERY_KEY;");
		form.AddField("buildno1", m_BuildNo.MajorBuildNo);
		form.AddField("buildno2", m_BuildNo.BuildNo);
		form.AddField("buildno3", m_BuildNo.SubBuildNo);
		form.AddField("name", info.Name);
		if( m_bDebug || m_bNeedDebugInfo )
		{
			form.AddField("needinfo", 1);//for debug
		}
		bw.Write(info.RankID.ToByteArray(), 0, 16);
		int deviceid = _GetDeviceID();
		bw.Write(deviceid);

		//數job總數
		int jobnum = 0;
		// The count written first must match the job blocks written by the next loop, so both
		// loops skip jobs by the same two tests.
		for( int j = 0; j < (int)CFight.eJOB.JOB_NUM; ++j )
		{
			if( !info.IsUnlockJob((CFight.eJOB)j) )
			{
				continue;
			}

			//是否有過分數
			int levelcount = _GetHaveScoreLevelNum(j);			
			if( levelcount == 0 )
			{
				continue;
			}

			++jobnum;
		}
		bw.Write(jobnum);
		
		//寫分數及等級
		for( int j = 0; j < (int)CFight.eJOB.JOB_NUM; ++j )
		{
			if( !info.IsUnlockJob((CFight.eJOB)j) )
			{
				continue;
			}
			
			//是否有過分數
			int levelcount = _GetHaveScoreLevelNum(j);			
			if( levelcount == 0 )
			{
				continue;
			}

			bw.Write(j);
			bw.Write(levelcount);

			// Levels scoring 0 are left out here, as they are in levelcount.
			for( int i = 1; i <= CGlobal.m_MaxStageLevel; ++i )
			{
				int score = info.JobInfo[j].GetLevelScore(i);			
				if( score == 0 )
				{
					continue;
				}
				int star = info.JobInfo[j].GetLevelStar(i);
				
				bw.Write(i);
				bw.Write(star);
				bw.Write(score);
			}
		}
		_AppendLogInfo( bw );

		form.AddBinaryData( "data", ms.ToArray() );

		string updateurl = null;
		if( !m_bDebug )
		{
			updateurl = CGlobal.ConfigTable.URL_Rank_Update;
		}
		else {
			updateurl = CGlobal.ConfigTable.URL_Rank_UpdateDebug;
		}
		WWW		UpdateWWW = new WWW(updateurl, form);
		yield return UpdateWWW;
		
		if( m_bDebug || m_bNeedDebugInfo )
		{
			Debug.Log(String.Format("UpdateWWW.text={0}\n", UpdateWWW.text));
		}
		
		if ( UpdateWWW.error != null ) {
			Debug.Log(UpdateWWW.error);
		} else {
			// Old ranks are dropped only on a successful reply; a network error keeps the previous
			// ones. Add throws if two rows share both a type and the same in24h group.
			m_MyRank.Clear();
			m_MyIn24HRank.Clear();
			XmlReader reader = XmlReader.Create(new StringReader(UpdateWWW.text));
			while ( reader.Read() ) {
				if ( reader.NodeType != XmlNodeType.Element ) {
					continue;
				}
				
				if ( reader.LocalName == "row" ) {
					int type = Convert.ToInt32(reader["type"]);
					int in24h = Convert.ToInt32(reader["in24h"]);
					int order = Convert.ToInt32(reader["orderid"]);
					int level = Convert.ToInt32(reader["level"]);
					int job = Convert.ToInt32(reader["job"]);
					int score = Convert.ToInt32(reader["score"]);
					int star = Convert.ToInt32(reader["star"]);
					
					if( in24h == 0 )
					{
						m_MyRank.Add(type, new CRankUnit(order, level, job, star, score));
					}
					else {
						m_MyIn24HRank.Add(type, new CRankUnit(order, level, job, star, score));
					}
				} else if ( reader.LocalName == "info" ) {
					string data = reader["data"];
					Debug.Log(String.Format("updaterecord {0}", data));
				} else if ( reader.LocalName == "errorcode" ) {
				}
			}
		}
	}
	
	void Update () {
		
	}

	/// <summary>
	/// Platform code sent to the server: 2 for the iPhone player, 1 for Android, 0 for any other
	/// platform.
	/// </summary>
	private int _GetDeviceID()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			return 2;
		} else if ( Application.platform == RuntimePlatform.Android ) {
			return 1;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Counts levels 1 to m_MaxStageLevel where the job has a positive score; a result of 0 makes
	/// UpdateRecord leave the job out.
	/// </summary>
	private int _GetHaveScoreLevelNum(int jobid)
	{		
		CGameInfo info = CGameApp.App.gameinfo;
		int levelNum = 0;

		for( int i = 1; i <= CGlobal.m_MaxStageLevel; ++i )
		{
			if( info.JobInfo[jobid].GetLevelScore(i) > 0 )
			{
				++levelNum;
			}
		}

		return levelNum;
	}
	
	/// <summary>
	/// Shows one page of a board. If the player has a rank on it, one fewer row is requested so the
	/// page plus the player's row fills m_PageRowNum: 8 becomes 7. A cached page is reused unless
	/// it needs updating or a different page is asked for.
	/// </summary>
	public IEnumerator QueryRank(int leveltype, int page, bool In24H) {
		CRankUnit unit = null;
		int rownum = m_PageRowNum;
		bool bHaveSelf = false;
		if( !In24H )
		{
			bHaveSelf = m_MyRank.TryGetValue(leveltype, out unit);
		}
		else {
			bHaveSelf = m_MyIn24HRank.TryGetValue(leveltype, out unit);
		}
		if( bHaveSelf )
		{
			--rownum;
		}
		
		eRankType ranktype = (In24H)?eRankType.H24:eRankType.History;
		CRankPage rankpage = _GetRankPage(ranktype, leveltype);
		if( rankpage.IsNeedUpdate() || rankpage.CurrentPage != page )
		{
			WWWForm		form = new WWWForm();
			form.AddField("querykey", "QUERY_KEY;");
			form.AddField("buildno1", m_BuildNo.MajorBuildNo);
			form.AddField("buildno2", m_BuildNo.BuildNo);
			form.AddField("buildno3", m_BuildNo.SubBuildNo);
			form.AddField("leveltype", leveltype);
			form.AddField("page", page);
			form.AddField("rownum", rownum);
			form.AddField("In24H", (In24H)?1:0);
			
			string showurl = null;
			if( !m_bDebug )
			{
				showurl = CGlobal.ConfigTable.URL_Rank_Show;
			}
			else {
				showurl = CGlobal.ConfigTable.URL_Rank_ShowDebug;
			}
			m_QueryWWW = new WWW(showurl, form);
			WWW queryWWW = m_QueryWWW;
			yield return m_QueryWWW;
			// m_QueryWWW cleared by CancelQuery (or taken by a later query): this query ends and shows nothing
			if( m_QueryWWW != queryWWW )
				yield break;
			
			if ( m_QueryWWW.error != null ) {
				Debug.Log(m_QueryWWW.error);
			} else {
				// The page is emptied and stamped before parsing, so a reply with no rows leaves
				// an empty but fresh page.
				rankpage.Clear();
				rankpage.UpdateTimeStamp();
				XmlReader reader = XmlReader.Create(new StringReader(m_QueryWWW.text));
				
				while ( reader.Read() ) {
					if ( reader.NodeType != XmlNodeType.Element ) {
						continue;
					}
					
					if ( reader.LocalName == "row" ) {
						string name = reader["name"];
						int order = Convert.ToInt32(reader["orderid"]);
						int level = Convert.ToInt32(reader["level"]);
						int job = Convert.ToInt32(reader["job"]);
						int score = Convert.ToInt32(reader["score"]);
						int star = Convert.ToInt32(reader["star"]);
						CRankUnit newunit = new CRankUnit(order, level, job, star, score);
						newunit.Name = name;
						rankpage.Data.Add(newunit);
					} else if ( reader.LocalName == "info" ) {
						int totalpage = Convert.ToInt32(reader["totalpage"]);
						int ipage = Convert.ToInt32(reader["page"]);
						// Only positive values replace the page counts; 0 or a missing attribute
						// keeps the old ones.
						if( totalpage > 0 )
							rankpage.TotalPage = totalpage;
						if( ipage > 0 )
							rankpage.CurrentPage = ipage;
					}
				}

				// The owner check is repeated after the pause, since CancelQuery or a newer query
				// may have come in meanwhile.
				yield return new WaitForSeconds(0.5f);
				if( m_QueryWWW != queryWWW )
					yield break;
				
				// The page goes only to the rank stage, and only if it is the current one. unit is
				// null when the player has no rank on this board.
				CUIStageRank stage = CGameApp.App.gameui.currentstage as CUIStageRank;
				if( stage != null )
				{
					if( ranktype == eRankType.History )
					{
						stage.UpdateHistoryPage(rankpage, unit);
					}
					else {
						stage.Update24HPage(rankpage, unit);
					}
				}
			}
		}
		else {
			
			CUIStageRank stage = CGameApp.App.gameui.currentstage as CUIStageRank;
			if( stage != null )
			{
				if( ranktype == eRankType.History )
				{
					stage.UpdateHistoryPage(rankpage, unit);
				}
				else {
					stage.Update24HPage(rankpage, unit);
				}
			}
		}
	}
	
	/// <summary>
	/// Creates the page on first request; leveltype must lie between 0 and m_MaxStageLevel, or the
	/// array index throws.
	/// </summary>
	private CRankPage _GetRankPage(eRankType ranktype, int leveltype)
	{
		if( m_RankData[(int)ranktype, leveltype] == null )
		{
			m_RankData[(int)ranktype, leveltype] = new CRankPage();
		}
		
		return m_RankData[(int)ranktype, leveltype];
	}
	
	/// <summary>
	/// Started by name so that CancelUpdate's stop by name can reach it.
	/// </summary>
	public void AskUpdateSelfRecord() {
		StartCoroutine("UpdateRecord");
	}
	
	public void AskUpdateHistoryPage(int level, int page) {
		StartCoroutine(QueryRank(level, page, false));
	}
	
	public void AskUpdate24HPage(int level, int page) {
		StartCoroutine(QueryRank(level, page, true));
	}
	
	public void CancelUpdate() {
		StopCoroutine("UpdateRecord");
	}
	
	public void CancelQuery() {
		StopCoroutine("QueryRank");
		// the queries are started from an enumerator, which the stop by name does not reach: QueryRank ends on this
		m_QueryWWW = null;
	}
	
	/// <summary>
	/// Appends account statistics in this order: a length-prefixed build string, then a trial flag
	/// of 1 or 0, then a length-prefixed trial time only when the flag is 1. Diamond totals follow,
	/// then the IAP counts after their number, the GM command counts per priority after their
	/// number, and a block for each unlocked job. The length prefixes count characters, while the
	/// writer encodes text as UTF-8 by default, so prefix and byte count agree only for ASCII text.
	/// </summary>
	private void _AppendLogInfo(BinaryWriter bw1) {

		CGameInfo info = CGameApp.App.gameinfo;

		int len = CGlobal.BuildBundleData.Length;
		bw1.Write(len);
		bw1.Write(CGlobal.BuildBundleData.ToCharArray(), 0, len);
		
		bw1.Write((CGlobal.DebugTable.TrialVersion)?1:0);
		if( CGlobal.DebugTable.TrialVersion )
		{
			len = CGlobal.DebugTable.TrialTime.Length;
			bw1.Write(len);
			bw1.Write(CGlobal.DebugTable.TrialTime.ToCharArray(), 0, len);
		}
		
		bw1.Write(info.Diamond);
		bw1.Write(info.GetDiamondSys);
		bw1.Write(info.GetDiamondDev);
		bw1.Write(info.UseDiamondDev);
		
		//IAP info
		bw1.Write(info.IAPCountSize);
		for( int i = 0; i < info.IAPCountSize; ++i )
		{
			bw1.Write(info.GetIAPCount(i));
		}
		
		//GM info
		bw1.Write((int)CGMCommand.Priority.NUM);
		for( int i = 0; i < (int)CGMCommand.Priority.NUM; ++i )
		{
			bw1.Write(info.GetGMCommandCount((CGMCommand.Priority)i));
		}
		
		//player info
		for( int i = 0; i < (int)CFight.eJOB.JOB_NUM; ++i )
		{
			if( !info.IsUnlockJob((CFight.eJOB)i) )
			{
				continue;
			}
			
			CJobInfo job = info.JobInfo[i];
			bw1.Write(i);//job id
			bw1.Write(job.PlayFightLevelTime);
			bw1.Write(job.GetExp);
			bw1.Write(job.GetExpSys);
			bw1.Write(job.GetExpDev);
			bw1.Write(job.UseExp);
			bw1.Write(job.UseExpDev);
			bw1.Write(job.GetDiamond);
			bw1.Write(job.UseDiamond);
			bw1.Write(job.GetSP);
			bw1.Write(job.BuySP);
			bw1.Write(job.OutLimitSP);
			bw1.Write(job.UseSP);
			bw1.Write(job.SpAttack);
			bw1.Write(job.Exp);
			for( int j = 0; j < 3; ++j )
			{
				bw1.Write(job.m_SkillLevel[j]);//skill level	
			}
			bw1.Write(job.HPLevel);	
			bw1.Write(job.AmmoLevel);	
			bw1.Write(job.DefenseLevel);	
			bw1.Write(job.Diamond2ExpCount);	
			
			bw1.Write(job.UnlockLevel);
			bw1.Write(job.UnlockSubLevel);
			
			//count clear count
			bool bBreak = false;
			for( int j = 1; j <= CGlobal.m_MaxStageLevel && !bBreak; ++j )
			{
				for( int k = 1; k <= CGlobal.m_MaxStageSubLevel; ++k )
				{
					if( job.IsUnlockLevel( j, k ) )
					{
						bw1.Write( job.GetLevelClearCount(j, k) );
					}
					else {
						bBreak = true;
						break;
					}
				}
			}
		}
	}
}
