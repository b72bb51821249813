/*
 * ScriptableObject asset storing two strings, a date and a bundle version.
 */
using UnityEngine;

public class DataTable : ScriptableObject
{
	public string m_Date;
	public string m_BundleVersion;
}
