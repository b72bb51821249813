/*
 * Implements a generic dialog box: CommentComponent holds the widgets and the CDialogSet being
 * shown, and on OK or Cancel passes a CDialogHandler wrapping itself to that set's callback, so
 * the callback can read the check box state, then closes the dialog through CGameApp. DialogSet
 * must be assigned before either button is pressed.
 */
using UnityEngine;
using System;

//==============================================================
public class CDialogHandler
{
	/// <summary>
	/// CheckBox is read from the component when asked, not copied when the handler is made.
	/// </summary>
	private CommentComponent m_Data = null;
	public CDialogHandler( CommentComponent data )
	{
		m_Data = data;
	}
	
	public bool CheckBox
	{
		get{ return m_Data.CheckBox; }
	}
}

//==============================================================
public class CommentComponent : MonoBehaviour
{
	//---------------------------------------------
	public UIButtonMessage	OK;
	public UIButtonMessage	Cancel1;
	public UIButtonMessage	Cancel2;
	public UIButtonMessage	FBCheckBox;
	
	//---------------------------------------------
	public UILabel			MainText;
	public UILabel			OKText;
	public UILabel			CancelText;
	
	//---------------------------------------------
	public UILabel			FBCheckText;
	public UISprite			FBCheckBoxSprite;
	
	//---------------------------------------------
	public UIAnchor			UIAnchoor;

	//---------------------------------------------
	private bool			m_FromStart = false;
	
	//---------------------------------------------
	private bool 			m_CheckBox = false;			///<check box status
	private CDialogSet		m_DialogSet;				///<dialogset
	

	//---------------------------------------------
	void Start()
	{}
	
	//---------------------------------------------
	void Update ()
	{}

	//---------------------------------------------
	public void OnCheckBox()
	{
		// Each press flips the state and shows the press or normal sprite named by the CGameButton
		// on the same object.
		m_CheckBox = !m_CheckBox;
		if( m_CheckBox ){
			FBCheckBoxSprite.spriteName = FBCheckBoxSprite.GetComponent<CGameButton>().PressSprite;
		}
		else{
			FBCheckBoxSprite.spriteName = FBCheckBoxSprite.GetComponent<CGameButton>().NormalSprite;
		}
	}
	
	//---------------------------------------------
	public void OnOK()
	{
		// The callback runs only for the four listed dialog types, but the dialog closes in every
		// case.
		if( m_DialogSet.Type == CDialogSet.eType.OKCancel || 
		    m_DialogSet.Type == CDialogSet.eType.YesNo ||
		    m_DialogSet.Type == CDialogSet.eType.None ||
		    m_DialogSet.Type == CDialogSet.eType.OK ){
			if( m_DialogSet.OnOK != null ){
				m_DialogSet.OnOK(new CDialogHandler(this));
			}
		}
		CGameApp.App.CloseDialog();
	}
	
	//---------------------------------------------
	public void OnCancel()
	{
		// Cancel does nothing for OK-only dialogs, leaving them open until OK is pressed.
		if( m_DialogSet.Type == CDialogSet.eType.OK ){
			return;
		}
		
		if( m_DialogSet.OnCancel != null ){
			m_DialogSet.OnCancel(new CDialogHandler(this));
		}

		CGameApp.App.CloseDialog();
	}

	//============================================================
	public void SetText( string str )
	{
		MainText.text = str;
	}

	//============================================================
	public bool CheckBox
	{
		get{ return m_CheckBox; }
	}

	//============================================================
	public CDialogSet DialogSet{
		get{ return m_DialogSet; }
		set{ m_DialogSet = value; }
	}

	//============================================================
	public bool FromStart{
		get{ return m_FromStart; }
		set{ m_FromStart = value; }
	}
}
