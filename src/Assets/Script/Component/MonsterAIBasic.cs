/*
 * Chases and attacks the main player on each tick. Init reads m_AIType to decide whether the
 * monster may change line and turn around. Update skips disabled or uncontrollable monsters, asks
 * IsTargetValid whether the player can be pursued, either walks forward or runs GoAttackUpdate,
 * then counts down the attack and line-change timers. GoAttackUpdate first matches the player's
 * line after a random delay, then closes to attack distance, keeps the monster on screen, faces
 * the player and attacks when the cooldown is over.
 */
using UnityEngine;

internal class CMonsterAIBasic : CMonsterAI
{
    float m_AttackPeriod = 0.0f;
    /// <summary>
    /// Line changes made so far, compared with m_MaxChangeLineCount in IsTargetValid.
    /// </summary>
    int m_ChangeLineCount = 0;
    enum eTargetValidRes
    {
        Valid,
        DifferentLine,
        DifferentDir,
        InVisible
    }
    float m_ChangeLineTimeCount = 0.0f;
    protected override void OnDisable(bool bValue)
    {
        if (bValue)
            m_Obj.StopMove(true);
    }
    bool m_bWaitChangeLine = false;
    float m_ChangeLineTimeMin = 1.0f;
    float m_ChangeLineTimeMax = 5.0f;
    bool m_bChangeLine = true;   // change line in AI
    bool m_bChangeDirection = true;
    public float ChangeLineTimeMin
    {
        get { return m_ChangeLineTimeMin; }
        set { m_ChangeLineTimeMin = value; }
    }
    public float ChangeLineTimeMax
    {
        get { return m_ChangeLineTimeMax; }
        set { m_ChangeLineTimeMax = value; }
    }
    public void Init(CMonster obj)
    {
        m_Obj = obj;
        switch ((CMonsterAI.Type)m_Obj.FightAttr.DataEntry.m_AIType)
        {
            case CMonsterAI.Type.NORMAL:
                m_bChangeLine = false;
                m_bChangeDirection = false;
                break;
            case CMonsterAI.Type.CHANGE_DIR:
                m_bChangeLine = false;
                m_bChangeDirection = true;
                break;
            case CMonsterAI.Type.CHANGE_LINE:
                m_bChangeLine = true;
                m_bChangeDirection = true;
                break;
            // Types 11 to 13, and any other value, land here and may neither change line nor turn.
            default:
                m_bChangeLine = false;
                m_bChangeDirection = false;
                break;
        }
    }
    public override void Update(float TimePass)
    {
        if (m_bDisable)
            return;
        if (!m_Obj.IsControlable())
            return;
        eTargetValidRes valid = IsTargetValid();
        if (valid != eTargetValidRes.Valid)
        {
            m_Obj.EnableMoveForward(true);
        }
        else
            GoAttackUpdate(TimePass);
        // The timers tick after GoAttackUpdate, so a cooldown set on this tick is first reduced on
        // the next one.
        if (m_AttackPeriod > 0.0f)
            m_AttackPeriod -= TimePass;
        if (m_ChangeLineTimeCount > 0.0f)
            m_ChangeLineTimeCount -= TimePass;
    }
    void GoAttackUpdate(float TimePass)
    {
        m_Obj.EnableMoveForward(false);
        CPlayer pl = CGameStage.Inst.MainPlayer;

        // 不在一条线上
        if (m_Obj.AtFirstLine != pl.AtFirstLine)
        {
            if (m_Obj.IsControlable() && !m_Obj.ChangingLine)
            {
                // The first pass only starts the delay, and a later pass whose delay has run out
                // makes the change, so a line change takes at least one extra tick.
                if (!m_bWaitChangeLine)
                {
                    m_bWaitChangeLine = true;
                    m_ChangeLineTimeCount = Random.Range(m_ChangeLineTimeMin, m_ChangeLineTimeMax);
                }
                else if (m_ChangeLineTimeCount <= 0.0f)
                {
                    m_bWaitChangeLine = false;
                    m_Obj.ChangeLine();
                    ++m_ChangeLineCount;
                }
            }
        }
        else
        {
            const float lazyDistance = 40.0f;
            {
                // Reach is the player's half bound plus the skill range. Example: HalfBound 30 and
                // range 100 give 130, so the monster counts as in range under 90 units. Otherwise
                // it walks to 80 units from the player on its own side: player at 0 and monster at
                // 200 sends it to 80, which is then in range.
                float halfbound = pl.FightAttr.HalfBound+m_Obj.FightAttr.DataEntry.m_Skill.m_Range;
                if (!IsInsideAttackRange(halfbound-lazyDistance))
                {
                    float t_x = CGameStage.Inst.MainPlayer.transform.position.x;
                    if (t_x < m_Obj.transform.position.x)
                        t_x += (halfbound - 50f);
                    else
                        t_x -= (halfbound - 50f);
                    m_Obj.MoveThere(t_x);
                }
                else if (!m_Obj.IsAllInsideScreen())
                {
                    CGameLevelCamera camera = CGameStage.Inst.GameLevelCamera;
                    float half_width = Mathf.Abs(m_Obj.GetBounds().size.x) * 0.5f;
                    if (m_Obj.transform.position.x <= camera.GetLeftBound() + half_width)
                    {
                        float p_x = camera.GetLeftBound() + half_width;
                        m_Obj.MoveThere(p_x+5f);
                    }
                    else if (m_Obj.transform.position.x >= camera.GetRightBound() - half_width)
                    {
                        float p_x = camera.GetRightBound() - half_width;
                        m_Obj.MoveThere(p_x-5f);
                    }
                }
                else
                {
                    if (!m_Obj.Moving && !IsFaceTarget())
                        m_Obj.FaceTo(!m_Obj.FaceRight);
                    // Attacking also needs the same line, a hitable player and an expired
                    // cooldown; after an attack the cooldown restarts from the data period.
                    if (m_Obj.IsAttackable() && pl.IsHitable() && m_AttackPeriod <= 0.0f && m_Obj.AtFirstLine == CGameStage.Inst.MainPlayer.AtFirstLine)
                    {
                        m_Obj.Attack1();
                        m_AttackPeriod = m_Obj.FightAttr.DataEntry.m_AttackPeriod;
                    }
                }
            }
        }
    }
    bool IsInsideAttackRange(float offset)
    {
        float t_x = CGameStage.Inst.MainPlayer.transform.position.x;
        return Mathf.Abs(t_x - m_Obj.transform.position.x) < offset;
    }
    bool IsFaceTarget()
    {
        float t_x = CGameStage.Inst.MainPlayer.transform.position.x;
        if (t_x < m_Obj.transform.position.x)
            return !m_Obj.FaceRight;
        return m_Obj.FaceRight;
    }
    /// <summary>
    /// An invisible player is checked first and overrides everything else. A line-changing monster
    /// is limited only when m_MaxChangeLineCount is positive. With a limit of 2, after two changes
    /// a player on the other line yields DifferentLine, and the monster walks forward instead.
    /// </summary>
    eTargetValidRes IsTargetValid()
    {
        CPlayer pl = CGameStage.Inst.MainPlayer;
        if (!pl.IsVisibleByMob())
            return eTargetValidRes.InVisible;
        if (!m_bChangeLine)
        {
            if (m_Obj.AtFirstLine != pl.AtFirstLine)
                return eTargetValidRes.DifferentLine;
        }
        else if (m_Obj.FightAttr.DataEntry.m_MaxChangeLineCount > 0 && m_Obj.FightAttr.DataEntry.m_MaxChangeLineCount <= m_ChangeLineCount)
        {
            if (m_Obj.AtFirstLine != pl.AtFirstLine)
                return eTargetValidRes.DifferentLine;
        }
        // A monster that cannot turn pursues only a player in front of it; an equal x counts as in
        // front.
        if (!m_bChangeDirection)
        {
            float Dir = pl.transform.position.x - m_Obj.transform.position.x;
            if ((Dir > 0.0f && !m_Obj.FaceRight) || (Dir < 0.0f && m_Obj.FaceRight))
                return eTargetValidRes.DifferentDir;
        }
        return eTargetValidRes.Valid;
    }
    void MovefowardUpdate(float TimePass)
    {
        m_Obj.EnableMoveForward(true);
    }
    /// <summary>
    /// After a collision the monster can no longer change line or turn, so from then on it pursues
    /// only a player on its own line and in front of it.
    /// </summary>
    public override void OnCollision()
    {
        m_bChangeLine = false;
        m_bChangeDirection = false;
        m_Obj.EnableMoveForward(true);
        m_Obj.FaceTo(!m_Obj.FaceRight);
    }

}
