/*
 * Drives the character-selection screen: when the HUD prefab is created it wires its buttons to
 * messages on the HUD, builds one card per entry of _FakeCharacterInfos with sprites, clear marks
 * and play or trial buttons chosen from the saved job state, and adds a name label and an
 * attribute bar. _Enter and _Leave add and remove the same two game UI notifications, so unlock
 * and attribute changes reach the cards and bar while the screen is active. Name edits go through
 * OnSubmit, which stores a valid name or sets m_Refresh so _Update puts the saved name back.
 * Locked jobs are bought with diamonds in OnUnlockChar.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//==============================================================
public class CUIStageSelectRole : CUIStage
{
	//===============================================
	//
	//
	//===============================================
	public CUIStageSelectRole()
	{}

	//---------------------------------------------
	protected override void 	_Escape()
	{
		// Escape acts only once a HUD with a SelectCharacter component has been created and cached
		// in m_Sc.
		if( m_Sc != null ){
			m_Sc.ToStartMenu();
		}
	}

	//---------------------------------------------
	protected override void		_Enter()
	{
		// These additions must be matched by the removals in _Leave, or the notifications keep
		// calling this stage after it is left.
		CGameApp.App.gameui.m_NotifyUnlockJob += NotifyUnlockJob;
		CGameApp.App.gameui.m_NotifyUpdateUIAttr += UpdateUIValue;
	}
	
	//---------------------------------------------
	protected override void		_HudCreated(GameObject hud)
	{
		SelectCharacter sc = hud.GetComponent<SelectCharacter>();
		// Cached even when null, so _Escape can tell whether a usable HUD exists.
		m_Sc = sc;
		if( sc ){
			sc.stage = this;
			CGameApp.App.m_StageSelectRole = this;
			SetButtonMessage(sc.IAP, hud, "OnIAP");
			SetButtonMessage(sc.ToStart, hud, "ToStartMenu");
			// The label is created once per stage object, so a later HUD creation keeps the first
			// label instead of adding a second one.
			if( m_Name == null ){
				m_Name = CUIUtil._CreateID(sc.Anchor_LeftTop, hud, "SelectCharID");
				m_Name.text = CGameApp.App.gameinfo.Name;
			}

			m_UIAttrComponent = CUIUtil._CreateUIAttr(sc.Anchor_Top);
			m_UIAttrComponent.HideSPAmmoExp();

			int i = 0;
			// The card index i is also the job enum value and the slot in m_CardComp; for i = 1
			// the card uses "JobCard_Ch_Job1" and "JobCard_Buy_Job1", its button sends
			// "ToUnlock_Archer" while that job is locked, and the card itself sends
			// "OnClickChar1".
			foreach( var cardinfo in _FakeCharacterInfos ){
				var go = NGUITools.AddChild(sc.CharacterCardGrid, Resources.Load("GameUIComponment/CharacterCardPanel") as GameObject);
				if( go == null ){
					continue;
				}
				CharacterCardCompnents ccc = go.GetComponent<CharacterCardCompnents>();
				if( ccc ){
					m_CardComp[i] = ccc;

					ccc.ID = i;
					ccc.Actor.spriteName = "JobCard_Ch_Job" + i.ToString();
					ccc.Actor.MakePixelPerfect();
					ccc.JobSymbol.spriteName = "JobCard_Buy_Job" + i.ToString();
					ccc.JobSymbol.MakePixelPerfect();

					// The clear mark is shown only when that job's JobInfo entry has ClearAllLevel
					// set.
					if( CGameApp.App.gameinfo.JobInfo[i].ClearAllLevel ){
						NGUITools.SetActive(ccc.Clear.gameObject, true);
					}
					else{
						NGUITools.SetActive(ccc.Clear.gameObject, false);
					}
					
					if( CGameApp.App.gameinfo.IsUnlockJob((CFight.eJOB)i) ){
						SetButtonMessage(ccc.Submit, hud, "ToStartGame_" + cardinfo.JobName);						
						ccc.SubmitText.text = CGlobal.GetStringValue("play");
					}
					else{
						SetButtonMessage(ccc.Submit, hud, "ToUnlock_" + cardinfo.JobName);
						ccc.SubmitText.text = CGlobal.GetStringValue("trial");
					}

					string functionname = "OnClickChar" + i.ToString();
					SetButtonMessage(ccc.gameObject.GetComponent<UIButtonMessage>(), hud, functionname);
				}
				++i;
			}
		}

		// Runs after the cards are built, and also when the HUD had no SelectCharacter component.
		if( CGameApp.App.gameinfo.FirstInputPlayerName ){
			_ShowNewID();
		}
	}

	//---------------------------------------------
	protected override void		_Leave()
	{
		CGameApp.App.gameui.m_NotifyUnlockJob -= NotifyUnlockJob;
		CGameApp.App.m_StageSelectRole = null;
		CGameApp.App.gameui.m_NotifyUpdateUIAttr -= UpdateUIValue;
	}

	//---------------------------------------------
	protected override string	_GetPrefabName()
	{ return "HUDSelectCharacter"; }

	//---------------------------------------------
	protected override void		_Update()
	{
		// OnSubmit sets m_Refresh when a name is rejected; the saved name is written back and the
		// flag cleared, so this runs once per rejection.
		if( m_Refresh ){
			m_Name.text = CGameApp.App.gameinfo.Name;
			m_Refresh = false;

			// The first-name hint is shown a single time: the flag is cleared and saved at once,
			// so later refreshes and restarts skip it.
			if( CGameApp.App.gameinfo.FirstInputPlayerName ){
				CUIUtil._ShowInfo(CGlobal.GetStringValue("newid_hint_input"));
				CGameApp.App.gameinfo.FirstInputPlayerName = false;
				CGameApp.App.gameinfo.Save();
			}
		}
	}

	private UIAttrComponent		m_UIAttrComponent;
    private UILabel             m_Name;			///<姓名
	private SelectCharacter		m_Sc;
	
	//------------------------------------------
	public class FakeCharacterInfo
	{
		public string JobName;
		public bool Have;
		public string Avatar;
	}
	
	/// <summary>
	/// Three slots, one per entry of _FakeCharacterInfos; OnUnlockChar and NotifyUnlockJob index it
	/// with the job enum value.
	/// </summary>
	CharacterCardCompnents[] m_CardComp = new CharacterCardCompnents[3];
	/// <summary>
	/// Entry position is the job index used for sprites, JobInfo and IsUnlockJob, and JobName forms
	/// the button message names. Have and Avatar are not read by this class.
	/// </summary>
	FakeCharacterInfo[] _FakeCharacterInfos = new FakeCharacterInfo[]{
		new FakeCharacterInfo(){
			JobName		= "Fighter",
			Have		= true,
			Avatar		= "JobCard_Buy_Job0",
		},
		new FakeCharacterInfo(){
			JobName		= "Archer",
			Avatar		= "JobCard_Buy_Job1",
		},
		new FakeCharacterInfo(){
			JobName		= "Mage",
			Avatar		= "JobCard_Buy_Job2",
		},
	};

	//------------------------------------------
	public bool m_Refresh = false;

    //------------------------------------------
	public void OnSubmit( )
	{
		// A trailing '|' is dropped before validation, so "Bob|" is checked and stored as "Bob".
		// An empty label skips the strip and is then rejected by CheckStringValid.
		string checkName = m_Name.text;
		if( checkName.Length > 0 ){
			char[] c = checkName.ToCharArray();
			if( c[checkName.Length - 1] == '|' ){
				checkName = checkName.Remove(checkName.Length - 1);
			}
		}

		if( CUIUtil.CheckStringValid(checkName) ){
			CGameApp.App.gameinfo.Name = checkName;
		}
		else{
			m_Name.text = CGameApp.App.gameinfo.Name;
			m_Refresh = true;
		}
	}

	//------------------------------------------
	private void _OnContinueGame( CNewIDComponentHandler handler )
	{}

    //------------------------------------------
	private void _ShowNewID()
	{
		// Opened from _HudCreated only while the player has not yet entered a first name.
		CNewIDDialogSet sd = new CNewIDDialogSet(CNewIDDialogSet.eType.OK);
		sd.OnOK = _OnContinueGame;
		sd.Text = CGlobal.GetStringValue("newid_title");
		CGameApp.App.OpenNewIDDialog(sd);
	}

	//------------------------------------------
	public void _OnDialogToIAP( CDialogHandler handler )
	{}
	
	//------------------------------------------
	//UnlockJob
	//------------------------------------------
	public void OnUnlockChar( CFight.eJOB job )
	{
		// Already unlocked jobs are ignored. With too few diamonds a yes/no dialog about diamonds
		// opens and nothing is spent; otherwise the job is unlocked, the price subtracted, and the
		// diamond label and card text updated directly. With a price of 50 and 60 diamonds, 10
		// remain.
		if( CGameApp.App.gameinfo.IsUnlockJob(job) == false ){
			if( CGameApp.App.gameinfo.Diamond < CGlobal.GameInfoTable.BuyCharDiamondPrice ){
				CDialogSet dia = new CDialogSet(CDialogSet.eType.YesNo);
				dia.OnOK = _OnDialogToIAP;
				dia.Text = CGlobal.GetStringValue("goiap_diamond");
				CGameApp.App.OpenDialog(dia);
			}
			else{
				CGameApp.App.gameinfo.UnlockJob(job);
				CGameApp.App.gameinfo.Diamond -= CGlobal.GameInfoTable.BuyCharDiamondPrice;
				m_UIAttrComponent.m_DiamondValue.text = CGameApp.App.gameinfo.Diamond.ToString();
				m_CardComp[(int)job].SubmitText.text = CGlobal.GetStringValue("play");
			}
		}
	}

	//------------------------------------------
	public void UpdateUIValue( UIAttrComponent.eValue value )
	{
		// Notifications can arrive before the HUD creates the attribute bar; the null check skips
		// them until then.
		if( m_UIAttrComponent != null ){
			m_UIAttrComponent.UpdateValue(value);
		}
	}

    //------------------------------------------
	public void NotifyUnlockJob( CFight.eJOB job )
	{
		// Only the button label changes here; the job enum value is used as the card index, so it
		// must fall in 0 to 2.
		m_CardComp[(int)job].SubmitText.text = CGlobal.GetStringValue("play");
	}
	
	//------------------------------------------
	public override void RestoreStatus()
	{
		CGameApp.App.ShowAD(true, 1);
	}
}
