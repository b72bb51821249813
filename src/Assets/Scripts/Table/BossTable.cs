using System;
using UnityEngine;

[Serializable]
public class BossAI
{
	//	BossAI
	public float	m_AttackPeriod				=	5.0f;

	//	Attack Mode 1...Two fist attack
	public float	m_Fist1HintTime 			= 	3.0f;
	public float	m_Fist1StayTime				=	3.0f;
	
	//	Attack Mode 2...Second fist wave attack
	public float	m_SecondAttackPeriod		=	3.0f;
	public float	m_Fist2HintTime				=	3.0f;
	public float	m_Fist2MoveSpeed			=	600.0f;
	
	//	Attack Mode Prababilty Array
	public int[]	m_AttackModeProbability	= new int[] { 100 , 100 , 100 , 100 , 100 };
}

[Serializable]
public class Boss
{
	//	Boss Base Information
	public int		m_ID;
	public string	m_Name;
	public int		m_MaxHP;
	public int		m_Defense;

	//	Boss Skill
	public SkillUnit[]	m_Skill				= new SkillUnit[2];
	public BossAI[]		m_AI				= new BossAI[2] { new BossAI() , new BossAI() };
}

public class BossTable : ScriptableObject
{
	public Boss[] m_Data	= new Boss[5];
}
