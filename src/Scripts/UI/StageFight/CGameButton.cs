/*
 * The selected state is kept in m_bSelect. Select, OnPress and Reset all change the look through
 * _SetSprite. On first use, _SetSprite caches the first UISprite found on this object or its
 * children, including inactive ones.
 */
using UnityEngine;

// 按鈕外觀: 按下 / 選中時顯示 PressSprite, 其餘顯示 NormalSprite, 按一下播放按鈕音效
public class CGameButton : MonoBehaviour
{
    public static AudioClip ClickSound;

    public string NormalSprite;
    public string PressSprite;

    bool m_bSelect = false;
    UISprite m_Sprite;

    // 分頁 / 選項按鈕的選中狀態
    public bool Select
    {
        get { return m_bSelect; }
        set
        {
            m_bSelect = value;
            _SetSprite(m_bSelect ? PressSprite : NormalSprite);
        }
    }

    public void OnPress(bool isPressed)
    {
        _SetSprite((isPressed || m_bSelect) ? PressSprite : NormalSprite);
    }

    void OnClick()
    {
        CGameApp.App.PlaySound(ClickSound);
    }

    public void Reset()
    {
        m_bSelect = false;
        _SetSprite(NormalSprite);
    }

    void _SetSprite(string name)
    {
        if (m_Sprite == null)
        {
            // The true argument includes inactive children in the search. The sprite is looked up
            // only once and then reused.
            m_Sprite = GetComponentsInChildren<UISprite>(true)[0];
        }
        m_Sprite.spriteName = name;
    }
}
