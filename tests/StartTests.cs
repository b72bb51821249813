using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void Start_ShowsTitleBehindTrialEnd_BackKeyQuits()
    {
        StartGame();

        Assert.Contains("HUDStart/StartGame", m_Player.Screen());
        Assert.IsType<CUIStageComment>(CurrentStage);
        Assert.Contains(CGlobal.GetStringValue("trial_end").Split('\n')[0], m_Player.Screen());

        m_Player.Key(UnityEngine.KeyCode.Escape);
        m_Player.Wait(0.5f);

        Assert.True(m_Player.HasQuit);
        Assert.Empty(m_Player.Exceptions);
    }
}
