/*
 * Alpha tween on a tk2dSprite type, timed by CTween.
 */
using UnityEngine;

// sprite 的 alpha 由 src 線性變到 dst (顏色不變)
public class CTweenAlpha<T> : CTween where T : tk2dSprite
{
	private T m_Sprite;
	private float m_Src;
	private float m_Dst;

	public CTweenAlpha(T sprite) { m_Sprite = sprite; }

	public void Init(float src, float dst, float sec)
	{
		m_Src = src;
		m_Dst = dst;
		_Start(sec);
	}

	protected override void _Apply(float sec)
	{
		// At or past the duration it sets m_Dst exactly. Example: src 1, dst 0, duration 2, at 0.5
		// s gives alpha 0.75.
		float a = (sec >= m_Duration) ? m_Dst : m_Src + (m_Dst - m_Src) * sec / m_Duration;
		Color c = m_Sprite.color;
		m_Sprite.color = new Color(c.r, c.g, c.b, a);
	}
}
