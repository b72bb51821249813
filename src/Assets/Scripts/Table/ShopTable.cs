/*
 * Upgrade-shop data asset. ShopData is one upgrade with per-level units, SkillShopData adds
 * per-stage effect suffixes for an attack type, and ShopTable indexes both by job. Init must run
 * before GetData, GetAttackSkill or GetNewSkill, since those read only the dictionaries it fills.
 * The shared-upgrade properties scan m_Data directly and work without Init. Keys pack job and type
 * into one int: job times the type count, plus the type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using eJOB = CFight.eJOB;
using eSkillLvType = CFight.eSkillLvType;
using eAttackType = CFight.eAttackType;

// 升級商店的一個項目, Units[n-1] 是第 n 級 (價錢, 第幾階段, 數值)
[Serializable]
public class ShopData
{
	public eSkillLvType	Type;
	public eJOB[]		Jobs				=	new eJOB[0];	//	適用的職業, 空的表示全部職業
	public int			Category;								//	升級介面的分頁
	public bool			Enabled				=	true;
	public string		IconName;
	public string		StringKey;								//	upgradename_{0}, upgradedoc_{0}
	public ShopUnit[]	Units				=	new ShopUnit[0];

	public bool IsApplyJob(eJOB job)
	{
		if (Jobs.Length == 0)
			return true;
		return Array.IndexOf(Jobs, job) >= 0;
	}

	// 等級 level 所在的階段, 0 級是 0, 超過表格的等級算最後一階
	public int GetStage(int level)
	{
		if (level < 1 || Units.Length == 0)
			return 0;
		// Example: with 5 units, level 8 reads Units[4].
		if (level > Units.Length)
			level = Units.Length;
		return Units[level - 1].Stage;
	}

	// 進入階段 stage 的等級, 沒有這個階段就是 0
	public int GetStageLevel(int stage)
	{
		for (int i = 0; i < Units.Length; i++)
		{
			// Returns the first level whose unit has this stage. Example: stages 1,1,2,2 give
			// level 3 for stage 2.
			if (Units[i].Stage == stage)
				return i + 1;
		}
		return 0;
	}
}

// 攻擊技能 (ATK1, ATK2, CHARGE) 的階段, 每一階段換特效 (名稱 + 字尾)
[Serializable]
public class SkillShopData : ShopData
{
	public eAttackType	AttackType;
	public string[]		SfxSuffix			=	new string[0];	//	[stage-1]
	public string[]		HitSfxSuffix		=	new string[0];	//	[stage-1]

	public string GetSfxSuffix(int stage)
	{
		return _GetSuffix(SfxSuffix, stage);
	}

	public string GetHitSfxSuffix(int stage)
	{
		return _GetSuffix(HitSfxSuffix, stage);
	}

	static string _GetSuffix(string[] suffix, int stage)
	{
		// Stage 0, a negative stage, or a stage past the array gives an empty string.
		if (stage < 1 || stage > suffix.Length)
			return string.Empty;
		return suffix[stage - 1];
	}
}

public class ShopTable : ScriptableObject
{
	public ShopData[]		m_Data			=	new ShopData[0];
	public SkillShopData[]	m_AttackSkill	=	new SkillShopData[0];

	Dictionary<int, ShopData> m_DataByJob = new Dictionary<int, ShopData>();
	Dictionary<int, SkillShopData> m_AttackSkillByJob = new Dictionary<int, SkillShopData>();

	public void Init()
	{
		m_DataByJob.Clear();
		m_AttackSkillByJob.Clear();
		// The outer loop runs per job, so an entry with an empty Jobs list is registered once for
		// every job.
		for (int job = 0; job < (int)eJOB.JOB_NUM; job++)
		{
			// 同一個 key 只取第一筆
			foreach (ShopData data in m_Data)
			{
				// Example: job 2, type 3 gives key 2*Num+3. Keys stay distinct only while every
				// type value is below Num.
				int key = job * (int)eSkillLvType.Num + (int)data.Type;
				if (data.IsApplyJob((eJOB)job) && !m_DataByJob.ContainsKey(key))
					m_DataByJob.Add(key, data);
			}
			foreach (SkillShopData skill in m_AttackSkill)
			{
				int key = job * (int)eAttackType.ATKTYPE_NUM + (int)skill.AttackType;
				if (skill.IsApplyJob((eJOB)job) && !m_AttackSkillByJob.ContainsKey(key))
					m_AttackSkillByJob.Add(key, skill);
			}
		}
	}

	// 沒有這個項目就是 null
	public ShopData GetData(eJOB job, eSkillLvType type)
	{
		ShopData data;
		m_DataByJob.TryGetValue((int)job * (int)eSkillLvType.Num + (int)type, out data);
		return data;
	}

	public SkillShopData GetAttackSkill(eJOB job, eAttackType type)
	{
		SkillShopData data;
		m_AttackSkillByJob.TryGetValue((int)job * (int)eAttackType.ATKTYPE_NUM + (int)type, out data);
		return data;
	}

	// 新技能解鎖 (NewSkill0..2 對應 ATK1, ATK2, CHARGE)
	public ShopData GetNewSkill(eJOB job, eAttackType type)
	{
		// Relies on NewSkill0, NewSkill1 and NewSkill2 being consecutive in eSkillLvType, in the
		// same order as ATK1, ATK2 and CHARGE.
		return GetData(job, eSkillLvType.NewSkill0 + (int)type);
	}

	// 所有職業共用的升級
	public ShopData DecChargeTime		{ get { return _GetShared(eSkillLvType.DecChargeTime); } }
	public ShopData IncDefense			{ get { return _GetShared(eSkillLvType.IncDefense); } }
	public ShopData IncMoveSpeed		{ get { return _GetShared(eSkillLvType.IncMoveSpeed); } }
	public ShopData MeleeCounter		{ get { return _GetShared(eSkillLvType.MeleeCounter); } }
	public ShopData RangeCounter		{ get { return _GetShared(eSkillLvType.RangeCounter); } }
	public ShopData ChargeCounter		{ get { return _GetShared(eSkillLvType.ChargeCounter); } }
	public ShopData RecoverHP			{ get { return _GetShared(eSkillLvType.ChargeRecoverHP); } }
	public ShopData RecoverEnergy		{ get { return _GetShared(eSkillLvType.ChargeRecoverEnergy); } }
	// 只有 fighter 的特殊攻擊是無敵
	public ShopData FighterSPIncTime	{ get { return GetData(eJOB.JOB_FIGHTER, eSkillLvType.SPIncTime); } }

	/// <summary>
	/// Returns the first entry of that type whatever its Jobs list, unlike GetData, and works
	/// before Init.
	/// </summary>
	ShopData _GetShared(eSkillLvType type)
	{
		foreach (ShopData data in m_Data)
		{
			if (data.Type == type)
				return data;
		}
		return null;
	}
}
