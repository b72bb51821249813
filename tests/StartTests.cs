/*
 * Checks the launch path: the logo first, then the title screen with the trial-end text, Escape
 * quitting the game, and a second launch with the FPS text turned off still reaching the title
 * without exceptions.
 */
using System.Text.RegularExpressions;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void Start_ShowsTitleBehindTrialEnd_BackKeyQuits()
    {
        m_Player.Start();
        m_Player.Wait(1f);
        Assert.Contains("HUDLogo/IxnerenLogo", m_Player.Screen());
        Assert.True(WaitFor(() => CGameApp.App.gameui != null && CurrentStage is CUIStageComment, 10f), "no title screen");

        Assert.Contains("HUDStart/StartGame", m_Player.Screen());
        // The build label must be one non-space word, " 1.0.0", a line break, then any text that
        // ends in "(t)".
        Assert.Matches(new Regex(@"^\S+ 1\.0\.0\n.+\(t\)$"), Text("HUDStart/BuildNoBt/BuildNo"));
        Assert.IsType<CUIStageComment>(CurrentStage);
        // The trial_end string spans several lines, and only its first line is looked for.
        Assert.Contains(CGlobal.GetStringValue("trial_end").Split('\n')[0], m_Player.Screen());

        m_Player.Key(UnityEngine.KeyCode.Escape);
        m_Player.Wait(0.5f);

        Assert.True(m_Player.HasQuit);
        Assert.Empty(m_Player.Exceptions);

        // a scene without the FPS text starts all the same
        m_Player.Start();
        // This is turned off right after Start and before the title wait, so startup has to cope
        // without the object.
        UnityEngine.GameObject.Find("FPS").active = false;
        Assert.True(WaitFor(() => CGameApp.App.gameui != null && CurrentStage is CUIStageComment, 10f), "no title screen without the FPS text");
        Assert.Empty(m_Player.Exceptions);
    }
}
