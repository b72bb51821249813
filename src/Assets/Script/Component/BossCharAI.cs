/*
 * Moves the boss toward the main player in fixed ticks. Update receives the elapsed time per tick;
 * CBossChar passes 1/3 s. IsTargetValid returns Valid, so each enabled tick goes to
 * GoAttackUpdate. That clears forward motion and, once every two seconds, walks the boss toward
 * the player's x when they are 100 or more units apart.
 */
using UnityEngine;

internal class CBossCharAI
{
    CBossChar m_Obj;
    bool m_bDisable = false;
    float m_RemainMovePeriod = 0.0f;
    const float m_MovePeriod = 2.0f;
    const float m_LazyDistance = 100.0f;
    enum eTargetValidRes
    {
        Valid,
        DifferentLine,
        DifferentDir,
        InVisible
    }
    public bool Disable
    {
        get { return m_bDisable; }
        // StopMove(true) is called only on the change to disabled; enabling again orders no
        // movement by itself.
        set { if (m_bDisable != value) { m_bDisable = value; if (m_bDisable) m_Obj.StopMove(true); } }
    }
    public void Init(CBossChar obj)
    {
        m_Obj = obj;
        m_RemainMovePeriod = m_MovePeriod;
    }
    public void Update(float TimePass)
    {
        if (m_bDisable)
            return;
        m_RemainMovePeriod -= TimePass;
        eTargetValidRes valid = IsTargetValid();
        if (valid != eTargetValidRes.Valid)
        {
            m_Obj.EnableMoveForward(true);
            return;
        }
        GoAttackUpdate(TimePass);
    }
    void GoAttackUpdate(float TimePass)
    {
        m_Obj.EnableMoveForward(false);
        // With 1/3 s ticks, the two-second period runs out roughly every six ticks. The timer is
        // reset only after this point is passed, whether or not a move is ordered.
        if (m_RemainMovePeriod > 0.0f)
            return;
        // Within 100 units of the player the boss stays where it is.
        if (!IsInsideAttackRange(m_LazyDistance))
        {
            float p_x = CGameStage.Inst.MainPlayer.transform.position.x;
            p_x = CMath.Clamp(p_x, CGameStage.Inst.Scene.LevelDistance - m_Obj.GetBounds().extents.x, m_Obj.GetBounds().extents.x);
            m_Obj.MoveThere(p_x);
        }
        m_RemainMovePeriod = m_MovePeriod;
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
    eTargetValidRes IsTargetValid()
    {
        return eTargetValidRes.Valid;
    }
    void MovefowardUpdate(float TimePass)
    {
        m_Obj.EnableMoveForward(true);
    }
}
