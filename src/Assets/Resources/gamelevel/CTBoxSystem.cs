/*
 * Rolls which of the level's treasure boxes appear in a run and spawns each rolled box through the
 * monster system when the camera nears it. Init or Reset rolls every configured box once into the
 * list. Update computes a position ahead of the camera, and TrySpawnUpdate spawns each unspawned
 * box at or before it, flagging it so it spawns once. Init must run before Reset or Update, as
 * both read the level it stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTBoxSystem
{
    private CMonsterSystem m_MobSys;
    private GameLevel m_Level;
    private List<CTBoxInfo> m_Data = new List<CTBoxInfo>();
    private System.Random m_RandomNumber = new System.Random();

    private bool m_bEnabled = true;
    public bool Enabled
    {
        get { return m_bEnabled; }
        set { m_bEnabled = value; }
    }

    public void Init(GameLevel level, CMonsterSystem mobsys)
    {
        m_MobSys = mobsys;
        m_Level = level;

        int randomNumber;
        for (int i = 0; i < m_Level.m_TreasureBox.Length; ++i)
        {
            // Next(1, 101) yields 1 to 100, so probability 30 passes 30 of 100 rolls; 0 never
            // passes and 100 always does.
            randomNumber = m_RandomNumber.Next(1, 101);
            if (randomNumber <= m_Level.m_TreasureBox[i].m_Probability)
            {
                CTBoxInfo info = new CTBoxInfo();
                info.pos = m_Level.m_TreasureBox[i].m_Position;
                info.type = m_Level.m_TreasureBox[i].m_ID;
                m_Data.Add(info);
            }
        }        
    }

    public void Reset()
    {
        m_Data.Clear();

        int randomNumber;
        for (int i = 0; i < m_Level.m_TreasureBox.Length; ++i)
        {
            randomNumber = m_RandomNumber.Next(1, 101);
            if (randomNumber <= m_Level.m_TreasureBox[i].m_Probability)
            {
                CTBoxInfo info = new CTBoxInfo();
                info.pos = m_Level.m_TreasureBox[i].m_Position;
                info.type = m_Level.m_TreasureBox[i].m_ID;
                m_Data.Add(info);
            }
        } 

        if (m_bEnabled)
        {
            // No camera offset is added here, so boxes within the first screen width plus 100
            // spawn at once.
            float pos = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
            pos += 100;
            this.TrySpawnUpdate(pos);
        }
    }		

    public void Update()
    {
        if (!m_bEnabled)
            return;

        // The threshold is the camera parent's x plus two scaled widths; width 960 at x 500 gives
        // 2420.
        float pos = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x + CGameStage.Inst.GameLevelCamera.tk2dCamera.transform.parent.position.x;
        pos += CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x ;

        this.TrySpawnUpdate(pos);		
    }

    private void TrySpawnUpdate(float pos)
    {
        foreach (CTBoxInfo info in m_Data)
        {
            if (info.spawnalready)
                continue;

            if (info.pos > pos)
                continue;

            // Rolls 1 or 2 (two in three) put the box on the line opposite the player; 3 puts it
            // on the player's line.
            int lineNum = m_RandomNumber.Next(1, 4);

            bool atFirstLine;
            if (lineNum < 3)
            {
                atFirstLine = !CGameStage.Inst.MainPlayer.AtFirstLine;
            }
            else
            {
                atFirstLine = CGameStage.Inst.MainPlayer.AtFirstLine;
            }

            m_MobSys.Spawn(info.type, info.pos, atFirstLine, false);

            info.spawnalready = true;
        }
    }

    public bool HaveBoxInside(float begin, float end)
    {
        // Spans each box as pos ± 35, counting boxes not yet spawned.
        float treasureboxWidth = 35f;
        foreach (var v in m_Data)
        {
            if (CMath.IsInside(begin, end, v.pos 
                - treasureboxWidth, v.pos + treasureboxWidth))
            {
                return true;
            }
        }

        return false;
    }
}
