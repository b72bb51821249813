/*
 * Builds the start-screen HUD and handles its lifecycle hooks from the CUIStage base class.
 * _HudCreated wires each menu button to a message sent to the HUD. It also writes the build label,
 * starts a one-second blink on the start button and picks the logo sprite. _Update then drives
 * that blink every frame. _Enter may open a trial-expiry dialog, and _Escape asks whether to quit
 * the application.
 */
using UnityEngine;
using System;

//==============================================================
public class CUIStageStart : CUIStage
{
	private CBlink1		m_Blink = null;
	
	//===============================================
	//
	//
	//===============================================
	public CUIStageStart()
	{}

	//------------------------------------------
	private void	_ShowTrialInfo()
	{
		CDialogSet sd = new CDialogSet(CDialogSet.eType.None);
		sd.OnOK = _OnContinue;
		sd.Text = CGlobal.GetStringValue("trial_end");
		CGameApp.App.OpenDialog(sd);
	}
	
	//------------------------------------------
	private void 	_OnContinue( CDialogHandler handler )
	{}

	//---------------------------------------------
	protected override void		_Enter()
	{
		if( CGlobal.DebugTable.TrialVersion ){
			// TimeSpan.Days truncates toward zero, so the dialog appears only once the trial time
			// is at least a full day past: 23 hours past gives Days 0 and no dialog, while 25
			// hours past gives -1 and shows it.
			System.DateTime a = Convert.ToDateTime(CGlobal.DebugTable.TrialTime);
			System.DateTime b = System.DateTime.Now;
			System.TimeSpan c = a.Subtract(b);
			int days = c.Days;
			if( days < 0 ){
				_ShowTrialInfo();
			}
		}
	}

	//---------------------------------------------
	protected override string	_GetPrefabName()
	{ return "HUDStart"; }

	//---------------------------------------------
	protected override void		_HudCreated(GameObject hud)
	{
		StartComponents sc = hud.GetComponent<StartComponents>();
		if( sc ){
			// Each button forwards the named message to the HUD object, so these strings must
			// match handler names on that object.
			SetButtonMessage(sc.StartGame, hud, "ToSelectJob");
			SetButtonMessage(sc.Option, hud, "ToOption");
			SetButtonMessage(sc.Help, hud, "ToHelp");
			SetButtonMessage(sc.Rank, hud, "ToRank");
			SetButtonMessage(sc.Credits, hud, "ToCredits");
			SetButtonMessage(sc.Contact, hud, "ToContact");
			SetButtonMessage(sc.IAP, hud, "OnIAP");
			SetButtonMessage(sc.BuildNoBt, hud, "OnClickBuildNo");

			CGameInfo gameinfo = CGameApp.App.gameinfo;
			if( CGlobal.DebugTable != null && CGlobal.DebugTable.TrialVersion ){
				// The trial label differs only by the "(t)" suffix; both read bundle data, then
				// major.build.sub, then the build date on a second line.
				sc.BuildNo.text = string.Format("{0} {1}.{2}.{3}\n{4}(t)", 
				                                CGlobal.BuildBundleData, 
				                                gameinfo.BuildNo.MajorBuildNo, 
				                                gameinfo.BuildNo.BuildNo, 
				                                gameinfo.BuildNo.SubBuildNo,
				                                CGlobal.BuildDate);
			}
			else{
				sc.BuildNo.text = string.Format("{0} {1}.{2}.{3}\n{4}", 
				                                CGlobal.BuildBundleData, 
				                                gameinfo.BuildNo.MajorBuildNo, 
				                                gameinfo.BuildNo.BuildNo, 
				                                gameinfo.BuildNo.SubBuildNo,
				                                CGlobal.BuildDate);
			}
            // m_Blink exists only after a HUD with StartComponents has been created, which is why
            // _Update checks it for null.
            m_Blink = new CBlink1(sc.StartGame.gameObject.GetComponent<UISlicedSprite>());
            m_Blink.Period          = 1.0f;

            // The alternate logo sprite is used once at least one all-stage clear has been
            // recorded.
            if (CGameApp.App.gameinfo.ClearAllStageCount > 0)
            {
                sc.GameLogo.spriteName = "Standard_Word2";
            }
            else
            {
                sc.GameLogo.spriteName = "Standard_Word";
            }
		}
	}
	
	//------------------------------------------
	private void _OnCancel( CDialogHandler handler )
	{
	}
	
	//------------------------------------------
	private void _OnExit( CDialogHandler handler )
	{
		Application.Quit();
	}

	//---------------------------------------------
	protected override void		_Escape()
	{
		// OK quits the application through _OnExit; Cancel runs the empty _OnCancel, which just
		// closes the prompt and leaves the stage unchanged.
		CDialogSet sd = new CDialogSet(CDialogSet.eType.OKCancel);
		sd.OnOK = _OnExit;
		sd.OnCancel = _OnCancel;
		sd.Text = CGlobal.GetStringValue("android_back");
		CGameApp.App.OpenDialog(sd);
	}
	
	//---------------------------------------------
	protected override void		_Leave()
	{}

	//---------------------------------------------
	protected override void		_Update()
	{
		if( m_Blink != null ){
			m_Blink.Update();
		}
	}

	//------------------------------------------
	public override void RestoreStatus()
	{
		CGameApp.App.ShowAD(true, 1);
	}
}
