/*
 * Holds the language type chosen at startup; Init only stores and logs it, and Eng is the value
 * before Init runs.
 */
using UnityEngine;

// GameApp 上的語言設定, CGameApp.Awake 依 HUD/Atlas/LanguageInfo 設定
public class LanguageHandle : MonoBehaviour
{
    LanguageInfo.LanguageType m_Type = LanguageInfo.LanguageType.Eng;

    public void Init(LanguageInfo.LanguageType type)
    {
        m_Type = type;
        Debug.Log(string.Format("LanguageHandle {0}", m_Type));
    }
}
