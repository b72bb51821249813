/*
 * ScriptableObject that stores a language code and maps it, ignoring case, to Cht for "cht" or
 * else Eng.
 */
using System;
using UnityEngine;

public class LanguageInfo : ScriptableObject 
{
	public string						m_LangType					= "eng";
	
	public enum LanguageType
	{
		Eng = 0,
		Cht = 1,
		Num = 2
	}
	
	public LanguageType Type
	{
		get{
			// A null m_LangType makes ToLower throw.
			string strLower = m_LangType.ToLower();
			
			if( strLower == "cht" ) 
				return LanguageType.Cht;
			else 
				return LanguageType.Eng;
		}
	}
			
	/// <summary>
	/// Returns the stored string unchanged, not lower-cased.
	/// </summary>
	public string GetTypeStr_Lower()
    {
        return m_LangType;
    }
	
	public string GetTypeStr()
    {
        return Type.ToString();
    }	
}
