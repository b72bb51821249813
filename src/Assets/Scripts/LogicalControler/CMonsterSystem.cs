/*
 * Keeps every live monster in a dictionary keyed by an ID from a running counter, and runs their
 * per-frame, three-per-second and once-per-second updates. Removal is deferred: Despawn only hides
 * and queues a monster, and the once-per-second pass destroys queued ones plus auto-despawn
 * monsters off screen over five seconds. That pass also drives periodic auto-spawn, capped by a
 * maximum that ignores monsters spawned with auto-despawn off. Init must precede InitSpawnTemp,
 * which passes on the stored level.
 */
using System.Collections.Generic;

public class CMonsterSystem
{
    Dictionary<int, CMonster> m_Data = new Dictionary<int, CMonster>();
    int m_iCount;
    /// <summary>
    /// Live monsters spawned with auto-despawn off; they are left out of the auto-spawn cap.
    /// </summary>
    int m_AutoSpawnExceptCount;
    /// <summary>
    /// Pending removals, flushed by DespawnAll and Update1FPS outside any loop over m_Data, since
    /// changing a Dictionary during foreach throws.
    /// </summary>
    List<KeyValuePair<int, CMonster>> m_DeleteList = new List<KeyValuePair<int, CMonster>>();
    /// <summary>
    /// Update1FPS adds 1 per call, so with a period of 1.0 an auto-spawn attempt happens on every
    /// call.
    /// </summary>
    float m_SpawnPeriodCount;
    float m_fSpawnPeriod = 1.0f;
    int m_MaxMonsterSpawnAmount = 4;
    System.Random m_RandomNumber = new System.Random();
    CSpawnSystem m_SpawnSystem = new CSpawnSystem();
    CSpawnTemplateSystem m_SpawnTemplate = new CSpawnTemplateSystem();
    /// <summary>
    /// Starts true, so nothing auto-spawns until the setter turns it off.
    /// </summary>
    bool m_bAutoSpawnDisabled = true;

    GameLevel m_GameLevel;

    /// <summary>
    /// Per-type spawn counts, each registered as a watch named "mobtype N" and unregistered in
    /// Destroy.
    /// </summary>
    Dictionary<int, WatchInt> m_MobSpawnCount = new Dictionary<int, WatchInt>();

    public CSpawnTemplateSystem SpawnTemplateSystem
    {
        get { return m_SpawnTemplate; }
    }

    public bool AutoSpawnDisabled
    {
        get { return m_bAutoSpawnDisabled; }
        set
        {
            // Acts only on a change and keeps the template's Enabled as the inverse.
            if (m_bAutoSpawnDisabled != value)
            {
                m_bAutoSpawnDisabled = value;
                if (m_SpawnTemplate != null)
                    m_SpawnTemplate.Enabled = !value;
            }
        }
    }

    /// <summary>
    /// Places the monster 120 units left of the camera parent's x, or 120 past the right edge
    /// (parent x plus scaled width); right-side monsters get FaceTo(false). SPAWN_UP spawns nothing
    /// and returns 0.
    /// </summary>
    int Spawn(int Type, bool bFirstLine, CMonster.eSpawnType SpawnType)
    {
        int oid = 0;
        switch (SpawnType)
        {
            case CMonster.eSpawnType.SPAWN_LEFT:
                {
                    float fX = CGameStage.Inst.GameLevelCamera.tk2dCamera.transform.parent.position.x - 120.0f;
                    oid = Spawn(Type, fX, bFirstLine, true);
                }
                break;
            case CMonster.eSpawnType.SPAWN_RIGHT:
                {
                    float fX = CGameStage.Inst.GameLevelCamera.tk2dCamera.transform.parent.position.x + CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x + 120.0f;
                    oid = Spawn(Type, fX, bFirstLine, true);
                    // The inner Spawn returns -1 on failure, hence the check for a positive ID.
                    if (oid > 0)
                    {
                        CMonster spawnMonster = m_Data[oid];
                        if (spawnMonster != null)
                            spawnMonster.FaceTo(false);
                    }
                }
                break;
            case CMonster.eSpawnType.SPAWN_UP:
                break;
        }

        return oid;
    }

    public Dictionary<int, CMonster> Data { get { return m_Data; } }

    public void Init(GameLevel level)
    {
        // Existing monsters are cleared before the new level's settings are taken.
        DespawnAll();
        m_MaxMonsterSpawnAmount = level.m_MaxMonsterSpawnAmount;
        m_SpawnSystem.Init(level);
        m_GameLevel = level;
    }

    public void InitSpawnTemp(CTBoxSystem tboxsys)
    {
        m_SpawnTemplate.Init(m_GameLevel, this, tboxsys);
    }

    public int Spawn(int Type, float x, bool bFirstLine, bool bAutoDespawn)
    {
        CMonster pMonster = new CMonster();

        // The next ID is offered, but the counter advances only on success, so a failed spawn uses
        // no ID and IDs start at 1.
        int nRet = pMonster.InitMonster(this, Type, m_iCount + 1);
        if (nRet >= 0)
        {
            m_iCount++;
            pMonster.SetScene(CGameStage.Inst.Scene);
            pMonster.Teleport(x, 0.0f);
            pMonster.SetLine(bFirstLine);
            pMonster.AutoDespawn = bAutoDespawn;
            pMonster.OID = m_iCount;

            if (!bAutoDespawn)
                m_AutoSpawnExceptCount++;
            m_Data.Add(m_iCount, pMonster);
            WatchInt count;
            // The first type-3 spawn creates a watch holding 1; the next raises it to 2.
            if (m_MobSpawnCount.TryGetValue(Type, out count))
                count.Value++;
            else
            {
                count = new WatchInt(string.Format("mobtype {0}", Type));
                count.Value = 1;
                m_MobSpawnCount[Type] = count;
            }

            return m_iCount;
        }
        else
        {
            pMonster.Destroy();
            UnityEngine.Debug.Log(string.Format("Monster {0} spawn fail", Type));
        }

        return -1;
    }



    /// <summary>
    /// Returns 0 and hides the monster, which stays in m_Data until the next flush; returns -1 for
    /// an unknown ID.
    /// </summary>
    public int Despawn(int OID)
    {
        CMonster pMonster;
        if (m_Data.TryGetValue(OID, out pMonster))
        {
            pMonster.ShowAll(false);
            m_DeleteList.Add(new KeyValuePair<int, CMonster>(OID, pMonster));
            return 0;
        }
        return -1;
    }

    public void DespawnAll()
    {
        foreach (KeyValuePair<int, CMonster> item in m_Data)
        {
            m_DeleteList.Add(new KeyValuePair<int, CMonster>(item.Key, item.Value));
        }

        foreach (KeyValuePair<int, CMonster> item in m_DeleteList)
        {
            // Remove guards against entries queued twice, so each monster is destroyed once.
            if (m_Data.Remove(item.Key))
                item.Value.Destroy();
        }

        // Every monster is gone, so the exempt count resets rather than being decremented.
        m_AutoSpawnExceptCount = 0;
        m_DeleteList.Clear();

        if (m_SpawnTemplate != null)
            m_SpawnTemplate.Reset();
    }

    public CMonster Get(int OID)
    {
        CMonster pMonster;
        if (m_Data.TryGetValue(OID, out pMonster))
            return pMonster;

        return null;
    }

    public void Update()
    {
        foreach (KeyValuePair<int, CMonster> item in m_Data)
            item.Value.Update();
    }

    public void Update3FPS()
    {
        foreach (KeyValuePair<int, CMonster> item in m_Data)
            item.Value.Update3FPS();
    }

    public void Update1FPS()
    {
        //1Sec Update
        foreach (KeyValuePair<int, CMonster> item in m_Data)
        {
            item.Value.Update1Sec();

            if (item.Value.OutScreenTime > 5.0f && item.Value.AutoDespawn)
                m_DeleteList.Add(new KeyValuePair<int, CMonster>(item.Key, item.Value));
        }

        foreach (KeyValuePair<int, CMonster> item in m_DeleteList)
        {
            // Read before Destroy so the exempt count is adjusted by the monster's own setting.
            bool bAutoDespawn = item.Value.AutoDespawn;
            if (m_Data.Remove(item.Key))
            {
                item.Value.Destroy();
                if (!bAutoDespawn)
                    m_AutoSpawnExceptCount--;
            }
        }

        m_DeleteList.Clear();

        //Spawn
        if (!m_bAutoSpawnDisabled)
        {
            m_SpawnPeriodCount += 1.0f;
            if (m_SpawnPeriodCount >= m_fSpawnPeriod)
            {
                // Example: 6 live, 2 exempt, maximum 4 gives 4 < 4, false, so no spawn.
                if (m_Data.Count - m_AutoSpawnExceptCount < m_MaxMonsterSpawnAmount)
                    AutoSpawn();

                m_SpawnPeriodCount = 0;
            }

            m_SpawnTemplate.Update(1.0f);
        }
    }

    void AutoSpawn()
    {
        int nHead = m_RandomNumber.Next(1, 101);
        int nLine = m_RandomNumber.Next(1, 101);
        int MonsterID = m_SpawnSystem.QueryMonsterID();

        // A non-positive ID from the spawn system skips this attempt.
        if (MonsterID <= 0)
            return;

        CMonster.eSpawnType eSpawnType;
        if (nHead <= 25)
            eSpawnType = CMonster.eSpawnType.SPAWN_LEFT;
        else
            eSpawnType = CMonster.eSpawnType.SPAWN_RIGHT;

        bool bFirstLine;
        if (nLine <= 75)
            bFirstLine = CGameStage.Inst.MainPlayer.AtFirstLine;
        else
            bFirstLine = !CGameStage.Inst.MainPlayer.AtFirstLine;

        Spawn(MonsterID, bFirstLine, eSpawnType);
    }

    public void OnDrawGizmos()
    {
        foreach (KeyValuePair<int, CMonster> item in m_Data)
            item.Value.OnDrawGizmos();

        m_SpawnTemplate.OnDrawGizmos();
    }

    public void Destroy()
    {
        // Clears all monsters first, then drops the debug watches.
        DespawnAll();

        foreach (KeyValuePair<int, WatchInt> item in m_MobSpawnCount)
            DebugConsole.UnRegisterWatchVar(item.Value.Name);
    }
}
