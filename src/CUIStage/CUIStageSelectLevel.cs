/*
 * Runs the level-select screen, which has three views: a grid of level cards, a grid of sub-level
 * cards for one chosen level, and a three-tab upgrade shop opened from the menu or after play. A
 * private state value records which view is showing. GoLevel, GoSubLevel and GoUpgrade each switch
 * widget visibility and set that state, and SetupAD then shows ads only on the two level views.
 * InitUpgradeIconData builds the shop icons for the current job into three page lists.
 * SetUpgradePage fills up to eight reused cards from the current tab, _SelectUpgrade highlights
 * one and _UpdateUpgradeDoc fills its detail panel, and OnClickBuyButton charges the price, raises
 * the level and redraws card and panel. Purchases raise a save flag that OnBack writes, while
 * _Update steps the optional tutorial or help helper each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CUIStageSelectLevel : CUIStage
{
    /// <summary>
    /// Number of shop tabs; it bounds every tab loop and matches the three entries of
    /// m_SelectUpgrade and m_UpgradePage.
    /// </summary>
    private const
    int UPGRADE_PAGENUM = 3;

    /// <summary>
    /// Shop item kinds. Melee, Range and Charge become skill index 0 to 2 by subtracting
    /// eSellItemMelee. PotionColumn and later values are turned into CFight.eSkillLvType by adding
    /// their offset from PotionColumn to PotionSlot, so the order here has to match that enum.
    /// eSellItemNum sizes m_UpgradeCardComp.
    /// </summary>
    public enum eSellItemType : int
    {
        eSellItemAmmo = 0,
        eSellItemSP,
        eSellItemExp,
        eSellItemMelee,
        eSellItemRange,
        eSellItemCharge,
        eSellItemDefense,
        eSellItemMaxHP,
        eSellItemMaxEnergy,
        PotionColumn,
        IncMoveSpeed,
        IncDefense,
        DecChargeTime,
        ChargeRecoverHP,
        ChargeRecoverEnergy,
        IncSPMax,       // 15
        MeleeCounter,
        RangeCounter,
        ChargeCounter,
        NewSkill0,
        NewSkill1,
        NewSkill2,      // 21
        SPIncTime,      // 22
        eSellItemNum,   // 23
    }
    /// <summary>
    /// INGAMEUPGRADE is the shop opened with the Next button visible. OnBack returns from it to the
    /// sub-level list instead of the level grid.
    /// </summary>
    private enum eState
    {
        LEVEL,
        SUBLEVEL,
        UPGRADE,
        INGAMEUPGRADE,
    }

    /// <summary>
    /// Starts at LEVEL, so GoLevel does nothing until another view has been entered.
    /// </summary>
    private eState m_State = eState.LEVEL;
    /// <summary>
    /// Attribute bar created in _HudCreated; purchases and UpdateUIValue refresh its counters.
    /// </summary>
    private UIAttrComponent m_UIAttrComponent = null;
    /// <summary>
    /// Player name label. It is created once while still null, and OnSubmit reads the typed name
    /// back from it.
    /// </summary>
    private UILabel m_Name = null;
    /// <summary>
    /// HUD component captured in _HudCreated. CurrentUpgradePage reads its SelectTab, so the page
    /// properties only work after that.
    /// </summary>
    private SelectLevel m_Comp = null;
    /// <summary>
    /// Non-null only while the first-visit upgrade tutorial exists; OnClickNext drops it when that
    /// tutorial ends. While it is set, _Update steps it and never steps the help helper.
    /// </summary>
    private CTutorialUpgrade m_TutorialUpgrade = null;
    /// <summary>
    /// Help helper created by GoUpgrade when the progress thresholds are met. _Update steps it only
    /// when no tutorial object exists.
    /// </summary>
    private CHelpUpgrade m_HelpUpgrade = null;

    /// <summary>
    /// One card per level plus the tutorial card at index 0, hence m_MaxStageLevel + 1. Cards are
    /// created on the first _InitLevelCard and reused afterwards.
    /// </summary>
    LevelCardComponent[] m_LevelCardComp = new LevelCardComponent[CGlobal.m_MaxStageLevel + 1];
    /// <summary>
    /// Sub-level cards, reused for whichever level GoSubLevel shows; slot i is sub-level i + 1.
    /// </summary>
    SubLevelCardComponent[] m_SubLevelCardComp = new SubLevelCardComponent[CGlobal.m_MaxStageSubLevel];

    // 儲存每頁選中的是哪個item
    public int[] m_SelectUpgrade = new int[3];
    /// <summary>
    /// Sized for every sell item kind, but _InitUpgradeCard fills only the first 8 slots. Slots are
    /// shared by position across the three tabs, not tied to an item type.
    /// </summary>
    UpgradeCardComponent[] m_UpgradeCardComp = new UpgradeCardComponent[(int)eSellItemType.eSellItemNum];
    /// <summary>
    /// 技能
    /// //3 4 5
    /// 升級
    /// //0 1 2 6 7 8
    /// </summary>
    List<CSkillIcon>[] m_UpgradePage = new List<CSkillIcon>[]
    {
        new List<CSkillIcon>(), 
        new List<CSkillIcon>(),
        new List<CSkillIcon>()
    };

    /// <summary>
    /// Set by each successful purchase. OnBack writes game info and clears the flag only when
    /// leaving the SUBLEVEL or UPGRADE view.
    /// </summary>
    bool m_bNeedSave = false;
    /// <summary>
    /// Set by OnSubmit after it rejects a name; the next _Update reloads the label from game info
    /// and clears it.
    /// </summary>
    public bool m_Refresh = false;

    /// <summary>
    /// The tab currently selected in the HUD, used as the index into m_UpgradePage and
    /// m_SelectUpgrade.
    /// </summary>
    public int CurrentUpgradePage
    {
        get
        {
             return m_Comp.SelectTab;
        }
    }

    /// <summary>
    /// Each tab keeps its own selected card. For example, choose card 2 on tab 0, switch to tab 1
    /// (which reads m_SelectUpgrade[1]), then switch back: tab 0 reads 2 again.
    /// </summary>
    public int SelectUpgrade
    {
        set
        {
            m_SelectUpgrade[CurrentUpgradePage] = value;
        }
        get
        {
            return m_SelectUpgrade[CurrentUpgradePage];
        }
    }

    /// <summary>
    /// While the first-visit upgrade flag is set, escape does nothing; otherwise it forwards to the
    /// HUD component's OnBack.
    /// </summary>
    protected override void _Escape()
    {
        if (CGameApp.App.gameinfo.FirstEnterUpgradeUI)
        {
        }
        else
        {
            m_Comp.OnBack();
        }
    }

    /// <summary>
    /// Subscribes to the attribute-update notification, which _Leave removes again, and builds the
    /// shop icons for the current job. InitUpgradeIconData only appends to the page lists, so each
    /// entry adds a further set of icons.
    /// </summary>
    protected override void _Enter()
    {
        CGameApp.App.gameui.m_NotifyUpdateUIAttr += UpdateUIValue;
        InitUpgradeIconData();
    }

    /// <summary>
    /// Wires the HUD buttons, starts with every upgrade widget hidden and tab 0 highlighted, builds
    /// the upgrade and level cards, then opens a deeper view if game info asks for one.
    /// </summary>
    protected override void _HudCreated(GameObject hud)
    {
        SelectLevel comp = hud.GetComponent<SelectLevel>();

        // Start is invoked here, before any of the component's fields are read below.
        comp.Start();
        m_Comp = comp;
        
        if (comp)
        {
            SetButtonMessage(comp.IAP, hud, "OnIAP");
            NGUITools.SetActive(comp.IAP.gameObject, false);

            // Each tab button sends "OnClickTab" plus its index to the HUD. Tabs and their labels
            // stay hidden until GoUpgrade shows them; the label text comes from the keys
            // upgrade_tab_txt0 to upgrade_tab_txt2.
            for (int i = 0; i < UPGRADE_PAGENUM; i++)
            {
                SetButtonMessage(comp.Upgrade_Tab[i], hud, "OnClickTab" + i);
                NGUITools.SetActive(comp.Upgrade_Tab[i].gameObject, false);
                NGUITools.SetActive(comp.Upgrade_TabText[i].gameObject, false);

                comp.Upgrade_TabText[i].text = CGlobal.GetStringValue("upgrade_tab_txt" + i);
            }
            CGameButton gbutn = comp.Upgrade_Tab[0].GetComponent<CGameButton>();
            gbutn.Select = true;

            NGUITools.SetActive(comp.UpgradeBackground.gameObject, false);
            // The upgrade cards must exist before any view calls SetUpgradePage, which touches all
            // eight.
            _InitUpgradeCard();
            NGUITools.SetActive(comp.Upgrade_PlayerImage.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_PlayerStage.gameObject, false);
            NGUITools.SetActive(comp.TutorialArrow.gameObject, false);
            NGUITools.SetActive(comp.TutorialBox.gameObject, false);
            NGUITools.SetActive(comp.Black.gameObject, false);
            
            SetButtonMessage(comp.Back, hud, "OnBack");
            SetButtonMessage(comp.Next, hud, "OnNext");
            SetButtonMessage(comp.BuyButton, hud, "OnBuy");

            // Passing true attaches click messages to the unlocked level cards; later refreshes
            // from GoLevel pass false.
            _InitLevelCard(true);

            // The label is created only while null, and its text starts as the stored player name.
            if (m_Name == null)
            {
                m_Name = CUIUtil._CreateID(comp.Anchor_LeftTop, hud, "SelectLevelID");
                m_Name.text = CGameApp.App.gameinfo.Name;
            }
            m_UIAttrComponent = CUIUtil._CreateUIAttr(comp.Anchor_Top);
            
            // A chosen level with sub-level 0 reopens that level's sub-level list. Otherwise the
            // in-game upgrade flag opens the shop with Next shown. If both hold, the sub-level
            // check wins.
            if (CGameApp.App.gameinfo.CurrentLevel > 0 && CGameApp.App.gameinfo.CurrentSubLevel == 0)
            {
                GoSubLevel(CGameApp.App.gameinfo.CurrentLevel);
            }
            else if (CGameApp.App.gameinfo.GoInGameUpgrade)
            {
                GoUpgrade(true);
            }
        }
    }

    /// <summary>
    /// Refreshes every level card for the current job. Index 0 is the tutorial card; the others
    /// show score, stars out of 30 and a cleared mark. Locked levels get a grey cover.
    /// </summary>
    private void _InitLevelCard(bool bFirstInit)
    {
        SelectLevel levelComp = _Hud.GetComponent<SelectLevel>();
        // The level view shows the IAP button and hides the upgrade entry and the Next button.
        NGUITools.SetActive(levelComp.IAP.gameObject, true);
        NGUITools.SetActive(levelComp.Upgrade.gameObject, false);
        NGUITools.SetActive(levelComp.CardGrid.gameObject, true);
        NGUITools.SetActive(levelComp.Next.gameObject, false);

        int iJob = (int)CGameApp.App.gameinfo.CurrentJob;
        CGameInfo info = CGameApp.App.gameinfo;
        for (int i = 0; i < CGlobal.m_MaxStageLevel + 1; ++i)
        {
            // Created from the prefab on first use; mylevel stores the card's own index.
            if (m_LevelCardComp[i] == null)
            {
                GameObject goTemp = NGUITools.AddChild(levelComp.CardGrid,
                                                      Resources.Load("GameUIComponment/LevelCardPanel") as GameObject);
                m_LevelCardComp[i] = goTemp.GetComponent<LevelCardComponent>();
                m_LevelCardComp[i].mylevel = i;
            }
            LevelCardComponent item = m_LevelCardComp[i];
            // A level counts as unlocked here when its sub-level 1 is open.
            if (CGameApp.App.gameinfo.CurrentJobInfo.IsUnlockLevel(i, 1))
            {
                // The tutorial card swaps the star for a "Tutorial" sprite, moved and stretched in
                // place, and hides the score and star counts.
                if (i == 0)
                {
                    NGUITools.SetActive(item.Score.gameObject, false);
                    NGUITools.SetActive(item.ScoreValue.gameObject, false);
                    item.Star.spriteName = "Tutorial";
                    item.Star.transform.localPosition = new Vector3(0, 70, 0);
                    item.Star.transform.localScale = new Vector3(140, 45, 1);
                    NGUITools.SetActive(item.StarValue.gameObject, false);
                    NGUITools.SetActive(item.GrayBox.gameObject, false);
                    if (CGameApp.App.gameinfo.CurrentJobInfo.ClearTutorial)
                    {
                        NGUITools.SetActive(m_LevelCardComp[i].Clear.gameObject, true);
                    }
                    else
                    {
                        NGUITools.SetActive(m_LevelCardComp[i].Clear.gameObject, false);
                    }
                }
                else
                {
                    item.ScoreValue.text = info.JobInfo[iJob].GetLevelScore(i).ToString();
                    // The star total is shown against a fixed 30, e.g. 12 stars gives "12/30".
                    item.StarValue.text = info.JobInfo[iJob].GetLevelStar(i).ToString() + "/30";
                    item.GrayBox.gameObject.active = false;

                    // The cleared mark appears only when the last sub-level (m_MaxStageSubLevel)
                    // of this level is unlocked and IsClearLevel also confirms it.
                    bool bClear = false;
                    if (CGameApp.App.gameinfo.CurrentJobInfo.IsUnlockLevel(i, CGlobal.m_MaxStageSubLevel))
                    {
                        bClear = info.CurrentJobInfo.IsClearLevel(i);
                    }
                    NGUITools.SetActive(m_LevelCardComp[i].Clear.gameObject, bClear);
                }
                string param = "OnClickLevelCard" + i;
                // Only the first pass attaches click messages; calls from GoLevel pass false and
                // only refresh what is shown.
                if (bFirstInit)
                {
                    SetButtonMessage(item.gameObject.GetComponent<UIButtonMessage>(), _Hud, param);
                }
            }
            else
            {
                // A locked level hides all its text and its star and shows the grey box.
                item.ScoreValue.gameObject.active = false;
                item.StarValue.gameObject.active = false;
                item.Score.gameObject.active = false;
                item.Star.gameObject.active = false;
                NGUITools.SetActive(m_LevelCardComp[i].Clear.gameObject, false);
                item.GrayBox.gameObject.active = true;
            }

            // Level 0 reuses avatar 1, and every other level uses its own number, e.g. level 3
            // gives "CrossingCard_Avatar_3".
            if (i == 0)
            {
                item.LevelPicture.spriteName = "CrossingCard_Avatar_1";
            }
            else
            {
                item.LevelPicture.spriteName = "CrossingCard_Avatar_" + i;
            }
        }

        // UpgradeDoc is hidden here only on the first pass; GoSubLevel and GoLevel hide it
        // themselves on later view changes.
        if (bFirstInit)
        {
            // 初始化一些元件的開關
            NGUITools.SetActive(levelComp.UpgradeDoc, false);
        }
    }

    /// <summary>
    /// Pairs with the subscription in _Enter, so the stage stops receiving attribute updates once
    /// it is left.
    /// </summary>
    protected override void _Leave()
    {
        CGameApp.App.gameui.m_NotifyUpdateUIAttr -= UpdateUIValue;
    }
    protected override string _GetPrefabName()
    {
        return "HUDSelectLevel";
    }
    /// <summary>
    /// Per-frame work: apply a pending name reset, then step the tutorial if its object exists,
    /// otherwise the help helper.
    /// </summary>
    protected override void _Update()
    {    
        if (m_Refresh)
        {
            m_Name.text = CGameApp.App.gameinfo.Name;
            m_Refresh = false;
        }
        // The tutorial object takes priority: while it exists, even switched off, the help helper
        // is not stepped.
        if (m_TutorialUpgrade != null)
        {
            if (m_TutorialUpgrade.TutorialUpgradeOn)
            {
                m_TutorialUpgrade._TutorialUpgradeProc();
            }
        }
        else if (m_HelpUpgrade != null)
        {
            if (m_HelpUpgrade.HelpUpgradeOn)
            {
                m_HelpUpgrade._HelpUpgradeProc();
            }
        }
    }

    //--------------
    public void GoSubLevel(int level)
    {
        // Shows the sub-levels of a 1-based level, reading each card's data from
        // CGlobal.GameLevel[level - 1, i], so level must be at least 1. The call does nothing
        // whenever the sub-level view is already shown, even for a different level.
        if (m_State == eState.SUBLEVEL)
        {
            return;
        }
        int iJob = (int)CGameApp.App.gameinfo.CurrentJob;

        SelectLevel comp = _Hud.GetComponent<SelectLevel>();
        comp.IAP.gameObject.active = false;
        comp.Upgrade.gameObject.active = false;
        NGUITools.SetActive(comp.CardGrid, false);
        NGUITools.SetActive(comp.SubLevelCardGrid, true);
        NGUITools.SetActive(comp.Upgrade_PlayerImage.gameObject, false);
        NGUITools.SetActive(comp.Upgrade_PlayerStage.gameObject, false);
        for (int i = 0; i < UPGRADE_PAGENUM; i++)
        {
            NGUITools.SetActive(comp.Upgrade_Tab[i].gameObject, false);
            NGUITools.SetActive(comp.Upgrade_TabText[i].gameObject, false);
        }
        NGUITools.SetActive(comp.UpgradeBackground.gameObject, false);
        NGUITools.SetActive(comp.UpgradeDoc, false);
        NGUITools.SetActive(comp.UpgradeCardGrid, false);
        NGUITools.SetActive(comp.Next.gameObject, false);

        CGameInfo info = CGameApp.App.gameinfo;
        for (int i = 0; i < CGlobal.m_MaxStageSubLevel; ++i)
        {
            if (m_SubLevelCardComp[i] == null)
            {
                GameObject goTemp = NGUITools.AddChild(comp.SubLevelCardGrid,
                                                      Resources.Load("GameUIComponment/SubLevelCardPanel") as GameObject);
                m_SubLevelCardComp[i] = goTemp.GetComponent<SubLevelCardComponent>();
            }
            SubLevelCardComponent item = m_SubLevelCardComp[i];
            GameLevel lvl = CGlobal.GameLevel[level - 1, i];
            // Cards store the level and a 1-based sub-level, e.g. slot 0 of level 2 becomes
            // sub-level 1 of level 2.
            item.mylevel = level;
            item.mysublevel = i + 1;

            if (CGameApp.App.gameinfo.JobInfo[iJob].IsUnlockLevel(level, i + 1))
            {
                // Sub-levels 1 to 9 are drawn as one centred digit sprite with the second digit
                // hidden; slots from 9 up leave both number sprites as they were.
                if (i < 9)
                {
                    item.number1.transform.localPosition = new Vector3(0, item.number1.transform.localPosition.y, item.number1.transform.localPosition.z);
                    NGUITools.SetActive(item.number2.gameObject, false);
                    item.number1.spriteName = "CrossingName_" + (i + 1);
                }

                // 關卡得到了幾顆星
                int star = info.JobInfo[iJob].GetLevelStar(level, i + 1);
                // Earned stars get the gold sprite and the rest get the "StarSlive" sprite, up to
                // three. For example, star = 2 gives gold, gold, StarSlive; any value above 3
                // shows three gold.
                if (star > 0)
                {
                    item.star1.spriteName = "Hurdle scoring_StarGold";
                    if (star > 1)
                    {
                        item.star2.spriteName = "Hurdle scoring_StarGold";
                        if (star > 2)
                        {
                            item.star3.spriteName = "Hurdle scoring_StarGold";
                        }
                        else
                        {
                            item.star3.spriteName = "Hurdle scoring_StarSlive";
                        }
                    }
                    else
                    {
                        item.star2.spriteName = "Hurdle scoring_StarSlive";
                        item.star3.spriteName = "Hurdle scoring_StarSlive";
                    }
                }
                else
                {
                    item.star1.spriteName = "Hurdle scoring_StarSlive";
                    item.star2.spriteName = "Hurdle scoring_StarSlive";
                    item.star3.spriteName = "Hurdle scoring_StarSlive";
                }

                // SetType receives false for an open card and true for a locked one, together with
                // the level's main quest type and collection item type.
                item.SetType(false, (CQuestSystem.eQuestType)lvl.m_LevelMainQuest,
                    (CQuestSystem.eQuestItemType)lvl.m_CollectionQuestSetting.m_ItemID);
                item.background.spriteName = "Crossing";

                // The collider is what makes a card clickable; locked cards disable it in the
                // other branch.
                BoxCollider box = item.gameObject.GetComponent<BoxCollider>();
                box.enabled = true;
            }
            else
            {
                // Locked cards hide the number and star sprites, use the Crossing02 background and
                // lose their collider, so they cannot be clicked.
                NGUITools.SetActive(item.number1.gameObject, false);
                NGUITools.SetActive(item.number2.gameObject, false);
                NGUITools.SetActive(item.star1.gameObject, false);
                NGUITools.SetActive(item.star2.gameObject, false);
                NGUITools.SetActive(item.star3.gameObject, false);
                item.background.spriteName = "Crossing02";

                item.SetType(true, (CQuestSystem.eQuestType)lvl.m_LevelMainQuest,
                    (CQuestSystem.eQuestItemType)lvl.m_CollectionQuestSetting.m_ItemID);
                BoxCollider box = item.gameObject.GetComponent<BoxCollider>();
                box.enabled = false;
            }
        }

        // repositionNow makes the UIGrid lay out the added or toggled cards again.
        UIGrid subLevelGrid = comp.SubLevelCardGrid.GetComponent<UIGrid>();
        subLevelGrid.repositionNow = true;

        // The state is set before SetupAD so the ad check sees SUBLEVEL and shows the ad.
        m_State = eState.SUBLEVEL;
        SetupAD();
        FadeIn();

        PlayClickSound();
    }

    private void PlayClickSound()
    {
        CGameApp.App.PlaySound(CGameButton.ClickSound);
    }

    /// <summary>
    /// Returns to the level grid, refreshing the level cards without attaching new click messages;
    /// it does nothing when already at LEVEL.
    /// </summary>
    private void GoLevel()
    {
        if (m_State == eState.LEVEL)
        {
            return;
        }
        SelectLevel comp = _Hud.GetComponent<SelectLevel>();

        _InitLevelCard(false);

        // Only the widgets of the view being left are hidden; leaving INGAMEUPGRADE matches
        // neither branch.
        if (m_State == eState.SUBLEVEL)
        {
            NGUITools.SetActive(comp.SubLevelCardGrid, false);
        }
        else if (m_State == eState.UPGRADE)
        {
            for (int i = 0; i < UPGRADE_PAGENUM; i++)
            {
                NGUITools.SetActive(comp.Upgrade_Tab[i].gameObject, false);
                NGUITools.SetActive(comp.Upgrade_TabText[i].gameObject, false);
            }
            NGUITools.SetActive(comp.UpgradeBackground.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_PlayerImage.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_PlayerStage.gameObject, false);
            NGUITools.SetActive(comp.UpgradeDoc, false);
            NGUITools.SetActive(comp.UpgradeCardGrid, false);
        }

        m_State = eState.LEVEL;
        SetupAD();
        FadeIn();
        PlayClickSound();
    }

    /// <summary>
    /// Opens the shop either from the menu (UPGRADE) or after play (INGAMEUPGRADE). Each mode
    /// ignores a repeated call, but a switch between the two modes redraws the shop. Only the
    /// in-game mode shows Next.
    /// </summary>
    public void GoUpgrade(bool bInGame)
    {
        if (!bInGame)
        {
            if (m_State == eState.UPGRADE)
            {
                return;
            }
            m_State = eState.UPGRADE;
        }
        else
        {
            if (m_State == eState.INGAMEUPGRADE)
            {
                return;
            }
            m_State = eState.INGAMEUPGRADE;
        }
        // Called right after the state change, so both shop modes hide the ad.
        SetupAD();

        SelectLevel comp = _Hud.GetComponent<SelectLevel>();

        int iJob = (int)CGameApp.App.gameinfo.CurrentJob;
        // The portrait sprite is chosen by job number, e.g. job 2 gives "JobCard_Ch_Job2".
        comp.Upgrade_PlayerImage.spriteName = "JobCard_Ch_Job" + iJob;
        comp.Upgrade_PlayerImage.MakePixelPerfect();
        NGUITools.SetActive(comp.Upgrade_PlayerImage.gameObject, true);
        NGUITools.SetActive(comp.Upgrade_PlayerStage.gameObject, true);

        NGUITools.SetActive(comp.CardGrid, false);
        NGUITools.SetActive(comp.UpgradeCardGrid, true);
        for (int i = 0; i < UPGRADE_PAGENUM; i++)
        {
            NGUITools.SetActive(comp.Upgrade_Tab[i].gameObject, true);
            NGUITools.SetActive(comp.Upgrade_TabText[i].gameObject, true);
        }
        NGUITools.SetActive(comp.UpgradeBackground.gameObject, true);
        if (!bInGame)
        {
            NGUITools.SetActive(comp.Next.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(comp.Next.gameObject, true);
        }

        // SetUpgradePage fills the cards of the remembered tab and selects that tab's remembered
        // card. The doc panel is then made visible and the selection applied again.
        SetUpgradePage(CurrentUpgradePage);
        NGUITools.SetActive(comp.UpgradeDoc, true);
        _SelectUpgrade(SelectUpgrade);

        NGUITools.SetActive(comp.Upgrade.gameObject, false);
        FadeIn();
        PlayClickSound();

        // The tutorial helper is created only once, while game info flags the first visit.
        if (CGameApp.App.gameinfo.FirstEnterUpgradeUI)
        {
            if (m_TutorialUpgrade == null)
            {
                m_TutorialUpgrade = new CTutorialUpgrade(comp, this);
            }
        }

        // Help is offered early in progress. The current level and sub-level must each be at or
        // below the table's thresholds, and HelpUpgradeCount must have reached the trigger count.
        // For example, with thresholds 2 and 3 and a trigger of 1, level 2 sub-level 3 with count
        // 1 qualifies, but level 3 does not.
        if (CGameApp.App.gameinfo.CurrentLevel <= CGlobal.GameInfoTable.HelpUpgradeLevel
            && CGameApp.App.gameinfo.CurrentSubLevel <= CGlobal.GameInfoTable.HelpUpgradeSubLevel
            && CGameApp.App.HelpUpgradeCount >= CGlobal.GameInfoTable.HelpUpgradeTriggerTimes)
        {
            if (m_HelpUpgrade == null)
            {
                m_HelpUpgrade = new CHelpUpgrade(comp, this);
            }
        }
    }

    /// <summary>
    /// Eight cards is the most a tab can show. Each card gets ID i and a name from "UpgradePanel0"
    /// to "UpgradePanel7", and the grid stays hidden until GoUpgrade.
    /// </summary>
    private void _InitUpgradeCard()
    {
        SelectLevel comp = _Hud.GetComponent<SelectLevel>();
        for (int i = 0; i < 8; ++i)
        {
            if (m_UpgradeCardComp[i] == null)
            {
                GameObject goTemp = NGUITools.AddChild(comp.UpgradeCardGrid,
                                                      Resources.Load("GameUIComponment/UpgradePanel") as GameObject);
                m_UpgradeCardComp[i] = goTemp.GetComponent<UpgradeCardComponent>();
                m_UpgradeCardComp[i].ID = i;
                m_UpgradeCardComp[i].gameObject.name = "UpgradePanel" + i;
            }
        }
        NGUITools.SetActive(comp.UpgradeCardGrid, false);
    }
    //---------
    public void OnBack()
    {
        // From the sub-level or menu shop view: save if anything was bought, then go to the level
        // grid. From the in-game shop: clear the in-game flag and show the current level's
        // sub-levels. From the level grid: go to character selection.
        NGUITools.SetActive(m_Comp.TutorialArrow.gameObject, false);
        NGUITools.SetActive(m_Comp.TutorialBox.gameObject, false);
        if ((m_State == eState.SUBLEVEL) || (m_State == eState.UPGRADE))
        {
            // Purchases only raise m_bNeedSave; this is the point in this class where they are
            // written out.
            if (m_bNeedSave)
            {
                CGameApp.App.gameinfo.Save();
                m_bNeedSave = false;
            }
            GoLevel();
        }
        else if (m_State == eState.INGAMEUPGRADE)
        {
            // With the flag cleared, a later _HudCreated will not reopen the shop because of it.
            CGameApp.App.gameinfo.GoInGameUpgrade = false;
            GoSubLevel(CGameApp.App.gameinfo.CurrentLevel);
        }
        else
        {
            CGameApp.App.SetStage(CGameApp.Stage.SELECT_CHARACTER);
        }
    }
    /// <summary>
    /// 給升級介面使用
    /// </summary>
    /// <param name="i"> i = UpgradePanel ID</param>
    /// <param name="type">eSellItemType</param>
    private void _UpdateUpgradeDoc(int i, int type)
    {
        // Fills the detail panel for card i of the current tab. Stat levels read the current
        // value, next value and price from the job's PCLevelTable, consumables show only a price,
        // and shop-table items are priced from the icon's shop units.
        CSkillIcon icon = m_UpgradePage[CurrentUpgradePage][i];

        string title = CGlobal.GetStringValue(string.Format("upgradename_{0}", icon.StringKey));
        string desc = CGlobal.GetStringValue(string.Format("upgradedoc_{0}", icon.StringKey));

        int next = 0;
        int Price = 0;
        bool bGold = true;
        bool bCanUpgrade = true;

        string iconName = icon.Name;
        // Stage thresholds passed on to ShowUpgradeDocIcon: the first entry is 1, followed by the
        // icon's levels for stages 2 to 4.
        int[] stageLevel = new int[] { 1, icon.GetStageLevel(2), icon.GetStageLevel(3), icon.GetStageLevel(4) };
        int currentStage = 0;

        CGameInfo info = CGameApp.App.gameinfo;
        PCLevelTable levelTable = CGlobal.PCLevelTable[(int)CGameApp.App.gameinfo.CurrentJob];
        // Melee, Range and Charge share this path; the skill index is the type minus
        // eSellItemMelee, e.g. Range (4) minus Melee (3) gives 1.
        if (type >= (int)eSellItemType.eSellItemMelee && type <= (int)eSellItemType.eSellItemCharge)
        {
            int skillIndex = (type - (int)eSellItemType.eSellItemMelee);
            int currentLevel = info.CurrentJobInfo.m_SkillLevel[skillIndex];
            // 目前等級的資訊
            PCLevelUnit currentLevelInfo = levelTable.GetUnit(currentLevel);
            // 如果已經滿等就停止升等
            if (currentLevel >= CGlobal.GameInfoTable.MaxSkillLevel[skillIndex])
            {
                // At or past the cap, only the current value and level/max are shown.
                bCanUpgrade = false;
            }
            int current = levelTable.GetUnit(currentLevel).m_Damage[skillIndex].m_Damage;
            // Next value and price are read only below the cap, so GetUnit(currentLevel + 1) is
            // never asked for a level past the maximum.
            if (bCanUpgrade)
            {
                // 下一個等級預期的等級資料
                next = levelTable.GetUnit(currentLevel + 1).m_Damage[skillIndex].m_Damage;
                // 如果有金幣可以花就用金幣
                Price = currentLevelInfo.m_Damage[skillIndex].m_Money;
                // A money price of 0 means the level sells for diamonds, e.g. money 0 and diamond
                // 5 give price 5 with the diamond icon.
                if (Price == 0)
                {
                    Price = currentLevelInfo.m_Damage[skillIndex].m_Diamond;
                    bGold = false;
                }
            }

            // Single-stage icons use their max level as the only threshold.
            if (icon.StageNum < 2)
            {
                stageLevel[0] = CGlobal.GameInfoTable.MaxSkillLevel[skillIndex];
            }
            // GetCurrentStage turns the level into the stage index drawn by the doc icon.
            currentStage = icon.GetCurrentStage(currentLevel);

            ShowUpgradeDoc(title, desc, true, currentLevel, CGlobal.GameInfoTable.MaxSkillLevel[skillIndex],
                    current, bCanUpgrade, next, bGold, Price, iconName, stageLevel, icon.StageNum, currentStage);
        }
        else if (type == (int)eSellItemType.eSellItemDefense)
        {
            // Defense, HP and energy repeat the skill path with their own level field, table
            // column and cap; energy uses AmmoLevel and the ammo columns.
            int currentLevel = info.CurrentJobInfo.DefenseLevel;
            // 目前等級的資訊
            PCLevelUnit currentLevelInfo = levelTable.GetUnit(currentLevel);
            // 如果已經滿等就停止升等
            if (currentLevel >= CGlobal.GameInfoTable.MaxDefenseLevel)
            {
                bCanUpgrade = false;
            }
            int current = levelTable.GetUnit(currentLevel).m_Defense;
            if (bCanUpgrade)
            {
                // 下一個等級預期的等級資料
                next = levelTable.GetUnit(currentLevel + 1).m_Defense;
                // 如果有金幣可以花就用金幣
                Price = currentLevelInfo.m_DefMoney;
                if (Price == 0)
                {
                    Price = currentLevelInfo.m_DefDiamond;
                    bGold = false;
                }
            }
            if (icon.StageNum < 2)
            {
                stageLevel[0] = CGlobal.GameInfoTable.MaxDefenseLevel;
            }
            currentStage = icon.GetCurrentStage(currentLevel);

            ShowUpgradeDoc(title, desc, true, currentLevel, CGlobal.GameInfoTable.MaxDefenseLevel,
                    current, bCanUpgrade, next, bGold, Price, iconName, stageLevel, icon.StageNum, currentStage);
        }
        else if (type == (int)eSellItemType.eSellItemMaxHP)
        {
            int currentLevel = info.CurrentJobInfo.HPLevel;
            // 目前等級的資訊
            PCLevelUnit currentLevelInfo = levelTable.GetUnit(currentLevel);
            // 如果已經滿等就停止升等
            if (currentLevel >= CGlobal.GameInfoTable.MaxHPLevel)
            {
                bCanUpgrade = false;
            }
            int current = levelTable.GetUnit(currentLevel).m_HP;
            if (bCanUpgrade)
            {
                // 下一個等級預期的等級資料
                next = levelTable.GetUnit(currentLevel + 1).m_HP;
                // 如果有金幣可以花就用金幣
                Price = currentLevelInfo.m_HPMoney;
                if (Price == 0)
                {
                    Price = currentLevelInfo.m_HPDiamond;
                    bGold = false;
                }
            }

            if (icon.StageNum < 2)
            {
                stageLevel[0] = CGlobal.GameInfoTable.MaxHPLevel;
            }
            currentStage = icon.GetCurrentStage(currentLevel);

            ShowUpgradeDoc(title, desc, true, currentLevel, CGlobal.GameInfoTable.MaxHPLevel,
                    current, bCanUpgrade, next, bGold, Price, iconName, stageLevel, icon.StageNum, currentStage);
        }
        else if (type == (int)eSellItemType.eSellItemMaxEnergy)
        {
            int currentLevel = info.CurrentJobInfo.AmmoLevel;
            // 目前等級的資訊
            PCLevelUnit currentLevelInfo = levelTable.GetUnit(currentLevel);
            // 如果已經滿等就停止升等
            if (currentLevel >= CGlobal.GameInfoTable.MaxAmmoLevel)
            {
                bCanUpgrade = false;
            }
            int current = levelTable.GetUnit(currentLevel).m_Ammo;
            if (bCanUpgrade)
            {
                // 下一個等級預期的等級資料
                next = levelTable.GetUnit(currentLevel + 1).m_Ammo;
                // 如果有金幣可以花就用金幣
                Price = currentLevelInfo.m_AmmoMoney;
                if (Price == 0)
                {
                    Price = currentLevelInfo.m_AmmoDiamond;
                    bGold = false;
                }
            }

            if (icon.StageNum < 2)
            {
                stageLevel[0] = CGlobal.GameInfoTable.MaxAmmoLevel;
            }
            currentStage = icon.GetCurrentStage(currentLevel);

            ShowUpgradeDoc(title, desc, true, currentLevel, CGlobal.GameInfoTable.MaxAmmoLevel,
                    current, bCanUpgrade, next, bGold, Price, iconName, stageLevel, icon.StageNum, currentStage);
        }
        else if (type == (int)eSellItemType.eSellItemAmmo)
        {
            // Ammo refill has no level: a gold price from UpgradeShop_BuyAmmoPrice, with
            // bShowCurrentNext false so only the price is drawn.
            bCanUpgrade = true;
            int current = 0;
            if (bCanUpgrade)
            {
                // 下一個等級預期的等級資料
                next = 0;
                // 如果有金幣可以花就用金幣
                Price = CGlobal.GameInfoTable.UpgradeShop_BuyAmmoPrice;
            }
            ShowUpgradeDoc(title, desc, false, 0, 0, current, bCanUpgrade, next, true, Price, iconName, stageLevel, icon.StageNum, currentStage);
        }
        else if (type == (int)eSellItemType.eSellItemSP)
        {
            // SP is priced in diamonds (bGold false) and shows no level.
            bCanUpgrade = true;
            int current = 0;
            if (bCanUpgrade)
            {
                // 下一個等級預期的等級資料
                next = 0;
                // 如果有金幣可以花就用金幣
                Price = CGlobal.GameInfoTable.UpgradeShop_BuySPPrice;
            }

            ShowUpgradeDoc(title, desc, false, 0, 0, current, bCanUpgrade, next, false, Price, iconName, stageLevel, icon.StageNum, currentStage);
        }
        else if (type == (int)eSellItemType.eSellItemExp)
        {
            bCanUpgrade = true;
            int current = 0;
            if (bCanUpgrade)
            {
                // 下一個等級預期的等級資料
                next = 0;
                // 如果有金幣可以花就用金幣
                Price = CGlobal.GameInfoTable.UpgradeShop_BuyExpPrice;
            }
            // The exp description is a format string whose placeholder receives the amount bought,
            // e.g. "{0}" with 500 becomes "500".
            desc = string.Format(desc, CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount);
            ShowUpgradeDoc(title, desc, false, 0, 0, current, bCanUpgrade, next, false, Price, iconName, stageLevel, icon.StageNum, currentStage);
        }
        else if (type >= (int)eSellItemType.PotionColumn && type <= (int)eSellItemType.eSellItemNum)
        {
            // Maps by offset: type minus PotionColumn is added to PotionSlot, e.g. IncMoveSpeed
            // (10) maps to PotionSlot + 1.
            CFight.eSkillLvType lv = CFight.eSkillLvType.PotionSlot + type - (int)eSellItemType.PotionColumn;
            CJobInfo jobInfo = info.CurrentJobInfo;
            int currentLevel = jobInfo.GetNewSkillLevel(lv);

            if (currentLevel >= jobInfo.GetNewSkillLevelMax(lv))
            {
                bCanUpgrade = false;
            }
            int current = 0;
            if (bCanUpgrade)
            {
                // Units is indexed by the current level, so an item at level 0 is priced from
                // Units[0]. That unit's IsMoney picks the gold or diamond icon.
                ShopUnit unit = icon.ShopData.Units[currentLevel];
                Price = unit.Price;
                bGold = unit.IsMoney();
            }
            // current and next stay 0 on this path, so ShowUpgradeDoc hides the current/next rows
            // and shows only level/max and the price.
            int max = jobInfo.GetNewSkillLevelMax(lv);
            if (icon.StageNum < 2)
            {
                stageLevel[0] = max;
            }
            currentStage = icon.GetCurrentStage(currentLevel);

            ShowUpgradeDoc(title, desc, true, currentLevel, max,
                   current, bCanUpgrade, next, bGold, Price, iconName, stageLevel, icon.StageNum, currentStage);
        }
    }

    /// <summary>
    /// Card click: remember the index for the current tab, then highlight and describe that card.
    /// </summary>
    public void OnClickUpgradeCard(int i)
    {
        SelectUpgrade = i;
        _SelectUpgrade(i);
    }

    private void _SelectUpgrade(int i)
    {
        // Visits only as many cards as the tab has items, at most 8, so an index beyond them
        // selects nothing and leaves the doc as it was. Active cards other than i are deselected;
        // hidden ones are left alone.
        for (int j = 0; j < 8 && j < m_UpgradePage[CurrentUpgradePage].Count; j++)
        {
            if (j == i)
            {
                m_UpgradeCardComp[j].select = true;
                _UpdateUpgradeDoc(i, (int)m_UpgradePage[CurrentUpgradePage][j].SellItemType);
            }
            else if (m_UpgradeCardComp[j].gameObject.active)
            {
                m_UpgradeCardComp[j].select = false;
            }
        }
    }

    public void OnClickBuyButton()
    {
        // Buys the selected card's item for the current job. Levelled items check the cap, build a
        // CPrice from money and diamond, pay when IsEnough, raise the level and redraw doc,
        // attribute bar and card. A shortfall goes to OnMoneyNotEnough, and full ammo or SP shows
        // a notice instead.
        CSkillIcon icon = m_UpgradePage[CurrentUpgradePage][SelectUpgrade];
        int type = (int)icon.SellItemType;
        bool bCanUpgrade = true;
        CGameInfo info = CGameApp.App.gameinfo;
        PCLevelTable levelTable = CGlobal.PCLevelTable[(int)CGameApp.App.gameinfo.CurrentJob];

        // Both helpers are told a buy was clicked before any check runs, even if the purchase then
        // fails.
        if (m_TutorialUpgrade != null)
        {
            m_TutorialUpgrade.ClickUpgrade = true;
        }
        if (m_HelpUpgrade != null)
        {
            m_HelpUpgrade.ClickUpgrade = true;
        }
        // Each branch that uses cost assigns it first.
        CPrice cost;
        if (type >= (int)eSellItemType.eSellItemMelee && type <= (int)eSellItemType.eSellItemCharge)
        {
            // Level rows are read as m_Data[currentLevel - 1], so level 1 is row 0 and the level
            // must be at least 1.
            int skillIndex = (type - (int)eSellItemType.eSellItemMelee);
            int currentLevel = info.CurrentJobInfo.m_SkillLevel[skillIndex];
            // 目前等級的資訊
            PCLevelUnit currentLevelInfo = levelTable.m_Data[currentLevel - 1];
            // 如果已經滿等就停止升等
            if (currentLevel >= CGlobal.GameInfoTable.MaxSkillLevel[skillIndex])
            {
                bCanUpgrade = false;
            }
            if (bCanUpgrade)
            {
                // 如果有金幣可以花就用金幣
                cost = new CPrice(currentLevelInfo.m_Damage[skillIndex].m_Money, currentLevelInfo.m_Damage[skillIndex].m_Diamond);
                // Payment happens only after IsEnough succeeds; then the save flag is raised, the
                // level goes up by one and the doc is redrawn from the new level.
                if (cost.IsEnough())
                {
                    m_bNeedSave = true;
                    cost.PayIt();

                    info.CurrentJobInfo.m_SkillLevel[skillIndex]++;
                    _UpdateUpgradeDoc(SelectUpgrade, type);
                    // The IsExpValue result picks which counter is refreshed, Money when true and
                    // Diamond otherwise; the same value goes to OnMoneyNotEnough on a shortfall.
                    m_UIAttrComponent.UpdateValue(cost.IsExpValue() ? UIAttrComponent.eValue.Money : UIAttrComponent.eValue.Diamond);

                    // The card is updated in place with the new level, e.g. 4 becomes "5", and the
                    // stage for that level, without rebuilding the page.
                    m_UpgradeCardComp[SelectUpgrade].m_IconValue.text = (currentLevel + 1).ToString();
                    m_UpgradeCardComp[SelectUpgrade].Stage = icon.GetCurrentStage(currentLevel + 1);
                }
                else
                {
                    OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
                }
            }
        }
        else if (type == (int)eSellItemType.eSellItemDefense)
        {
            // Defense, HP and energy follow the same steps with their own level field and price
            // columns.
            int currentLevel = info.CurrentJobInfo.DefenseLevel;
            // 目前等級的資訊
            PCLevelUnit currentLevelInfo = levelTable.m_Data[currentLevel - 1];
            // 如果已經滿等就停止升等
            if (currentLevel >= CGlobal.GameInfoTable.MaxDefenseLevel)
            {
                bCanUpgrade = false;
            }
            if (bCanUpgrade)
            {
                // 如果有金幣可以花就用金幣
                cost = new CPrice(currentLevelInfo.m_DefMoney, currentLevelInfo.m_DefDiamond);
                if (cost.IsEnough())
                {
                    m_bNeedSave = true;
                    cost.PayIt();

                    info.CurrentJobInfo.DefenseLevel++;
                    _UpdateUpgradeDoc(SelectUpgrade, type);
                    m_UIAttrComponent.UpdateValue(cost.IsExpValue() ? UIAttrComponent.eValue.Money : UIAttrComponent.eValue.Diamond);
                    m_UpgradeCardComp[SelectUpgrade].m_IconValue.text = (currentLevel + 1).ToString();
                    m_UpgradeCardComp[SelectUpgrade].Stage = icon.GetCurrentStage(currentLevel + 1);
                }
                else
                {
                    OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
                }
            }
        }
        else if (type == (int)eSellItemType.eSellItemMaxHP)
        {
            int currentLevel = info.CurrentJobInfo.HPLevel;
            // 目前等級的資訊
            PCLevelUnit currentLevelInfo = levelTable.m_Data[currentLevel - 1];
            // 如果已經滿等就停止升等
            if (currentLevel >= CGlobal.GameInfoTable.MaxHPLevel)
            {
                bCanUpgrade = false;
            }
            if (bCanUpgrade)
            {
                // 如果有金幣可以花就用金幣
                cost = new CPrice(currentLevelInfo.m_HPMoney, currentLevelInfo.m_HPDiamond);
                if (cost.IsEnough())
                {
                    m_bNeedSave = true;
                    cost.PayIt();

                    info.CurrentJobInfo.HPLevel++;
                    _UpdateUpgradeDoc(SelectUpgrade, type);
                    m_UIAttrComponent.UpdateValue(cost.IsExpValue() ? UIAttrComponent.eValue.Money : UIAttrComponent.eValue.Diamond);
                    m_UpgradeCardComp[SelectUpgrade].m_IconValue.text = (currentLevel + 1).ToString();
                    m_UpgradeCardComp[SelectUpgrade].Stage = icon.GetCurrentStage(currentLevel + 1);
                }
                else
                {
                    OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
                }
            }
        }
        else if (type == (int)eSellItemType.eSellItemMaxEnergy)
        {
            int currentLevel = info.CurrentJobInfo.AmmoLevel;
            // 目前等級的資訊
            PCLevelUnit currentLevelInfo = levelTable.m_Data[currentLevel - 1];
            // 如果已經滿等就停止升等
            if (currentLevel >= CGlobal.GameInfoTable.MaxAmmoLevel)
            {
                bCanUpgrade = false;
            }
            if (bCanUpgrade)
            {
                // 如果有金幣可以花就用金幣
                cost = new CPrice(currentLevelInfo.m_AmmoMoney, currentLevelInfo.m_AmmoDiamond);
                if (cost.IsEnough())
                {
                    m_bNeedSave = true;
                    cost.PayIt();

                    info.CurrentJobInfo.AmmoLevel++;

                    _UpdateUpgradeDoc(SelectUpgrade, type);
                    // Raising AmmoLevel also refreshes the Ammo counter, besides the currency.
                    m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Ammo);
                    m_UIAttrComponent.UpdateValue(cost.IsExpValue() ? UIAttrComponent.eValue.Money : UIAttrComponent.eValue.Diamond);
                    m_UpgradeCardComp[SelectUpgrade].m_IconValue.text = (currentLevel + 1).ToString();
                    m_UpgradeCardComp[SelectUpgrade].Stage = icon.GetCurrentStage(currentLevel + 1);
                }
                else
                {
                    OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
                }
            }
        }
        else if (type == (int)eSellItemType.eSellItemAmmo)
        {
            // The refill price is passed as the first CPrice value with 0 as the second, and it
            // sets Ammo to MaxAmmo; it is sold only while ammo is not full.
            cost = new CPrice(CGlobal.GameInfoTable.UpgradeShop_BuyAmmoPrice, 0);
            if (!info.CurrentJobInfo.AmmoFull)
            {
                if (cost.IsEnough())
                {
                    m_bNeedSave = true;
                    cost.PayIt();
                    info.CurrentJobInfo.Ammo = info.CurrentJobInfo.MaxAmmo;

                    _UpdateUpgradeDoc(SelectUpgrade, type);
                    m_UIAttrComponent.UpdateValue(cost.IsExpValue() ? UIAttrComponent.eValue.Money : UIAttrComponent.eValue.Diamond);
                    m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Ammo);
                }
                else
                {
                    OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
                }
            }
            else
            {
                // While the tutorial runs, the "already full" notice is suppressed.
                if (m_TutorialUpgrade != null)
                {
                    if (m_TutorialUpgrade.TutorialUpgradeOn)
                    {
                        return;
                    }
                }
                CDialogSet dSet = new CDialogSet(CDialogSet.eType.OK);
                dSet.Text = CGlobal.GetStringValue("energyfullalready");
                CGameApp.App.OpenDialog(dSet);
            }
        }
        else if (type == (int)eSellItemType.eSellItemSP)
        {
            // SP costs only the second CPrice value, the diamond price, and is sold only while
            // SpAttack is below SpAttackMax.
            cost = new CPrice(0, CGlobal.GameInfoTable.UpgradeShop_BuySPPrice);
            CJobInfo jobInfo = info.CurrentJobInfo;
            if (jobInfo.SpAttack < jobInfo.SpAttackMax)
            {
                if (cost.IsEnough())
                {
                    m_bNeedSave = true;
                    cost.PayIt();
                    // The part the add call did not apply is recorded in OutLimitSP. For example,
                    // 90 before, 20 bought and 100 after adds 90 + 20 - 100 = 10. BuySP always
                    // grows by the full amount.
                    int spBefore = info.CurrentJobSpAttack;
                    info.AddCurrentJobSPAttack(CGlobal.GameInfoTable.UpgradeShop_BuySPAmount, CJobInfo.CheckSPLimitType.CheckIfHaveOutBound);
                    if (spBefore + CGlobal.GameInfoTable.UpgradeShop_BuySPAmount > info.CurrentJobSpAttack)
                    {
                        info.CurrentJobInfo.OutLimitSP += spBefore + CGlobal.GameInfoTable.UpgradeShop_BuySPAmount - info.CurrentJobSpAttack;
                    }
                    info.CurrentJobInfo.BuySP += CGlobal.GameInfoTable.UpgradeShop_BuySPAmount;

                    _UpdateUpgradeDoc(SelectUpgrade, type);
                    m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.SP);
                    m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Diamond);
                }
                else
                {
                    OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
                }
            }
            else
            {
                CDialogSet dSet = new CDialogSet(CDialogSet.eType.OK);
                dSet.Text = CGlobal.GetStringValue("spfullalready");
                CGameApp.App.OpenDialog(dSet);
            }
        }
        else if (type == (int)eSellItemType.eSellItemExp)
        {
            // Exp has no cap: each purchase adds the amount to Exp and GetExp and counts one more
            // diamond conversion.
            cost = new CPrice(0, CGlobal.GameInfoTable.UpgradeShop_BuyExpPrice);
            if (cost.IsEnough())
            {
                m_bNeedSave = true;
                cost.PayIt();

                info.CurrentJobInfo.Exp += CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount;
                info.CurrentJobInfo.GetExp += CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount;
                info.CurrentJobInfo.Diamond2ExpCount++;
                _UpdateUpgradeDoc(SelectUpgrade, type);
                m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Exp);
                m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Diamond);
            }
            else
            {
                OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
            }
        }
        else if (type == (int)eSellItemType.IncSPMax)
        {
            // IncSPMax (15) also falls in the PotionColumn to eSellItemNum range tested next, so
            // this branch has to come first; it also refreshes the SP counter.
            CJobInfo jobInfo = info.CurrentJobInfo;
            int currentLevel = jobInfo.GetNewSkillLevel(CFight.eSkillLvType.IncSPMax);

            if (currentLevel >= jobInfo.GetNewSkillLevelMax(CFight.eSkillLvType.IncSPMax))
            {
                bCanUpgrade = false;
            }
            if (bCanUpgrade)
            {
                // 如果有金幣可以花就用金幣
                ShopUnit unit = icon.ShopData.Units[currentLevel];
                // The unit at the current level prices the next step, e.g. level 2 buys with
                // Units[2].
                cost = new CPrice(unit.Money, unit.Diamond);
                if (cost.IsEnough())
                {
                    m_bNeedSave = true;
                    cost.PayIt();
                    jobInfo.SetNewSkillLevel(CFight.eSkillLvType.IncSPMax, currentLevel + 1);
                    _UpdateUpgradeDoc(SelectUpgrade, type);
                    m_UIAttrComponent.UpdateValue((cost.IsExpValue()) ? (UIAttrComponent.eValue.Money) : (UIAttrComponent.eValue.Diamond));
                    m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.SP);

                    m_UpgradeCardComp[SelectUpgrade].m_IconValue.text = (currentLevel + 1).ToString();
                    m_UpgradeCardComp[SelectUpgrade].Stage = icon.GetCurrentStage(currentLevel + 1);
                }
                else
                {
                    OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
                }
            }
        }
        else if (type >= (int)eSellItemType.PotionColumn && type <= (int)eSellItemType.eSellItemNum)
        {
            // Uses the same offset mapping as _UpdateUpgradeDoc; the new level is stored through
            // SetNewSkillLevel.
            CFight.eSkillLvType lv = CFight.eSkillLvType.PotionSlot + type - (int)eSellItemType.PotionColumn;
            CJobInfo jobInfo = info.CurrentJobInfo;
            int currentLevel = jobInfo.GetNewSkillLevel(lv);

            if (currentLevel >= jobInfo.GetNewSkillLevelMax(lv))
            {
                bCanUpgrade = false;
            }
            if (bCanUpgrade)
            {
                ShopUnit unit = icon.ShopData.Units[currentLevel];
                cost = new CPrice(unit.Money, unit.Diamond);
                if (cost.IsEnough())
                {
                    m_bNeedSave = true;
                    cost.PayIt();
                    jobInfo.SetNewSkillLevel(lv, currentLevel + 1);
                    _UpdateUpgradeDoc(SelectUpgrade, type);
                    m_UIAttrComponent.UpdateValue(cost.IsExpValue() ? UIAttrComponent.eValue.Money : UIAttrComponent.eValue.Diamond);

                    m_UpgradeCardComp[SelectUpgrade].m_IconValue.text = (currentLevel + 1).ToString();
                    m_UpgradeCardComp[SelectUpgrade].Stage = icon.GetCurrentStage(currentLevel + 1);
                }
                else
                {
                    OnMoneyNotEnough((eSellItemType)type, cost.IsExpValue());
                }
            }
        }
    }

    /// <summary>
    /// Next click: flags the tutorial and help helpers. On the first visit it also ends the
    /// tutorial by clearing the first-visit flag and dropping the object, which lets _Update step
    /// help and lets _Escape act again.
    /// </summary>
    public void OnClickNext()
    {
        if (m_TutorialUpgrade != null)
        {
            m_TutorialUpgrade.ClickNext = true;
            if (CGameApp.App.gameinfo.FirstEnterUpgradeUI)
            {
                CGameApp.App.gameinfo.FirstEnterUpgradeUI = false;
                m_TutorialUpgrade.TutorialUpgradeOn = false;
                m_TutorialUpgrade = null;
            }
        }
        if (m_HelpUpgrade != null)
        {
            m_HelpUpgrade.ClickNext = true;
        }
    }

    /// <summary>
    /// Draws one of three layouts: price only when bShowCurrentNext is false; level/max with no
    /// price when bCanUpgrade is false; otherwise current/next, price and level/max. The doc icon
    /// is refreshed in every case.
    /// </summary>
    private void ShowUpgradeDoc(string title, string desc, bool bShowCurrentNext, int level_current, int level_max, 
        int current, bool bCanUpgrade, int next, bool bGold, int Price, string IconName, int[] StageLevel, int StageNum, int CurrentStage)
    {
        SelectLevel comp = _Hud.GetComponent<SelectLevel>();

        comp.Upgrade_Title.text = title;
        comp.Upgrade_Desc.text = desc;
        // The current value text is set even when its label ends up hidden.
        comp.Upgrade_CurrentValue.text = current.ToString();
        if (!bShowCurrentNext)
        {
            // 不需要顯示等級
            NGUITools.SetActive(comp.Upgrade_Current.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_CurrentValue.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_Next.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_NextValue.gameObject, false);

            // Gold or diamond icon, each sprite with its own fixed scale.
            if (bGold)
            {
                comp.Upgrade_PriceIcon.spriteName = "Gold_Icon";
                comp.Upgrade_PriceIcon.gameObject.transform.localScale = new Vector3(18, 13, 1);
            }
            else
            {
                comp.Upgrade_PriceIcon.spriteName = "Diamond_Icon";
                comp.Upgrade_PriceIcon.gameObject.transform.localScale = new Vector3(18, 17, 1);
            }
            NGUITools.SetActive(comp.Upgrade_PriceIcon.gameObject, true);
            NGUITools.SetActive(comp.Upgrade_PriceValue.gameObject, true);
            comp.Upgrade_PriceValue.text = Price.ToString();

            NGUITools.SetActive(comp.Upgrade_MaxLevelValue.gameObject, false);
        }
        else if (!bCanUpgrade)
        {
            // A maxed item shows its current value only when it is positive.
            if (current > 0)
            {
                NGUITools.SetActive(comp.Upgrade_Current.gameObject, true);
                NGUITools.SetActive(comp.Upgrade_CurrentValue.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(comp.Upgrade_Current.gameObject, false);
                NGUITools.SetActive(comp.Upgrade_CurrentValue.gameObject, false);
            }
            NGUITools.SetActive(comp.Upgrade_MaxLevelValue.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_PriceIcon.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_PriceValue.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_Next.gameObject, false);
            NGUITools.SetActive(comp.Upgrade_NextValue.gameObject, false);

            NGUITools.SetActive(comp.Upgrade_MaxLevelValue.gameObject, true);
            // Level against cap, e.g. 10 of 10 gives "10/10".
            comp.Upgrade_MaxLevelValue.text = string.Format("{0}/{1}", level_current, level_max);

            // The level text moves right by 59 for each stage beyond the first: StageNum 4 gives
            // -112 + 3 * 59 = 65, while one stage or none stays at -112.
            float x = -112;
            if (StageNum > 1)
            {
                x += (StageNum - 1) * 59;
            }
            float y = -61;
            comp.Upgrade_MaxLevelValue.transform.localPosition = new Vector3(x, y, 0);
        }
        else
        {
            // Items with no stat values, such as shop-table items, hide both the current and next
            // rows.
            if (current == 0 && next == 0)
            {
                NGUITools.SetActive(comp.Upgrade_Current.gameObject, false);
                NGUITools.SetActive(comp.Upgrade_CurrentValue.gameObject, false);
                NGUITools.SetActive(comp.Upgrade_Next.gameObject, false);
                NGUITools.SetActive(comp.Upgrade_NextValue.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(comp.Upgrade_Current.gameObject, true);
                NGUITools.SetActive(comp.Upgrade_CurrentValue.gameObject, true);
                NGUITools.SetActive(comp.Upgrade_Next.gameObject, true);
                NGUITools.SetActive(comp.Upgrade_NextValue.gameObject, true);
            }

            comp.Upgrade_NextValue.text = next.ToString();
            NGUITools.SetActive(comp.Upgrade_PriceIcon.gameObject, true);
            if (bGold)
            {
                comp.Upgrade_PriceIcon.spriteName = "Gold_Icon";
                comp.Upgrade_PriceIcon.gameObject.transform.localScale = new Vector3(18, 13, 1);
            }
            else
            {
                comp.Upgrade_PriceIcon.spriteName = "Diamond_Icon";
                comp.Upgrade_PriceIcon.gameObject.transform.localScale = new Vector3(18, 17, 1);
            }
            NGUITools.SetActive(comp.Upgrade_PriceValue.gameObject, true);
            comp.Upgrade_PriceValue.text = Price.ToString();

            NGUITools.SetActive(comp.Upgrade_MaxLevelValue.gameObject, true);
            comp.Upgrade_MaxLevelValue.text = string.Format("{0}/{1}", level_current, level_max);

            float x = -112;
            if (StageNum > 1)
            {
                x += (StageNum - 1) * 59;
            }
            float y = -61;
            comp.Upgrade_MaxLevelValue.transform.localPosition = new Vector3(x, y, 0);
        }

        comp.ShowUpgradeDocIcon(true, StageLevel, StageNum, CurrentStage, IconName);
    }
    //----------
    public void OnSubmit()
    {
        // Removes one trailing '|' (e.g. "Bob|" becomes "Bob"), then stores the name only if
        // CheckStringValid accepts it. Otherwise the stored name is put back and _Update is asked
        // to redraw. An empty name skips the trim.
        string name = m_Name.text;
        if (name.Length > 0)
        {
            char[] check = name.ToCharArray();
            if (check[name.Length - 1] == '|')
            {
                name = name.Remove(name.Length - 1);
            }
        }
        if (CUIUtil.CheckStringValid(name))
        {
            // 合法才設定為玩家名子
            CGameApp.App.gameinfo.Name = name;
        }
        else
        {
            // 不合法就顯示原本的名子
            m_Name.text = CGameApp.App.gameinfo.Name;
            m_Refresh = true;
        }
    }

    // 透過這個函數來同步視窗某屬性的參數，ex：錢
    // 其他物件的DATA要更改時可以_NotifyUIAttrUpdate(UIAttrComponent.eValue.Gold);
    // height不用更改，因為在_Enter就已經註冊了委派函數
    public void UpdateUIValue(UIAttrComponent.eValue value)
    {
        // Handler for the app's attribute notification; it does nothing until _HudCreated has made
        // the attribute bar.
        if (m_UIAttrComponent != null)
        {
            m_UIAttrComponent.UpdateValue(value);
        }
    }

    private void SetupAD()
    {
        // Ads show on both level views and are hidden in both shop views.
        if ((m_State == eState.LEVEL) || m_State == eState.SUBLEVEL)
        {
            CGameApp.App.ShowAD(true, 1);
        }
        else
        {
            CGameApp.App.ShowAD(false, 0);
        }
    }

    /// <summary>
    /// Applies the ad setting for the current view again when the stage's status is restored.
    /// </summary>
    public override void RestoreStatus()
    {
        SetupAD();
    }

    /// <summary>
    /// Undoes the tutorial dimming. It enables every collider in the HUD and sets each sliced
    /// sprite's alpha to 1, plus the matching tab label for Tab1 to Tab3 (labels 0 to 2). The
    /// "Black" object only gets its collider enabled.
    /// </summary>
    public void TutorialEnableAllInput()
    {
        BoxCollider[] box = _Hud.GetComponentsInChildren<BoxCollider>();
        foreach (var item in box)
        {
            item.enabled = true;
            if (item.gameObject.name == "Black")
            {
                continue;
            }
            UISprite sprite = null;
            sprite = item.gameObject.GetComponent<UISlicedSprite>();
            if (sprite != null)
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
            }
            UILabel tabText = null;
            if (item.gameObject.name == "Tab1")
            {
                tabText = m_Comp.Upgrade_TabText[0];
                if (tabText != null)
                {
                    tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 1);
                }
            }
            else if (item.gameObject.name == "Tab2")
            {
                tabText = m_Comp.Upgrade_TabText[1];
                if (tabText != null)
                {
                    tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 1);
                }
            }
            else if (item.gameObject.name == "Tab3")
            {
                tabText = m_Comp.Upgrade_TabText[2];
                if (tabText != null)
                {
                    tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 1);
                }
            }
        }
    }

    public void TutorialDisableAllInput()
    {
        // Disables all HUD input except ExitBt, which is skipped entirely. Black and IDBackground
        // lose their colliders but keep their colour; every other sprite, and the Tab1 to Tab3
        // labels, fade to alpha 0.1.
        BoxCollider[] box = _Hud.GetComponentsInChildren<BoxCollider>();
        foreach (var item in box)
        {
            if (item.gameObject.name == "ExitBt")
            {
                continue;  
            }
            item.enabled = false;
            if (item.gameObject.name == "Black")
            {
                continue;  
            }
            if (item.gameObject.name == "IDBackground")
            {
                continue;  
            }
            UISprite sprite = null;
            sprite = item.gameObject.GetComponent<UISlicedSprite>();
            if (sprite != null)
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.1f);
            }
            UILabel tabText = null;
            if (item.gameObject.name == "Tab1")
            {
                tabText = m_Comp.Upgrade_TabText[0];
                if (tabText != null)
                {
                    tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 0.1f);
                }
            }
            else if (item.gameObject.name == "Tab2")
            {
                tabText = m_Comp.Upgrade_TabText[1];
                if (tabText != null)
                {
                    tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 0.1f);
                }
            }
            else if (item.gameObject.name == "Tab3")
            {
                tabText = m_Comp.Upgrade_TabText[2];
                if (tabText != null)
                {
                    tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 0.1f);
                }
            }
        }
    }

    /// <summary>
    /// Enables and restores the first collider whose object has the given name. For "Black",
    /// continue skips the break, so every collider with that name is enabled.
    /// </summary>
    public void TutorialEnableInput(string obj)
    {
        BoxCollider[] box = _Hud.GetComponentsInChildren<BoxCollider>();
        foreach (var item in box)
        {
            if (item.gameObject.name == obj)
            {
                item.enabled = true;
                if (item.gameObject.name == "Black")
                {
                    continue;  
                }
                UISprite sprite = null;
                sprite = item.gameObject.GetComponent<UISlicedSprite>();
                if (sprite != null)
                {
                    sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
                }
                UILabel tabText = null;
                if (item.gameObject.name == "Tab1")
                {
                    tabText = m_Comp.Upgrade_TabText[0];
                    if (tabText != null)
                    {
                        tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 1);
                    }
                }
                else if (item.gameObject.name == "Tab2")
                {
                    tabText = m_Comp.Upgrade_TabText[1];
                    if (tabText != null)
                    {
                        tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 1);
                    }
                }
                else if (item.gameObject.name == "Tab3")
                {
                    tabText = m_Comp.Upgrade_TabText[2];
                    if (tabText != null)
                    {
                        tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 1);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Reverse of TutorialEnableInput for one named object. "Black" and "IDBackground" are disabled
    /// without fading, and because they skip the break, every collider with those names is
    /// affected.
    /// </summary>
    public void TutorialDisableInput(string obj)
    {
        BoxCollider[] box = _Hud.GetComponentsInChildren<BoxCollider>();
        foreach (var item in box)
        {
            if (item.gameObject.name == obj)
            {
                item.enabled = false;
                if (item.gameObject.name == "Black")
                {
                    continue;  
                }
                if (item.gameObject.name == "IDBackground")
                {
                    continue;  
                }
                UISprite sprite = null;
                sprite = item.gameObject.GetComponent<UISlicedSprite>();
                if (sprite != null)
                {
                    sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.1f);
                }
                UILabel tabText = null;
                if (item.gameObject.name == "Tab1")
                {
                    tabText = m_Comp.Upgrade_TabText[0];
                    if (tabText != null)
                    {
                        tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 0.1f);
                    }
                }
                else if (item.gameObject.name == "Tab2")
                {
                    tabText = m_Comp.Upgrade_TabText[1];
                    if (tabText != null)
                    {
                        tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 0.1f);
                    }
                }
                else if (item.gameObject.name == "Tab3")
                {
                    tabText = m_Comp.Upgrade_TabText[2];
                    if (tabText != null)
                    {
                        tabText.color = new Color(tabText.color.r, tabText.color.g, tabText.color.b, 0.1f);
                    }
                }
                break;
            }
        }
    }

    //------------- money
    private void OnMoneyNotEnough(eSellItemType type, bool bExp)
    {
        // Shows nothing during the tutorial. Otherwise it opens a Yes/No dialog: when bExp is
        // true, it offers a diamond-to-exp conversion if the diamond balance covers
        // UpgradeShop_BuyExpPrice, else the IAP screen. When bExp is false, it points to the IAP
        // screen with the diamond string filled into the message.
        if (m_TutorialUpgrade != null)
        {
            if (m_TutorialUpgrade.TutorialUpgradeOn)
            {
                return;
            }
        }
        CDialogSet dSet = new CDialogSet(CDialogSet.eType.YesNo);
        if (bExp)
        {
            if (CGameApp.App.gameinfo.Diamond >= CGlobal.GameInfoTable.UpgradeShop_BuyExpPrice)
            {
                dSet.Text = string.Format(CGlobal.GetStringValue("moneynotenough1"), CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount);
                dSet.OnOK = _OnChangeExp;
            }
            else
            {
                dSet.Text = string.Format(CGlobal.GetStringValue("moneynotenough2"), CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount);
                dSet.OnOK = _GoToIAP;
            }
        }
        else
        {
            dSet.Text = string.Format(CGlobal.GetStringValue("moneynotenough"), CGlobal.GetStringValue("diamond"));
            dSet.OnOK = _GoToIAP;
        }
        CGameApp.App.OpenDialog(dSet);
    }
    /// <summary>
    /// OK handler that opens the IAP screen from this stage.
    /// </summary>
    private void _GoToIAP(CDialogHandler handler)
    {
        CGameUI.TryOpenIAP(CGameUI.eIAPFromUI.SelectLevel, false);
    }
    private void _OnChangeExp(CDialogHandler handler)
    {
        // OK handler that repeats the exp purchase and checks IsEnough again, because the balance
        // may have changed while the dialog was open. Unlike OnClickBuyButton it does not redraw
        // the doc panel.
        CPrice cost = new CPrice(0, CGlobal.GameInfoTable.UpgradeShop_BuyExpPrice);
        if (cost.IsEnough())
        {
            m_bNeedSave = true;
            cost.PayIt();

            CGameApp.App.gameinfo.CurrentJobInfo.Exp += CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount;
            CGameApp.App.gameinfo.CurrentJobInfo.GetExp += CGlobal.GameInfoTable.UpgradeShop_BuyExpAmount;
            CGameApp.App.gameinfo.CurrentJobInfo.Diamond2ExpCount++;
            m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Exp);
            m_UIAttrComponent.UpdateValue(UIAttrComponent.eValue.Diamond);
        }
    }
    //--- pages
    public void SetUpgradePage(int iPage)
    {
        // Shows as many of the eight cards as the tab has items and hides the rest. The count
        // comes from iPage but the contents from CurrentUpgradePage; GoUpgrade passes
        // CurrentUpgradePage, so both refer to the same list there. The method then repositions
        // the grid and reselects.
        for (int i = 0; i < 8; i++)
        {
            if (i >= m_UpgradePage[iPage].Count)
            {
                m_UpgradeCardComp[i].Active = false;
            }
            else
            {
                m_UpgradeCardComp[i].Active = true;
                eSellItemType type = m_UpgradePage[CurrentUpgradePage][i].SellItemType;
                int currentLevel = 0;
                var item = m_UpgradeCardComp[i];
                item.m_Icon.spriteName = m_UpgradePage[CurrentUpgradePage][i].Name;
                item.m_Icon.MakePixelPerfect();
                // Types from Melee onward show their level and stage; Ammo, SP and Exp get empty
                // text and stage 0.
                if (type >= eSellItemType.eSellItemMelee && type < eSellItemType.eSellItemNum)
                {
                    currentLevel = m_UpgradePage[CurrentUpgradePage][i].CurrentLv;
                    item.m_IconValue.text = currentLevel.ToString();
                    item.Stage = m_UpgradePage[CurrentUpgradePage][i].GetCurrentStage(currentLevel);
                }
                else
                {
                    item.m_IconValue.text = string.Empty;
                    item.Stage = 0;
                }
            }
        }
        UIGrid upgradeGrid = m_Comp.UpgradeCardGrid.GetComponent<UIGrid>();
        upgradeGrid.repositionNow = true;

        _SelectUpgrade(SelectUpgrade);
    }
    //--- 
    public void InitUpgradeIconData()
    {
        // Builds three tabs for the current job. Tab 0 holds three refills plus two shop-table
        // items, tab 1 the three attacks and four stat items, and tab 2 every enabled category-2
        // shop item that applies to this job. index restarts at 0 for each tab.
        int page = 0;
        int index = 0;

        CSkillIcon icon = null;
        ShopData data = null;
        CFight.eJOB iJob = CGameApp.App.gameinfo.CurrentJob;

        //----- page = 0 item
        icon = new CSkillIcon(index++, null);
        // StringKey builds the "upgradename_" and "upgradedoc_" lookups in _UpdateUpgradeDoc;
        // StageNum 0 marks an item without stages.
        icon.Name = "Skill_Icon_11";
        icon.SellItemType = eSellItemType.eSellItemAmmo;
        icon.StageNum = 0;
        icon.StringKey = "restore_energy";
        m_UpgradePage[page].Add(icon);

        icon = new CSkillIcon(index++, null);
        icon.Name = "Skill_Icon_09";
        icon.SellItemType = eSellItemType.eSellItemSP;
        icon.StageNum = 0;
        icon.StringKey = "getsp";
        m_UpgradePage[page].Add(icon);

        icon = new CSkillIcon(index++, null);
        icon.Name = "Skill_Icon_08";
        icon.SellItemType = eSellItemType.eSellItemExp;
        icon.StageNum = 0;
        icon.StringKey = "getexp";
        m_UpgradePage[page].Add(icon);

        data = CGlobal.ShopTable.GetData(iJob, CFight.eSkillLvType.PotionSlot);
        icon = new CSkillIcon(index++, data);
        icon.Name = "Skill_Icon_12";
        icon.SellItemType = eSellItemType.PotionColumn;
        // The stage count equals the number of purchasable units in the shop data.
        icon.StageNum = data.Units.Length;

        m_UpgradePage[page].Add(icon);

        data = CGlobal.ShopTable.GetData(iJob, CFight.eSkillLvType.IncMoveSpeed);
        icon = new CSkillIcon(index++, data);
        icon.Name = "Skill_Icon_10";
        icon.SellItemType = eSellItemType.IncMoveSpeed;
        icon.StageNum = data.Units.Length;

        m_UpgradePage[page].Add(icon);

        //------------------------ page=1

        page = 1;
        index = 0;
        data = CGlobal.ShopTable.GetAttackSkill(iJob, CFight.eAttackType.ATKTYPE_ATK1);
        icon = new CSkillIcon(index++, data);
        icon.Name = "Skill_Icon_01";
        icon.SellItemType = eSellItemType.eSellItemMelee;
        // Attacks are drawn with four stages. Defense, HP, energy and IncSPMax use one, so the doc
        // shows their max level as the only threshold.
        icon.StageNum = 4;
        m_UpgradePage[page].Add(icon);

        data = CGlobal.ShopTable.GetAttackSkill(iJob, CFight.eAttackType.ATKTYPE_ATK2);
        icon = new CSkillIcon(index++, data);
        icon.Name = "Skill_Icon_02";
        icon.SellItemType = eSellItemType.eSellItemRange;
        icon.StageNum = 4;
        m_UpgradePage[page].Add(icon);

        data = CGlobal.ShopTable.GetAttackSkill(iJob, CFight.eAttackType.ATKTYPE_CHARGE);
        icon = new CSkillIcon(index++, data);
        icon.Name = "Skill_Icon_05";
        icon.SellItemType = eSellItemType.eSellItemCharge;
        icon.StageNum = 4;
        m_UpgradePage[page].Add(icon);

        icon = new CSkillIcon(index++, null);
        icon.Name = "Skill_Icon_03";
        icon.SellItemType = eSellItemType.eSellItemDefense;
        icon.StageNum = 1;
        icon.StringKey = "defense";
        m_UpgradePage[page].Add(icon);

        icon = new CSkillIcon(index++, null);
        icon.Name = "Skill_Icon_06";
        icon.SellItemType = eSellItemType.eSellItemMaxHP;
        icon.StageNum = 1;
        icon.StringKey = "maxhp";
        m_UpgradePage[page].Add(icon);

        icon = new CSkillIcon(index++, null);
        icon.Name = "Skill_Icon_04";
        icon.SellItemType = eSellItemType.eSellItemMaxEnergy;
        icon.StageNum = 1;
        icon.StringKey = "maxenergy";
        m_UpgradePage[page].Add(icon);

        data = CGlobal.ShopTable.GetData(iJob, CFight.eSkillLvType.IncSPMax);
        icon = new CSkillIcon(index++, data);
        icon.Name = "Skill_Icon_07";
        icon.SellItemType = eSellItemType.IncSPMax;
        icon.StageNum = 1;
        m_UpgradePage[page].Add(icon);
        //------------------------------- page 2

        index = 0;
        page = 2;
        // Walks every eSkillLvType from PotionSlot up to Num, skipping missing data, disabled
        // items, other categories and items that do not apply to this job.
        for (int i = (int)CFight.eSkillLvType.PotionSlot; i < (int)CFight.eSkillLvType.Num; i++)
        {
            data = CGlobal.ShopTable.GetData(iJob, (CFight.eSkillLvType)i);
            if (data == null)
            {
                continue;
            }
            if (!data.Enabled)
            {
                continue;
            }

            if (data.Category != page)
            {
                continue;
            }

            if (!data.IsApplyJob(iJob))
            {
                continue;
            }

            icon = new CSkillIcon(index++, data);
            icon.Name = data.IconName;
            // SellItemType is PotionColumn plus the enum value i; the doc and buy code map back by
            // adding the offset from PotionColumn to PotionSlot.
            icon.SellItemType = (eSellItemType.PotionColumn + i);
            icon.StageNum = data.Units.Length;

            m_UpgradePage[page].Add(icon);
        }
    }
}
