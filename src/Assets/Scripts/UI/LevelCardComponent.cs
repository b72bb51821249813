/*
 * Level card whose click either starts a fight for level 0 at sub-level 1, with in-game upgrade
 * off, or passes its level number to the active level-select stage.
 */
using UnityEngine;

public class LevelCardComponent : MonoBehaviour {
    public UILabel ScoreValue;
    public UILabel StarValue;

    public UISprite GrayBox;
    public UISprite Star;
    public UISprite Score;
    public UISprite LevelPicture;
    public UISprite Clear;
    int m_mylevel = 1;
    public int mylevel
    {
        get
        {
            return m_mylevel;
        }
        set {
            m_mylevel = value;
        }

    }

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick()
     {
        if (m_mylevel == 0)
        {
            CGameApp.App.gameinfo.GoInGameUpgrade = false;
            CGameApp.App.gameinfo.CurrentLevel = 0;
            CGameApp.App.gameinfo.CurrentSubLevel = 1;
            CGameApp.App.SetStage(CGameApp.Stage.FIGHT);
        }
        else
        {
            // Only valid while the active stage is a CUIStageSelectLevel; the as-cast otherwise
            // gives null.
            CUIStageSelectLevel stage = CGameApp.App.gameui.currentstage as CUIStageSelectLevel;
            stage.GoSubLevel(m_mylevel);
        }

     }

	// Update is called once per frame
	void Update () {
	    
	}
}
