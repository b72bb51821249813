/*
 * ScriptableObject asset holding the array of player skill records.
 */
using UnityEngine;

public class PCSkillTable : ScriptableObject
{
	public PCSkillUnit[] m_Data;
}
