// Stand-in for the in-app billing plug-in (the CIAP facade and CAndroidIAP's result callbacks): a plain stand-in
// of the store that answers "not paid". The product list is the game's own (CGlobal.IAPSellList) and is ready at once;
// every Buy is cancelled through CAndroidIAP.m_OnBuyCanceled. Nothing here makes a purchase succeed: only a test's own
// call of CAndroidIAP.m_OnBuySucceed does.
using System;
using UnityEngine;

public class CIAP
{
	private static CIAP m_Inst = new CIAP();

	public static CIAP Inst
	{
		get { return m_Inst; }
	}

	public bool canMakePayments
	{
		get { return true; }
	}

	// The store's product list is ready: the shop screen fills its cards.
	public void Init()
	{
		CUIStageIAP stage = CGameApp.App.gameui.currentstage as CUIStageIAP;
		if (stage != null)
		{
			stage.OnFinishIAPInit();
		}
	}

	public void Buy(string iapName)
	{
		foreach (CIAPSellUnit unit in CGlobal.IAPSellList.Data)
		{
			if (unit.IAPName == iapName)
			{
				if (CAndroidIAP.m_OnBuyCanceled != null)
				{
					CAndroidIAP.m_OnBuyCanceled(unit);
				}
				return;
			}
		}
	}

	public void ShowTransactionRecord()
	{
		DebugConsole.Log("no transaction record");
	}
}

public class CAndroidIAP
{
	public static Action<int, CIAPSellUnit> m_OnBuySucceed;
	public static Action<CIAPSellUnit> m_OnBuyCanceled;
}
