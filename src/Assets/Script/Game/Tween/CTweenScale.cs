using UnityEngine;

// localScale 的 x, y 由 src 線性變到 dst (z 不變)
public class CTweenScale : CTween
{
	private Transform m_Target;
	private float m_Src;
	private float m_Dst;

	public CTweenScale(Transform target) { m_Target = target; }

	public void Init(float src, float dst, float sec)
	{
		m_Src = src;
		m_Dst = dst;
		_Start(sec);
	}

	protected override void _Apply(float sec)
	{
		float s = (sec >= m_Duration) ? m_Dst : m_Src + (m_Dst - m_Src) * sec / m_Duration;
		m_Target.localScale = new Vector3(s, s, m_Target.localScale.z);
	}
}
