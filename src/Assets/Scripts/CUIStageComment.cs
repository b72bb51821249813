/*
 * Runs a modal text dialog stage whose buttons and layout follow the type of the assigned
 * CDialogSet. After the "HUDComment" prefab is created, _HudCreated takes the CommentComponent
 * from the hud, pairs its buttons with handler names, and fills text, labels and the optional
 * check box. _Escape later uses the same component and dialog type to pick OK, cancel or quitting.
 * DialogSet and FromStart have to be assigned before the hud is created, because _HudCreated reads
 * them with no null check.
 */
using UnityEngine;

public class CUIStageComment : CUIStage
{
	/// <summary>
	/// Set in _HudCreated. While it is null, _Escape does nothing.
	/// </summary>
	CommentComponent m_Comp = null;

	bool m_FromStart;

	CDialogSet m_DialogSet;
	public CDialogSet DialogSet { get { return m_DialogSet;} set{m_DialogSet = value;} }

	public bool FromStart { get { return m_FromStart; } set { m_FromStart = value; } }

	public CUIStageComment()
	{
	}

	/// <summary>
	/// Escape is treated as the dialog's dismiss choice. A None dialog has no buttons, so escape
	/// quits the application, an OK dialog confirms, and OKCancel and YesNo both cancel.
	/// </summary>
	protected override void _Escape()
	{
	    if (m_Comp) {
	        if (m_DialogSet == null) {
	            return;
	        }
	        if (m_DialogSet.Type == CDialogSet.eType.None) {
				Debug.Log("Game is Quit");
	            Application.Quit();
	        }
	        else if (m_DialogSet.Type == CDialogSet.eType.OK) {
	            m_Comp.OnOK();
	        } else if (m_DialogSet.Type == CDialogSet.eType.OKCancel) {
	            
	            m_Comp.OnCancel();
	        }
	        else if (m_DialogSet.Type == CDialogSet.eType.YesNo) {
	            
	            m_Comp.OnCancel();
	        }
	    }
	}

	protected override void _Enter()
	{
	}

	protected override void _HudCreated(GameObject hud)
	{
		// If the prefab has no CommentComponent, the null is still stored, so _Escape stays
		// inactive and no setup below runs.
		CommentComponent comp = hud.GetComponent<CommentComponent> ();
		m_Comp = comp;		

		if (comp == null) {
			return;
		}
		// Both cancel buttons go to the same "OnCancel" handler.
		SetButtonMessage ( comp.OK, hud, "OnOK");
		SetButtonMessage ( comp.Cancel1, hud, "OnCancel");
		SetButtonMessage ( comp.Cancel2, hud, "OnCancel");
		SetButtonMessage ( comp.FBCheckBox, hud, "OnCheckBox");

		comp.SetText ( DialogSet.Text );
		comp.DialogSet = DialogSet;
		
		if ( DialogSet.Type == CDialogSet.eType.OK )
		{
			comp.OKText.text = CGlobal.GetStringValue ("okbt");
			// Each element is moved by the negative of its world x, so a single OK button is
			// centred at x = 0 when its local axes match the world axes.
			comp.OKText.gameObject.transform.Translate(-comp.OKText.gameObject.transform.position.x , 0, 0);
			comp.OK.gameObject.transform.Translate(-comp.OK.gameObject.transform.position.x ,0, 0);
			NGUITools.SetActive ( comp.Cancel1.gameObject , false );
			NGUITools.SetActive ( comp.CancelText.gameObject , false );
			NGUITools.SetActive ( comp.Cancel2.gameObject , false );
			if (m_DialogSet.ShowCheckBox) {
				comp.FBCheckText.text = CGlobal.GetStringValue ("fbpublish_tip_checktext");
				// The check box sprite shows the component's current CheckBox state: the pressed
				// sprite when true, the normal sprite otherwise.
				if(comp.CheckBox == true)
				{
					comp.FBCheckBoxSprite.spriteName = comp.FBCheckBoxSprite.GetComponent<CGameButton>().PressSprite;
				}
				else
				{
					comp.FBCheckBoxSprite.spriteName = comp.FBCheckBoxSprite.GetComponent<CGameButton>().NormalSprite;
				}
			} else {
				// Without the check box, the main text is moved a third of the way toward its
				// parent's origin on y. For example, a local y of 60 becomes 40.
				Vector3 newPos = new Vector3(0, comp.MainText.transform.localPosition.y*0.333f, 0);
				comp.MainText.transform.localPosition = comp.MainText.transform.localPosition - newPos;
				NGUITools.SetActive ( comp.FBCheckBox.gameObject , false );
				NGUITools.SetActive ( comp.FBCheckText.gameObject , false );
			}
		}
		else if ( DialogSet.Type == CDialogSet.eType.OKCancel )
		{
			comp.OKText.text = CGlobal.GetStringValue ("okbt");
			comp.CancelText.text = CGlobal.GetStringValue ("cancelbt");
			
			if (m_DialogSet.ShowCheckBox) {
				comp.FBCheckText.text = CGlobal.GetStringValue ("fbpublish_tip_checktext");
				if(comp.CheckBox == true)
				{
					comp.FBCheckBoxSprite.spriteName = comp.FBCheckBoxSprite.GetComponent<CGameButton>().PressSprite;
				}
				else
				{
					comp.FBCheckBoxSprite.spriteName = comp.FBCheckBoxSprite.GetComponent<CGameButton>().NormalSprite;
				}
			} else {
				Vector3 newPos = new Vector3(0, comp.MainText.transform.localPosition.y*0.333f, 0);
				comp.MainText.transform.localPosition = comp.MainText.transform.localPosition - newPos;
				NGUITools.SetActive ( comp.FBCheckBox.gameObject , false );
				NGUITools.SetActive ( comp.FBCheckText.gameObject , false );
			}
		}
		else if ( DialogSet.Type == CDialogSet.eType.YesNo )
		{
			// YesNo uses the same two buttons as OKCancel, relabelled.
			comp.OKText.text = CGlobal.GetStringValue("yesbt");
			comp.CancelText.text = CGlobal.GetStringValue("nobt");

			if (m_DialogSet.ShowCheckBox) {
				comp.FBCheckText.text = CGlobal.GetStringValue ("fbpublish_tip_checktext");
				if(comp.CheckBox == true)
				{
					comp.FBCheckBoxSprite.spriteName = comp.FBCheckBoxSprite.GetComponent<CGameButton>().PressSprite;
				}
				else
				{
					comp.FBCheckBoxSprite.spriteName = comp.FBCheckBoxSprite.GetComponent<CGameButton>().NormalSprite;
				}
			} else {
				Vector3 newPos = new Vector3(0, comp.MainText.transform.localPosition.y*0.333f, 0);
				comp.MainText.transform.localPosition = comp.MainText.transform.localPosition - newPos;
				NGUITools.SetActive ( comp.FBCheckBox.gameObject , false );
				NGUITools.SetActive ( comp.FBCheckText.gameObject , false );
			}
		}
	    else if ( DialogSet.Type == CDialogSet.eType.None)
		{
			// A None dialog hides every button, and _Escape then quits instead of answering.
			NGUITools.SetActive ( comp.Cancel1.gameObject , false );
			NGUITools.SetActive ( comp.CancelText.gameObject , false );
			NGUITools.SetActive ( comp.Cancel2.gameObject , false );
			NGUITools.SetActive ( comp.FBCheckBox.gameObject , false );
			NGUITools.SetActive ( comp.FBCheckText.gameObject , false );
			comp.OK.transform.gameObject.active = false;
			comp.OKText.enabled = false;
		}

		comp.FromStart = FromStart;
		// The anchor's depth offset is lowered by one each time a hud is set up.
		comp.UIAnchoor.depthOffset--;
	}

	protected override void _Leave()
	{
	}

	protected override string _GetPrefabName()
	{
		return "HUDComment";
	}
	
	protected override void _Update()
	{
	}

	public override void RestoreStatus ()
	{
	}
}
