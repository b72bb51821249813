using System;
using UnityEngine;

// 一個關卡的設定 (GameLevelTable 的一筆, GameLevel 的 base)
[Serializable]
public class CGameLevelInfo
{
	public int				m_LevelID;					//	1..5
	public int				m_SubLevelID;				//	1..10
	public int				m_LevelMainQuest;			//	CQuestSystem.eQuestType
	public string			m_LevelMainQuestTitle;		//	string table key
	public CollectionQuest	m_CollectionQuestSetting	=	new CollectionQuest();
	public int				m_2StarScoreBound;
	public int				m_3StarScoreBound;
	public int				m_MaxMonsterSpawnAmount		=	4;
	public float			m_MaxTime;					//	seconds
	public float			m_Distance;					//	level length
	public int				m_BeginStory;				//	CStoryScript.eScene, 0 means none
	public int				m_EndStory;					//	CStoryScript.eScene, 0 means none
	public Reward			m_Reward					=	new Reward();	//	money pick-up amount
}
