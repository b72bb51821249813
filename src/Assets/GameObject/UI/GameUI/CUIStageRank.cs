/*
 * Drives the ranking screen, which has three tabs. Tab 0 lists the player's own best scores per
 * unlocked job and level, read from local game info. Tabs 1 and 2 show pages fetched through
 * CGameApp.App.Rank for the 24-hour and history boards. The paging, tab and level buttons change
 * m_Page for the current tab and level, then either redraw the local list at once or send a
 * request and start a loading spinner with a 60-second timeout. Replies arrive through
 * Update24HPage and UpdateHistoryPage, which fill the eight shared row views and overwrite the
 * page counters with the server's values, while _Update counts down both the self-record update
 * and the page query. _HudCreated has to run first, since the other methods use m_RankComp and the
 * rows it creates.
 */
using System.Collections.Generic;

using UnityEngine;



public class CUIStageRank : CUIStage
{
    /// <summary>
    /// Eight reusable row views, created in _HudCreated and shared by all tabs; on server pages,
    /// row 0 holds the player's own entry when one is sent.
    /// </summary>
    private RankRowComponent[] m_Comp = new RankRowComponent[8];
	
    private readonly int m_PageRowNum = 8;
    /// <summary>
    /// Current 1-based page per tab (first index, 0 to 2) and per level button (second index, 0 to
    /// 5); the local tab uses only level 0. Entries stay 0 until set, so the first request for a
    /// tab and level asks for page 0.
    /// </summary>
    private int[,] m_Page = new int[3, 6];
    /// <summary>
    /// Page counts matching m_Page; the server tabs take them from replies, and the local tab takes
    /// them from the cached list size.
    /// </summary>
    private int[,] m_TotalPage = new int[3, 6];

    /// <summary>
    /// Selected level button for each tab, used as the second index into m_Page and m_TotalPage and
    /// passed to the rank requests.
    /// </summary>
    private int[] m_Level = new int[3];
    private int m_SelectLevel;

    private int m_SelectTab;

    private RankComponent m_RankComp;

    private float m_LoadingRotate;

    private bool m_bQuery = false;
    /// <summary>
    /// Seconds left before a pending page query is cancelled; reset to m_QueryMaxDuration each time
    /// a query starts.
    /// </summary>
    private float m_QueryTimeCount = 5.0f;

    /// <summary>
    /// Local scores, built on the first UpdateLocalPage and reused afterwards, so score changes
    /// made while this stage instance lives are not picked up.
    /// </summary>
    private List<CRankUnit> m_LocalRank = null;

    private bool m_bUpdate = false;
    /// <summary>
    /// Seconds left for the self-record update requested in _HudCreated before _Update cancels it.
    /// </summary>
    private float m_UpdateTimeCount = 5.0f;

    enum eQueryType
    {
        NONE,
        QUERY           
    }

    /// <summary>
    /// Timeout in seconds shared by the query countdown and the self-record countdown.
    /// </summary>
    private static readonly float m_QueryMaxDuration = 60.0f;

    public CUIStageRank()
    {
    }

    public int SelectLevel
    {
        get
        {
            return m_SelectLevel;
        }
        set
        {
            m_SelectLevel = value;
        }
    }

    public int SelectTab
    {
        get
        {
            return m_SelectTab;
        }
        set
        {
            m_SelectTab = value;
        }
    }

    /// <summary>
    /// Sends the escape key to the same back handler the back button uses; does nothing if no
    /// RankComponent was found.
    /// </summary>
    protected override void _Escape()
    {
        if (m_RankComp != null)
        {
            m_RankComp.OnBack();
        }
    }

    protected override void _Enter()
    {
    }

    protected override void _HudCreated(GameObject hud)
    {
        // Without a RankComponent the stage field stays unset, and later methods that read
        // m_RankComp cannot run.
        RankComponent comp = hud.GetComponent<RankComponent>();
        if (comp == null)
        {
            return;
        }
        m_RankComp = comp;
        m_RankComp.Stage = this;

        //較大的文字無法對齊像素邊緣，所以使用MakePixelPerfect()來處理
        comp.Sprite24H.MakePixelPerfect();
        comp.SpriteHistory.MakePixelPerfect();
        comp.SpriteLocal.MakePixelPerfect();

        comp.RankText.text = CGlobal.GetStringValue("rank");
        comp.NameText.text = CGlobal.GetStringValue("name");
        comp.LevelText.text = CGlobal.GetStringValue("level");
        comp.ClassText.text = CGlobal.GetStringValue("class");
        comp.ScoreText.text = CGlobal.GetStringValue("score");

        comp.RankText.transform.localPosition = new Vector3(comp.RankText.transform.localPosition.x, comp.RankText.transform.localPosition.y, -1);
        comp.NameText.transform.localPosition = new Vector3(comp.NameText.transform.localPosition.x, comp.NameText.transform.localPosition.y, -1);
        comp.LevelText.transform.localPosition = new Vector3(comp.LevelText.transform.localPosition.x, comp.LevelText.transform.localPosition.y, -1);
        comp.ClassText.transform.localPosition = new Vector3(comp.ClassText.transform.localPosition.x, comp.ClassText.transform.localPosition.y, -1);
        comp.ScoreText.transform.localPosition = new Vector3(comp.ScoreText.transform.localPosition.x, comp.ScoreText.transform.localPosition.y, -1);


        NGUITools.SetActive(comp.Tab[1], false);
        NGUITools.SetActive(comp.Tab[2], false);


        SetButtonMessage(comp.PreviousBt, hud, "OnPrevious");
        SetButtonMessage(comp.NextBt, hud, "OnNext");
        SetButtonMessage(comp.TopBt, hud, "OnTop");
        SetButtonMessage(comp.BackBt, hud, "OnBack");

        // Six level buttons; each sends a message carrying its index to the hud object, e.g.
        // "OnLevelBt3" for the fourth button, and its label is moved to z -1 like the header
        // labels.
        for (int i = 0; i <= 5; ++i)
        {

            SetButtonMessage(comp.LevelButton[i], hud, "OnLevelBt" + i.ToString());

            comp.LevelLabel[i].transform.localPosition = new Vector3(comp.LevelLabel[i].transform.localPosition.x,
                                                                     comp.LevelLabel[i].transform.localPosition.y, -1);
        }

        comp.LevelTitle.transform.localPosition = new Vector3(comp.LevelTitle.transform.localPosition.x, comp.LevelTitle.transform.localPosition.y, -1);


        for (int j = 0; j < 3; ++j)
        {
            SetButtonMessage(comp.TabBt[j], hud, "OnTab" + j.ToString());
        }

        // The first level button starts highlighted, which matches m_Level entries that start at
        // 0.
        CGameButton gamebuttoncomp = comp.LevelButton[0].gameObject.GetComponent<CGameButton>();
        gamebuttoncomp.Select = true;

        for (int i = 0; i < m_PageRowNum; ++i)
        {
            // Each row is a child instance of the RankRow prefab under the grid; the grid lays the
            // rows out on its next update after repositionNow is set.
            GameObject obj = NGUITools.AddChild(comp.Grid, Resources.Load("GameUIComponment/RankRow") as GameObject);
            m_Comp[i] = obj.GetComponent<RankRowComponent>();
        }

        UIGrid grid = comp.Grid.GetComponent<UIGrid>();
        grid.repositionNow = true;

        
        // Starts the 60-second countdown for the self-record request on the next line; when it
        // runs out, _Update cancels the request through Rank.CancelUpdate.
        m_bUpdate = true;
	m_UpdateTimeCount = m_QueryMaxDuration;
        CGameApp.App.Rank.AskUpdateSelfRecord();
		
        // Pages are 1-based, so the local tab starts at page 1 before its first draw; with 0 the
        // label would read 0/n.
        m_Page[0, 0] = 1;

        _ShowLevelButton(false, 0);

        UpdateLocalPage();

        m_bUpdate = true;
        m_UpdateTimeCount = m_QueryMaxDuration;
        // The spinner starts hidden because the local tab needs no server reply.
        _EnableLoading(false);
    }

    protected override void _Leave()
    {
    }

    protected override string _GetPrefabName()
    {
        return "HUDRank";
    }

    protected override void _Update()
    {

        // Spins the loading icon 2 degrees per frame about z, so its speed follows the frame rate.
        if (m_RankComp.Loading.active)
        {
            m_LoadingRotate += 30.0f;
            if (m_LoadingRotate >= 360.0f)
                m_LoadingRotate -= 360.0f;

            m_RankComp.Loading.transform.Rotate(0, 0, 2);
        }

        if (m_bUpdate)
        {
            m_UpdateTimeCount -= Time.deltaTime;
            if (m_UpdateTimeCount <= 0.0f)
            {
                m_bUpdate = false;
                CGameApp.App.Rank.CancelUpdate();
            }
        }

        // When a page query times out, its request is cancelled, the rows and page label are
        // cleared, and a dialog shows the localized "timeout" text.
        if (m_bQuery)
        {
            m_QueryTimeCount -= Time.deltaTime;
            if (m_QueryTimeCount <= 0.0f)
            {
                m_bQuery = false;
                CGameApp.App.Rank.CancelQuery();
                _ClearPage();
                EnableQueryLoading(false);
                _ShowTimeoutMsg();
            }
        }

    }

    /// <summary>
    /// Draws one page of the local tab from m_LocalRank into the row views and updates the page
    /// label, always using tab index 0 and level 0.
    /// </summary>
    public void UpdateLocalPage()
    {
        //檢查本地資料存不存在

        int tabIndex = 0;

        CGameInfo gameInfo = CGameApp.App.gameinfo;

        int i = 0;

        if (m_LocalRank == null)
        {
            m_LocalRank = new List<CRankUnit>();

            // Only unlocked jobs, and only their levels 1 to CGlobal.m_MaxStageLevel with a
            // non-zero score, become entries. The rank field is left 0 here, and the shown rank
            // comes from list position when drawn.
            for (i = 0; i < (int)CFight.eJOB.JOB_NUM; ++i)
            {
                if (!gameInfo.IsUnlockJob((CFight.eJOB)i))
                    continue;

                for (int j = 1; j <= CGlobal.m_MaxStageLevel; ++j)
                {
                    int score = gameInfo.JobInfo[i].GetLevelScore(j);
                    if (score == 0)
                        continue;
                    int star = gameInfo.JobInfo[i].GetLevelStar(j);

                    CRankUnit unit = new CRankUnit(0, j, i, star, score);
                    m_LocalRank.Add(unit);
                }
            }

            // Sorts by descending score; y minus x puts higher scores first, e.g. 900 before 750.
            m_LocalRank.Sort(delegate(CRankUnit x, CRankUnit y)
            {
                return y.Score - x.Score;
            });

            // Rounds up so a partial last page counts: 17 entries at 8 rows per page give 3 pages.
            // With no entries the total is 0.
            m_TotalPage[tabIndex, 0] = (int)System.Math.Ceiling((double)m_LocalRank.Count / (double)m_PageRowNum);
            //每頁有m_PageRowNum筆資料
        }

        i = 0;
        int rowCount = 0;
        // Example: page 2 gives start index 8, so entries 9 to 16 are shown with rank numbers 9 to
        // 16.
        int startindex = (m_Page[tabIndex, 0] - 1) * m_PageRowNum;
        int rankIndex = 0;


        // Skips entries before the page, then fills rows until eight are shown or the list ends.
        foreach (CRankUnit unit in m_LocalRank)
        {
            if (rankIndex < startindex)
            {
                ++rankIndex;
                continue;
            }

            ++rowCount;
            m_Comp[i].Show(true);
            m_Comp[i].SetInfo(rankIndex + 1, gameInfo.Name, unit.Level, unit.Job, unit.Star, unit.Score, false);
            ++i;
            ++rankIndex;

            if (rowCount == m_PageRowNum)
            {
                break;
            }
        }

        // Rows past the filled count are hidden so that a short last page shows no entries left
        // from an earlier page.
        i = rowCount;

        for (; i < m_PageRowNum; ++i)
        {
            m_Comp[i].Show(false);
        }

        m_RankComp.PageNum.text = string.Format("{0}/{1}", m_Page[tabIndex, 0], m_TotalPage[tabIndex, 0]);
    }

    /// <summary>
    /// Moves one page forward on the current tab unless it is already on the last page. The local
    /// tab redraws at once; the other tabs start a query, and the reply then sets the page counters
    /// again.
    /// </summary>
    public void OnNext()
    {
        if (m_SelectTab == 0)
        {
            int level0 = 0;
            if (m_Page[m_SelectTab, level0] >= m_TotalPage[m_SelectTab, level0])
                return;

            ++m_Page[m_SelectTab, level0];
            UpdateLocalPage();
        }
        else if (m_SelectTab == 1)
        {
            int level = m_Level[m_SelectTab];
            if (m_Page[m_SelectTab, level] >= m_TotalPage[m_SelectTab, level])
                return;
            else
            {
                ++m_Page[m_SelectTab, level];
                EnableQueryLoading(true);
                CGameApp.App.Rank.AskUpdate24HPage(m_Level[m_SelectTab], m_Page[m_SelectTab, level]);
            }
        }
        else if (m_SelectTab == 2)
        {
            int level = m_Level[m_SelectTab];
            if (m_Page[m_SelectTab, level] >= m_TotalPage[m_SelectTab, level])
                return;
            else
            {
                ++m_Page[m_SelectTab, level];
                EnableQueryLoading(true);
                CGameApp.App.Rank.AskUpdateHistoryPage(m_Level[m_SelectTab], m_Page[m_SelectTab, level]);
            }
        }
    }

    /// <summary>
    /// Works like OnNext in the other direction: goes back one page unless the tab is on page 1.
    /// </summary>
    public void OnPrevious()
    {
        if (m_SelectTab == 0)
        {
            int level0 = 0;
            if (m_Page[m_SelectTab, level0] <= 1)
                return;

            --m_Page[m_SelectTab, level0];
            UpdateLocalPage();
        }
        else if (m_SelectTab == 1)
        {
            int level = m_Level[m_SelectTab];
            if (m_Page[m_SelectTab, level] <= 1)
                return;
            else
            {
                --m_Page[m_SelectTab, level];
                EnableQueryLoading(true);
                CGameApp.App.Rank.AskUpdate24HPage(m_Level[m_SelectTab], m_Page[m_SelectTab, level]);
            }
        }
        else if (m_SelectTab == 2)
        {
            int level = m_Level[m_SelectTab];
            if (m_Page[m_SelectTab, level] <= 1)
                return;
            else
            {
                --m_Page[m_SelectTab, level];
                EnableQueryLoading(true);
                CGameApp.App.Rank.AskUpdateHistoryPage(m_Level[m_SelectTab], m_Page[m_SelectTab, level]);
            }
        }
    }

    /// <summary>
    /// Jumps to page 1 of the current tab and level; on tabs 1 and 2 it sends the request even when
    /// that page is already shown.
    /// </summary>
    public void OnTop()
    {
        if (m_SelectTab == 0)
        {
            int level0 = 0;

            m_Page[m_SelectTab, level0] = 1;
            UpdateLocalPage();
        }
        else if (m_SelectTab == 1)
        {
            int level = m_Level[m_SelectTab];
            m_Page[m_SelectTab, level] = 1;
            EnableQueryLoading(true);
            CGameApp.App.Rank.AskUpdate24HPage(m_Level[m_SelectTab], m_Page[m_SelectTab, level]);
        }
        else if (m_SelectTab == 2)
        {
            int level = m_Level[m_SelectTab];
            m_Page[m_SelectTab, level] = 1;
            EnableQueryLoading(true);
            CGameApp.App.Rank.AskUpdateHistoryPage(m_Level[m_SelectTab], m_Page[m_SelectTab, level]);
        }
    }

    /// <summary>
    /// Choosing the tab that is already shown does nothing, so no duplicate query is sent.
    /// </summary>
    public void OnTab(int i)
    {
        if (m_SelectTab == i)
            return;

        m_SelectTab = i;

        UpdateTab(i);
    }

    /// <summary>
    /// Tab 0 hides the level buttons, stops any query countdown and redraws local data. Other tabs
    /// show the level buttons with this tab's saved level selected and request the page stored for
    /// that level.
    /// </summary>
    private void UpdateTab(int i)
    {
        if (i == 0)
        {
            _ShowLevelButton(false, 0);
            EnableQueryLoading(false);
            UpdateLocalPage();
        }
        else if (i == 1)
        {
            int level = m_Level[m_SelectTab];
            _ShowLevelButton(true, m_Level[i]);
            EnableQueryLoading(true);
            CGameApp.App.Rank.AskUpdate24HPage(m_Level[m_SelectTab], m_Page[i, level]);
        }
        else
        {
            int level = m_Level[m_SelectTab];
            _ShowLevelButton(true, m_Level[i]);
            EnableQueryLoading(true);
            CGameApp.App.Rank.AskUpdateHistoryPage(m_Level[m_SelectTab], m_Page[i, level]);
        }
    }

    /// <summary>
    /// Fills rows from a server reply: a given SelfUnit takes row 0, marked by the last SetInfo
    /// argument, and the page entries follow from the next row. The reply's page and total are then
    /// stored under TabOrder and the current tab's level, with values of 0 or below replaced by 1,
    /// e.g. CurrentPage 0 and TotalPage 0 show as 1/1.
    /// </summary>
    private void _UpdatePage(CRankPage rankpage, CRankUnit SelfUnit, int TabOrder)
    {
        // The reply ends the query countdown, so no timeout fires after it.
        EnableQueryLoading(false);


        CGameInfo gameInfo = CGameApp.App.gameinfo;

        int rowcount = 0;

        if (SelfUnit != null)
        {
            m_Comp[0].Show(true);
            m_Comp[0].SetInfo(SelfUnit.Order, gameInfo.Name, SelfUnit.Level, SelfUnit.Job, SelfUnit.Star, SelfUnit.Score, true);
            ++rowcount;
        }

        foreach (CRankUnit unit in rankpage.Data)
        {
            m_Comp[rowcount].Show(true);
            m_Comp[rowcount].SetInfo(unit.Order, unit.Name, unit.Level, unit.Job, unit.Star, unit.Score, false);
            ++rowcount;
        }


        for (int i = rowcount; i < m_PageRowNum; ++i)
        {
            m_Comp[i].Show(false);
        }

        int level = m_Level[m_SelectTab];
        m_Page[TabOrder, level] = ((rankpage.CurrentPage > 0) ? rankpage.CurrentPage : 1);

        if (rankpage.TotalPage > 0)
            m_TotalPage[TabOrder, level] = rankpage.TotalPage;
        else
            m_TotalPage[TabOrder, level] = 1;


        m_RankComp.PageNum.text = string.Format("{0}/{1}", m_Page[TabOrder, level], m_TotalPage[TabOrder, level]);
    }


    public void UpdateHistoryPage(CRankPage rankpage, CRankUnit SelfUnit)
    {
        _UpdatePage(rankpage, SelfUnit, 2);
    }

    public void Update24HPage(CRankPage rankpage, CRankUnit SelfUnit)
    {
        _UpdatePage(rankpage, SelfUnit, 1);
    }

    /// <summary>
    /// Records the chosen level for the current tab and highlights only that button. On tabs 1 and
    /// 2 it then requests the page last stored for that level; on tab 0 only the selection changes.
    /// </summary>
    public void OnLevelBt(int level)
    {
        if (m_Level[m_SelectTab] == level)
            return;

        m_Level[m_SelectTab] = level;
        for (int i = 0; i <= 5; ++i)
        {
            CGameButton gamebuttoncomp = m_RankComp.LevelButton[i].gameObject.GetComponent<CGameButton>();
            if (i == level)
            {
                gamebuttoncomp.Select = true;
            }
            else
            {
                gamebuttoncomp.Select = false;
            }
        }

        if (m_SelectTab == 0)
        {
        }
        else if (m_SelectTab == 1)
        {
            EnableQueryLoading(true);
            CGameApp.App.Rank.AskUpdate24HPage(m_Level[m_SelectTab], m_Page[m_SelectTab, level]);
        }
        else
        {
            EnableQueryLoading(true);
            CGameApp.App.Rank.AskUpdateHistoryPage(m_Level[m_SelectTab], m_Page[m_SelectTab, level]);
        }
    }

    /// <summary>
    /// Sets the active flag only when it differs from the current state.
    /// </summary>
    private void _EnableLoading(bool bEnable)
    {
        if (m_RankComp.Loading.active == bEnable)
            return;
        m_RankComp.Loading.active = bEnable;
    }

    /// <summary>
    /// Showing the spinner for a query also restarts the 60-second countdown; hiding it clears
    /// m_bQuery so that _Update stops counting.
    /// </summary>
    private void EnableQueryLoading(bool bValue)
    {
	_EnableLoading(bValue);
        if (bValue)
            m_QueryTimeCount = m_QueryMaxDuration;

        m_bQuery = bValue;
    }

    public bool IsQueryLoading()
    {
        return m_bQuery;
    }

    private void _ShowTimeoutMsg()
    {
        string str = CGlobal.GetStringValue("timeout");

        CDialogSet dialogset = new CDialogSet(CDialogSet.eType.OK);
        dialogset.Text = str;

        CGameApp.App.OpenDialog(dialogset);
    }

    private void _ClearPage()
    {
        for (int i = 0; i < m_PageRowNum; ++i)
        {
            m_Comp[i].Show(false);
        }

        m_RankComp.PageNum.text = string.Empty;
    }

    /// <summary>
    /// Shows or hides all six level buttons with their labels, title and title box; the selection
    /// highlight is updated only when showing them.
    /// </summary>
    private void _ShowLevelButton(bool bEnable, int SelectBt)
    {
        for (int i = 0; i < 6; ++i)
        {
            NGUITools.SetActive(m_RankComp.LevelButton[i].gameObject, bEnable);
            NGUITools.SetActive(m_RankComp.LevelLabel[i].gameObject, bEnable);

            if (bEnable)
            {
                CGameButton gamebuttoncomp = m_RankComp.LevelButton[i].gameObject.GetComponent<CGameButton>();
                if (i == SelectBt)
                {
                    gamebuttoncomp.Select = true;
                }
                else
                {
                    gamebuttoncomp.Select = false;
                }
            }
        }

        NGUITools.SetActive(m_RankComp.LevelTitle.gameObject, bEnable);
        NGUITools.SetActive(m_RankComp.LevelTitleBox.gameObject, bEnable);
    }

    /// <summary>
    /// Calls CGameApp.App.ShowAD with false whenever the stage's status is restored.
    /// </summary>
    public override void RestoreStatus()
    {
        CGameApp.App.ShowAD(false, 0);
    }
}
