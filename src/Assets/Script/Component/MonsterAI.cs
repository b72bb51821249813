/*
 * Base class for monster AIs; the Type numbers are the m_AIType values read from monster data.
 */
using UnityEngine;

public class CMonsterAI
{
    public enum Type
    {
        NORMAL,
        CHANGE_DIR,
        CHANGE_LINE,
        NOPOSE_ATTACK = 11,
        POSE_ATTACK = 12,
        NONE = 13,
    }
    protected CMonster m_Obj;
    protected bool m_bDisable = false;
    public virtual bool Disable
    {
        get { return m_bDisable; }
        // OnDisable runs only when the flag actually changes, and it receives the new value.
        set { if (m_bDisable != value) { m_bDisable = value; OnDisable(m_bDisable); } }
    }
    protected virtual void OnDisable(bool bValue) { }
    public virtual void Update(float TimePass) { }
    public virtual void OnCollision() { }
}
