/*
 * Shows either the in-level pause screen or a hint panel that describes the current level's goal,
 * and freezes game time while it is up. Entering sets the time scale to zero and leaving restores
 * it to one, so the two calls must pair. When the HUD is built, the buttons are wired and the
 * quest title, requirement and hint are filled from the level's main quest type and time limit.
 * Controls are then hidden according to the mode, and the mode also picks the ad call made on
 * restore.
 */
using UnityEngine;

public class CUIStagePause : CUIStage
{
    /// <summary>
    /// PAUSE keeps the return, start, restart and option buttons and hides exit and help. HINT
    /// hides those buttons and the background, and leaves the quest panel with an exit button
    /// relabelled OK.
    /// </summary>
    public enum eMode
    {
        PAUSE,
        HINT,
    }

    
    PauseComponents m_Pc;
    eMode m_Mode;
    public CUIStagePause(eMode mode)
    {
        m_Mode = mode;
    }

    protected override void _Enter()
    {
        Time.timeScale = 0f;
    }


    protected override void _HudCreated(GameObject hud)
    {
        PauseComponents comp = hud.GetComponent<PauseComponents>();
        m_Pc = comp;
        if (comp)
        {
            SetButtonMessage(comp.Return, hud, "ReturnToGame");
            SetButtonMessage(comp.ToStart, hud, "ReturnToStart");
            SetButtonMessage(comp.Restart, hud, "RestartGame");
            SetButtonMessage(comp.Option, hud, "ToOption");
            SetButtonMessage(comp.Exit, hud, "DoExit");
            m_Pc.RequirementTitle.text = CGlobal.GetStringValue("task_requirement_title");
            m_Pc.HintTitle.text = CGlobal.GetStringValue("task_hint_title");

            // Level 0 uses fixed tutorial texts and leaves the score labels unset. Every other
            // level reads the current game stage's level data.
            if (CGameApp.App.gameinfo.CurrentLevel == 0)
            {
                m_Pc.LevelTitle.text = CGlobal.GetStringValue("tutorial_leveltitle");
                m_Pc.RequirementText.text = CGlobal.GetStringValue("tutorial_requirement");
                m_Pc.HintText.text = CGlobal.GetStringValue("tutorial_hint");
            }
            else
            {
                float time = CGameStage.Inst.gamelevel.m_MaxTime;

                // The limit is split into whole minutes and the remaining whole seconds. For
                // example, 135.5 gives 2 minutes and 15 seconds.
                int iMinute = (int)(time / 60.0f); // minutes
                int iSecond = (int)(time % 60.0f); // seconds

                string strTimeMinute = string.Empty;
                string strTimeSecond = string.Empty;

                // Minutes use the singular text for 1 and the plural text otherwise, and seconds
                // follow with an "and" form only when nonzero. Under a minute, only seconds
                // appear. A zero limit leaves both parts empty.
                if (iMinute != 0)
                {
                    if (iMinute == 1)
                    {
                        strTimeMinute = string.Format(CGlobal.GetStringValue("minute"), iMinute);
                    }
                    else
                    {
                        strTimeMinute = string.Format(CGlobal.GetStringValue("minutes"), iMinute);

                    }

                    if (iSecond != 0)
                    {
                        strTimeSecond = string.Format(CGlobal.GetStringValue("and_seconds"), iSecond);
                    }
                }
                else
                {
                    if (iSecond != 0)
                    {
                        strTimeSecond = string.Format(CGlobal.GetStringValue("seconds"), iSecond);
                    }
                }

                // The parts are always joined with a space. For example, exactly 2 minutes leaves
                // a trailing space after the minute text.
                string strTimeMessage = strTimeMinute + " " + strTimeSecond;

                // The quest title stored on the level is a string key, not display text, so it is
                // localized here.
                m_Pc.LevelTitle.text = CGlobal.GetStringValue(CGameStage.Inst.gamelevel.m_LevelMainQuestTitle);
                if (CGameStage.Inst.gamelevel.m_LevelMainQuest == (int)CQuestSystem.eQuestType.NORMAL)
                {

                    m_Pc.RequirementText.text = string.Format(CGlobal.GetStringValue("task_normal_requirement"), strTimeMessage);
                    m_Pc.HintText.text = CGlobal.GetStringValue("task_normal_hint");

                }
                else if (CGameStage.Inst.gamelevel.m_LevelMainQuest == (int)CQuestSystem.eQuestType.TIME)
                {
                    m_Pc.RequirementText.text = string.Format(CGlobal.GetStringValue("task_time_requirement"), strTimeMessage);
                    m_Pc.HintText.text = CGlobal.GetStringValue("task_time_hint");
                }
                else if (CGameStage.Inst.gamelevel.m_LevelMainQuest == (int)CQuestSystem.eQuestType.COLLECTION)
                {
                    // The collection item ID is cast to the quest item enum. The enum member's
                    // name then serves as the key for the localized item name, which is used in
                    // both the requirement and the hint.
                    string itemName = ((CQuestSystem.eQuestItemType)CGameStage.Inst.gamelevel.m_CollectionQuestSetting.m_ItemID).ToString();
                    m_Pc.RequirementText.text = string.Format(
                        CGlobal.GetStringValue("task_collection_requirement"),
                        CGameStage.Inst.gamelevel.m_CollectionQuestSetting.m_ItemNum,
                        CGlobal.GetStringValue(itemName), strTimeMessage);

                    m_Pc.HintText.text = string.Format(
                       CGlobal.GetStringValue("task_collection_hint"),
                        CGlobal.GetStringValue(itemName));
                   
                }
                else if (CGameStage.Inst.gamelevel.m_LevelMainQuest == (int)CQuestSystem.eQuestType.BOSS)
                {
                    m_Pc.RequirementText.text = string.Format(CGlobal.GetStringValue("task_boss_requirement"), strTimeMessage);

                    m_Pc.HintText.text = CGlobal.GetStringValue("task_boss_hint");
                        
                }

                // The first star threshold is always shown as 0, and the other two come from the
                // level's score bounds.
                m_Pc.Score1.text = "0";
                m_Pc.Score2.text = CGameStage.Inst.gamelevel.m_2StarScoreBound.ToString();
                m_Pc.Score3.text = CGameStage.Inst.gamelevel.m_3StarScoreBound.ToString();
            }

            if (m_Mode == eMode.PAUSE)
            {
                m_Pc.Exit.gameObject.active = false;
                m_Pc.ExitText.gameObject.active = false;
                m_Pc.Help.gameObject.active = false;
            }
            else if (m_Mode == eMode.HINT)
            {
                m_Pc.Backround.active = false;
                m_Pc.Option.gameObject.active = false;
                m_Pc.Restart.gameObject.active = false;
                m_Pc.Return.gameObject.active = false;
                m_Pc.ToStart.gameObject.active = false;
                m_Pc.Help.gameObject.active = false;
                m_Pc.ExitText.text = CGlobal.GetStringValue("okbt");
                
                // The quest panel is placed lower when ads are enabled than when they are not.
                if (CGameApp.App.IsADEnabled())
                {
                    m_Pc.QuestPanel.transform.localPosition = new Vector3(0, -25, 0);
                }
                else
                {
                    m_Pc.QuestPanel.transform.localPosition = new Vector3(0, -5, 0);
                }
                // Only the hint mode plays the click sound when its HUD appears.
                CGameApp.App.PlaySound(CGameButton.ClickSound);
            }
        }
    }

    protected override void _Escape()
    {
        if (m_Pc != null)
        {
            m_Pc.ReturnToGame();
        }
    }

    protected override void _Leave()
    {
        Time.timeScale = 1.0f;
    }

    protected override string _GetPrefabName()
    {
        return "HUDPause";
    }



    protected override void _Update()
    {
    }

    public override void RestoreStatus()
    {
        // The ad flag passed on restore depends on the mode: false in pause mode and true in hint
        // mode.
        if (m_Mode == eMode.PAUSE)
        {
            CGameApp.App.ShowAD(false, 0);
        }
        else
        {
            CGameApp.App.ShowAD(true, 0);
        }
    }
}
