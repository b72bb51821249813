/*
 * Holds a boss, a monster or a flying item as one laser target. Each constructor fills one field,
 * and the setters can change any of them.
 */
using UnityEngine;

public class CLaserTarget
{
	CBossFist m_Boss;
	CMonster m_Mob;
	CFlyItem m_FlyItem;

	public CLaserTarget(CBossFist boss)
	{
		m_Boss = boss;
	}

	public CLaserTarget(CMonster mob)
	{
		m_Mob = mob;
	}

	public CLaserTarget(CFlyItem obj)
	{
		m_FlyItem = obj;
	}

    public bool IsValid()
    {
        return m_Boss != null || m_Mob != null || m_FlyItem != null;
    }

	public CBossFist Boss
	{
		get { return m_Boss; }
		set { m_Boss = value;}
	}
	
	public CMonster Mob
	{
		get { return m_Mob; }
		set { m_Mob = value;}
	}

	public CFlyItem FlyItem
	{
		get { return m_FlyItem; }
		set { m_FlyItem = value; }
	}

	public void OnHit(CDamageUnit unit, SkillUnitBase.eCounterType CounterType)
	{
		// The first non-null field, checked in boss, monster, item order, takes the hit. An item
		// is destroyed rather than damaged.
		if(m_Boss != null)
			m_Boss.OnHit(unit);
		else if(m_Mob != null)
			m_Mob.OnHit(unit);
		else if (m_FlyItem != null)
			m_FlyItem.TryDestroy();
	}
}
