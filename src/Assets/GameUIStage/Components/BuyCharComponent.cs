/*
 * Receives the buy-character HUD's button messages: trial and buy presses are forwarded to the
 * CUIStageBuyChar held in Stage, which must be set before either button is pressed, while cancel
 * returns the app to the previous stage.
 */
using UnityEngine;

//==============================================================
public class BuyCharComponent : MonoBehaviour
{
	//---------------------------------------------
	public UIButtonMessage	TrialBt;
	public UIButtonMessage	BuyBt;
	public UIButtonMessage	CancelBt;
	
	//---------------------------------------------
	public UILabel			MainText;
	public UILabel			DiamondValue;

	//---------------------------------------------
	public UILabel			TrialBtText;
	public UILabel			BuyBtText;

	//---------------------------------------------
	public UISprite			JobName;
	public UISprite			JobImage;

    //---------------------------------------------
	private CUIStageBuyChar	m_Stage;

    //---------------------------------------------
	public  CUIStageBuyChar Stage{
		get{ return m_Stage; }
		set{ m_Stage = value; }
	}
	
	//---------------------------------------------
	void Start()
    {
    }

    //---------------------------------------------
    void Update()
    {
    }
	
	//---------------------------------------------
	public void OnTrial()
	{
		m_Stage.OnTrial();
	}
	
	//---------------------------------------------
	public void OnBuy()
	{
		m_Stage.OnBuy();
	}

    //---------------------------------------------
	public void OnCancel()
	{
		// Cancel does not use m_Stage, so it works even when Stage was never assigned.
		CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
	}

    //---------------------------------------------
	public void SetText( string str )
	{
		MainText.text = str;
	}
}
