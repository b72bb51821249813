/*
 * Drives a three-page invite screen in which page 1 is the hub. OnEnterID and OnHowTo swap page 1
 * for page 2 or page 3 and change the title sprite to match. m_Page records which page is showing,
 * so OnBack either leaves to the START stage from page 1 or returns to page 1 from the others.
 * Every action except OnBack is ignored while the stage's query is loading. The Facebook, mail and
 * entered-ID actions are handed to CUIStageInvite.
 */
using UnityEngine;

public class InviteComponent : MonoBehaviour {

    public UIButtonMessage BackBt;
    public UIButtonMessage EnterIDBt;
    public UIButtonMessage FBBt;
    public UIButtonMessage HowtoBt;
    public UIButtonMessage MailBt;
    public UIButtonMessage OKBt;

    public GameObject Loading;

    public UILabel YourInviteID;
    public UILabel EnterIDText;
    public UILabel HowtoText;
    public UILabel InviteDescriptText;
    public UILabel InputDescriptText;
    public UILabel SendIDText;
    public UILabel YourInviteIDText;
    public UILabel OKText;
    public UILabel InviteIDText;
    public UILabel Hint1Text;
    public UILabel Hint2Text;
    public UILabel Hint3Text;
    public UILabel Hint4Text;

    public UISprite[] InputTimes = new UISprite[10];
    public UISprite InviteNowSprite;
    public UISprite FBPublishSprite;

    public GameObject AnchorTop;

    public UIPanel Page1Panel;
    public UIPanel Page2Panel;
    public UIPanel Page3Panel;

    CUIStageInvite m_Stage;

    /// <summary>
    /// Holds the page currently showing, from 1 to 3. Start sets it to 1, and the page handlers
    /// update it whenever they switch panels.
    /// </summary>
    int m_Page;
    /// <summary>
    /// Is exposed through InviteIDTimes. This class only stores the value.
    /// </summary>
    int m_InviteIDTimes;
    
    public CUIStageInvite Stage
    {
        get {return m_Stage;}
        set {m_Stage = value;}
    }

    public int InviteIDTimes
    {
        get { return m_InviteIDTimes; }
        set { m_InviteIDTimes = value; }
    }

    // Use this for initialization
    void Start () {
        m_Page = 1;    

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void Page1(bool enable)
    {
        NGUITools.SetActive(Page1Panel.gameObject, enable);
    }

    void Page2(bool enable)
    {
        NGUITools.SetActive(Page2Panel.gameObject, enable);
    }

    void Page3(bool enable)
    {
        NGUITools.SetActive(Page3Panel.gameObject, enable);
    }

    public void OnBack()
    {
        // The title sprite goes back to Invite_Now on every back press, including the one that
        // leaves for START. MakePixelPerfect then resizes the sprite to its new image's native
        // size.
        InviteNowSprite.spriteName = "Invite_Now";
        InviteNowSprite.MakePixelPerfect();

        // Pages 2 and 3 both return to page 1 by turning page 1 on and their own panel off. Any
        // other m_Page value changes nothing beyond the sprite reset.
        if (m_Page == 1)
        {
            CGameApp.App.SetStage(CGameApp.Stage.START);
        }
        else if (m_Page == 2)
        {
            Page1(true);

            Page2(false);

            m_Page = 1;
        }
        else if (m_Page == 3)
        {
            Page1(true);

            Page3(false);

            m_Page = 1;
        }
    }

    void OnEnterID()
    {
        if (m_Stage.IsQueryLoading()) return;

        // Page 1 is hidden as page 2 is shown, so exactly one page panel stays active and OnBack's
        // m_Page check matches what is on screen.
        Page1(false);

        Page2(true);

        m_Page = 2;

        InviteNowSprite.spriteName = "Get_Diamond";
        InviteNowSprite.MakePixelPerfect();
    }
    
    void OnHowTo()
    {
        if (m_Stage.IsQueryLoading()) return;

        Page1(false);

        Page3(true);

        m_Page = 3;

        InviteNowSprite.spriteName = "How_to_Invite";
        InviteNowSprite.MakePixelPerfect();
    }

    void OnFB()
    {
        if (m_Stage.IsQueryLoading()) return;

        m_Stage.OnFB();
    }

    void OnMail()
    {
        if (m_Stage.IsQueryLoading()) return;

        m_Stage.OnMail();
    }

    void OnInputOK()
    {
        if (m_Stage.IsQueryLoading()) return;

        // Passes the label text as it is, with no check in this class.
        m_Stage.OnInputOK(InviteIDText.text);
    }


}
