/*
 * Screen for buying a character job with diamonds. _HudCreated wires the prefab's buttons, shows
 * the trial button only when the game info flag allows it, and fills sprites and texts from the
 * job chosen in gameui.BuyJob. OnBuy either offers the in-app purchase screen when diamonds are
 * short or unlocks the job, charges the price and returns to the previous stage.
 */
using UnityEngine;
using System;

public class CUIStageBuyChar : CUIStage
{
    BuyCharComponent m_Comp;
    CFight.eJOB m_Job;

	public CUIStageBuyChar()
		: base()
	{
	}

	protected override void _Escape()
	{
		if (m_Comp)
        {
			m_Comp.OnCancel();
        }
	}

	protected override void _Enter()
	{

	}

	protected override void _HudCreated(GameObject hud)
	{
		BuyCharComponent comp = hud.GetComponent<BuyCharComponent>();
        m_Comp = comp;
		// Without the component nothing is wired, and Escape does nothing because m_Comp is null.
		if(comp == null)
        {
			return;
        }
		m_Comp.Stage = this;

        // actives
		SetButtonMessage(comp.CancelBt, hud, "OnCancel");
		SetButtonMessage(comp.BuyBt, hud, "OnBuy");
        if (CGameApp.App.gameinfo.BuyCharTrialBtOn)
        {
            SetButtonMessage(comp.TrialBt, hud, "OnTrial");
            NGUITools.SetActive(comp.TrialBt.gameObject, true);
            NGUITools.SetActive(comp.TrialBtText.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(comp.TrialBt.gameObject, false);
            NGUITools.SetActive(comp.TrialBtText.gameObject, false);
        }


        // values
        m_Job = CGameApp.App.gameui.BuyJob;
        // Sprite and string keys end in the job's enum number, so a job with value 2 uses
        // JobCard_Buy_Job2.
        comp.JobName.spriteName = "JobCard_Buy_Job" + ((int)(m_Job)).ToString();
        comp.JobImage.spriteName = "JobCard_Ch_Job" + ((int)(m_Job)).ToString();
        comp.JobImage.MakePixelPerfect();
        comp.SetText( CGlobal.GetStringValue("buychardesc" + ((int)m_Job).ToString()) );
        comp.DiamondValue.text = CGlobal.GameInfoTable.BuyCharDiamondPrice.ToString();

        // strings
        comp.TrialBtText.text = CGlobal.GetStringValue("trial");
        comp.BuyBtText.text = CGlobal.GetStringValue("buy");
    }

	protected override void _Leave()
	{

	}

	protected override string _GetPrefabName()
	{
		return "HUDBuyChar";
	}

	protected override void _Update()
	{
	}

    public override void RestoreStatus()
    {
        ;
    }

    public void OnBuy()
    {
        // The check is strict, so a balance exactly equal to the price buys and leaves zero
        // diamonds.
        if (CGameApp.App.gameinfo.Diamond < CGlobal.GameInfoTable.BuyCharDiamondPrice)
        {
            CDialogSet ds = new CDialogSet(CDialogSet.eType.YesNo);
            ds.OnOK = _OnDialogToIAP;
            ds.Text = string.Format( CGlobal.GetStringValue("moneynotenough"), CGlobal.GetStringValue("diamond") );
            CGameApp.App.OpenDialog(ds);
        }
        else
        {
            CGameApp.App.gameinfo.UnlockJob(m_Job);
            CGameApp.App.gameinfo.Diamond -= CGlobal.GameInfoTable.BuyCharDiamondPrice;
            CGameApp.App.UpdateUIValue(UIAttrComponent.eValue.Diamond);
            CGameApp.App.gameui.NotifyUnlockJob(m_Job);
            CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
            CDialogSet ds = new CDialogSet(CDialogSet.eType.OK);
            ds.Text = CGlobal.GetStringValue("buycharsucceed");
            CGameApp.App.OpenDialog(ds);
        }
    }

    public void _OnDialogToIAP(CDialogHandler handler)
    {
        CGameUI.TryOpenIAP(CGameUI.eIAPFromUI.Previous, true);
    }

    public void OnTrial()
    {
        // Starts level selection with the job without unlocking it or charging diamonds.
        SelectCharacter.GoSelectLevel(m_Job);
    }
}
