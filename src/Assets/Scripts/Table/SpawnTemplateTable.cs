using System;
using UnityEngine;

// 一組怪物的排列 (關卡的 SpawnTemplateSet 以 m_ID 指定)
[Serializable]
public class CSpawnTemplate
{
	public int			m_ID;
	public CSpawnMob[]	m_Mob			=	new CSpawnMob[0];

	// 最後一隻怪距離第一隻的距離
	public float Width
	{
		get
		{
			float width = 0;
			foreach (CSpawnMob mob in m_Mob)
			{
				width = Mathf.Max(width, mob.m_Offset);
			}
			return width;
		}
	}
}

[Serializable]
public class CSpawnMob
{
	public int		m_ID;						//	MonsterTable ID
	public float	m_Offset;					//	x offset from the template's beginning
	public bool		m_FirstLine		=	true;
}

public class SpawnTemplateTable : ScriptableObject
{
	public CSpawnTemplate[] m_Data = new CSpawnTemplate[0];
}
