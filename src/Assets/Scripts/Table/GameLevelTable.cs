using System;
using UnityEngine;

[Serializable]
public class Reward
{
	//	Defined Reward
	public int		m_Money					=	100;
	public int		m_MoneyOffset			=	10;
	public int		m_Ammo					=	100;
	public int		m_AmmoOffset			=	10;
};

[Serializable]
public class TreasureBox
{
	public int	m_Probability;					//	Probability
	public int	m_ID					=	3;	//	ID, -1 means none
	public float m_Position				=	300;//	300 means 0
}

[Serializable]
public class CollectionQuest
{
	public bool m_Enable;						//	Enable what kind of quest
	public int m_MonsterID;						//	Which Monster to hunt
	public int m_ItemID;						//	Monster Drop random item base on this ID
	public int m_ItemRate 				= 50;	//  Monster Drop Rate
	public int m_ItemNum 				= 10;	//  How Many Monster need to kill
}

[Serializable]
public class MobUnit
{
	public int	m_ID;
	public int	m_AppearRate;
}

[Serializable]
public class SpawnTemplateUnit
{
	public int	m_ID;
	public int	m_AppearRate;
}

[Serializable]
public class GameLevel : CGameLevelInfo
{
	public TreasureBox[]			m_TreasureBox;
	public MobUnit[]				Monster;
	public SpawnTemplateUnit[]		SpawnTemplateSet;
};


public class GameLevelTable : ScriptableObject
{
	public GameLevel[] m_Data;
}
