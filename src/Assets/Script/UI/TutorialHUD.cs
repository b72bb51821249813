/*
 * Drives a step-by-step upgrade tutorial on the stage-select screen as a state machine that moves
 * from START through HP to FINISH, with a sub-state counter inside each state. Each call to
 * _HelpUpgradeProc does at most one step, and the tutorial box and arrow it shows belong to the
 * SelectLevel component. Outside code reports button presses through ClickUpgrade and ClickNext,
 * and the machine clears those flags as it reads them. After the final Next click, HelpUpgradeOn
 * becomes false to signal that the tutorial has ended.
 */
using UnityEngine;
using System;


public class CHelpUpgrade
{
    public enum eUpgradeState
	{
		START =0,
		HP,
		FINISH
	};
	private eUpgradeState		m_UpgradeState;
	private	int					m_UpgradeSubState;
    private SelectLevel m_comp;
    private CUIStageSelectLevel m_StageSelectLevel;
    private bool m_bClickUpgrade;
    private bool m_bClickNext;

	private float m_Count;
	private int m_HPLevelBefore = 1;
	private bool m_bHelpUpgradeOn;
	private UILabel label;
    public CHelpUpgrade(SelectLevel comp, CUIStageSelectLevel selectlevel)
    {
        m_comp = comp;
        m_StageSelectLevel = selectlevel;
		m_bHelpUpgradeOn = true;
    }

	public bool ClickUpgrade
	{
		get { return m_bClickUpgrade; }
		set { m_bClickUpgrade = value; }
	}

	public bool ClickNext
	{
		get { return m_bClickNext; }
		set { m_bClickNext = value; }
	}

	public bool HelpUpgradeOn
	{
		get { return m_bHelpUpgradeOn; }
		set { m_bHelpUpgradeOn = value; }
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Must be called repeatedly, for example once per frame, because each call advances at most
	/// one sub-step. The label is found and cached in START sub-state 0 and then reused by HP and
	/// FINISH, so START has to run first.
	/// </summary>
	public void _HelpUpgradeProc()
	{
		switch(m_UpgradeState)
		{
		case eUpgradeState.START:
		{
			if(m_UpgradeSubState == 0)
			{
				m_comp.TutorialBox.gameObject.SetActiveRecursively(true);
				label = m_comp.TutorialBox.GetComponentInChildren<UILabel>();
				label.text = String.Format(CGlobal.GetStringValue("help_upgrade_start"), m_comp.Upgrade_TabText[1].text);
				m_UpgradeSubState++;
				m_Count = 0;
			}
			else if(m_UpgradeSubState == 1)
			{
				m_UpgradeState = eUpgradeState.HP;
				m_UpgradeSubState = 0;
				m_Count = 0;
			}
			break;
		}
		case eUpgradeState.HP:
		{
			if(m_UpgradeSubState == 0)
			{
				// m_Count acts as a first-pass flag here. At 0 it records the HP level before the
				// tutorial upgrade and shows the arrow; at 1 it waits until the upgrade page index
				// is 1.
				if(m_Count == 0)
				{
					m_comp.TutorialArrow.gameObject.active = true;
					m_HPLevelBefore = CGameApp.App.gameinfo.CurrentJobInfo.HPLevel;
					m_Count = 1;
				}
				else
				{
					if(m_StageSelectLevel.CurrentUpgradePage == 1) 
					{
						m_UpgradeSubState++;
						m_Count = 0;
					}
				}
			}
			else if(m_UpgradeSubState == 1)
			{
                m_comp.TutorialBox.transform.localPosition = new Vector3(2, -80, -1);
				m_comp.TutorialArrow.transform.parent.localPosition = new Vector3(106, 45, - 2);
				label.text = CGlobal.GetStringValue("help_upgrade_hp");
				m_UpgradeSubState++;
				m_Count = 0;           
			}
			else if(m_UpgradeSubState == 2)
			{
				// Waits until page 1 is open and upgrade slot 4 is selected before it shows the
				// "done" text and moves the arrow and box.
				if(m_StageSelectLevel.CurrentUpgradePage == 1  && m_StageSelectLevel.SelectUpgrade == 4)
				{
					label.text = CGlobal.GetStringValue("help_upgrade_done");
                    m_comp.TutorialArrow.transform.parent.localPosition = new Vector3(180, -128, -165);
					m_comp.TutorialBox.transform.localPosition = new Vector3(0, -20, -1);
					m_UpgradeSubState++;
					m_Count = 0;
				}
			}
			else if( m_UpgradeSubState == 3)
			{
				// The click flag is cleared even when the HP level did not rise. A failed upgrade
				// therefore keeps the tutorial at this step until the next click raises the level
				// above the recorded value.
				if(m_bClickUpgrade)
				{
					m_bClickUpgrade = false;
					
					if(CGameApp.App.gameinfo.CurrentJobInfo.HPLevel > m_HPLevelBefore)
					{
						m_comp.TutorialArrow.gameObject.active = false;
						m_UpgradeState = eUpgradeState.FINISH;
						m_UpgradeSubState = 0;
						m_Count = 0;
					}
					
				}
			}
			break;
		}
		case eUpgradeState.FINISH:
		{
			if(m_UpgradeSubState == 0)
			{
				m_comp.TutorialBox.transform.localPosition = new Vector3(4, -20, -1);
				label.text = CGlobal.GetStringValue("help_upgrade_finish");
				m_comp.TutorialArrow.gameObject.active = true;
				
                // Places the arrow 80 units left of the x position of the Next button's
                // grandparent, at fixed y and z values.
                m_comp.TutorialArrow.transform.parent.localPosition = new Vector3(m_comp.Next.transform.parent.parent.localPosition.x - 80, -130, -165);
                m_comp.TutorialArrow.transform.parent.localRotation = Quaternion.identity;
				m_UpgradeSubState++;
			}
			else if(m_UpgradeSubState == 1)
			{
				if(m_bClickNext)
				{
					m_bClickNext = false;
					m_comp.TutorialArrow.gameObject.active = false;
					m_comp.TutorialBox.gameObject.SetActiveRecursively(false);
					m_bHelpUpgradeOn = false;	
				}
			}
			break;
		}
		}
	}
}
