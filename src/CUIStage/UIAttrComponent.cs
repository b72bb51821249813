/*
 * Copies values from CGameApp.App.gameinfo into the top-bar labels. UpdateValue refreshes the one
 * value it is given, or every label for All. HideSPAmmoExp switches off the Exp, SP and ammo
 * labels and their icon sprites, which leaves only the diamond count showing.
 */
using UnityEngine;

// 畫面上方的鑽石 / 金幣 / SP / 能量列
public class UIAttrComponent : MonoBehaviour
{
    public enum eValue
    {
        All = 0,
        Diamond,
        Money,
        Exp,
        SP,
        Ammo,
    }

    public UILabel m_DiamondValue;
    public UILabel m_ExpValue;
    public UILabel m_SPValue;
    public UILabel m_AmmoValue;
    public UISprite m_Exp;
    public UISprite m_SP;
    public UISprite m_Ammo;

    // 從 gameinfo 重新讀取數值 (金幣 Money 就是目前職業的 Exp)
    public void UpdateValue(eValue value)
    {
        CGameInfo info = CGameApp.App.gameinfo;
        // Each block tests its own value or All, so All passes all four tests and refreshes every
        // label.
        if (value == eValue.All || value == eValue.Diamond)
        {
            m_DiamondValue.text = info.Diamond.ToString();
        }
        if (value == eValue.All || value == eValue.Money || value == eValue.Exp)
        {
            m_ExpValue.text = info.CurrentJobInfo.Exp.ToString();
        }
        if (value == eValue.All || value == eValue.SP)
        {
            // Written as current/max, so a CurrentJobSpAttack of 3 with a CurrentJobSpAttackMax of
            // 5 shows "3/5".
            m_SPValue.text = string.Format("{0}/{1}", info.CurrentJobSpAttack, info.CurrentJobSpAttackMax);
        }
        if (value == eValue.All || value == eValue.Ammo)
        {
            m_AmmoValue.text = string.Format("{0}/{1}", info.CurrentJobInfo.Ammo, info.CurrentJobInfo.MaxAmmo);
        }
    }

    // 不屬於某個職業的畫面只顯示鑽石
    public void HideSPAmmoExp()
    {
        NGUITools.SetActive(m_ExpValue.gameObject, false);
        NGUITools.SetActive(m_SPValue.gameObject, false);
        NGUITools.SetActive(m_AmmoValue.gameObject, false);
        NGUITools.SetActive(m_Exp.gameObject, false);
        NGUITools.SetActive(m_SP.gameObject, false);
        NGUITools.SetActive(m_Ammo.gameObject, false);
    }
}
