/*
 * Defines a monster record, with stats, movement, sounds, hurt effect placement and one attack
 * skill, plus a ScriptableObject holding an array of them.
 */
using System;
using UnityEngine;

[Serializable]
public class Mob
{
	public int		m_ID;

	public string	m_AnimationName;
	public float	m_HalfBound;
	public int		m_MaxHP;
	public int		m_Defense;
	public float	m_MoveSpeed;
	public bool		m_Collidable;
	public int		m_HitType;
	public int		m_AIType;
	public int		m_MaxChangeLineCount;
	public AudioClip	m_HurtSound;
	public AudioClip	m_DeadSound;
	public string	m_HurtSfx;
	public int		m_HurtSfxPosX;
	public int		m_HurtSfxPosY;
	public SkillUnit m_Skill;
	public float 	m_AttackPeriod;
	/// <summary>
	/// Starts true; every other field starts at its type's default value.
	/// </summary>
	public bool		m_KnockbackEffectable	=	true;
	public int		m_Type;
	public bool		m_Elite;
	
}

public class MonsterTable : ScriptableObject
{
	public Mob[] m_Data;
}
