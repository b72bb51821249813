/*
 * Enemy-group spawner. Init builds a weighted list from the level's template set. Once enabled,
 * Update rolls at most once per accumulated second of dt. A roll happens only when every mob of
 * the previous group is gone. The chosen template is placed 120 units past the right edge of the
 * camera view, and skipped if a treasure box overlaps that span. Spawned IDs are kept for the next
 * check and for the gizmo outline.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 依關卡的 SpawnTemplateSet 在畫面右邊整組生怪
/// m_AppearRate 是每秒出現的機率 (%), 一次只有一組, 上一組的怪都不見了才會生下一組
/// 會避開寶箱的位置
/// </summary>
public class CSpawnTemplateSystem
{
    CMonsterSystem m_MobSys;
    CTBoxSystem m_TBoxSys;
    List<KeyValuePair<int, CSpawnTemplate>> m_Data = new List<KeyValuePair<int, CSpawnTemplate>>();
    List<int> m_SpawnOIDs = new List<int>();
    System.Random m_RandomNumber = new System.Random();
    float m_TimeCount;
    float m_SpawnBegin;
    float m_SpawnEnd;

    bool m_bEnabled = false;
    public bool Enabled
    {
        get { return m_bEnabled; }
        set { m_bEnabled = value; }
    }

    public void Init(GameLevel level, CMonsterSystem mobsys, CTBoxSystem tboxsys)
    {
        m_MobSys = mobsys;
        m_TBoxSys = tboxsys;
        m_Data.Clear();
        foreach (SpawnTemplateUnit unit in level.SpawnTemplateSet)
        {
            CSpawnTemplate template;
            // Templates with a zero or negative rate, or with an ID missing from
            // CGlobal.SpawnTemplate, are dropped and never take part in the roll.
            if (unit.m_AppearRate <= 0)
                continue;
            if (!CGlobal.SpawnTemplate.TryGetValue(unit.m_ID, out template))
                continue;
            m_Data.Add(new KeyValuePair<int, CSpawnTemplate>(unit.m_AppearRate, template));
        }
        Reset();
    }

    public void Reset()
    {
        m_SpawnOIDs.Clear();
        m_TimeCount = 0;
        m_SpawnBegin = m_SpawnEnd = 0;
    }

    public void Update(float dt)
    {
        if (!m_bEnabled)
            return;

        m_TimeCount += dt;
        if (m_TimeCount < 1.0f)
            return;
        // Subtracting one second keeps the leftover time. Example: a 2.5 s frame rolls now and
        // leaves 1.5 s for the next frame.
        m_TimeCount -= 1.0f;

        // 上一組還有怪
        foreach (int oid in m_SpawnOIDs)
        {
            if (m_MobSys.Get(oid) != null)
                return;
        }
        m_SpawnOIDs.Clear();

        CSpawnTemplate template = _QueryTemplate();
        if (template == null)
            return;

        tk2dCamera cam = CGameStage.Inst.GameLevelCamera.tk2dCamera;
        float begin = cam.transform.parent.position.x + cam.ScaledResolution.x + 120.0f;
        float end = begin + template.Width;
        // A skipped placement still uses up this second's roll.
        if (m_TBoxSys.HaveBoxInside(begin, end))
            return;

        foreach (CSpawnMob mob in template.m_Mob)
        {
            int oid = m_MobSys.Spawn(mob.m_ID, begin + mob.m_Offset, mob.m_FirstLine, true);
            // Only IDs above zero are turned with FaceTo(false) and tracked.
            if (oid > 0)
            {
                m_MobSys.Get(oid).FaceTo(false);
                m_SpawnOIDs.Add(oid);
            }
        }
        m_SpawnBegin = begin;
        m_SpawnEnd = end;
    }

    CSpawnTemplate _QueryTemplate()
    {
        // Picks 1..100 and walks the cumulative rates. With rates 30 and 50, rolls 1-30 pick the
        // first, 31-80 pick the second, and 81-100 return null, so nothing spawns that second.
        // Cumulative rate beyond 100 can never be reached.
        int randomNumber = m_RandomNumber.Next(1, 101);
        int rate = 0;
        foreach (KeyValuePair<int, CSpawnTemplate> data in m_Data)
        {
            rate += data.Key;
            if (randomNumber <= rate)
                return data.Value;
        }
        return null;
    }

    public void OnDrawGizmos()
    {
        if (m_SpawnOIDs.Count == 0)
            return;
        Gizmos.color = new Color(0, 0, 1, 0.5f);
        Gizmos.DrawWireCube(new Vector3((m_SpawnBegin + m_SpawnEnd) * 0.5f, 0, 0), new Vector3(m_SpawnEnd - m_SpawnBegin, 140, 1));
    }
}
