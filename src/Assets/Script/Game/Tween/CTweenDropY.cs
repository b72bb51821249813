using UnityEngine;

// 拋物線落下: 從目前的世界座標 y 出發, 受重力 G (負值向下) 影響, sec 秒後落在 y
public class CTweenDropY : CTween
{
	private Transform m_Target;
	private float m_SrcY;
	private float m_DstY;
	private float m_G;
	private float m_V0;

	public CTweenDropY(Transform target) { m_Target = target; }

	public void Init(float y, float G, float sec)
	{
		m_SrcY = m_Target.position.y;
		m_DstY = y;
		m_G = G;
		m_V0 = (sec > 0f) ? (m_DstY - m_SrcY) / sec - 0.5f * G * sec : 0f;
		_Start(sec);
	}

	// k: 初速與重力的比例 (第二行飄揚: 較小的初速與重力), 仍在 sec 秒後落在 y
	public void Init(float y, float G, float sec, float k)
	{
		Init(y, G * k, sec);
	}

	protected override void _Apply(float sec)
	{
		float y = (sec >= m_Duration) ? m_DstY : m_SrcY + m_V0 * sec + 0.5f * m_G * sec * sec;
		Vector3 pos = m_Target.position;
		m_Target.position = new Vector3(pos.x, y, pos.z);
	}
}
