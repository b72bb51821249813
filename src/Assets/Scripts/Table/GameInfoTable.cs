/*
 * Collects game tuning values in one ScriptableObject asset: sounds, starting resources,
 * invincibility and AI timings, boss triggers, shop prices, score ratios and reward weights. The
 * treasure-box and monster-drop weights are turned into running totals by Init. The two GetReward
 * methods then map a number against those totals to a reward kind. Init has to run before the
 * lookups or the Total properties, because the running-total arrays start as zeros.
 */
using UnityEngine;

public class GameInfoTable : ScriptableObject
{
	//Sounds
	public AudioClip 	BossDeadSound;
	
	//SFX
	public string		FreezeEffectSfx;
	
	public AudioClip	GetRewardSound;
	public AudioClip	UIClickSound;
	public AudioClip	PCChangeLineSound;
	public AudioClip	UIClearSucceedShowSound;
	public AudioClip	UIClearFailShowSound;
	public AudioClip	UIClearNumRollingSound;
	public AudioClip	UIClearShowStarSound;
	public AudioClip	UIClearShowCrownSound;
	
	//Help Upgrade
	public int			HelpUpgradeLevel				= 1;
	public int			HelpUpgradeSubLevel				= 3;
	public int			HelpUpgradeTriggerTimes			= 3;

	//Reward
	public int			FBIAPReward						= 5;
	public int			FBBestScoreReward				= 10;
	public int			FBClearAllReward				= 10000;

	public int			InitMoney						= 1000;
	public int			InitDiamond						= 100;
	public int			InitSpAttack					= 5;
	public int			InitAmmo						= 30;
	
	public float		GlobalSpAttackInvincibleTime	= 2.0f;
	public float		SpAttackInvincibleTime			= 30.0f;
	public float		RecoverInvincibleTime			= 2.0f;
	
	public float		AIChangeLineWaitingTimeMin		= 1.0f;
	public float		AIChangeLineWaitingTimeMax		= 5.0f;
	
	public float		BossTriggerPosition				= 600.0f;
	public float		BossTriggerTime					= 5.5f;
	public float		BossAngryHPPercent				= 0.5f;
	
	public float		TreasureBoxMoneyRatio			= 2.0f;
	
	/// <summary>
	/// Relative weights, not percentages; each one's share is its value divided by the sum of all
	/// six.
	/// </summary>
	public int TBoxRate_Money = 10;
	public int TBoxRate_HP = 10;
	public int TBoxRate_Ammo = 10;
	public int TBoxRate_Time = 10;
	public int TBoxRate_SpAttack = 10;
	public int TBoxRate_Diamond = 10;
	
	/// <summary>
	/// Relative weights like the box rates above; with these defaults they add up to 100.
	/// </summary>
	public int TMonsterRate_Money = 50;
	public int TMonsterRate_CollectionItem1 = 25;
	public int TMonsterRate_CollectionItem2 = 15;
	public int TMonsterRate_CollectionItem3 = 10;
	
	public int Reward_CollectionItem1 = 1;
	public int Reward_CollectionItem2 = 1;
	public int Reward_CollectionItem3 = 1;
	public int Reward_Ammo = 50;
	public int Reward_Time = 60;
	public int Reward_SpAttack = 1;
	public int Reward_Diamond = 1;

	/// <summary>
	/// Private and without SerializeField, so Unity does not save these arrays with the asset; they
	/// hold zeros until Init fills them.
	/// </summary>
	int[]	m_TBoxRate			= new int[6];
	int[]	m_TMonsterRate		= new int[4];

	public int[]		MaxSkillLevel					= new int[] { 99, 99, 99 };
	
	public int			MaxHPLevel						= 99;
	public int			MaxAmmoLevel					= 99;
	public int			MaxDefenseLevel					= 99;

	public int			UpgradeShop_BuyExpPrice			= 1;
	public int			UpgradeShop_BuyExpAmount		= 2000;
	public int			UpgradeShop_BuyAmmoPrice		= 100;
	public int			UpgradeShop_BuyAmmoAmount		= 50;
	public int			UpgradeShop_BuySPPrice			= 5;
	public int			UpgradeShop_BuySPAmount			= 1;

	public int			BuyCharDiamondPrice				= 20;
	
	public int			KillScoreRatio					= 100;
	public int			BossKillScoreRatio				= 10000;
	public int			BossUseSPBonus					= 10000;
	public int			BossRestHPBonus					= 10000;
	public int			BossRestTimeBonus				= 100;
	public int			TimeScoreRatio					= 100;
	public int			LimitTimeScoreRatio				= 100;
	public int			CollectTimeScoreRatio			= 100;
	
	public int			CollectScore					= 100;

	public int			GiveCommentRewardDiamond		= 10;
	
	public int			ContinuteGameCostDiamond		= 1;
	
	public int			BossBonusNumber					= 20;
	public int			BossBonusTime					= 16;
	public int			EliteBonusNumber				= 3;
	

	
	/// <summary>
	/// The last running total is the sum of all weights, so draws from 0 to this value minus one
	/// reach every bucket; it reads 0 before Init.
	/// </summary>
	public int TBoxRateTotal { get { return m_TBoxRate[5]; } }
	public int TMonsterRateTotal { get { return m_TMonsterRate[3]; } }
	
	/// <summary>
	/// Builds running totals so each reward owns a half-open range. With the default weights of 10
	/// the box totals are 10, 20, 30, 40, 50 and 60, and the monster totals are 50, 75, 90 and 100.
	/// </summary>
	public void Init()
	{
		m_TBoxRate[0] = TBoxRate_Money;
		m_TBoxRate[1] = m_TBoxRate[0] + TBoxRate_HP;
		m_TBoxRate[2] = m_TBoxRate[1] + TBoxRate_Ammo;
		m_TBoxRate[3] = m_TBoxRate[2] + TBoxRate_Time;
		m_TBoxRate[4] = m_TBoxRate[3] + TBoxRate_SpAttack;
		m_TBoxRate[5] = m_TBoxRate[4] + TBoxRate_Diamond;
		
		m_TMonsterRate[0] = TMonsterRate_Money;
		m_TMonsterRate[1] = m_TMonsterRate[0] + TMonsterRate_CollectionItem1;
		m_TMonsterRate[2] = m_TMonsterRate[1] + TMonsterRate_CollectionItem2;
		m_TMonsterRate[3] = m_TMonsterRate[2] + TMonsterRate_CollectionItem3;
	}

	/// <summary>
	/// Returns the first bucket whose running total is above i. With the default totals, i = 25
	/// fails the checks against 10 and 20 but passes the check against 30, giving Ammo. A negative
	/// i lands in the first bucket.
	/// </summary>
	public CReward.eReward GetRewardByTBoxRate(int i)
	{
		if(i < m_TBoxRate[0])
		{
			return CReward.eReward.MoreMoney;
		}
		else if(i < m_TBoxRate[1])
		{
			return CReward.eReward.HP;
		}
		else if(i < m_TBoxRate[2])
		{
			return CReward.eReward.Ammo;
		}
		else if(i < m_TBoxRate[3])
		{
			return CReward.eReward.AddTime;
		}
		else if(i < m_TBoxRate[4])
		{
			return CReward.eReward.SpAttackCount;
		}
		else if(i < m_TBoxRate[5])
		{
			return CReward.eReward.Diamond;
		}
		// Reached when i is at or above the full total, or every total is 0 because Init has not
		// run; the first reward kind is reused.
		return CReward.eReward.MoreMoney;
		
	}
	
	/// <summary>
	/// Same scan over the monster totals. With the defaults, i = 80 is not below 50 or 75 but is
	/// below 90, so the result is CollectionItem2.
	/// </summary>
	public CReward.eReward GetRewardByTMonsterRate(int i)
	{
		if(i < m_TMonsterRate[0])
		{
			return CReward.eReward.Money;
		}
		else if(i < m_TMonsterRate[1])
		{
			return CReward.eReward.CollectionItem1;
		}
		else if(i < m_TMonsterRate[2])
		{
			return CReward.eReward.CollectionItem2;
		}
		else if(i < m_TMonsterRate[3])
		{
			return CReward.eReward.CollectionItem3;
		}
		// Fallback for i at or above the total, or before Init, matching the first bucket.
		return CReward.eReward.Money;
	}
	

	
		
}
