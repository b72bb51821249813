// Stand-in for NGUI's UISlider: holds the slider's value, a fraction from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	private float m_SliderValue = 1f;

	public float sliderValue
	{
		get { return m_SliderValue; }
		set { m_SliderValue = Mathf.Clamp01(value); }
	}
}
