/*
 * Builds and runs the in-app purchase shop screen. When the HUD is created it fills a grid with a
 * free-ad card and one purchase card per entry of the global sell list, wires their buttons and
 * starts the IAP system. While the loading indicator is visible, _Update spins it and counts down,
 * and when time runs out it shows a timeout dialog and stops the wait. OnFinishIAPInit hides the
 * indicator and rewrites the card labels from the sell list. Attribute-change notifications reach
 * UpdateUIValue only between _Enter and _Leave.
 */
using UnityEngine;

public class CUIStageIAP : CUIStage
{
    /// <summary>
    /// One card per entry of CGlobal.IAPSellList.Data, at the same index; _UpdateIAPCard indexes
    /// this array by the list's count, so the list must not grow after the HUD is built.
    /// </summary>
    IAPCardComponent[]      m_CardComp;
    IAPComponent            m_Comp;
    UIAttrComponent         m_UIAttrComponent;

    float m_LoadingRotate = 0;

    /// <summary>
    /// Seconds a wait may last; EnableWaiting(true) resets the countdown to this value.
    /// </summary>
    readonly static float m_WaitMaxDuration = 60;
    bool m_bWait = false;        
    float m_WaitTimeCount = 5;
    bool m_bPopUp = false;
    
    public CUIStageIAP(bool bPopUp)
    {
        m_bPopUp = bPopUp;
    }

    public bool IsPopUp()
    {
        return m_bPopUp;
    }

    protected override void _Escape()
    {
        if (m_Comp != null)
        {
            m_Comp.OnBack();
        }
    }

    protected override void _Enter()
    {
        // Removed again in _Leave, so the event does not keep calling a stage that is gone.
        CGameApp.App.gameui.m_NotifyUpdateUIAttr += UpdateUIValue;
    }

    protected override void _Leave()
    {
        CGameApp.App.gameui.m_NotifyUpdateUIAttr -= UpdateUIValue;
    }

    protected override void _HudCreated( GameObject hud )
    {
        IAPComponent comp = hud.GetComponent<IAPComponent>();

        // Without an IAPComponent on the prefab no cards are built and m_Comp stays null.
        if (comp == null) return;

        m_Comp  = comp;
        m_Comp.Stage = this;

        comp.Shop.MakePixelPerfect();
        SetButtonMessage( comp.Back, hud, "OnBack" );
        m_UIAttrComponent = CUIUtil._CreateUIAttr(m_Comp.Anchor_Top);
        m_UIAttrComponent.HideSPAmmoExp();

        // free ad
        GameObject ADBt = NGUITools.AddChild(comp.Grid, Resources.Load("GameUIComponment/IAPPanel") as GameObject);
        // The free-ad card is not stored in m_CardComp, so _UpdateIAPCard never touches it; its
        // click goes to the HUD as OnDailyClick, and its price label is hidden.
        ADBt.GetComponent<IAPCardComponent>().ItemIcon.spriteName = "Diamond_Shop_Icon";
        ADBt.GetComponent<IAPCardComponent>().ADfree.spriteName = "Button_Free";
        ADBt.GetComponent<IAPCardComponent>().ADfree.transform.localPosition = new Vector3(39.7f,-3.7f,0);
        ADBt.GetComponent<IAPCardComponent>().ADfree.MakePixelPerfect();
        ADBt.GetComponent<IAPCardComponent>().ItemIcon.MakePixelPerfect();
        ADBt.GetComponent<IAPCardComponent>().ItemValue.text    = "X 1";
        ADBt.GetComponent<IAPCardComponent>().PriceValue.enabled = false;
        // alocate a uibutton
        SetButtonMessage(ADBt.GetComponent<UIButtonMessage>(), hud, "OnDailyClick");

        CIAPSellList sellList = CGlobal.IAPSellList;

        m_CardComp = 
            new IAPCardComponent[sellList.Data.Count];
        for( int i = 0; i < sellList.Data.Count; ++i )
        {
            GameObject newObj = NGUITools.AddChild(comp.Grid, Resources.Load("GameUIComponment/IAPPanel") as GameObject);
            m_CardComp[i] = newObj.GetComponent<IAPCardComponent>();

            m_CardComp[i].Stage = this;

            CIAPSellUnit unit = sellList.Data[i];

            m_CardComp[i].Unit = unit;
            // Any type other than Diamond gets the G icon.
            if (unit.Type == CIAPSellUnit.eType.Diamond)
            {
                m_CardComp[i].ItemIcon.spriteName = "Diamond_Shop_Icon";
            }
            else
            {
                m_CardComp[i].ItemIcon.spriteName = "G_Shop_Icon";
            }
            m_CardComp[i].ItemIcon.MakePixelPerfect();
            // For example, an Amount of 100 shows as "X 100".
            m_CardComp[i].ItemValue.text    = "X " + unit.Amount.ToString();
            m_CardComp[i].PriceValue.text   = unit.CurrencyName + " " + unit.Price.ToString();

            // alocate a uibutton
            SetButtonMessage(newObj.GetComponent<UIButtonMessage>(), m_CardComp[i].gameObject, "OnIAPClick");
        }
        UIGrid UIgridcom = comp.Grid.GetComponent<UIGrid>();
        // Makes the grid lay out the newly added children.
        UIgridcom.repositionNow = true;

        CIAP.Inst.Init();

        // Starts hidden, so _Update does nothing until EnableWaiting(true) shows the indicator.
        NGUITools.SetActive(m_Comp.Loading.gameObject, false);
    }

    void _UpdateIAPCard()
    {
        CIAPSellList sellList = CGlobal.IAPSellList;

        for (int i = 0; i < sellList.Data.Count; ++i)
        {
            CIAPSellUnit unit = sellList.Data[i];
            if (unit.Type == CIAPSellUnit.eType.Diamond)
            {
                m_CardComp[i].ItemIcon.spriteName = "Diamond_Shop_Icon";
            }
            else
            {
                m_CardComp[i].ItemIcon.spriteName = "G_Shop_Icon";
            }
            m_CardComp[i].ItemIcon.MakePixelPerfect();
            m_CardComp[i].ItemValue.text    = "X " + unit.Amount.ToString();
            m_CardComp[i].PriceValue.text   = unit.CurrencyName + " " + unit.Price.ToString();
        }
    }

    protected override void _Update()
    {
        // The countdown runs only while the indicator is active, so hiding it pauses the timeout.
        if (m_Comp.Loading.active)
        {
            if (m_WaitTimeCount > 0)
            {
                m_WaitTimeCount -= Time.deltaTime;
                m_LoadingRotate += 30;
                if (m_LoadingRotate >= 360)
                    m_LoadingRotate -= 360;
                // Spins a fixed 2 degrees per frame, regardless of frame time.
                m_Comp.Loading.transform.Rotate(0, 0, 2);

            }
            else
            {
                // For example, after EnableWaiting(true) at 30 frames per second, about 1800
                // frames pass before this dialog appears and the indicator is hidden.
                _ShowTimeoutMsg();
                EnableWaiting(false);
            }
        }
    }

    void _ShowTimeoutMsg()
    {
        string msg = CGlobal.GetStringValue("timeout");

        CDialogSet dialog = new CDialogSet(CDialogSet.eType.OK);
        dialog.Text = msg;

        CGameApp.App.OpenDialog(dialog);
    }

    protected override string _GetPrefabName()
    {
        return "HUDIAP";
    }

    public override void RestoreStatus()
    {
        CGameApp.App.ShowAD(true, 1);
    }

    public void WaitBuying( string itemname )
    {
        _ShowWaiting( true );
    }

    void _ShowWaiting( bool bValue )
    {
    }

    void _EnableWaiting( bool bEnable )
    {
        // Skips the assignment when the state already matches.
        if (m_Comp.Loading.active == bEnable) return;
        m_Comp.Loading.active = bEnable;
    }

    public void EnableWaiting( bool bValue )
    {
        _EnableWaiting( bValue );
        if (bValue)
            m_WaitTimeCount = m_WaitMaxDuration;
        m_bWait = bValue;
    }

    public bool IsWaiting()
    {
        return m_bWait;
    }

    public void OnFinishIAPInit()
    {
        EnableWaiting(false);

        // Rewrites the icon, amount and price text of every purchase card from the current sell
        // list.
        _UpdateIAPCard();
    }

    public void UpdateDiamonValue(int amount)
    {
        if (m_UIAttrComponent != null)
        {
            // When the attribute panel does not exist yet, the stored diamond balance is left
            // unchanged as well.
            CGameApp.App.gameinfo.Diamond += amount;
            m_UIAttrComponent.m_DiamondValue.text = CGameApp.App.gameinfo.Diamond.ToString();
            m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Diamond);
        }
    }

    public void UpdateUIValue(UIAttrComponent.eValue value)
    {
        if (m_UIAttrComponent != null)
        {
            m_UIAttrComponent.UpdateValue(value);
        }
    }

}
