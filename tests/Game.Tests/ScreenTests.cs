/*
 * Walks the menu screens by clicking their buttons: launcher to home, paging through help, options
 * and a rebinding that survive a restart, and an old Azerty preference. StartAtHome is the shared
 * entry point: it starts the game and presses Play on the launcher. Where a GUI class offers no
 * public accessor, its private field or method is reached by reflection.
 */
using System.Reflection;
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
    public void HelpNextPagesThroughEveryPageThenCloses()
    {
        StartAtHome();
        GameRun.Click(SScreenHome.Inst.m_btHelp);
        int pages = SScreenHelp.Inst.m_pages.Length;
        Assert.True(pages > 1);

        // pages - 1 clicks reach the last page with help still open, and the next click closes it.
        // For 3 pages that makes 3 clicks in all.
        for (int i = 0; i < pages - 1; i++)
        {
            GameRun.Click(SScreenHelp.Inst.m_btNext);
            Assert.True(SScreenHelp.Inst.IsActive());
        }
        GameRun.Click(SScreenHelp.Inst.m_btNext);
        Assert.False(SScreenHelp.Inst.IsActive());
    }

    static string ButtonText(CGuiButton button)
    {
        // Reads the private m_text so a button's label can be compared with an expected translated
        // string.
        return (string)typeof(CGuiButton).GetField("m_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(button);
    }

    [Fact]
    public void AnOptionTheLanguageAndARebindingAreKeptOnTheNextStart()
    {
        StartAtHome();
        GameRun.Click(SScreenHome.Inst.m_btOptions);
        bool music = SDataOptions.Music.Value;
        GameRun.Click(SScreenOptions.Inst.m_guiMusic.m_bt);
        CGuiDropDownList list = SScreenOptions.Inst.m_guiLanguage.m_dropDown;
        GameRun.Click(list);
        // GetEntryRect is private. The assertions that follow expect entry 1 of the language list
        // to be German.
        Rect entry = (Rect)typeof(CGuiDropDownList).GetMethod("GetEntryRect", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { 1 });
        GameRun.ClickAt(entry.center);
        GameRun.Click(SScreenOptions.Inst.m_btOk);
        Assert.Equal("german", SDataOptions.LanguageSelectedInGame);
        Assert.Equal("Neues Spiel", ButtonText(SScreenHome.Inst.m_btNew));
        Assert.Equal("Erde", GItems.dirt.Name);

        GameRun.Click(SScreenHome.Inst.m_btOptions);
        GameRun.Click(SScreenOptions.Inst.m_btControls);
        SInputs.KeyBinding binding = SInputs.help; // a lower row: the wheel over the list brings it into view
        // Picks P, or X when P is already the default, so the new key always differs from the
        // default.
        KeyCode key = binding.m_defaultValues[0] == KeyCode.P ? KeyCode.X : KeyCode.P;
        // The mouse is placed over the key list, converted from GUI units to screen units. Twelve
        // downward wheel steps then scroll the help row into view before its button is clicked.
        Input.mousePosition = SScreenControls.Inst.m_scrollKeys.GetCenter() * G.m_guiToScreen;
        for (int i = 0; i < 12; i++)
        {
            Input.SetAxis("Mouse ScrollWheel", -0.1f);
            GameRun.Frames(1);
        }
        // Key buttons come two per binding, and the one at 2 × the binding's index rebinds
        // m_keyCodes[0].
        GameRun.Click(SScreenControls.Inst.m_btKeys[2 * SInputs.m_inputs.IndexOf(binding)]);
        GameRun.Press(key);
        Assert.Equal(key, binding.m_keyCodes[0]);
        GameRun.Click(SScreenControls.Inst.m_btBack);
        GameRun.Click(SScreenOptions.Inst.m_btBack);
        GameRun.Click(SScreenHome.Inst.m_btQuit);
        Assert.True(Player.HasQuit);

        // Starting again on the same persistentDataPath reloads what was saved on quit. The music
        // toggle, the key and the German text must all come back.
        GameRun.Start(Application.persistentDataPath);
        GameRun.Click(SScreenLauncher.Inst.m_btPlay);
        Assert.Equal(!music, SDataOptions.Music.Value);
        Assert.Equal(key, binding.m_keyCodes[0]);
        Assert.Equal("Neues Spiel", ButtonText(SScreenHome.Inst.m_btNew));
        Assert.DoesNotContain(Debug.Errors, e => e.Contains("ocalization"));
    }

    [Fact]
    public void TheOldAzertySettingGivesTheAzertyKeysOnThisAndTheNextStarts()
    {
        // The data path returned here is reused for both later starts. The Azerty preference must
        // give Q, Z and A for left, up and heal on the first start and on the second.
        string dataPath = GameRun.Start();
        PlayerPrefs.SetInt("Azerty", 1);
        PlayerPrefs.Save();
        for (int i = 0; i < 2; i++)
        {
            GameRun.Start(dataPath);
            Assert.Equal(KeyCode.Q, SInputs.left.m_keyCodes[0]);
            Assert.Equal(KeyCode.Z, SInputs.up.m_keyCodes[1]);
            Assert.Equal(KeyCode.A, SInputs.heal.m_keyCodes[0]);
            GameRun.Click(SScreenLauncher.Inst.m_btPlay);
            GameRun.Click(SScreenHome.Inst.m_btQuit);
        }
    }
}
