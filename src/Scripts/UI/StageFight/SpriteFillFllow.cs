/*
 * Each frame, m_Value moves down toward Target.sliderValue by at most Speed per second, and it
 * jumps straight up when the target rises. The Foreground's x scale is the scale read in Awake
 * multiplied by m_Value.
 */
using UnityEngine;

// BOSS 血條後面跟隨的底條: 血量減少時慢慢縮短追上 Target,
// 追到空血條時設定 finished (CUIStageFight 會把血條關掉並重設)
public class SpriteFillFllow : MonoBehaviour
{
    public UISlider Target;
    public Transform Foreground;
    public float Speed = 0.5f;     // 每秒縮短的比例
    public bool finished = false;

    float m_Value = 1f;
    Vector3 m_FullScale;

    void Awake()
    {
        m_FullScale = Foreground.localScale;
    }

    void OnEnable()
    {
        m_Value = 1f;
    }

    void Update()
    {
        float target = Target.sliderValue;
        if (m_Value > target)
        {
            // With Speed 0.5, a drop from 1 to 0.4 takes (1 - 0.4) / 0.5 = 1.2 seconds to catch
            // up, whatever the frame rate.
            m_Value = Mathf.Max(target, m_Value - Speed * Time.deltaTime);
        }
        else
        {
            m_Value = target;
        }
        Foreground.localScale = new Vector3(m_FullScale.x * m_Value, m_FullScale.y, m_FullScale.z);

        if (m_Value <= 0f)
        {
            finished = true;
        }
    }
}
