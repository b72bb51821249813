/*
 * Per-level player stats. Each PCLevelUnit gives HP, ammo and defense values with money and
 * diamond costs, plus three DamageUnit attack entries. PCLevelTable stores one unit per level and
 * looks units up by level number.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageUnit
{
	public int		m_Damage;
	public float	m_KnockbackDistance;
	public float	m_EffectFreezeTime;
	public int		m_Money;
	public int		m_Diamond;
	
	/// <summary>
	/// m_Diamond is not set here and stays 0 for entries built with this constructor.
	/// </summary>
	public DamageUnit( int Damage , float KnockbackDistance , float EffectFreezeTime , int Money )
	{
		m_Damage			=	Damage;
		m_KnockbackDistance	=	KnockbackDistance;
		m_EffectFreezeTime	=	EffectFreezeTime;
		m_Money				=	Money;
	}
}

[Serializable]
public class PCLevelUnit
{
	// HP
	public int				m_HP				=	500;
	public int				m_HPMoney			=	200;
	public int				m_HPDiamond			=	2;
	
	// Ammo
	public int				m_Ammo				=	500;
	public int				m_AmmoMoney			=	200;
	public int				m_AmmoDiamond		=	2;
	
	// Attack
	public DamageUnit[]		m_Damage			= {
		new DamageUnit( 100 ,  50f , 0f , 100 ) ,
		new DamageUnit( 100 ,  50f , 0f , 100 ) ,
		new DamageUnit( 500 ,  10f , 0f , 100 )
	};
	
	// Defense
	public int				m_Defense			=	50;
	public int				m_DefMoney			=	200;
	public int				m_DefDiamond		=	2;
}


public class PCLevelTable : ScriptableObject
{
	public PCLevelUnit[]		m_Data				= new PCLevelUnit[ CGlobal.MaxLevel ];
	
	/// <summary>
	/// Levels are 1-based: level 1 reads m_Data[0]. Level 0, a negative level or one past the array
	/// length gets a new PCLevelUnit with the field defaults, such as HP 500. That unit is not
	/// stored in the table.
	/// </summary>
	public PCLevelUnit GetUnit( int level )
	{
		if( level < 1 || level > m_Data.Length )
			return new PCLevelUnit();
		
		return m_Data[ level - 1 ];
	}
}
