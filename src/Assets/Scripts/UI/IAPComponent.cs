/*
 * Handles the shop screen's back and daily-reward buttons. OnBack chooses where to return. It goes
 * to the previous stage when the shop is a pop-up, and otherwise it follows gameinfo.IAPFromUI:
 * Start returns to START, SelectChar returns to character select, and any other value returns to
 * level select.
 */
using UnityEngine;

public class IAPComponent : MonoBehaviour {

    public UIButtonMessage Back;

    public GameObject Loading;

    public GameObject Grid;
    public GameObject Anchor_Top;
    public UISprite Shop;
    CUIStageIAP m_Stage;

    public CUIStageIAP Stage
    {
        get {return m_Stage;}
        set {m_Stage = value;}
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnBack()
    {
        // 彈出畫面離開回到前一個UI
        if (m_Stage.IsPopUp())
        {
            CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
        }
        else if (CGameApp.App.gameinfo.IAPFromUI == CGameUI.eIAPFromUI.Start)
        {
            CGameApp.App.SetStage(CGameApp.Stage.START);
        }
        else if (CGameApp.App.gameinfo.IAPFromUI == CGameUI.eIAPFromUI.SelectChar)
        {
            CGameApp.App.SetStage(CGameApp.Stage.SELECT_CHARACTER);
        }
        else
        {
            CGameApp.App.SetStage(CGameApp.Stage.SELECT_LEVEL);
        }
    }

    void OnDailyClick()
    {
        // Waiting is switched on before the reward request is sent. Further clicks therefore
        // return early until other code clears waiting.
        if (m_Stage.IsWaiting()) return;

        m_Stage.EnableWaiting(true);

        CGameApp.App.Inviter.AskDailyReward();
    }
    
    void OnClickDiamond()
    {
    }

}
