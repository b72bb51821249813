/*
 * Holds the widgets of one character card, the card index set by the select stage, and an optional
 * callback run when the card is pressed down.
 */
using UnityEngine;

//==============================================================
public class CharacterCardCompnents : MonoBehaviour
{
	//---------------------------------------------
    public UIButtonMessage	Submit;
	public UILabel			SubmitText;
	public UISprite			Actor;
	public UISprite			JobSymbol;
    public UISprite         Clear;

    //---------------------------------------------
	private int				m_ID = 0;

    //---------------------------------------------
	private System.Action 	_Selected;

    //---------------------------------------------
	public int ID
	{
		get{ return m_ID; }
		set{ m_ID = value; }
	}

	//---------------------------------------------
	void Start()
    {
    }

    //---------------------------------------------
	void OnPress( bool isDown )
	{
		// Fires on press-down only, not on release; without a callback from SetSelected the press
		// is ignored.
		if( isDown ){
			if( _Selected != null ){
				_Selected();
			}
		}
	}

    //---------------------------------------------
	public void SetSelected( System.Action fnc )
	{ _Selected = fnc;
	}

    //---------------------------------------------
    void Update()
    {
    }
}
