/*
 * Shows a pop-up list with five item handlers. Each OnClickN closes the pop-up by returning to the
 * previous stage and then reports index N to CUIStagePopUpList. A click on the background only
 * closes the pop-up.
 */
using UnityEngine;

public class PopUpListComponent : MonoBehaviour {
    public UIGrid m_Grid;
    public UIButtonMessage Background;
    CUIStagePopUpList m_Stage;

    public CUIStagePopUpList Stage
    {
        get { return m_Stage; }
        set { m_Stage = value; }
    }

	// Use this for initialization
	void Start () {
        // Stretches the background across the screen at 320 units high, for example 480×320 on a
        // 960×640 screen.
        Vector3 scale = new Vector3(Screen.width * 320.0f / Screen.height, 320f);
        Background.transform.localScale = scale;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClick0()
    {
        _OnClick(0);
    }

    void OnClick1()
    {
        _OnClick(1);
    }

    void OnClick2()
    {
        _OnClick(2);
    }

    void OnClick3()
    {
        _OnClick(3);
    }

    void OnClick4()
    {
        _OnClick(4);
    }

    void _OnClick(int i)
    {
        // The stage switches back before OnClickItem runs, so the item's action takes place after
        // the pop-up has closed.
        CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
        m_Stage.OnClickItem(i);
    }
    
    void ClickBackground()
    {
        CGameApp.App.SetStage(CGameApp.Stage.PREVIOUS);
    }
}
