// Stand-in for NGUI's tweens (UITweener, TweenColor, TweenScale): run from -> to over duration seconds of
// real time (Time.realtimeSinceStartup, as NGUI's ignoreTimeScale) while enabled; Play(forward) sets the direction, Reset goes back to the start of that direction.
// A Once tween that reaches its end disables itself and sends callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		PingPong,
	}

	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float m_Factor = 0f;
	private float m_Direction = 1f;
	private float m_RealTime = -1f;

	void OnEnable()
	{
		m_RealTime = -1f;
	}

	// as NGUI: tweens run in real time, also while the game is paused (Time.timeScale 0)
	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = m_RealTime < 0f ? Time.deltaTime : now - m_RealTime;
		m_RealTime = now;
		m_Factor += m_Direction * (duration > 0f ? delta / duration : 1f);

		if (style == Style.PingPong)
		{
			if (m_Factor > 1f)
			{
				m_Factor = 1f - (m_Factor - Mathf.Floor(m_Factor));
				m_Direction = -m_Direction;
			}
			else if (m_Factor < 0f)
			{
				m_Factor = -m_Factor;
				m_Factor -= Mathf.Floor(m_Factor);
				m_Direction = -m_Direction;
			}
		}
		else if (m_Factor > 1f || m_Factor < 0f)
		{
			m_Factor = Mathf.Clamp01(m_Factor);
			Sample(m_Factor);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this);
			}
			return;
		}
		Sample(m_Factor);
	}

	public void Reset()
	{
		m_Factor = m_Direction < 0f ? 1f : 0f;
		Sample(m_Factor);
	}

	public void Play(bool forward)
	{
		m_Direction = forward ? 1f : -1f;
		enabled = true;
	}

	protected abstract void Sample(float factor);
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	// The colour goes to the widget on this object.
	protected override void Sample(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = Color.Lerp(from, to, factor);
		}
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}
