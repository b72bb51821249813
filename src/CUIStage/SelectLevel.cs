/*
 * Handles buttons on the level-select and upgrade screen. The private On… methods are message
 * targets that are reached by name, and most of them forward to the CUIStageSelectLevel currently
 * shown by the app UI. The class also tracks the selected upgrade tab, a press counter on the
 * black overlay, and the stage icons of the upgrade description.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour
{
    public UIButtonMessage IAP;
    public UIButtonMessage Back;
    public UIButtonMessage Next;
    public UIButtonMessage BuyButton;
    public UIButtonMessage Upgrade;
    public UIButtonMessage Black;
    /// <summary>
    /// Three tabs, matching the OnClickTab0..2 handlers.
    /// </summary>
    public UIButtonMessage[] Upgrade_Tab = new UIButtonMessage[3];
    public UILabel[] Upgrade_TabText = new UILabel[3];

    public GameObject Anchor_LeftTop;
    public GameObject Anchor_Top;
    public GameObject CardGrid;
    public GameObject SubLevelCardGrid;
    public GameObject UpgradeCardGrid;
    public GameObject UpgradeDoc;

    public UISprite UpgradeBackground;
    public UISprite Upgrade_PlayerImage;
    public UISprite Upgrade_PlayerStage;
    public UILabel Upgrade_Title;
    public UILabel Upgrade_Desc;
    public UILabel Upgrade_Current;
    public UILabel Upgrade_CurrentValue;
    public UILabel Upgrade_Next;
    public UILabel Upgrade_NextValue;
    public UILabel Upgrade_MaxLevelValue;
    public UISprite Upgrade_PriceIcon;
    public UILabel Upgrade_PriceValue;
    // 升級說明裡的各階段圖示與開放等級
    public UISprite[] Upgrade_StageIcon = new UISprite[4];
    public UILabel[] Upgrade_StageLevel = new UILabel[4];

    public UISprite TutorialArrow;
    public UISprite TutorialBox;

    private int m_SelectTab;
    private int m_BlackClickCount;

    // 目前選中的升級分頁
    public int SelectTab
    {
        get { return m_SelectTab; }
    }

    public void Start()
    {
        m_SelectTab = 0;
        m_BlackClickCount = 0;
    }

    CUIStageSelectLevel _GetStage()
    {
        // `as` gives null when the current UI stage is some other type.
        return CGameApp.App.gameui.currentstage as CUIStageSelectLevel;
    }

    void OnIAP()
    {
        CGameUI.TryOpenIAP(CGameUI.eIAPFromUI.SelectLevel, false);
    }

    void OnClickTab0()
    {
        _OnClickTab(0);
    }

    void OnClickTab1()
    {
        _OnClickTab(1);
    }

    void OnClickTab2()
    {
        _OnClickTab(2);
    }

    /// <summary>
    /// Exactly one tab button ends up selected, then the stage rebuilds the upgrade page for that
    /// tab.
    /// </summary>
    void _OnClickTab(int tab)
    {
        m_SelectTab = tab;
        for (int i = 0; i < Upgrade_Tab.Length; i++)
        {
            Upgrade_Tab[i].GetComponent<CGameButton>().Select = (i == tab);
        }
        _GetStage().SetUpgradePage(tab);
    }

    public void OnBack()
    {
        _GetStage().OnBack();
    }

    // 升級介面的下一關
    void OnNext()
    {
        _GetStage().OnClickNext();
        // The in-game upgrade flag is cleared before the app switches to the fight stage.
        CGameApp.App.gameinfo.GoInGameUpgrade = false;
        CGameApp.App.SetStage(CGameApp.Stage.FIGHT);
    }

    void OnBuy()
    {
        _GetStage().OnClickBuyButton();
    }

    // 關卡卡片上的 LevelCardComponent.OnClick 已進入子關卡 (或教學關), 這裡不重複
    void OnClickLevelCard0()
    {}
    void OnClickLevelCard1()
    {}
    void OnClickLevelCard2()
    {}
    void OnClickLevelCard3()
    {}
    void OnClickLevelCard4()
    {}
    void OnClickLevelCard5()
    {}

    void OnBlackPress()
    {
        // Counts presses until OnBlackClick consumes them.
        m_BlackClickCount++;
    }

    /// <summary>
    /// Returns true once after any number of presses, then resets. With two presses, the first call
    /// returns true and the next returns false until another press.
    /// </summary>
    public bool OnBlackClick()
    {
        if (m_BlackClickCount >= 1)
        {
            m_BlackClickCount = 0;
            return true;
        }
        else
            return false;
    }

    void OnSubmit()
    {
        _GetStage().OnSubmit();
    }

    // 顯示升級的各階段: 已達到的階段亮起
    public void ShowUpgradeDocIcon(bool show, int[] stageLevel, int stageNum, int currentStage, string iconName)
    {
        // With stageNum 3 and currentStage 2, icons 0–2 are shown, 0 and 1 at full alpha and 2 at
        // 0.3, while icon 3 is hidden. stageLevel is read only for shown slots.
        for (int i = 0; i < Upgrade_StageIcon.Length; i++)
        {
            bool bShow = show && i < stageNum;
            NGUITools.SetActive(Upgrade_StageIcon[i].gameObject, bShow);
            NGUITools.SetActive(Upgrade_StageLevel[i].gameObject, bShow);
            if (bShow)
            {
                Upgrade_StageIcon[i].spriteName = iconName;
                Upgrade_StageIcon[i].color = new Color(1, 1, 1, (i < currentStage) ? 1f : 0.3f);
                Upgrade_StageLevel[i].text = stageLevel[i].ToString();
            }
        }
    }
}
