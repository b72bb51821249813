/*
 * Holds two helper classes. CPrice holds a single cost charged either in the current job's
 * experience or in diamonds; it checks whether the player can afford the cost and deducts it while
 * adding to the job's spent totals. CSkillIcon describes one sellable item: it reads the string
 * key and stage data from an optional ShopData and works out the player's current level for the
 * item from its sell type and the current job's info.
 */
using UnityEngine;

public class CPrice
{
    /* constructor */
    public CPrice(int exp, int diamond)
    {
        // An exp of 0 makes this a diamond price; any other exp makes it an exp price and diamond
        // is ignored. For example, (0, 50) costs 50 diamonds and (30, 50) costs 30 exp.
        if (exp == 0)
        {
            m_bExpValue = false;
            m_Value = diamond;
        }
        else
        {
            m_Value = exp;
        }
    }

    /* public properies */
    public int Value
    {
        get
        {
            return m_Value;
        }
    }

    /* public methods */
    public bool IsEnough()
    {
        // A value of 0 or below never counts as affordable, so a price built from (0, 0) cannot be
        // paid.
        if (m_bExpValue)
        {
            return (CGameApp.App.gameinfo.CurrentJobInfo.Exp >= m_Value) && (m_Value > 0);
        }
        else
        {
            return (CGameApp.App.gameinfo.Diamond >= m_Value) && (m_Value > 0);
        }
    }

    public bool IsExpValue()
    {
        return m_bExpValue;
    }

    /// <summary>
    /// Checks the same condition as IsEnough and, if it holds, deducts the cost and adds it to the
    /// current job's UseExp or UseDiamond. Diamonds come from the shared gameinfo total, but the
    /// spend is logged on the current job. Otherwise it returns false and changes nothing.
    /// </summary>
    public bool PayIt()
    {
        if (m_bExpValue)
        {
            if ((CGameApp.App.gameinfo.CurrentJobInfo.Exp >= m_Value) && (m_Value > 0))
            {
                CGameApp.App.gameinfo.CurrentJobInfo.Exp -= m_Value;
                CGameApp.App.gameinfo.CurrentJobInfo.UseExp += m_Value;

                return true;
            }
        }
        else
        {
            if ((CGameApp.App.gameinfo.Diamond >= m_Value) && (m_Value > 0))
            {
                CGameApp.App.gameinfo.Diamond -= m_Value;
                CGameApp.App.gameinfo.CurrentJobInfo.UseDiamond += m_Value;

                return true;
            }
        }
        return false;
    }

    /* private fields */
    private int m_Value;
    /// <summary>
    /// Stays true unless the constructor received exp 0.
    /// </summary>
    private bool m_bExpValue = true;
}

public class CSkillIcon
{
    /* constructor */
    public CSkillIcon(int id, ShopData shopdata)
    {
        m_ID = id;
        m_ShopData = shopdata;
    }

    /* public properies */

    public string Name
    {
        get
        {
            return m_Name;
        }
        set
        {
            m_Name = value;
        }
    }

    public string StringKey
    {
        get
        {
            // The ShopData key takes precedence; the value set through the setter is used only
            // when there is no ShopData.
            if (m_ShopData != null)
                return m_ShopData.StringKey;
            return m_StringKey;
        }
        set
        {
            m_StringKey = value;
        }
    }

    public int ID
    {
        get
        {
            return m_ID;
        }
    }

    public CUIStageSelectLevel.eSellItemType SellItemType
    {
        get
        {
            return m_SellItemType;
        }
        set
        {
            m_SellItemType = value;
        }
    }

    public ShopData ShopData
    {
        get
        {
            return m_ShopData;
        }
    }

    public int GetStageLevel(int stage)
    {
        // Without ShopData, both stage lookups return 0.
        if (m_ShopData == null)
            return 0;

        return m_ShopData.GetStageLevel(stage);
    }

    public int GetCurrentStage(int level)
    {
        if (m_ShopData == null)
            return 0;

        return m_ShopData.GetStage(level);
    }

    public int StageNum
    {
        get
        {
            return m_StageNum;
        }
        set
        {
            m_StageNum = value;
        }
    }

    public int CurrentLv
    {
        get
        {
            // Skill types from Melee to Charge index m_SkillLevel by their offset from Melee, so
            // Melee gives index 0. Defense, max HP and max energy read their own fields. Types
            // from PotionColumn up to eSellItemNum map by offset onto eSkillLvType. Any other type
            // gives 0.
            CJobInfo jobinfo = CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob];
            int ret = 0;
	    if (m_SellItemType >= CUIStageSelectLevel.eSellItemType.eSellItemMelee && m_SellItemType <= CUIStageSelectLevel.eSellItemType.eSellItemCharge)
	    {
	         ret = jobinfo.m_SkillLevel[m_SellItemType - CUIStageSelectLevel.eSellItemType.eSellItemMelee];
	    }
	    else if (m_SellItemType == CUIStageSelectLevel.eSellItemType.eSellItemDefense)
	    {
		ret = jobinfo.DefenseLevel;
	    }
	    else if (m_SellItemType == CUIStageSelectLevel.eSellItemType.eSellItemMaxHP)
	    {
	        ret = jobinfo.HPLevel;
	    }
	    else if (m_SellItemType == CUIStageSelectLevel.eSellItemType.eSellItemMaxEnergy)
	    {
		   ret = jobinfo.AmmoLevel;
	    }
		else if (m_SellItemType >= CUIStageSelectLevel.eSellItemType.PotionColumn && m_SellItemType < CUIStageSelectLevel.eSellItemType.eSellItemNum)
		{
			CFight.eSkillLvType lvType = (CFight.eSkillLvType)(m_SellItemType - CUIStageSelectLevel.eSellItemType.PotionColumn); 
			ret = jobinfo.GetNewSkillLevel (lvType);
		}
            return ret;
        }
    }



    /* private fields */
    private string m_Name;
    private string m_StringKey;
    private int m_ID;
    private CUIStageSelectLevel.eSellItemType m_SellItemType;
    private ShopData m_ShopData;
    private SkillShopData m_SkillShopData;
    private int m_StageNum;

}
