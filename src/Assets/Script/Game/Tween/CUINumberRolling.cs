/*
 * Rolls a label's integer from a start to an end value over a set time, rewriting the text in
 * fixed 0.1 second steps; Init starts it and Finish snaps to the end value.
 */
using UnityEngine;

class CUINumberRolling : CTween
{
    private static readonly float m_ChangePeriod = 0.1f;
	private UILabel m_Target;
	private float m_TotalTime;
	private float m_RemainingTime;
	private int m_SrcNum;
	private int m_DestNum;
	private int m_CurrentNum;
    private float m_ChangeCount;

    public CUINumberRolling(UILabel target) { m_Target = target; }
	public void SetTarget(UILabel target)
	{
		m_Target = target;
	}
	public void Init(int srcnum, int dstnum, float sec)
	{
        m_bStart = true;
		m_Target.text = srcnum.ToString();
		m_CurrentNum = srcnum;
		m_SrcNum = srcnum;
		m_DestNum = dstnum;
		m_TotalTime = sec;
		m_RemainingTime = sec;
        m_ChangeCount = m_ChangePeriod;
	}
	public override void Update()
    {
        // At most one step fires per frame; the leftover time carries over to the next frame.
        m_ChangeCount -= Time.deltaTime;
        if (m_ChangeCount <= 0f)
        {
            m_ChangeCount += m_ChangePeriod;
            _Update(m_ChangePeriod);
        }
	}
	private void _Update(float timepass)
	{
		if (m_bStart)
		{
			m_RemainingTime -= timepass;
			if (m_RemainingTime <= 0f)
			{
				Finish();
			}
			else
			{
                // Linear interpolation truncated to int: from 0 to 100 over 1 second, the first
                // step shows about 10. A zero duration finishes on the first step, before this
                // division is reached.
                m_CurrentNum = (int)(m_SrcNum + (m_TotalTime - m_RemainingTime) * (m_DestNum - m_SrcNum) / m_TotalTime);
				m_Target.text = m_CurrentNum.ToString();
			}
		}
	}
	public override void Finish()
	{
        if (m_bStart)
        {
            m_Target.text = m_DestNum.ToString();
            m_bStart = false;
        }
	}
}
