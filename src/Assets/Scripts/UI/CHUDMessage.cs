/*
 * HUD text. Timed messages live in two parallel lists of text and remaining seconds, and one
 * optional fade message is shown above them. All lines are joined with newlines into the single
 * Message label. Update counts down and drops expired messages. It then moves the label's alpha
 * toward 1 while anything is shown and toward 0 otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

// HUD 上的提示文字: AddMessage 的訊息顯示一段時間後消失,
// MessageFadeIn / TouchHintFadeIn 的訊息淡入後一直顯示到 MessageFadeOut
public class CHUDMessage : MonoBehaviour
{
    public UILabel Message;
    public float ShowTime = 2.0f;
    public float FadeTime = 0.3f;

    List<string> m_Messages = new List<string>();
    List<float> m_MessageTimes = new List<float>();
    string m_FadeMessage = null;
    float m_Alpha = 0f;

    void Update()
    {
        // Walks backwards so RemoveAt does not skip the next entry. Both lists are removed at the
        // same index to stay paired.
        for (int i = m_MessageTimes.Count - 1; i >= 0; --i)
        {
            m_MessageTimes[i] -= Time.deltaTime;
            if (m_MessageTimes[i] <= 0f)
            {
                m_Messages.RemoveAt(i);
                m_MessageTimes.RemoveAt(i);
                _UpdateText();
            }
        }

        bool bShow = m_FadeMessage != null || m_Messages.Count > 0;
        // Example: FadeTime 0.3 takes 0.3 s to go from 0 to full. A FadeTime of 0 or less switches
        // at once.
        float step = (FadeTime > 0f) ? Time.deltaTime / FadeTime : 1f;
        m_Alpha = Mathf.Clamp01(m_Alpha + (bShow ? step : -step));
        Message.color = new Color(Message.color.r, Message.color.g, Message.color.b, m_Alpha);
        Message.enabled = m_Alpha > 0f;
    }

    public void AddMessage(string str)
    {
        m_Messages.Add(str);
        m_MessageTimes.Add(ShowTime);
        _UpdateText();
    }

    public void ClearAllMessage()
    {
        m_Messages.Clear();
        m_MessageTimes.Clear();
        m_FadeMessage = null;
        m_Alpha = 0f;
        Message.text = string.Empty;
        Message.enabled = false;
    }

    public void MessageFadeIn(string str)
    {
        m_FadeMessage = str;
        _UpdateText();
    }

    public void TouchHintFadeIn(string str)
    {
        MessageFadeIn(str);
    }

    public void MessageFadeOut()
    {
        m_FadeMessage = null;
        // With no timed messages the text is not rebuilt, leaving the old line on the label while
        // alpha falls.
        if (m_Messages.Count > 0)
        {
            _UpdateText();
        }
    }

    void _UpdateText()
    {
        List<string> lines = new List<string>();
        if (m_FadeMessage != null)
        {
            lines.Add(m_FadeMessage);
        }
        lines.AddRange(m_Messages);
        // When no lines remain, the old text is kept so it can fade out instead of vanishing.
        if (lines.Count > 0)
        {
            Message.text = string.Join("\n", lines.ToArray());
        }
    }
}
