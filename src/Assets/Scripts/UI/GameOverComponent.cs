/*
 * Exposes the game-over screen's buttons, character sprites and credit labels, and passes the
 * three button actions to the CUIStageGameOver held in Stage. Stage must be assigned before any
 * button handler runs, because each handler dereferences it without a check.
 */
using UnityEngine;

public class GameOverComponent:MonoBehaviour {

    public UIButtonMessage MainMenu;
    public UIButtonMessage Back;
    public UIButtonMessage Next;
    public UISprite Char1;
    public UISprite Char2;
    public UISprite Char3;
    public UISprite Cong;
    public UISprite ThankYou;
    public UILabel CreditText;

    public UILabel Text1;
    public UILabel Text2;
    public UILabel Text3;

    CUIStageGameOver m_Stage;

    public CUIStageGameOver Stage
    {
        get { return m_Stage; }
        set { m_Stage = value; }
    }

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void ToMainMenu()  
    {
        Stage.ToMainMenu();
    }

    public void ToBack()
    {
        Stage.ToBack();
    }

    public void ToNext()
    {
        Stage.ToNext();
    }

}
