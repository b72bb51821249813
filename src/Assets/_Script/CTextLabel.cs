/*
 * Shows short-lived floating numbers. Create places a GUIText at a world position and adds it to a
 * list. Each Update ages every label, raises it at a fixed speed, fades its alpha in step with its
 * age, and removes it once its lifetime is over. Positions are converted through the running
 * stage's camera on every call, so CGameStage.Inst must exist whenever Create or Update runs.
 */
using System.Collections.Generic;
using UnityEngine;

// 飄字 (傷害 / 補血數字): 在世界座標 pos 出現, 往上飄並淡出後消失
public class CTextLabel
{
    private class CLabel
    {
        public GameObject m_Object;
        public GUIText m_Text;
        public Vector3 m_Pos;
        /// <summary>
        /// Seconds since creation, compared with m_LifeTime.
        /// </summary>
        public float m_Time;
    }

    private readonly float m_LifeTime = 1.0f;
    /// <summary>
    /// In world units per second, so a label rises 60 units over its one-second life.
    /// </summary>
    private readonly float m_RiseSpeed = 60.0f;
    private List<CLabel> m_Labels = new List<CLabel>();

    public void Create(Vector3 pos, string text, Color color)
    {
        CLabel label = new CLabel();
        label.m_Object = new GameObject("TextLabel");
        label.m_Text = label.m_Object.AddComponent<GUIText>();
        label.m_Text.text = text;
        label.m_Text.color = color;
        label.m_Pos = pos;
        m_Labels.Add(label);
        _Place(label);
    }

    public void Update()
    {
        // Backward iteration lets expired labels be removed in place.
        for (int i = m_Labels.Count - 1; i >= 0; --i)
        {
            CLabel label = m_Labels[i];
            label.m_Time += Time.deltaTime;
            if (label.m_Time >= m_LifeTime)
            {
                Object.Destroy(label.m_Object);
                m_Labels.RemoveAt(i);
                continue;
            }
            label.m_Pos.y += m_RiseSpeed * Time.deltaTime;
            Color c = label.m_Text.color;
            // Alpha falls linearly: at 0.25 seconds it is 0.75.
            label.m_Text.color = new Color(c.r, c.g, c.b, 1f - label.m_Time / m_LifeTime);
            _Place(label);
        }
    }

    public void DestroyAll()
    {
        foreach (CLabel label in m_Labels)
        {
            Object.Destroy(label.m_Object);
        }
        m_Labels.Clear();
    }

    // GUIText 的位置是畫面比例座標
    private void _Place(CLabel label)
    {
        // The label is converted to a screen point, then divided by the screen size to get the 0–1
        // viewport range GUIText expects.
        Camera cam = CGameStage.Inst.GameLevelCamera.tk2dCamera.camera;
        Vector3 screen = cam.WorldToScreenPoint(label.m_Pos);
        label.m_Object.transform.position = new Vector3(screen.x / Screen.width, screen.y / Screen.height, 0f);
    }
}
