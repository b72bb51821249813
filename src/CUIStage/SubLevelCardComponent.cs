/*
 * Sublevel card on the level-select screen. It stores a level and sublevel, both defaulting to 1,
 * which are set from outside. SetType shows the icon for the card's quest type, or none for other
 * values, and dims all three quest icons when the card is locked. Clicking writes the level and
 * sublevel into the game info and switches the app to the fight stage.
 */
using UnityEngine;

public class SubLevelCardComponent : MonoBehaviour
{
    public UISprite number1;
    public UISprite number2;
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;
    public UISprite background;
    // 關卡任務圖示: 收集 / 時間 / BOSS
    public UISprite QuestCollection;
    public UISprite QuestTime;
    public UISprite QuestBoss;

    int m_mylevel = 1;
    int m_mysublevel = 1;

    public int mylevel
    {
        get { return m_mylevel; }
        set { m_mylevel = value; }
    }

    public int mysublevel
    {
        get { return m_mysublevel; }
        set { m_mysublevel = value; }
    }

    // 顯示關卡的任務種類, 未開放的關卡變暗
    public void SetType(bool bLock, CQuestSystem.eQuestType quest, CQuestSystem.eQuestItemType item)
    {
        NGUITools.SetActive(QuestCollection.gameObject, quest == CQuestSystem.eQuestType.COLLECTION);
        NGUITools.SetActive(QuestTime.gameObject, quest == CQuestSystem.eQuestType.TIME);
        NGUITools.SetActive(QuestBoss.gameObject, quest == CQuestSystem.eQuestType.BOSS);

        // Only the collection icon's sprite changes. For any other item value, the sprite already
        // set is kept.
        if (item == CQuestSystem.eQuestItemType.ring)
        {
            QuestCollection.spriteName = "Item_Ring";
        }
        else if (item == CQuestSystem.eQuestItemType.necklace)
        {
            QuestCollection.spriteName = "Item_Necklace";
        }
        else if (item == CQuestSystem.eQuestItemType.shoes)
        {
            QuestCollection.spriteName = "Item_High_heeledshoes";
        }

        // Locking only lowers the alpha of the quest icons; the background, numbers and stars are
        // left alone.
        Color color = new Color(1, 1, 1, bLock ? 0.3f : 1f);
        QuestCollection.color = color;
        QuestTime.color = color;
        QuestBoss.color = color;
    }

    // 進入這一關
    void OnClick()
    {
        // The in-game upgrade flag is cleared before the chosen level is stored and the fight
        // stage starts.
        CGameApp.App.gameinfo.GoInGameUpgrade = false;
        CGameApp.App.gameinfo.CurrentLevel = m_mylevel;
        CGameApp.App.gameinfo.CurrentSubLevel = m_mysublevel;
        CGameApp.App.SetStage(CGameApp.Stage.FIGHT);
    }
}
