/*
 * Start-menu handlers. Each method does one of four things: it moves the app to another stage
 * through CGameApp.App.SetStage, opens a mail link, opens the purchase screen, or raises a flag.
 * The UIButtonMessage fields hold the menu buttons. A UIButtonMessage calls its target method by
 * name, so renaming a handler detaches its button.
 */
using UnityEngine;

public class StartComponents : MonoBehaviour
{
    public UIButtonMessage StartGame;
    public UIButtonMessage Option;
    public UIButtonMessage Help;
    public UIButtonMessage Rank;
    public UIButtonMessage Credits;
    public UIButtonMessage Contact;
    public UIButtonMessage IAP;
    public UIButtonMessage BuildNoBt;

    public UILabel BuildNo;
    public UISprite GameLogo;

    // 開始遊戲: 先播開頭故事, 故事結束後進入選角色
    void ToSelectJob()
    {
        CGameApp.App.SetStage(CGameApp.Stage.OPENING);
    }

    void ToOption()
    {
        CGameApp.App.SetStage(CGameApp.Stage.OPTION);
    }

    void ToHelp()
    {
        CGameApp.App.SetStage(CGameApp.Stage.HELP);
    }

    void ToRank()
    {
        CGameApp.App.SetStage(CGameApp.Stage.RANK);
    }

    void ToCredits()
    {
        CGameApp.App.SetStage(CGameApp.Stage.CREDITS);
    }

    // 邀請 (按鈕的 UIButtonMessage 設在 HUDStart 裡)
    void ToInvite()
    {
        CGameApp.App.SetStage(CGameApp.Stage.INVITE);
    }

    // 寄信給客服
    void ToContact()
    {
        string emailaddress;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            emailaddress = CGlobal.ConfigTable.SupportEmail_iOS;
        }
        else
        {
            emailaddress = CGlobal.ConfigTable.SupportEmail_Android;
        }
        // The address comes from the config table per platform. iOS players get the iOS support
        // address, and every other platform gets the Android one.
        Application.OpenURL("mailto:" + emailaddress);
    }

    void OnIAP()
    {
        CGameUI.TryOpenIAP(CGameUI.eIAPFromUI.Start, false);
    }

    void OnClickBuildNo()
    {
        // This only sets a flag on the app; whatever reads BuildNoClicked decides what the click
        // does.
        CGameApp.App.BuildNoClicked = true;
    }
}
