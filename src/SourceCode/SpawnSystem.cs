/*
 * Picks a monster ID at random, weighted by each level monster's appear rate. Init builds a
 * running-total table from the level and must run before QueryMonsterID, which walks that table.
 */
using System;
using System.Collections.Generic;



using UnityEngine;

/// <summary>
/// Monster Spawn System
/// 尽量只在客户端上扩充代码
/// </summary>
public class CSpawnSystem{
	///////////////////////////////////////
	private int m_MaxSpawnRate;
    /// <summary>
    /// Pairs of running rate total and monster ID, ascending by total.
    /// </summary>
    private List<KeyValuePair<int, int>> m_Data;
	///////////////////////////////////////
	private System.Random m_RandomNumber = new System.Random();

	///////////////////// constructor /////////////////////////
	public CSpawnSystem(){
	}
	///////////////////// get set /////////////////////////
	public int MaxSpawnRate
	{
		get{ return m_MaxSpawnRate; }
	}
    ///////////////////// private /////////////////////////
    private List<KeyValuePair<int, int>> Data
    {
        get { return m_Data; }
    }
	///////////////////// public function /////////////////////////
    public void Init(GameLevel level)
    {
        //get rate and InsertNode
        m_Data = new List<KeyValuePair<int, int>>();
        m_MaxSpawnRate = 0;
        foreach (MobUnit monsterdata in level.Monster)
        {
            if (monsterdata.m_ID <= 0)
                continue;
            if (monsterdata.m_AppearRate <= 0)
                continue;
            // Example: rates 3 and 5 give keys 3 and 8, so draws 4 to 8 pick the second monster.
            m_MaxSpawnRate += monsterdata.m_AppearRate;
            m_Data.Add(new KeyValuePair<int, int>(m_MaxSpawnRate, monsterdata.m_ID));
        }
    }

    public int QueryMonsterID()
    {
        // Zero when no monster qualified or Init never ran; 0 means no monster.
        if (m_MaxSpawnRate == 0)
            return 0;
        // The upper bound of Next is exclusive, so the +1 lets the total itself be drawn.
        int ramdomnumber = m_RandomNumber.Next(1, m_MaxSpawnRate + 1);
        foreach (KeyValuePair<int, int> spawndata in m_Data)
        {
            if (ramdomnumber <= spawndata.Key)
            {
                return spawndata.Value;
            }
        }
        return 0;
    }
}
