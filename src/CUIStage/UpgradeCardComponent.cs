/*
 * Holds one upgrade card's ID, stage and selected state for a list of cards. Setting select also
 * shows or hides the m_Select frame. A click passes the card's ID to OnClickUpgradeCard on the
 * current CUIStageSelectLevel stage.
 */
using UnityEngine;

public class UpgradeCardComponent : MonoBehaviour
{
    public UISprite m_Icon;
    public UILabel m_IconValue;
    // 選取框
    public UISprite m_Select;

    int m_ID;
    bool m_bSelect;
    int m_Stage;

    public int ID
    {
        get { return m_ID; }
        set { m_ID = value; }
    }

    public bool select
    {
        get { return m_bSelect; }
        set
        {
            m_bSelect = value;
            NGUITools.SetActive(m_Select.gameObject, value);
        }
    }

    // 這一頁有沒有用到這張卡片
    public bool Active
    {
        get { return gameObject.active; }
        set { NGUITools.SetActive(gameObject, value); }
    }

    // 升級階段
    public int Stage
    {
        get { return m_Stage; }
        set { m_Stage = value; }
    }

    void OnClick()
    {
        CUIStageSelectLevel stage = CGameApp.App.gameui.currentstage as CUIStageSelectLevel;
        stage.OnClickUpgradeCard(m_ID);
    }
}
