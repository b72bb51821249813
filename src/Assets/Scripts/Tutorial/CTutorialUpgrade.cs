/*
 * Runs a scripted tutorial on the upgrade screen as a two-level state machine: m_UpgradeState
 * picks the stage (START, HP, ENERGY, SP, FINISH) and m_UpgradeSubState picks the step within it.
 * _TutorialUpgradeProc must be called repeatedly, once per frame since it accumulates
 * Time.deltaTime, while TutorialUpgradeOn is true; each call runs at most one step. Input is gated
 * by disabling everything on the CUIStageSelectLevel and re-enabling named objects, while the
 * label, arrow and box on SelectLevel guide the player. ClickUpgrade and ClickNext are set from
 * outside and act as one-shot signals that the waiting steps clear when they react.
 */
using UnityEngine;

public class CTutorialUpgrade {
	public enum eUpgradeState{
		START,
		HP,
		ENERGY,
		SP,
		FINISH,
	}
	eUpgradeState m_UpgradeState=eUpgradeState.START;
	/// <summary>
	/// Step inside the current stage; every move to a new stage resets it to 0.
	/// </summary>
	int           m_UpgradeSubState=0;
	bool          m_bTutorialUpgradeOn=false;

	SelectLevel m_comp=null;
	CUIStageSelectLevel m_StageSelectLevel=null;

	bool m_bClickUpgrade=false;
	bool m_bClickNext=false;
	/// <summary>
	/// Reused three ways: as elapsed seconds in delay steps, and in HP and ENERGY step 0 as a flag
	/// where 0 means the setup has not run yet and nonzero means the code is polling for the tab.
	/// </summary>
	float m_Count=0;

	/// <summary>
	/// Fetched once in START step 0 and reused by every later stage, so START has to run before any
	/// other stage touches it; the initial state guarantees this.
	/// </summary>
	UILabel label;

	public CTutorialUpgrade(SelectLevel comp,CUIStageSelectLevel selectlevel){
		m_comp=comp;
		m_StageSelectLevel=selectlevel;
		m_bTutorialUpgradeOn=true;
	}
	public bool ClickUpgrade{
		get{return m_bClickUpgrade;}
		set{m_bClickUpgrade=value;}
	}
	public bool ClickNext{
		get{return m_bClickNext;}
		set{m_bClickNext=value;}
	}
	public bool TutorialUpgradeOn{
		get{return m_bTutorialUpgradeOn;}
		set{m_bTutorialUpgradeOn=value;}
	}
	void Start () {
	
	}
	
	void Update () {	
	}

	/// <summary>
	/// Re-enables the eight numbered upgrade panels, the cloned panel and the three tabs; callers
	/// then switch off the tabs they do not want.
	/// </summary>
	void EnableAllSkillButton(){
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel0");
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel1");
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel2");
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel3");
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel4");
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel5");
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel6");
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel7");
		m_StageSelectLevel.TutorialEnableInput("UpgradePanel(Clone)");

		m_StageSelectLevel.TutorialEnableInput("Tab1");
		m_StageSelectLevel.TutorialEnableInput("Tab2");
		m_StageSelectLevel.TutorialEnableInput("Tab3");
	}
	/// <summary>
	/// Leaves only the buy button clickable; callers add back one tab afterwards.
	/// </summary>
	void DisableAllOnlyBuy(){
		m_StageSelectLevel.TutorialDisableAllInput();
		m_StageSelectLevel.TutorialEnableInput("BuyButton");
	}
	
	public void _TutorialUpgradeProc(){
		switch(m_UpgradeState){
		// Step 0 locks input except the tabs and the Black overlay and shows the intro text; step
		// 1 waits more than 0.5 s before step 2 starts polling OnBlackClick; a click there moves
		// to HP.
		case eUpgradeState.START:
			if(m_UpgradeSubState==0){
				
				m_StageSelectLevel.TutorialDisableAllInput();
				
				m_StageSelectLevel.TutorialEnableInput("Tab1");
				m_StageSelectLevel.TutorialEnableInput("Tab2");
				m_StageSelectLevel.TutorialEnableInput("Tab3");
				
				m_comp.Black.gameObject.active=true;
				m_StageSelectLevel.TutorialEnableInput("Black");
				
				m_comp.TutorialBox.gameObject.SetActiveRecursively(true);
				label=m_comp.TutorialBox.GetComponentInChildren<UILabel>();
				label.text=CGlobal.GetStringValue("upgrade_tutorial_start");
				m_UpgradeSubState++;
				m_Count=0;
			}else if(m_UpgradeSubState==1){
				m_Count+=Time.deltaTime;
				if(m_Count>0.5f){
					m_UpgradeSubState=2;
					m_Count=0;
				}
				
			}else if(m_UpgradeSubState==2){
				if(m_comp.OnBlackClick()){
					m_StageSelectLevel.TutorialDisableInput("Black");
					
					// Moves Black to z=1 for the following stages; FINISH puts it back to z=0.
					m_comp.Black.transform.localPosition=new Vector3(0,0,1);
					m_UpgradeState=eUpgradeState.HP;
					m_UpgradeSubState=0;
					m_Count=0;
				}
			}
			break;
			
		case eUpgradeState.HP:
			// First call (m_Count 0) does the setup and sets m_Count to 1; later calls wait for
			// upgrade page 1, then lock Tab1 and Tab3.
			if(m_UpgradeSubState==0){
				if(m_Count==0){
					EnableAllSkillButton();
					m_comp.TutorialArrow.gameObject.active=true;
					// The upgrade_tutorial_tab text is formatted with the caption of tab page 1,
					// the page this stage waits for.
					label.text=string.Format(CGlobal.GetStringValue("upgrade_tutorial_tab"),m_comp.Upgrade_TabText[1].text);
					m_Count=1;
				}else{
					if(m_StageSelectLevel.CurrentUpgradePage==1){
						m_StageSelectLevel.TutorialDisableInput("Tab1");
						m_StageSelectLevel.TutorialDisableInput("Tab3");
						
						m_UpgradeSubState++;
						m_Count=0;
					}
				}
			}else if(m_UpgradeSubState==1){
				m_comp.TutorialBox.transform.localPosition=new Vector3(2,-80,-2);
				m_comp.TutorialArrow.transform.parent.localPosition=new Vector3(106,45,-2);
				label.text=CGlobal.GetStringValue("upgrade_tutorial_hp");
				m_UpgradeSubState++;
				m_Count=0;
			}else if(m_UpgradeSubState==2){
				// Advances only when page 1 is shown and upgrade index 4 is selected; then only
				// the buy button and Tab2 stay usable.
				if(m_StageSelectLevel.CurrentUpgradePage==1 &&
				   m_StageSelectLevel.SelectUpgrade==4){
					label.text=CGlobal.GetStringValue("upgrade_tutorial_upgrade");
					
					DisableAllOnlyBuy();
					m_StageSelectLevel.TutorialEnableInput("Tab2");
					
					m_comp.TutorialArrow.transform.parent.localPosition=new Vector3(180,-128,-2);
					m_comp.TutorialBox.transform.localPosition=new Vector3(0,-20,-2);
					m_UpgradeSubState++;
					m_Count=0;
				}
			}else if(m_UpgradeSubState==3){
				// Consumes the upgrade click and clears it so a later stage does not see it again.
				if(m_bClickUpgrade){
					label.text=CGlobal.GetStringValue("upgrade_tutorial_hpup");
					m_bClickUpgrade=false;
					m_StageSelectLevel.TutorialDisableInput("BuyButton");
					m_comp.TutorialArrow.gameObject.active=false;
					m_UpgradeSubState++;
					m_Count=0;
				}
			}else if(m_UpgradeSubState==4){
				// After more than 0.3 s it calls OnBlackClick once, discarding the result, and
				// enables Black; step 5 then advances on a call that returns true.
				m_Count+=Time.deltaTime;
				if(m_Count>0.3f){
					m_UpgradeSubState++;		
					m_Count=0;
					m_comp.OnBlackClick();
					m_StageSelectLevel.TutorialEnableInput("Black");
				}
			}else if(m_UpgradeSubState==5) {
				if(m_comp.OnBlackClick()){
					m_UpgradeState=eUpgradeState.ENERGY;
					m_UpgradeSubState=0;
					m_Count=0;
				}
			}
			break;
			
		case eUpgradeState.ENERGY:
			// Mirrors HP for tab page 0; m_Count++ takes the flag from 0 to 1.
			if(m_UpgradeSubState==0){
				if(m_Count==0){
					EnableAllSkillButton();
					m_comp.TutorialArrow.gameObject.active=true;
					m_comp.TutorialArrow.transform.parent.localPosition=new Vector3(-125,88,-2);
					m_comp.TutorialArrow.transform.parent.localRotation=Quaternion.identity;
					
					label.text=string.Format(CGlobal.GetStringValue("upgrade_tutorial_tab"),m_comp.Upgrade_TabText[0].text);
					
					m_Count++;
				}else{
					if(m_StageSelectLevel.CurrentUpgradePage==0){
						m_StageSelectLevel.TutorialDisableInput("Tab2");
						m_StageSelectLevel.TutorialDisableInput("Tab3");
						
						m_UpgradeSubState++;
						m_Count=0;
					}
				}
			}else if(m_UpgradeSubState==1){
				m_comp.TutorialBox.transform.localPosition=new Vector3(72,-23,-2);
				m_StageSelectLevel.TutorialEnableInput("UpgradePanel0");
				label.text=CGlobal.GetStringValue("upgrade_tutorial_energy");
				m_comp.TutorialArrow.transform.parent.localPosition=new Vector3(-125,45,-2);
				
				// Setting the selection to 1 means the check in step 2 (SelectUpgrade==0) is not
				// met until the selection changes to 0.
				m_StageSelectLevel.SelectUpgrade=1;
				m_UpgradeSubState++;
				m_Count=0;
			}else if(m_UpgradeSubState==2){
				if(m_StageSelectLevel.CurrentUpgradePage==0 &&
				   m_StageSelectLevel.SelectUpgrade==0){
					label.text=CGlobal.GetStringValue("upgrade_tutorial_upgrade");
					
					DisableAllOnlyBuy();
					m_StageSelectLevel.TutorialEnableInput("Tab1");
					
					m_comp.TutorialArrow.transform.parent.localPosition=new Vector3(180,-128,-2);
					m_comp.TutorialArrow.transform.parent.localRotation=new Quaternion(0,180,0,0);
					m_UpgradeSubState++;
					m_Count=0;
				}
			}else if(m_UpgradeSubState==3){
				// Same consume-and-clear as HP, but here Black is enabled before the delay step
				// rather than after it.
				if(m_bClickUpgrade){
					label.text=CGlobal.GetStringValue("upgrade_tutorial_energyup");
					
					m_bClickUpgrade=false;
					m_StageSelectLevel.TutorialDisableAllInput();
					m_StageSelectLevel.TutorialEnableInput("Tab1");
					m_comp.TutorialArrow.gameObject.active=false;
					
					m_StageSelectLevel.TutorialEnableInput("Black");
					m_UpgradeSubState++;
					m_Count=0;
				}
			}else if(m_UpgradeSubState==4){
				m_Count+=Time.deltaTime;
				if(m_Count>0.3f){
					m_UpgradeSubState++;		
					m_Count=0;
					m_comp.OnBlackClick();
					m_Count=0;
				}
			}else if(m_UpgradeSubState==5){
				if(m_comp.OnBlackClick()){
					m_UpgradeState=eUpgradeState.SP;
					m_UpgradeSubState=0;
					m_Count=0;
				}
			}
			break;
			
		case eUpgradeState.SP:
			// SP stays on page 0, so it skips the tab step and does all setup in one call; the
			// tabs other than Tab1 are disabled after EnableAllSkillButton turns them on.
			if(m_UpgradeSubState==0){
				m_StageSelectLevel.TutorialEnableInput("UpgradePanel1");
				m_comp.TutorialArrow.gameObject.active=true;
				m_comp.TutorialArrow.transform.parent.localPosition=new Vector3(-116,-5,-2);
				m_comp.TutorialArrow.transform.parent.localRotation=Quaternion.identity;
				
				label.text=CGlobal.GetStringValue("upgrade_tutorial_sp");
				EnableAllSkillButton();
				m_StageSelectLevel.TutorialDisableInput("Tab2");
				m_StageSelectLevel.TutorialDisableInput("Tab3");
				
				m_UpgradeSubState++;
				m_Count=0;
			}else if(m_UpgradeSubState==1){
				// Waits for upgrade index 1 on page 0 before allowing only the buy button and
				// Tab1.
				if(m_StageSelectLevel.CurrentUpgradePage==0 &&
				   m_StageSelectLevel.SelectUpgrade==1){
					label.text=CGlobal.GetStringValue("upgrade_tutorial_upgrade");
					
					DisableAllOnlyBuy();
					m_StageSelectLevel.TutorialEnableInput("Tab1");
					
					m_comp.TutorialArrow.transform.parent.localPosition=new Vector3(180,-128,-2);
					m_comp.TutorialArrow.transform.parent.localRotation=new Quaternion(0,180,0,0);
					m_UpgradeSubState++;
					m_Count=0;
				}
			}else if(m_UpgradeSubState==2){
				if(m_bClickUpgrade){
					label.text=CGlobal.GetStringValue("upgrade_tutorial_spup");
					
					m_bClickUpgrade=false;
					m_StageSelectLevel.TutorialDisableAllInput();
					m_StageSelectLevel.TutorialEnableInput("Tab1");
					m_comp.TutorialArrow.gameObject.active=false;
					
					m_StageSelectLevel.TutorialEnableInput("Black");
					m_UpgradeSubState++;
					m_Count=0;
				}
			}else if(m_UpgradeSubState==3){
				m_Count+=Time.deltaTime;
				if(m_Count>0.3f){
					m_UpgradeSubState=4;		
					m_Count=0;
					m_comp.OnBlackClick();
				}
			}else if(m_UpgradeSubState==4){
				// Goes to FINISH without resetting m_Count, which FINISH never reads.
				if(m_comp.OnBlackClick()){
					m_UpgradeState=eUpgradeState.FINISH;
					m_UpgradeSubState=0;
				}
			}
			break;
			
		case eUpgradeState.FINISH:
			if(m_UpgradeSubState==0){
				// Restores Black to z=0, enables Next and places the arrow 80 units left of the x
				// of Next's grandparent.
				m_comp.TutorialBox.transform.localPosition=new Vector3(4,-20,-2);
				m_comp.Black.transform.localPosition=new Vector3(0,0,0);
				m_StageSelectLevel.TutorialEnableInput("Next");
				
				label.text=CGlobal.GetStringValue("upgrade_tutorial_finish");
				m_comp.TutorialArrow.gameObject.active=true;
				m_comp.TutorialArrow.transform.parent.localPosition=new Vector3(m_comp.Next.transform.parent.parent.localPosition.x-80,-130,-165);
				m_comp.TutorialArrow.transform.parent.localRotation=Quaternion.identity;
				
				m_UpgradeSubState++;
			}else if(m_UpgradeSubState==1){
				// On Next it hides the overlay, arrow and box, restores all input, clears
				// FirstEnterUpgradeUI and turns the tutorial off; the state stays FINISH step 1,
				// so later calls do nothing unless ClickNext is set again.
				if(m_bClickNext){
					m_bClickNext=false;
					m_comp.Black.gameObject.active=false;
					
					m_comp.TutorialArrow.gameObject.active=false;
					m_comp.TutorialBox.gameObject.SetActiveRecursively(false);
					
					m_StageSelectLevel.TutorialEnableAllInput();
					CGameApp.App.gameinfo.FirstEnterUpgradeUI=false;
					m_bTutorialUpgradeOn=false;
				}
			}
			break;
		}
	}
	}
