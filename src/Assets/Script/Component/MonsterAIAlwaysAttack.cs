/*
 * Attacks on a fixed timer whatever the player's position, using the attack period from the
 * monster data.
 */
using UnityEngine;

public class CMonsterAI_AlwaysAttack : CMonsterAI
{
    float m_AttackCount = 0.0f;
    float m_AttackPeriod = 1.0f;
    bool m_bPoseAttack = false;
    public void Init(CMonster obj)
    {
        m_Obj = obj;
        m_AttackPeriod = obj.FightAttr.DataEntry.m_AttackPeriod;
        // The random start spreads the first attack between 0 and one period.
        m_AttackCount = Random.Range(0.0f, m_AttackPeriod);
        if (m_Obj.FightAttr.DataEntry.m_AIType == (int)CMonsterAI.Type.POSE_ATTACK)
            m_bPoseAttack = true;
    }
    public override void Update(float TimePass)
    {
        m_AttackCount += TimePass;
        if (m_AttackCount > m_AttackPeriod)
        {
            // Subtracting keeps the overshoot: period 1.0 and count 1.2 leave 0.2. A pose-attack
            // monster that is off screen loses that turn.
            m_AttackCount -= m_AttackPeriod;
            if (!m_bPoseAttack)
                m_Obj.Attack1CountNoDirection();
            else if(m_Obj.IsInsideScreen())
            {
                m_Obj.Attack1();
            }
        }
    }
}
