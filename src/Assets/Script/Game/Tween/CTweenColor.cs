/*
 * Blink tween for a tk2dAnimatedSprite, timed by CTween.
 */
using UnityEngine;

// 閃爍: 在 sec 秒內每 changeperiod 秒於 color1 / color2 之間切換 (alpha 不變),
// 結束時回到開始前的顏色 (主角與 BOSS 平時是刻意設定的顏色)
public class CTweenColor : CTween
{
	private tk2dAnimatedSprite m_Sprite;
	private Vector3 m_Color1;
	private Vector3 m_Color2;
	private float m_ChangePeriod;
	private Color m_OriginalColor;

	public CTweenColor(tk2dAnimatedSprite sprite) { m_Sprite = sprite; }

	public void Init(Vector3 color1, Vector3 color2, float changeperiod, float sec)
	{
		if (!m_bStart)
		{
			// Saved only when idle, so restarting mid-blink keeps the real colour instead of a
			// blink colour.
			m_OriginalColor = m_Sprite.color;
		}
		m_Color1 = color1;
		m_Color2 = color2;
		m_ChangePeriod = changeperiod;
		_Start(sec);
	}

	protected override void _Apply(float sec)
	{
		float a = m_Sprite.color.a;
		if (sec >= m_Duration)
		{
			m_Sprite.color = new Color(m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, a);
			return;
		}
		// Even period index shows color1, odd shows color2. With period 0.1, sec 0.25 gives index
		// 2, so color1. A period of 0 or less stays on color1.
		Vector3 c = (m_ChangePeriod > 0f && ((int)(sec / m_ChangePeriod)) % 2 == 1) ? m_Color2 : m_Color1;
		m_Sprite.color = new Color(c.x, c.y, c.z, a);
	}
}
