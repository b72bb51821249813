/*
 * Holds quest state for one GameLevel: a finish flag per quest type and counters for three
 * collection item kinds. Init clears both and sets the collection counter's UI colour to white.
 * The remaining methods read the level's quest settings.
 */
using System;
using UnityEngine;

public class CQuestSystem
{
	public enum eQuestType
	{
		NORMAL = 0,  //一般
		COLLECTION,  //收集
		TIME,        //時間
		BOSS,        //BOSS擊殺
		MAX,         //任務數量
	}

	// 沿用以前的定義，怕出錯...
	public enum eQuestItemType {
		ring = 1,
		necklace = 2,
		shoes = 3
	}

	/// <summary>
	/// One flag per eQuestType below MAX, indexed by the enum value.
	/// </summary>
	private bool[] m_QuestFinish = new bool[(int)eQuestType.MAX];
	private GameLevel m_GameLevel; 
	
	//收集任務物品計數
	private int[] m_CollectionItem = new int[3];
	
	public CQuestSystem(GameLevel gamelevel)
	{
		m_GameLevel=gamelevel;
	}
	
	public int[] CollectionItemNum
	{
		get{return m_CollectionItem;}
		set{m_CollectionItem = value;}
	}	
	
	public bool[] QuestFinish
	{
		get{return m_QuestFinish;}
		set{m_QuestFinish = value;}
	}
	
	public void Init()
	{
		System.Array.Clear(m_QuestFinish, 0, m_QuestFinish.Length);
		System.Array.Clear(m_CollectionItem, 0, m_CollectionItem.Length);
		if(CGameStage.Inst.uifightstage != null){
			CGameStage.Inst.uifightstage.Comp.CollectionItemCount.color = new Color(1, 1, 1, 1);
		}
	}
	
	public int GetMainQuest()
	{
		// Values of 0 or less, or at least MAX, fall back to NORMAL; for example 5 returns 0.
		if(m_GameLevel.m_LevelMainQuest <= 0 || m_GameLevel.m_LevelMainQuest >= (int)eQuestType.MAX) //任務數量
		{
			return (int)eQuestType.NORMAL; //一般
		}
		return m_GameLevel.m_LevelMainQuest;
	}
	
	public bool isQuestEnable(eQuestType type)
	{
		// Only COLLECTION can be enabled, from the level setting; every other type is reported
		// disabled.
		switch(type)
		{
		case eQuestType.TIME: //時間
			return false;
		case eQuestType.COLLECTION: //收集
			return m_GameLevel.m_CollectionQuestSetting.m_Enable;
		default:
			return false;
		}
	}
	
	public CollectionQuest getCollectionQuestData()
	{
		return m_GameLevel.m_CollectionQuestSetting;
	}
	
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
