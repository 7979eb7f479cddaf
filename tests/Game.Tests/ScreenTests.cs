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

    [Fact]
    public void ARebindingIsSavedAndReadBackOnTheNextStart()
    {
        StartAtHome();
        GameRun.Click(SScreenHome.Inst.m_btOptions);
        GameRun.Click(SScreenOptions.Inst.m_btControls);
        Assert.True(SScreenControls.Inst.IsActive());
        SInputs.KeyBinding binding = SInputs.m_inputs[0];
        KeyCode key = binding.m_defaultValues[0] == KeyCode.P ? KeyCode.X : KeyCode.P;

        GameRun.Click(SScreenControls.Inst.m_btKeys[0]);
        GameRun.Press(key);
        Assert.Equal(key, binding.m_keyCodes[0]);
        GameRun.Click(SScreenControls.Inst.m_btBack);
        GameRun.Click(SScreenOptions.Inst.m_btBack);
        GameRun.Click(SScreenHome.Inst.m_btQuit);
        Assert.True(Player.HasQuit);

        binding.m_keyCodes[0] = binding.m_defaultValues[0];
        GameRun.Start(Application.persistentDataPath);
        Assert.Equal(key, binding.m_keyCodes[0]);
    }
}
