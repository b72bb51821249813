/*
 * Purchase catalogue. CIAPSellUnit is a read-only item holding its IAP name, display name, type,
 * diamond amount, price and currency name. CIAPSellList builds the fixed list in its constructor.
 * Diamond is the only item type.
 */
using System.Collections.Generic;

// 商城的一個商品
public class CIAPSellUnit
{
    public enum eType
    {
        Diamond,
    }

    public CIAPSellUnit(string iapName, string name, eType type, int amount, float price, string currencyName)
    {
        m_IAPName = iapName;
        m_Name = name;
        m_Type = type;
        m_Amount = amount;
        m_Price = price;
        m_CurrencyName = currencyName;
    }

    private string m_IAPName;
    public string IAPName
    {
        get { return m_IAPName; }
    }

    private string m_Name;
    public string Name
    {
        get { return m_Name; }
    }

    private eType m_Type;
    public eType Type
    {
        get { return m_Type; }
    }

    private int m_Amount;
    public int Amount
    {
        get { return m_Amount; }
    }

    private float m_Price;
    public float Price
    {
        get { return m_Price; }
    }

    private string m_CurrencyName;
    public string CurrencyName
    {
        get { return m_CurrencyName; }
    }
}

// 商城的商品列表, Data 的順序就是購買次數記錄 (CGameInfo.GetIAPCount) 的順序
public class CIAPSellList
{
    private List<CIAPSellUnit> m_Data = new List<CIAPSellUnit>();
    public List<CIAPSellUnit> Data
    {
        get { return m_Data; }
    }

    public CIAPSellList()
    {
        // List position is the index for purchase counts, so new items belong at the end.
        // Reordering or removing items would shift recorded counts onto other items.
        m_Data.Add(new CIAPSellUnit("diamond_50", "50 Diamonds", CIAPSellUnit.eType.Diamond, 50, 0.99f, "USD"));
        m_Data.Add(new CIAPSellUnit("diamond_120", "120 Diamonds", CIAPSellUnit.eType.Diamond, 120, 1.99f, "USD"));
        m_Data.Add(new CIAPSellUnit("diamond_330", "330 Diamonds", CIAPSellUnit.eType.Diamond, 330, 4.99f, "USD"));
        m_Data.Add(new CIAPSellUnit("diamond_700", "700 Diamonds", CIAPSellUnit.eType.Diamond, 700, 9.99f, "USD"));
    }
}
