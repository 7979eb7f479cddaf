using UnityEngine;
using Xunit;

public class ScreenTests
{
    static void StartAtHome()
    {
        GameRun.Start();
        GameRun.Click(SScreenLauncher.Inst.m_btPlay);
    }

    [Fact]
    public void PlayOnTheLauncherOpensHome()
    {
        StartAtHome();

        Assert.False(SScreenLauncher.Inst.IsActive());
        Assert.True(SScreenHome.Inst.IsActive());
    }

    [Fact]
    public void OptionsFlipFullscreenAndBackCloses()
    {
        StartAtHome();
        GameRun.Click(SScreenHome.Inst.m_btOptions);
        Assert.True(SScreenOptions.Inst.IsActive());
        bool fullscreen = SDataOptions.Fullscreen.Value;

        GameRun.Click(SScreenOptions.Inst.m_guiFullscreen.m_bt);
        Assert.Equal(!fullscreen, SDataOptions.Fullscreen.Value);

        GameRun.Click(SScreenOptions.Inst.m_btBack);
        Assert.False(SScreenOptions.Inst.IsActive());
        Assert.True(SScreenHome.Inst.IsActive());
    }

    [Fact]
    public void HelpNextPagesThroughEveryPageThenCloses()
    {
        StartAtHome();
        GameRun.Click(SScreenHome.Inst.m_btHelp);
        int pages = SScreenHelp.Inst.m_pages.Length;
        Assert.True(pages > 1);

        for (int i = 0; i < pages - 1; i++)
        {
            GameRun.Click(SScreenHelp.Inst.m_btNext);
            Assert.True(SScreenHelp.Inst.IsActive());
        }
        GameRun.Click(SScreenHelp.Inst.m_btNext);
        Assert.False(SScreenHelp.Inst.IsActive());
    }
}
