/*
 * Runs the pause menu, where each handler leaves the pause state and updates the game. Return,
 * restart and exit go back to the PREVIOUS stage and re-enable PlayTime. Going to start resigns
 * the game and opens level select, option opens the option stage, and help does nothing.
 */
using UnityEngine;


public class PauseComponents : MonoBehaviour {

    public GameObject Backround;
    public UIButtonMessage Return;
    public UIButtonMessage ToStart;
    public UIButtonMessage Restart;
    public UIButtonMessage Option;
    public UIButtonMessage Help;
    public UIButtonMessage Exit;
	public UILabel ExitText;
    public UILabel LevelTitle;
    public UILabel RequirementTitle;
    public UILabel RequirementText;
    public UILabel HintTitle;
    public UILabel HintText;
    public UILabel Score1;
    public UILabel Score2;
    public UILabel Score3;

    public UIPanel PausePanel;
    public UIPanel QuestPanel;

    // Use this for initialization
    void Start () {
        // The background gets the same screen fit as the other full-screen backgrounds (480×320 on
        // a 960×640 screen) and is then enlarged by 10% to 528×352, which is larger than the
        // screen on both axes.
        Vector3 scale = new Vector3(Screen.width * 320.0f / Screen.height, 320f);
        scale.x *= 1.10f;
        scale.y *= 1.10f;
        Backround.transform.localScale = scale;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ReturnToGame()
     {
        GameObject gameapp = GameObject.Find("GameApp");
        CGameApp app = gameapp.GetComponent<CGameApp>();
        app.SetStage(CGameApp.Stage.PREVIOUS);
        CGameApp.App.PlayTime.Enable = true;
    }

    void ReturnToStart()
     {     
        // The sub-level is cleared and the game resigned before the switch to level select.
        CGameApp.App.gameinfo.CurrentSubLevel = 0;
        CGameStage.Inst.ResignGame();
        CGameApp.App.SetStage(CGameApp.Stage.SELECT_LEVEL);

        // If the current job has not yet entered its tutorial, leaving marks it as entered and
        // sets its UnlockLevel to 1. A job that has already entered it keeps its unlock level.
        if (!CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].EnterTutorial)
        {
            CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].UnlockLevel = 1;
            CGameApp.App.gameinfo.JobInfo[(int)CGameApp.App.gameinfo.CurrentJob].EnterTutorial = true;
        }
    }
    void RestartGame()
     {       

        // CGameStage.Inst is read into a local before the stage change, and Restart runs on it
        // after the app is back on the previous stage.
        CGameStage stage = CGameStage.Inst;
        CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
        stage.Restart();
        CGameApp.App.PlayTime.Enable = true;
    }

    void ToOption()
     {
        CGameApp.App.SetStage(CGameApp.Stage.OPTION);

    }

    void ToHelp()
     {
    }
    void DoExit()
    {
        CGameApp.App.PlayTime.Enable = true;
        CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
    }

}
