/*
 * Handles input on the ranking screen. The paging, top, tab and level buttons are all ignored
 * while the stage's query is loading, and otherwise are passed to CUIStageRank. Each tab handler
 * shows only its own Tab object, stores the index in m_Tab and passes it on. The six level buttons
 * send indices 0 to 5 through OnLevelBt. Back goes straight to the START stage without the loading
 * check.
 */
using UnityEngine;

public class RankComponent : MonoBehaviour {
    public UIButtonMessage[] LevelButton = new UIButtonMessage[6];
    public UIButtonMessage[] TabBt = new UIButtonMessage[3];
    public UIButtonMessage BackBt;
    public UIButtonMessage PreviousBt;
    public UIButtonMessage NextBt;
    public UIButtonMessage TopBt;

    public UnityEngine.GameObject[] Tab = new UnityEngine.GameObject[3];
    public GameObject Grid;

    public UILabel[] LevelLabel = new UILabel[6];
    public UILabel PageNum;
    
    public GameObject Loading;

    public UILabel RankText;
    public UILabel NameText;
    public UILabel LevelText;
    public UILabel ClassText;
    public UILabel ScoreText;

    public UILabel LevelTitle;
    public UISlicedSprite LevelTitleBox;
    public UISprite Sprite24H;
    public UISprite SpriteHistory;
    public UISprite SpriteLocal;

    CUIStageRank m_Stage;
    /// <summary>
    /// Holds the selected tab index, from 0 to 2. OnTab0 to OnTab2 write it, and it is only ever
    /// passed to the stage.
    /// </summary>
    int m_Tab;

    public CUIStageRank Stage
    {
        get { return m_Stage; }
        set { m_Stage = value; }
    }
         
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnNext()
    {
        if (m_Stage.IsQueryLoading()) return;

        m_Stage.OnNext();
    }

    void OnPrevious()
    {
        if (m_Stage.IsQueryLoading()) return;

        m_Stage.OnPrevious();
    }

    void OnTop()
    {
        if (m_Stage.IsQueryLoading()) return;

        m_Stage.OnTop();
    }

    /// <summary>
    /// Unlike the other handlers, back has no loading check, so it leaves the screen even during a
    /// query.
    /// </summary>
    public void OnBack()
    {
        CGameApp.App.SetStage(CGameApp.Stage.START);
    }

    void OnLevelBt0()
    {
        OnLevelBt(0);
    }

    void OnLevelBt1()
    {
        OnLevelBt(1);
    }
    void OnLevelBt2()
    {
        OnLevelBt(2);
    }
    void OnLevelBt3()
    {
        OnLevelBt(3);
    }
    void OnLevelBt4()
    {
        OnLevelBt(4);
    }
    void OnLevelBt5()
    {
        OnLevelBt(5);
    }

    void OnTab0()
    {
        if (m_Stage.IsQueryLoading()) return;

        // Each tab handler sets all three Tab objects, so exactly one is active after any tab
        // click, whatever was shown before.
        m_Tab = 0;

        NGUITools.SetActive(Tab[0], true);
        NGUITools.SetActive(Tab[1], false);
        NGUITools.SetActive(Tab[2], false);

        m_Stage.OnTab(m_Tab);
    }

    void OnTab1()
    {
        if (m_Stage.IsQueryLoading()) return;

        m_Tab = 1;

        NGUITools.SetActive(Tab[0], false);
        NGUITools.SetActive(Tab[1], true);
        NGUITools.SetActive(Tab[2], false);

        m_Stage.OnTab(m_Tab);
    }

    void OnTab2()
    {
        if (m_Stage.IsQueryLoading()) return;

        m_Tab = 2;

        NGUITools.SetActive(Tab[0], false);
        NGUITools.SetActive(Tab[1], false);
        NGUITools.SetActive(Tab[2], true);

        m_Stage.OnTab(m_Tab);
    }

    void OnLevelBt(int level)
    {
        // Keeping the loading check here lets all six level buttons share it.
        if (m_Stage.IsQueryLoading()) return;
        
        m_Stage.OnLevelBt(level);
    }
}
