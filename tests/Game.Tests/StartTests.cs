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
