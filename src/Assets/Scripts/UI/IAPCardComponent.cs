/*
 * Represents one purchasable card in the shop. It holds the card's icon and its value and price
 * labels, the CIAPSellUnit it sells, and the CUIStageIAP that owns it. Both Unit and Stage must be
 * set before a click arrives, because the handlers dereference them.
 */
using UnityEngine;
public class IAPCardComponent : MonoBehaviour {
    public UISprite ItemIcon;
    public UISprite ADfree;
    public UILabel ItemValue;
    public UILabel PriceValue;

    CIAPSellUnit m_Unit;
    CUIStageIAP m_Stage;

    public CIAPSellUnit Unit
    {
        get { return m_Unit; }
        set { m_Unit = value; }
    }

    public CUIStageIAP Stage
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

    private int m_ID;
    public int ID
    {
        get
        {
            return m_ID;
        }
        set
        {
            m_ID = value;
        }
    }
    
    void OnIAPClick()
    {
        // A click while the stage reports waiting is dropped, so no purchase is requested while
        // one is pending.
        if (m_Stage.IsWaiting()) return;
        
        CIAP.Inst.Buy(m_Unit.IAPName);
    }

    /// <summary>
    /// Its CDialogHandler parameter fits a dialog callback. It starts the purchase of the unit's
    /// IAPName and only then has the stage wait on that same name.
    /// </summary>
    void _OnWantBuy(CDialogHandler handle)
    {
        CIAP.Inst.Buy(m_Unit.IAPName);

        // 買東西前先偷偷把UI改好, 不refresh錢是怕買失敗
        m_Stage.WaitBuying(m_Unit.IAPName);
    }



}
