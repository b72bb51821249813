/*
 * Holds the fight HUD's widgets (labels, sprites, buttons, panels), which are assigned in the
 * inspector, and the private handlers those buttons reach by name. Start hides the boss bonus
 * counters, the black overlay, the exit panel and the button hint, so they show only once other
 * code turns them on. Presses on the black overlay build up in m_BlackClickCount until
 * OnBlackClick consumes them, so polling code sees each batch of presses once. The exit, pause,
 * level-select and potion handlers pass their work to the CGameApp and CGameStage singletons.
 */
using UnityEngine;

public class FightComponents : MonoBehaviour {

    public UILabel DiamondValue;
    public UILabel Money;
    public UILabel KillCount;
    public UILabel Arrows;
    public UILabel ArrowsMax;
    public UISprite CollectionItemSprite;
    public UILabel CollectionItemCount;
    public UILabel CollectionItemCountMax;
    public UIPanel CollectionPanel;
    public UILabel Distance;
    public UILabel TimeValue;

    public UILabel SpAttackValue;

    public UISprite BossBonusTimeCount_0;
    public UISprite BossBonusTimeCount_1;

    public UISprite ButtonHint;
    public UISprite ExitHint;

    public UISprite DistanceBar;
    public UISprite NowDistance;
    public UISprite LevelNum;
    public UISprite SubLevelNum1;
    public UISprite SubLevelNum2;
    public UISprite LevelDash;

    public UISprite DiamondSprite; // Diamond Icon
    public UISprite EXPSprite; // EXP Icon
    public UISprite KillSprite; // Killcount Icon
    public UISprite TimeSprite; // Time icon
    public UISprite EnergySprite;
    public UISprite PotionItem;

    public UIButtonMessage Forward;
    public UIButtonMessage Back;
    public UIButtonMessage ChangeLineUp;
    public UIButtonMessage ChangeLineDown;
    public UISprite Circle1;
    public UISprite Circle2;

    public UIButtonMessage ForwardB;
    public UIButtonMessage BackB;
    public UIButtonMessage ChangeLineB;

    public UIButtonMessage AttackShort;
    public UIButtonMessage AttackShortEnd;
    public UIButtonMessage AttackLong;
    public UIButtonMessage AttackLongEnd;
    public UIButtonMessage AttackUnique;
    public UIButtonMessage AttackUniqueEnd;

    public UIButtonMessage PotionSlot;
    public UIButtonMessage PotionSolt;

    public UIButtonMessage StopForward;
    public UIButtonMessage StopBack;
    public UIButtonMessage Pause;
    public UIButtonMessage ExitBtn;
    public UILabel ExitText;
    public UISlider BossHealth;
    public GameObject ActorHealthSupplier;
    public GameObject GoSymbol;
    public GameObject BossHealthBar;
    public GameObject DistanceBarPanel;

    public UIButtonMessage Black;
    public UIPanel Exit;
    /// <summary>
    /// Counts presses from OnBlackPress since the last OnBlackClick that returned true. Only that
    /// method clears it.
    /// </summary>
    private int m_BlackClickCount;

    public CHUDMessage HUDMessage;
    public CHUDMessage CHUDTouchMessage;
    // Use this for initialization
    void Start() {

            BossBonusTimeCount_0.enabled = false;
            BossBonusTimeCount_1.enabled = false;
            Black.gameObject.active = false;
            Exit.enabled = false;
            ButtonHint.enabled = false;

    }

    void ArrowCountReset()
    {
        // Puts the arrow label back to an 18 by 18 scale with z at 1. This is the same size
        // CollectionCountReset restores.
        Arrows.transform.localScale = new Vector3(18f, 18f, 1f);
    }

    void CollectionCountReset()
    {
        CollectionItemCount.transform.localScale = new Vector3(18f, 18f, 1f);
    }

    // Update is called once per frame
    void Update() {

    }

    void PauseGame()
    {
        // The app is looked up by object name on every pause. If the scene has no object named
        // GameApp, Find returns null and the next line throws.
        GameObject gameapp = GameObject.Find("GameApp");
        CGameApp app = gameapp.GetComponent<CGameApp>();
        app.SetStage(CGameApp.Stage.PAUSE);
    }

    void ToSelectRole()
    {
        CGameApp app = CGameApp.App;
        // The sub-level goes back to 0 before the stage change, so level select starts with no
        // sub-level in progress.
        app.gameinfo.CurrentSubLevel = 0;
        app.SetStage(CGameApp.Stage.SELECT_LEVEL);
    }

    void OnBlackPress()
    {
        m_BlackClickCount++;
    }

    public bool OnBlackClick()
    {
        // One or more counted presses report a single click and clear the count. For example,
        // three presses between polls give one true, then false until the next press.
        if (m_BlackClickCount >= 1)
        {
            m_BlackClickCount = 0;
            return true;
        }
        else
            return false;
    }

    void OnExitClick()
    {
        // The tutorial reset and the story-script stop each run only when that object exists. The
        // click sound plays in every case.
        if (CGameStage.Inst.TutorialLevel != null)
        {
            CGameStage.Inst.TutorialLevel.ReturnToStart();
        }

        if (CGameApp.App.StoryScript != null)
        {
            CGameApp.App.StoryScript.Stop();
            CGameApp.App.StoryScript.Destroy();
        }

        CGameApp.App.PlaySound(CGameButton.ClickSound);
    }

    void OnClickPotionSlot()
    {
        CGameStage.Inst.OnClickPotionSlot();
    }
}
