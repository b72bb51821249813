/*
 * Holds a position, an already-spawned flag, an integer type and a first-line flag behind plain
 * get/set properties.
 */
using UnityEngine;

public class CTBoxInfo
{
	private float m_Pos;
	private bool m_bSpawnAlready;
	private int m_Type;
	/// <summary>
	/// This is the only field that starts true; the rest keep their default zero or false values.
	/// </summary>
	private bool m_bFirstLine = true;

	public CTBoxInfo()
	{
		
	}

	public float pos
	{
		get
		{
			return m_Pos;
		}
		set
		{
			m_Pos = value;
		}
	}

	public bool spawnalready
	{
		get
		{
			return m_bSpawnAlready;
		}
		set
		{
			m_bSpawnAlready = value;
		}
	}

	public int type
	{
		get
		{
			return m_Type;
		}
		set
		{
			m_Type = value;
		}
	}

	public bool firstline
	{
		get
		{
			return m_bFirstLine;
		}
		set
		{
			m_bFirstLine = value;
		}
	}
}
