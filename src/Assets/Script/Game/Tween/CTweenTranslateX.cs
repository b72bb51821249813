/*
 * Moves a Transform along world x, timed by CTween. y and z are reread each step, so other motion
 * on them is kept.
 */
using UnityEngine;

// 世界座標 x 由 src 線性移到 dst
public class CTweenTranslateX : CTween
{
	private Transform m_Target;
	private float m_Src;
	private float m_Dst;

	public CTweenTranslateX(Transform target) { m_Target = target; }

	public void Init(float src, float dst, float sec)
	{
		m_Src = src;
		m_Dst = dst;
		_Start(sec);
	}

	protected override void _Apply(float sec)
	{
		// Example: src 0, dst 100, duration 2, at 0.5 s gives x 25.
		float x = (sec >= m_Duration) ? m_Dst : m_Src + (m_Dst - m_Src) * sec / m_Duration;
		Vector3 pos = m_Target.position;
		m_Target.position = new Vector3(x, pos.y, pos.z);
	}
}
