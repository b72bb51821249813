/*
 * Skill data shared by player and monster skills. SkillUnitBase holds common fields and read-only
 * accessors, PCSkillUnit adds an ID and pose, and SkillUnit adds damage, knockback and freeze
 * values. JobUnit groups a player job's animation, skills and sounds. PCJobTable is the
 * ScriptableObject holding shared movement and charge settings plus the jobs.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillUnitBase
{
	public enum eCounterType
	{
		NONE		= 0,
		COUNTER		= 1,
		DESTROY		= 2,
	};

	// m_SkillType: 0 近戰 (DELAY, 怪物 NORMAL), 1 飛行道具 (CHASE, 怪物 FLY), 2 光波
	public enum eSkillType { DELAY = 0, NORMAL = 0, CHASE = 1, FLY = 1, LASER = 2 };

	/// <summary>
	/// Stored as an int and read against eSkillType, where DELAY and NORMAL share 0 and CHASE and
	/// FLY share 1.
	/// </summary>
	public int		m_SkillType;
	public float	m_DamageIncreaseRate;
	public float	m_Range;
	public int		m_HitNum				= 1;
	public string	m_HitSfxName;
	public string	m_FlyItemName;
	public float	m_FlyItemSpeed;
	public float	m_FlyItemSize;
	public float	m_FlyItemX				= 35.0f;
	public float	m_FlyItemY				= 10.0f;
	public int		m_FlyItemAmount			= 1;
	public float	m_FlyItemDelayTime		= 0.3f;
	public int		m_AttackLine			= 1;
	public string	m_AttackSfx;
	public float	m_AttackSfxPosX;
	public float	m_AttackSfxPosY;
	public bool 	m_MultiTarget;
	public bool 	m_ShakeCamera;
	public int		m_AmmoCost;
	/// <summary>
	/// Plain int, so it matches eCounterType only by number: 0, 1 or 2.
	/// </summary>
	public int		m_CounterType;
	public int 		m_ExtraAttack;
	public AudioClip m_Sound;

	public int			SkillType				{ get { return m_SkillType;				} }
	public float		DamageIncreaseRate		{ get { return m_DamageIncreaseRate;	} }
	
	/// <summary>
	/// The base returns 0 regardless of data. SkillUnit overrides it with m_Damage but PCSkillUnit
	/// does not, so a player skill reports 0 here.
	/// </summary>
	public virtual int	Damage					{ get { return 0;						} }
	/// <summary>
	/// Virtual, but SkillUnit and PCSkillUnit both keep this base behaviour of returning m_Range.
	/// </summary>
	public virtual float	Range					{ get { return m_Range;						} }
	
	public string		HitSfxName				{ get { return m_HitSfxName;			} }
	
	public string		FlyItemName				{ get { return m_FlyItemName;			} }
	public float		FlyItemSpeed			{ get { return m_FlyItemSpeed;			} }
	public float		FlyItemSize				{ get { return m_FlyItemSize;			} }
	public float		FlyItemX				{ get { return m_FlyItemX;				} }
	public float		FlyItemY				{ get { return m_FlyItemY;				} }
	
	/// <summary>
	/// Like Damage, both of these return 0 unless the object is a SkillUnit.
	/// </summary>
	public virtual float		KnockbackDistance		{ get { return 0;						} }
	public virtual float		EffectFreezeTime		{ get { return 0;						} }
	
	public bool			ShakeCamera				{ get { return m_ShakeCamera;			} }
	
	public AudioClip	Sound					{ get { return m_Sound;					} }
	public int			HitNum					{ get { return m_HitNum;				} }
};

[Serializable]
public class PCSkillUnit : SkillUnitBase
{
	public int		m_ID;					// Skill ID
	public string	m_PoseName;				// Pose after perform this skill

	public string	PoseName				{ get { return m_PoseName;				} }
}

[Serializable]
public class SkillUnit : SkillUnitBase
{
	public int		m_Damage;
	public float	m_KnockbackDistance;
	public float	m_EffectFreezeTime;

	public override int		Damage					{ get { return m_Damage;				} }
	public override float	KnockbackDistance		{ get { return m_KnockbackDistance;		} }
	public override float	EffectFreezeTime		{ get { return m_EffectFreezeTime;		} }
}

//	===============================================>

[Serializable]
public class JobUnit
{
	public string	m_AnimationName			= "pc1";
	public int		m_ChargeButton			= 0;
	public int		m_SpAttackType			= 0;
	
	/// <summary>
	/// Unity serializes this field by its declared type, so stored entries keep only SkillUnitBase
	/// fields.
	/// </summary>
	public SkillUnitBase[] m_Skill			= new SkillUnitBase[3];
	
	public int[]	m_Skills				= new int[3];	// Id of Regular Skill

	public AudioClip m_HurtSound;
	public AudioClip m_SpAttackLaunchSound;
	public AudioClip m_SpAttackHitSound;
	public AudioClip m_DeadSound;
	public AudioClip m_DashSound;
}

public class PCJobTable : ScriptableObject
{
	public float m_MoveSpeed				= 150.0f;
	public float m_HalfBound				= 35.0f;
	
	public float m_ChargeBeginTime			= 0.3f;
	public float m_ChargeTime				= 5.0f;
	public AudioClip m_ChargeSound1;
	public AudioClip m_ChargeSound2;
	
	/// <summary>
	/// In code this starts as three null slots; the asset's serialized data supplies the entries.
	/// </summary>
	public JobUnit[] m_Job					= new JobUnit[3];
}
