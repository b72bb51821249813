/*
 * Extends the shared fight attributes with a mob's numeric type ID and its Mob data entry, both
 * exposed through plain properties.
 */
using UnityEngine;

public class CMobFightAttr : CFightAttr
{
	private int m_TypeID;
	private float m_HalfBound;
	private Mob m_DataEntry;

	public CMobFightAttr()
	{
	}

	public int TypeID
	{
		get
		{
			return this.m_TypeID;
		}
		set
		{
			this.m_TypeID = value;
		}
	}

	public Mob DataEntry
	{
		get
		{
			return this.m_DataEntry;
		}
		set
		{
			this.m_DataEntry = value;
		}
	}
}
