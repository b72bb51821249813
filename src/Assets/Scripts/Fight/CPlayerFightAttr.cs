/*
 * Supplies the player's combat numbers for the current job, mostly read live from CGameApp's
 * current job info and the global tables rather than stored here. Base levels (HP, defense,
 * attack) start at 1 and select level-table rows at level - 1. Shop skill levels run from 1 to a
 * shop entry's unit count and pick Units[level - 1], with 0 meaning not bought. Init must follow
 * setting Job: it refills HP and caches the three attack skills and their extra-attack variants,
 * which GetSkill and the effect-name builders then read.
 */
using UnityEngine;

public class CPlayerFightAttr : CFightAttr
{
	private CFight.eJOB m_Job;
	/// <summary>
	/// Slots filled by Init in the order ATK1, ATK2, CHARGE; GetSkill reads them by the attack
	/// type's integer value.
	/// </summary>
	private PCSkillUnit[] m_Skill = new PCSkillUnit[3];
	/// <summary>
	/// Follow-up skills looked up from each cached skill's m_ExtraAttack key; a slot stays null
	/// when the key is not in PCSkillTable.
	/// </summary>
	private PCSkillUnit[] m_ExtraAttack = new PCSkillUnit[3];

	public CPlayerFightAttr()
	{
	}

	public static bool HighArmor
	{
		get
		{
			return CPlayerFightAttr.m_HighArmor;
		}
		set
		{
			CPlayerFightAttr.m_HighArmor = value;
		}
	}

	public int MaxAmmoNum
	{
		get
		{
			return CGameApp.App.gameinfo.CurrentJobInfo.MaxAmmo;
		}
	}

	public int AmmoNum
	{
		get
		{
			return CGameApp.App.gameinfo.CurrentJobInfo.Ammo;
		}
		// Negative values are stored as 0; for example, setting -3 leaves 0.
		set
		{
			CGameApp.App.gameinfo.CurrentJobInfo.Ammo = value;
			if (CGameApp.App.gameinfo.CurrentJobInfo.Ammo < 0)
			{
				CGameApp.App.gameinfo.CurrentJobInfo.Ammo = 0;
			}
		}
	}

	public CFight.eJOB Job
	{
		get
		{
			return this.m_Job;
		}
		set
		{
			this.m_Job = value;
		}
	}

	/// <summary>
	/// With HighArmor on, defense is a fixed 9999999 for every player. Otherwise it comes from the
	/// row at DefenseLevel - 1, so DefenseLevel must be at least 1.
	/// </summary>
	public int Defense
	{
		get
		{
			if (!CPlayerFightAttr.HighArmor)
			{
				return CGlobal.PCLevelTable[(int)this.Job].m_Data[this.DefenseLevel - 1].m_Defense;
			}
			return 9999999;
		}
	}

	/// <summary>
	/// HP is refilled before the skills are cached. Both depend on Job, so a later change to Job
	/// leaves the cache out of date until Init runs again.
	/// </summary>
	public void Init()
	{
		this.HalfBound = CGlobal.PCJobTable.m_HalfBound;
		this.Restore();
		this.m_Skill[0] = this._GetSkill(CFight.eAttackType.ATKTYPE_ATK1);
		this.m_Skill[1] = this._GetSkill(CFight.eAttackType.ATKTYPE_ATK2);
		this.m_Skill[2] = this._GetSkill(CFight.eAttackType.ATKTYPE_CHARGE);
		PCSkillUnit pCSkillUnit;
		if (this.m_Skill[0] != null && CGlobal.PCSkillTable.TryGetValue(this.m_Skill[0].m_ExtraAttack, out pCSkillUnit))
		{
			this.m_ExtraAttack[0] = pCSkillUnit;
		}
		if (this.m_Skill[1] != null && CGlobal.PCSkillTable.TryGetValue(this.m_Skill[1].m_ExtraAttack, out pCSkillUnit))
		{
			this.m_ExtraAttack[1] = pCSkillUnit;
		}
		if (this.m_Skill[2] != null && CGlobal.PCSkillTable.TryGetValue(this.m_Skill[2].m_ExtraAttack, out pCSkillUnit))
		{
			this.m_ExtraAttack[2] = pCSkillUnit;
		}
	}

	public void Restore()
	{
		this.HP = this.MaxHP;
	}

	public int MaxHP
	{
		get
		{
			return CGlobal.PCLevelTable[(int)this.Job].m_Data[this.HPLevel - 1].m_HP;
		}
	}

	public int HPLevel
	{
		get
		{
			return CGameApp.App.gameinfo.CurrentJobInfo.HPLevel;
		}
	}

	public int DefenseLevel
	{
		get
		{
			return CGameApp.App.gameinfo.CurrentJobInfo.DefenseLevel;
		}
	}

	/// <summary>
	/// Uses the attack type's integer value as the index into m_SkillLevel.
	/// </summary>
	public int GetAttackLevel(CFight.eAttackType type)
	{
		CJobInfo currentJobInfo = CGameApp.App.gameinfo.CurrentJobInfo;
		return currentJobInfo.m_SkillLevel[(int)type];
	}

	public int GetNewSkillLevel(CFight.eSkillLvType type)
	{
		CJobInfo currentJobInfo = CGameApp.App.gameinfo.CurrentJobInfo;
		return currentJobInfo.GetNewSkillLevel(type);
	}

	public void FullHP()
	{
		this.HP = this.MaxHP;
	}

	/// <summary>
	/// The stored level is bounded by CMath.Clamp with the type's MaxSkillLevel and 1, then made
	/// zero-based; for example, level 3 reads row 2 of the job's level table.
	/// </summary>
	public int GetDamage(CFight.eAttackType type, bool ExtraAttack)
	{
		int level = this.GetAttackLevel(type);
		level = CMath.Clamp<int>(level, CGlobal.GameInfoTable.MaxSkillLevel[(int)type], 1);
		level--;
		return CGlobal.PCLevelTable[(int)this.Job].m_Data[level].m_Damage[(int)type].m_Damage;
	}

	/// <summary>
	/// Same level-to-row rule as GetDamage, returning the knockback field.
	/// </summary>
	public float GetKnockbackDistance(CFight.eAttackType type)
	{
		int level = this.GetAttackLevel(type);
		level = CMath.Clamp<int>(level, CGlobal.GameInfoTable.MaxSkillLevel[(int)type], 1);
		level--;
		return CGlobal.PCLevelTable[(int)this.Job].m_Data[level].m_Damage[(int)type].m_KnockbackDistance;
	}

	/// <summary>
	/// Same level-to-row rule as GetDamage, returning the freeze-time field.
	/// </summary>
	public float GetEffectFreezeTime(CFight.eAttackType type)
	{
		int level = this.GetAttackLevel(type);
		level = CMath.Clamp<int>(level, CGlobal.GameInfoTable.MaxSkillLevel[(int)type], 1);
		level--;
		return CGlobal.PCLevelTable[(int)this.Job].m_Data[level].m_Damage[(int)type].m_EffectFreezeTime;
	}

	/// <summary>
	/// A max HP of 0 or less is treated as 1 so the ratio never divides by zero; for example, HP 40
	/// of 160 gives 0.25.
	/// </summary>
	public float HPPercent
	{
		get
		{
			int maxHP = this.MaxHP;
			if (maxHP <= 0)
			{
				maxHP = 1;
			}
			return (float)this.HP / (float)maxHP;
		}
	}

	/// <summary>
	/// Appends a stage suffix, chosen by the attack level, to the skill's hit effect name. When the
	/// shop has no attack skill for this job and type, the result is empty even if the skill has a
	/// name.
	/// </summary>
	public string GetHitSfx(CFight.eAttackType type, bool ExtraAttack)
	{
		string text = string.Empty;
		PCSkillUnit skill = this.GetSkill(type, ExtraAttack);
		if (skill != null)
		{
			text = skill.m_HitSfxName;
		}
		SkillShopData attackSkill = CGlobal.ShopTable.GetAttackSkill(this.m_Job, type);
		if (attackSkill != null)
		{
			int attackLevel = this.GetAttackLevel(type);
			int stage = attackSkill.GetStage(attackLevel);
			text += attackSkill.GetHitSfxSuffix(stage);
		}
		else
		{
			return string.Empty;
		}
		return text;
	}

	/// <summary>
	/// Same as GetHitSfx, but takes the general effect suffix rather than the hit suffix.
	/// </summary>
	public string GetLaserHitSfx(CFight.eAttackType type, bool ExtraAttack)
	{
		string text = string.Empty;
		PCSkillUnit skill = this.GetSkill(type, ExtraAttack);
		if (skill != null)
		{
			text = skill.m_HitSfxName;
		}
		SkillShopData attackSkill = CGlobal.ShopTable.GetAttackSkill(this.m_Job, type);
		if (attackSkill != null)
		{
			int attackLevel = this.GetAttackLevel(type);
			int stage = attackSkill.GetStage(attackLevel);
			text += attackSkill.GetSfxSuffix(stage);
		}
		else
		{
			return string.Empty;
		}
		return text;
	}

	/// <summary>
	/// x and y receive the skill's effect offset only when a skill exists; otherwise the caller's
	/// values are left unchanged.
	/// </summary>
	public string GetAttackSfx(CFight.eAttackType type, bool ExtraAttack, ref float x, ref float y)
	{
		PCSkillUnit skill = this.GetSkill(type, ExtraAttack);
		string text = string.Empty;
		if (skill != null)
		{
			x = skill.m_AttackSfxPosX;
			y = skill.m_AttackSfxPosY;
			text = skill.m_AttackSfx;
		}
		SkillShopData attackSkill = CGlobal.ShopTable.GetAttackSkill(this.m_Job, type);
		if (attackSkill != null)
		{
			int attackLevel = this.GetAttackLevel(type);
			int stage = attackSkill.GetStage(attackLevel);
			text += attackSkill.GetSfxSuffix(stage);
		}
		else
		{
			return string.Empty;
		}
		return text;
	}

	/// <summary>
	/// Builds the projectile effect name the same way and writes the skill's fly-item offset to x
	/// and y.
	/// </summary>
	public string GetFlyItemName(CFight.eAttackType type, bool ExtraAttack, ref float x, ref float y)
	{
		PCSkillUnit skill = this.GetSkill(type, ExtraAttack);
		string text = string.Empty;
		if (skill != null)
		{
			x = skill.FlyItemX;
			y = skill.FlyItemY;
			text = skill.FlyItemName;
		}
		SkillShopData attackSkill = CGlobal.ShopTable.GetAttackSkill(this.m_Job, type);
		if (attackSkill != null)
		{
			int attackLevel = this.GetAttackLevel(type);
			int stage = attackSkill.GetStage(attackLevel);
			text += attackSkill.GetSfxSuffix(stage);
		}
		else
		{
			return string.Empty;
		}
		return text;
	}

	/// <summary>
	/// The bought DecChargeTime unit's DataF1 is the fraction of the base time removed; for
	/// example, base 2 with 0.25 gives 1.5. With nothing bought, the base time applies.
	/// </summary>
	public float ChargeTime
	{
		get
		{
			int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.DecChargeTime);
			float reduction = 0f;
			if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.DecChargeTime.Units.Length)
			{
				reduction = CGlobal.PCJobTable.m_ChargeTime * CGlobal.ShopTable.DecChargeTime.Units[newSkillLevel - 1].DataF1;
			}
			return CGlobal.PCJobTable.m_ChargeTime - reduction;
		}
	}

	/// <summary>
	/// Adds the bought unit's integer DataI1 to the base invincibility time.
	/// </summary>
	public float SpAttackInvincibleTime
	{
		get
		{
			float time = CGlobal.GameInfoTable.SpAttackInvincibleTime;
			int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.SPIncTime);
			if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.FighterSPIncTime.Units.Length)
			{
				time += CGlobal.ShopTable.FighterSPIncTime.Units[newSkillLevel - 1].DataI1;
			}
			return time;
		}
	}

	/// <summary>
	/// Returns the bought IncDefense unit's DataF1, or 0 when no valid level is bought.
	/// </summary>
	public float DamageReduceRate
	{
		get
		{
			int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.IncDefense);
			if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.IncDefense.Units.Length)
			{
				return CGlobal.ShopTable.IncDefense.Units[newSkillLevel - 1].DataF1;
			}
			return 0f;
		}
	}

	/// <summary>
	/// The bonus is a fraction of the base speed; for example, base 100 with DataF1 0.1 gives 110.
	/// </summary>
	public float MoveSpeed
	{
		get
		{
			float speed = CGlobal.PCJobTable.m_MoveSpeed;
			float bonus = 0f;
			int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.IncMoveSpeed);
			if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.IncMoveSpeed.Units.Length)
			{
				bonus = speed * CGlobal.ShopTable.IncMoveSpeed.Units[newSkillLevel - 1].DataF1;
			}
			return speed + bonus;
		}
	}

	/// <summary>
	/// A bought new skill wins: its level picks a shop unit whose DataI1 is the key into
	/// PCSkillTable. Otherwise the job's default skill at the same index is used. Returns null when
	/// neither key resolves or the type is outside 0 to 2.
	/// </summary>
	private PCSkillUnit _GetSkill(CFight.eAttackType etype)
	{
		int index = (int)etype;
		if (index < 0 || index > 2)
		{
			return null;
		}
		// Relies on the new-skill level types following NewSkill0 in attack-index order.
		int newSkillLevel = this.GetNewSkillLevel((CFight.eSkillLvType)((int)CFight.eSkillLvType.NewSkill0 + index));
		ShopData newSkill = CGlobal.ShopTable.GetNewSkill(this.m_Job, etype);
		PCSkillUnit result;
		if (newSkill != null && newSkillLevel > 0 && newSkillLevel <= newSkill.Units.Length && CGlobal.PCSkillTable.TryGetValue(newSkill.Units[newSkillLevel - 1].DataI1, out result))
		{
			return result;
		}
		int key = CGlobal.PCJobTable.m_Job[(int)this.m_Job].m_Skills[index];
		if (CGlobal.PCSkillTable.TryGetValue(key, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Returns the cached slot, so results reflect the skills as of the last Init.
	/// </summary>
	public PCSkillUnit GetSkill(CFight.eAttackType etype, bool ExtraAttack)
	{
		int index = (int)etype;
		if (index < 0 || index > 2)
		{
			return null;
		}
		if (!ExtraAttack)
		{
			return this.m_Skill[index];
		}
		return this.m_ExtraAttack[index];
	}

	/// <summary>
	/// A bought counter upgrade for melee, ranged or charge attacks overrides the skill's own
	/// counter type; ExtraAttack matters only for the fallback.
	/// </summary>
	public SkillUnitBase.eCounterType GetSkillCounterType(CFight.eAttackType type, bool ExtraAttack)
	{
		if (type == CFight.eAttackType.ATKTYPE_ATK1)
		{
			int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.MeleeCounter);
			if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.MeleeCounter.Units.Length)
			{
				return (SkillUnitBase.eCounterType)CGlobal.ShopTable.MeleeCounter.Units[newSkillLevel - 1].DataI1;
			}
		}
		else if (type == CFight.eAttackType.ATKTYPE_ATK2)
		{
			int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.RangeCounter);
			if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.RangeCounter.Units.Length)
			{
				return (SkillUnitBase.eCounterType)CGlobal.ShopTable.RangeCounter.Units[newSkillLevel - 1].DataI1;
			}
		}
		else if (type == CFight.eAttackType.ATKTYPE_CHARGE)
		{
			int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.ChargeCounter);
			if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.ChargeCounter.Units.Length)
			{
				return (SkillUnitBase.eCounterType)CGlobal.ShopTable.ChargeCounter.Units[newSkillLevel - 1].DataI1;
			}
		}
		PCSkillUnit skill = this.GetSkill(type, ExtraAttack);
		if (skill != null)
		{
			return (SkillUnitBase.eCounterType)skill.m_CounterType;
		}
		return SkillUnitBase.eCounterType.NONE;
	}

	/// <summary>
	/// The rate comes from the RecoverHP units, selected by the ChargeRecoverHP level.
	/// </summary>
	public float GetHPRecoverRate()
	{
		int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.ChargeRecoverHP);
		if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.RecoverHP.Units.Length)
		{
			return CGlobal.ShopTable.RecoverHP.Units[newSkillLevel - 1].DataF1;
		}
		return 0f;
	}

	/// <summary>
	/// The rate comes from the RecoverEnergy units, selected by the ChargeRecoverEnergy level.
	/// </summary>
	public float GetEnergyRecoverRate()
	{
		int newSkillLevel = this.GetNewSkillLevel(CFight.eSkillLvType.ChargeRecoverEnergy);
		if (newSkillLevel > 0 && newSkillLevel <= CGlobal.ShopTable.RecoverEnergy.Units.Length)
		{
			return CGlobal.ShopTable.RecoverEnergy.Units[newSkillLevel - 1].DataF1;
		}
		return 0f;
	}

	/// <summary>
	/// Static, so the GM toggle affects every instance; it starts false on each run.
	/// </summary>
	private static bool m_HighArmor = false;
}
