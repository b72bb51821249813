/*
 * Steps through a three-page help picture. Each tap on the background plays the click sound and
 * swaps the sprite. The third tap leaves help: it goes into the fight if gameinfo.HelpToGame is
 * set, and back to the previous stage otherwise. The page counter is public, so its starting value
 * can come from the inspector.
 */
using UnityEngine;

public class HelpComponent : MonoBehaviour {

    public UIButtonMessage Background;
    private UISprite m_picture;
    public int m_PageCount;

    // Use this for initialization
    void Start() {
        // The width is 320 times the aspect ratio and the height is 320. On a 960×640 screen,
        // 960*320/640 = 480, giving a 480×320 background that fills the screen at a fixed 320-unit
        // height.
        Vector3 scale = new Vector3(Screen.width * 320.0f / Screen.height, 320f);
        Background.transform.localScale = scale;
        m_picture = Background.GetComponent<UISprite>();
    }

    // Update is called once per frame
    void Update() {

    }

    void ToBack()
    {
        if (m_picture == null)
        {
            Debug.LogError("Can't find Sprite Obj");
            return;
        }

        CGameApp.App.PlaySound(CGlobal.GameInfoTable.UIClickSound);

        // Counts 0 and 1 advance the picture, and 2 leaves help and resets the counter to 0. Any
        // other value does nothing, not even change the sprite.
        switch (m_PageCount)
        {
            case 0:
                m_picture.spriteName = "Novice_teaching_2";
                m_PageCount++;
                break;
            case 1:
                m_picture.spriteName = "Novice_teaching_3";
                m_PageCount++;
                break;
            case 2:
                if (CGameApp.App.gameinfo.HelpToGame)
                {
                    // The flag is cleared before entering the fight, so a later visit to help
                    // falls through to the PREVIOUS stage.
                    CGameApp.App.gameinfo.HelpToGame = false;
                    CGameApp.App.SetStage(CGameApp.Stage.FIGHT);
                }
                else
                    CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
                m_PageCount = 0;
                break;
            default:
                break;
        }
    }
}
