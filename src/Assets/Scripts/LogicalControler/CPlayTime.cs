/*
 * Keeps a running play-time total in seconds for each job slot 0–2. Setting Enable true arms a
 * restart: the next Update reads the current job, takes Time.time as the start and keeps that
 * job's stored total. Each later Update writes the stored total plus the elapsed time. Setting
 * Enable false stops the counting. TimeText formats only the current job's slot.
 */
using UnityEngine;
using System;

public class CPlayTime
{
    bool m_Active;
    bool m_Switch;
    float m_StartTime;
    float m_TimeCount;
    int m_Job;
    float m_LastTimeRecord;
    float[] m_TimeRecord = new float[3];

    string[] m_TimeText = new string[3];

    public bool Enable
    {
        get { return m_Switch; }
        set
        {
            m_Switch = value;
            m_Active = value;
        }
    }

    public float[] TimeRecord
    {
        get { return this.m_TimeRecord; }
        set { this.m_TimeRecord = value; }
    }

    public String[] TimeText
    {
        get
        {
            // For example, 90061 seconds gives 0001:01:01:01, with days padded to four digits.
            int sec = (int)m_TimeRecord[m_Job] % 60;
            int min = ((int)(m_TimeRecord[m_Job] / 60)) % 60;
            int hour = ((int)(m_TimeRecord[m_Job] / (60 * 60))) % 24;
            int day = ((int)(m_TimeRecord[m_Job] / (60 * 60 * 24)));
            m_TimeText[m_Job] = string.Format("{0:0000}:{1:00}:{2:00}:{3:00}", day, hour, min, sec);
            return m_TimeText;
        }
    }

    public void Update()
    {
        

        if (m_Switch)
        {
            m_StartTime = Time.time;

            m_Job = (int)CGameApp.App.gameinfo.CurrentJob;

            m_Switch = false;

            m_LastTimeRecord = m_TimeRecord[m_Job];
        }


        if (m_Active)
        {
            m_TimeCount = Time.time - m_StartTime;
            m_TimeRecord[m_Job] = m_LastTimeRecord + m_TimeCount;
        }
    }
}
