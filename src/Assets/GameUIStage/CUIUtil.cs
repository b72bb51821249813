/*
 * Static helpers for the UI stages: creating the name label and the attribute bar from prefabs
 * under Resources, validating a player name, and showing one-button info dialogs. CheckStringValid
 * reports each rejection through _ShowInfo before returning false, so callers only react to the
 * boolean.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//==============================================================
internal class CUIUtil
{
	//------------------------------------------
	public static UILabel _CreateID( GameObject parentobj, GameObject inputtarget, string name )
	{
        // The new ID object is placed at a fixed local offset under parentobj; its parts are then
        // found with GameObject.Find, which searches the whole scene by name, not just the new
        // child.
        var go = NGUITools.AddChild(parentobj, Resources.Load("GameUIComponment/ID") as GameObject);
        go.name = name;
        go.transform.localPosition = new Vector3(93f, -28f, 0f);
        go.transform.localScale = new Vector3(1f, 1f, 1f);

        GameObject idName = GameObject.Find("IDName");
        var label = idName.GetComponent<UILabel>();
        label.text = CGameApp.App.gameinfo.Name;

        GameObject idBackground = GameObject.Find("IDBackground");
        UIInput id_input = idBackground.GetComponent<UIInput>();
        // Input events from the name field go to inputtarget, which the select stage passes as its
        // HUD.
        id_input.eventReceiver = inputtarget;

        return label;
	}

    //------------------------------------------
	public static UIAttrComponent	_CreateUIAttr( GameObject parentobj )
	{
		GameObject attr = NGUITools.AddChild(parentobj, Resources.Load("GameUIComponment/UIAttr") as GameObject);
		UIAttrComponent attrComp = attr.GetComponent<UIAttrComponent>();
		attrComp.UpdateValue(UIAttrComponent.eValue.All);
		attrComp.m_Ammo.spriteName = "SArrow0_1";
		return attrComp;
	}
	
	//------------------------------------------
	public static bool HasNonAscii( string checkName )
	{
		// Returns true at the first character with a code of 128 or above: "abc" gives false,
		// "abé" gives true at index 2, and an empty string gives false.
		bool nonAscii = false;
		for( int i = 0; i < checkName.Length; i++ ){
			if( Convert.ToInt32(Convert.ToChar(checkName.Substring(i, 1))) < 128 ){
				nonAscii = false;
			}
			else{
				return nonAscii = true;
			}
		}
		return nonAscii;
	}
	
	//------------------------------------------
	public static bool CheckStringValid( string checkName )
	{
		string checkString = checkName;
		
		char[] c = checkString.ToCharArray();

		// Checks run in order and stop at the first failure: non-ASCII, empty, all spaces, then
		// filter words.
		if( HasNonAscii(checkString) ){
			_ShowInfo(CGlobal.GetStringValue("newid_input_english"));
			return false;
		}

		// Only one trailing '|' is removed; "|" alone becomes empty and is rejected below.
		if( checkString.Length > 0 ){
			if( c[checkString.Length - 1] == '|' ){
				checkString = checkString.Remove(checkString.Length - 1);
			}
		}
		else{
			_ShowInfo(CGlobal.GetStringValue("newid_input_error"));
			return false;
		}

		if( checkString.Length > 0 ){
			int spaceCount = 0;
			// c still holds the unstripped characters, but the loop covers only the stripped
			// length, so a removed '|' is never counted. "  |" becomes "  ", both characters are
			// spaces, count 2 equals length 2, so it is rejected.
			for( int i = 0; i < checkString.Length; ++i ){
				if( c[i] == ' ' ){
					spaceCount++;
				}
			}
			if( spaceCount == checkString.Length ){
				_ShowInfo(CGlobal.GetStringValue("newid_space_error"));
				return false;
			}
			
			// Matching is a case-insensitive substring search, so a filter word inside a longer
			// name also rejects it.
			foreach( var r in CGlobal.m_StringFilter ){
				string filterWord = r.ToLower();
				string lowerName = checkString.ToLower();
				if( lowerName.Contains(filterWord) ){
					_ShowInfo(CGlobal.GetStringValue("newid_name_error"));
					return false;
				}
			}
		}
		else{
			_ShowInfo(CGlobal.GetStringValue("newid_input_error"));
			return false;
		}
		return true;
	}

	//===============================================
	//
	//
	//===============================================
	public static void _ShowInfo(string infoString)
	{
		// The OK handler does nothing; the dialog only informs.
		CDialogSet dia = new CDialogSet(CDialogSet.eType.OK);
		dia.OnOK = _OnContinue;
		dia.Text = infoString;
		CGameApp.App.OpenDialog(dia);
	}
	
	//------------------------------------------
	private static void _OnContinue( CDialogHandler handler )
	{}
}
