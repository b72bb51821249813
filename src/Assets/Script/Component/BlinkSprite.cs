/*
 * Makes things blink for code that calls Update once per frame: CBlink switches a GameObject's
 * active flag, and CBlink1 switches a UISprite's alpha between 1 and 0.4. Each counts
 * Time.deltaTime down from the period, flips its visible state when the count reaches zero, then
 * restarts the count. A positive Duration adds a second countdown. When that runs out, the target
 * is left hidden or dimmed, and Update does nothing more until Duration is set again.
 */
using UnityEngine;

public class CBlink
{
    protected GameObject m_Object;
    /// <summary>
    /// Read into m_RemainTime at construction and on each reload after a flip, so changing it
    /// mid-interval does not shorten the interval already counting.
    /// </summary>
    public float m_Period = 0.5f;
    private float m_Duration = 0;
    private float m_DurationCount = 0;
    private float m_RemainTime = 0;
    /// <summary>
    /// Starts true, so the first flip hides the object.
    /// </summary>
    private bool m_bActive = true;
    private bool m_BlinkEnable = false;

    /// <summary>
    /// Blinking is on from construction, and the first flip comes after 0.5 s.
    /// </summary>
    public CBlink( GameObject object1 )
    {
        m_RemainTime = m_Period;
        m_Object = object1;
        m_BlinkEnable = true;
    }
    public float Duration
    {
        get
        {
            return m_Duration;
        }
        set
        {
            m_Duration = value;
            // Only a positive value rearms the countdown; 0 or less turns the limit off and
            // blinking runs without end. Example: Duration 2 with Period 0.5 flips at 0.5, 1.0 and
            // 1.5 s, and at 2.0 s the duration check runs first, hides the object and returns.
            if (value > 0.0f)
                m_DurationCount = value;
        }
    }
    public float Period
    {
        get
        {
            return m_Period;
        }
        set
        {
            m_Period = value;
        }
    }
    public bool BlinkEnable
    {
        get
        {
            return m_BlinkEnable;
        }
        set
        {
            // Shows or hides the object at once, but m_bActive is left as it was, so the next flip
            // works from its stored value rather than from the object's current state.
            if (value)
            {
                m_Object.active = true;
            }
            else
            {
                m_Object.active = false;
            }
            m_BlinkEnable = value ;
        }
    }
    public void Update()
    {
        if (m_BlinkEnable)
        {
            if (m_Duration > 0.0f)
            {
                if (m_DurationCount > 0.0f)
                {
                    m_DurationCount -= Time.deltaTime;
                    if (m_DurationCount <= 0.0f)
                    {
                        _Active(m_Object, false);
                        return;
                    }
                }
                else
                    return;
            }

            m_RemainTime -= Time.deltaTime;
            if (m_RemainTime <= 0.0f)
            {
                m_bActive = !m_bActive;
                _Active(m_Object, m_bActive);
                m_RemainTime = m_Period;
            }
        }
    }
    
    void _Active(GameObject obj, bool bValue)
    {
        obj.active = bValue;
    }
    /// <summary>
    /// Keeps the RGB and only sets alpha to 1 or 0.
    /// </summary>
    void _Active(UISlicedSprite obj, bool bValue)
    {
        if (bValue)
            obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, 1.0f);
        else
            obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, 0.0f);
    }
}
public class CBlink1
{
    protected UISprite m_Object;
    public float m_Period = 0.5f;
    private float m_Duration = 0;
    private float m_DurationCount = 0;
    private float m_RemainTime = 0;
    private bool m_bActive = true;

    public CBlink1(UISprite object1)
    {
        m_RemainTime = m_Period;
        m_Object = object1;
    }
    public float Duration
    {
        get
        {
            return m_Duration;
        }
        set
        {
            m_Duration = value;
            if (value > 0.0f)
                m_DurationCount = value;
        }
    }
    public float Period
    {
        get
        {
            return m_Period;
        }
        set
        {
            m_Period = value;
        }
    }
    public void Update()
    {
        if (m_Duration > 0.0f)
        {
            if (m_DurationCount > 0.0f)
            {
                m_DurationCount -= Time.deltaTime;
                if (m_DurationCount <= 0.0f)
                {
                    _Active(m_Object, false);
                    return;
                }
            }
            else
                return;
        }

        m_RemainTime -= Time.deltaTime;
        if (m_RemainTime <= 0.0f)
        {
            m_bActive = !m_bActive;
            _Active(m_Object, m_bActive);
            m_RemainTime = m_Period;
        }
    }

    /// <summary>
    /// Dims to alpha 0.4 instead of hiding, so the sprite stays partly visible during the off half
    /// of each cycle.
    /// </summary>
    void _Active(UISprite obj, bool bValue)
    {
        if (bValue)
            obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, 1.0f);
        else
            obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, 0.4f);
    }
}
