/*
 * Checks the start sequence. Without the store client, the game logs its error and stops before
 * the launcher; otherwise the launcher lists every screen resolution. StartDataTests then checks
 * that texts, mods and each supported language load without localization or Lua errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void WithoutTheStoreClientTheStartShowsTheErrorAndGoesNoFurther()
    {
        GameRun.Start(storeClient: false);

        Assert.Contains(Debug.Logs, l => l.Contains("Steam not initialized"));
        Assert.False(SScreenLauncher.Inst.IsActive());
        Assert.DoesNotContain(Debug.Logs, l => l.Contains("- Init application"));
    }

    [Fact]
    public void BehindTheGateTheLauncherListsTheResolutions()
    {
        GameRun.Start();

        Assert.True(SScreenLauncher.Inst.IsActive());
        Assert.Equal(Screen.resolutions.Length, SScreenLauncher.Inst.m_btResolution.m_texts.Count);
        Assert.Empty(Debug.Errors);
    }
}

public class StartDataTests
{
    [Fact]
    public void TheStartLoadsTextsAndModsWithoutErrors()
    {
        GameRun.Start();
        GameRun.Click(SScreenLauncher.Inst.m_btPlay);

        // Matching "ocalization" catches messages whether the word starts with a capital or not;
        // "lua" and "Lua" are both listed for the same reason.
        Assert.DoesNotContain(Debug.Errors, e => e.Contains("ocalization") || e.Contains("lua") || e.Contains("Lua"));
        Assert.Contains("(build " + G.m_versionBuild + ")", SScreenHome.Inst.m_txtVersion.m_str.ToString());
        Assert.True(G.m_versionBuild >= 265);
        Assert.Equal("Dirt", GItems.dirt.Name);
        Assert.NotEqual("-", GItems.dirt.Desc);
        CSound jump = SAudio.Get("jump");
        Assert.NotNull(jump);
        Assert.Equal("Solo", jump.m_mod);
    }

    [Fact]
    public void EveryLanguageOfTheListLoadsWithoutAMissingText()
    {
        GameRun.Start();
        // Names are read at every second index, so the array holds two entries per language and
        // only the first one is set and checked.
        for (int i = 0; i < SLoc.m_supportedLanguageNames.Length; i += 2)
        {
            SDataOptions.LanguageSelectedInGame = SLoc.m_supportedLanguageNames[i];
            SLoc.ReloadLanguage();
            Assert.Equal(SLoc.m_supportedLanguageNames[i], SLoc.GetLanguage());
        }
        Assert.DoesNotContain(Debug.Errors, e => e.Contains("ocalization"));
        Assert.DoesNotContain(Debug.Warnings, w => w.Contains("ocalization"));
    }
}
