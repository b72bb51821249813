/*
 * Base for timed interpolations. A subclass's Init calls _Start, and the owner calls Update every
 * frame. _Apply receives elapsed seconds from 0 upward and ends with exactly m_Duration when
 * Finish runs.
 */
using UnityEngine;

// 補間動畫的基底: 由擁有者每個 frame 呼叫 Update(), Finish() 直接跳到結束值
public abstract class CTween
{
	protected bool m_bStart = false;
	protected float m_Duration;
	protected float m_Remaining;

	public bool Playing
	{
		get { return m_bStart; }
	}

	// 開始計時, 時間為 0 時直接結束
	protected void _Start(float sec)
	{
		m_Duration = sec;
		m_Remaining = sec;
		m_bStart = true;
		if (sec <= 0f)
		{
			Finish();
		}
		else
		{
			_Apply(0f);
		}
	}

	public virtual void Update()
	{
		if (m_bStart)
		{
			m_Remaining -= Time.deltaTime;
			if (m_Remaining <= 0f)
			{
				Finish();
			}
			else
			{
				// Passes elapsed time. Example: duration 2 with 0.5 remaining applies 1.5.
				_Apply(m_Duration - m_Remaining);
			}
		}
	}

	public virtual void Finish()
	{
		if (m_bStart)
		{
			// Cleared before _Apply, so a second Finish does nothing.
			m_bStart = false;
			_Apply(m_Duration);
		}
	}

	// 套用經過 sec 秒的值
	protected virtual void _Apply(float sec)
	{
	}
}
