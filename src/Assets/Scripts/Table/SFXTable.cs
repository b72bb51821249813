/*
 * Serializable record pairing an effect name with X and Y values.
 */
using System;
using UnityEngine;

[Serializable]
public class SFX
{
	public string	m_Name;
	public float	m_X;
	public float	m_Y;
}
