/*
 * Tests of game rules at the edges of the flow: saving refused during the intro, loading a
 * missing, old or partly unknown save, the name popup of a new save, Back and OK on the options
 * screen, and text ids that are missing. Like FlowJobTests, they drive the game through GameRun
 * and use its Field helper to read private lists. Two tests change shared static state for one
 * save, either the build number or an item's code name, and set it back before asserting. The
 * second does this in a finally block, so an exception during loading cannot leave the item
 * renamed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowRuleTests
{
    static int IronNb()
    {
        // This throws if the player holds no iron, since GetStack then gives null, as the
        // unknown-item test expects for wood.
        return (int)SItems.GetStack(GItems.iron).m_nb;
    }

    [Fact]
    public void DuringTheIntroSavingIsRefusedWithAMessageOrSilently()
    {
        GameRun.Start();
        GameRun.Click(SScreenLauncher.Inst.m_btPlay);
        GameRun.Click(SScreenHome.Inst.m_btNew);
        GameRun.Click(SScreenChooseDifficulty.Inst.m_btStart);
        // The game is started by hand, and frames stop as soon as Playing turns true, so the
        // checks below run while CinematicNoUINorSave still holds.
        for (int i = 0; i < 500 && !SGame.Playing; i++)
            GameRun.Frames(1);
        Assert.True(SGame.CinematicNoUINorSave);
        var messages = FlowJobTests.Field<List<SScreenMessages.CGuiMessage>>(SScreenMessages.Inst, "m_guiMessages");
        int n = messages.Count;

        // CheckSave(false) refuses without a message, and F5 must do the same: the message count
        // is unchanged and no .save file is written.
        Assert.False(SGame.Inst.CheckSave(false));
        GameRun.Press(KeyCode.F5);
        Assert.Equal(n, messages.Count);
        Assert.Empty(SDataSave.Inst.GetFilesByDate("*.save"));

        // With the default argument, the refusal adds a red "You can't save now." message.
        Assert.False(SGame.Inst.CheckSave());
        Assert.Equal("You can't save now.", messages.Last().m_text);
        Assert.Equal(SScreenMessages.MessageType.Red, messages.Last().m_type);
    }

    [Fact]
    public void AMissingSaveLeavesTheGameAsItWas()
    {
        GameRun.StartNewGame();
        SItems.AddToInventory(GItems.iron, 3);
        Vector2 pos = G.m_player.Pos;
        // Loading a save name that does not exist must keep the running game: after two frames it
        // is still playing, with the same iron count and the same position.
        SGame.Inst.LoadGame("none");
        GameRun.Frames(2);
        Assert.True(SGame.Playing);
        Assert.Equal(3, IronNb());
        Assert.Equal(pos, G.m_player.Pos);
    }

    [Fact]
    public void ASaveFromBeforeBuild265ReadsItsSeventeenBarSlotsAndTheRestAfterThem()
    {
        GameRun.StartNewGame();
        SItems items = SSingleton<SItems>.Inst;
        SItems.AddToInventory(GItems.iron, 4, false, false);
        SItems.SetItemToBar(SItems.GetStack(GItems.iron), 16);
        int build = G.m_versionBuild;
        // This builds a save as build 264 would: the bar is cut to its old 17 slots and the build
        // number lowered only for the save. Iron sits in slot 16, the last of the old slots, so
        // reading the wrong number of bar slots would shift the iron's slot and the data read
        // after the bar.
        items.m_itemsBarStacks = items.m_itemsBarStacks.Take(17).ToArray(); // the bar of the old builds
        G.m_versionBuild = 264;
        SGame.Inst.SaveGame(SDataSave.SaveType.Named, "old");
        G.m_versionBuild = build;
        // The bar is replaced by an empty array of ItemsBarNb slots, so the iron's slot can only
        // come back from the save.
        items.m_itemsBarStacks = new CStack[SItems.ItemsBarNb];
        Vector2 pos = G.m_player.Pos;

        SGame.Inst.LoadGame("old");

        // The iron count, its bar slot, the selected miniaturizorMK1 and the player position must
        // all match the save, with no error logged.
        Assert.Equal(4, IronNb());
        Assert.Equal(16, SItems.GetItemBarSlot(SItems.GetStack(GItems.iron)));
        Assert.Equal(GItems.miniaturizorMK1, SItems.GetItemSelected());
        Assert.Equal(pos, G.m_player.Pos);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ASaveWithAnItemNoLongerKnownLoadsTheOthersWithTheirOwnValuesAndSavesAgain()
    {
        GameRun.StartNewGame();
        SItems.AddToInventory(GItems.wood, 2, false, false);
        SItems.AddToInventory(GItems.iron, 4, false, false);
        // Wood and iron get different Heating values, and a wood pickup is dropped three units
        // above the player. Renaming wood's m_codeName after the save then leaves the saved wood
        // entries matching no known item when loaded.
        GItems.wood.m_vars.Heating = 1;
        GItems.iron.m_vars.Heating = 7;
        SItems.CreatePickup(GItems.wood, 1, G.m_player.Pos + Vector2.up * 3, false);
        SGame.Inst.SaveGame(SDataSave.SaveType.Named, "old");
        string codeName = GItems.wood.m_codeName;
        GItems.wood.m_codeName = "removed since";
        try
        {
            SGame.Inst.LoadGame("old");
        }
        finally
        {
            GItems.wood.m_codeName = codeName;
        }

        // Wood must be gone from the inventory and leave no pickup with a null item. Iron keeps
        // its 4 units and its own Heating of 7, not wood's 1. A second save must then log no
        // error.
        Assert.Null(SItems.GetStack(GItems.wood));
        Assert.Equal(4, IronNb());
        Assert.Equal(7, GItems.iron.m_vars.Heating);
        Assert.DoesNotContain(SItems.Pickups, p => p.m_item == null);
        SGame.Inst.SaveGame(SDataSave.SaveType.Named, "again");
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ReturnOnTheNewSavePopupSavesOnlyWhenANameIsTyped()
    {
        GameRun.StartNewGame();
        // Escape opens the pause screen, its Save button opens the file list, and the last file
        // button is clicked to start a new save.
        GameRun.Press(KeyCode.Escape);
        GameRun.Click(SScreenPause.Inst.m_btSave);
        CGuiButton[] files = FlowJobTests.Field<CGuiButton[]>(SScreenSave.Inst, "m_btFiles");
        GameRun.Click(files[files.Length - 1]);

        // Return with no name typed must leave the popup open and write no file.
        GameRun.Press(KeyCode.Return);
        Assert.True(SScreenPopup.Inst.IsActive());
        Assert.Empty(SDataSave.Inst.GetFilesByDate("*.save"));

        // Input.inputString is fed for one frame so the typed name reaches the popup before
        // Return. The single saved file must then be named mine.
        Input.inputString = "mine";
        GameRun.Frames(1);
        GameRun.Press(KeyCode.Return);
        Assert.Equal("mine", Path.GetFileNameWithoutExtension(SDataSave.Inst.GetFilesByDate("*.save").Single().Name));
    }

    [Fact]
    public void OptionsBackDiscardsDisplayEditsAndOkAppliesThem()
    {
        GameRun.Start();
        GameRun.Click(SScreenLauncher.Inst.m_btPlay);
        bool full = Screen.fullScreen;
        int vsync = QualitySettings.vSyncCount;
        GameRun.Click(SScreenHome.Inst.m_btOptions);
        // Both display toggles are flipped and then Back is pressed. Fullscreen, the stored
        // Fullscreen option and the stored VSync option must all keep their earlier values, and
        // VSync is compared as vSyncCount != 0.
        GameRun.Click(SScreenOptions.Inst.m_guiFullscreen.m_bt);
        GameRun.Click(SScreenOptions.Inst.m_guiVSync.m_bt);
        GameRun.Click(SScreenOptions.Inst.m_btBack);

        Assert.Equal(full, Screen.fullScreen);
        Assert.Equal(full, SDataOptions.Fullscreen.Value);
        Assert.Equal(vsync != 0, SDataOptions.VSync.Value);

        GameRun.Click(SScreenHome.Inst.m_btOptions);
        // This time only fullscreen is flipped and OK pressed. Fullscreen changes while vSyncCount
        // stays as it was, which also shows that the earlier Back left no VSync edit waiting.
        GameRun.Click(SScreenOptions.Inst.m_guiFullscreen.m_bt);
        GameRun.Click(SScreenOptions.Inst.m_btOk);
        Assert.Equal(!full, Screen.fullScreen);
        Assert.Equal(vsync, QualitySettings.vSyncCount);
    }

    [Fact]
    public void AMissingTextIdReadsAsADashAndLogsAWarning()
    {
        GameRun.Start();

        // A missing id gives "-" both from a plain lookup and from the overload taking a bool and
        // a number, and each id logs its own warning naming it as not found.
        Assert.Equal("-", SLoc.GetText("NO_SUCH_TEXT"));
        Assert.Equal("-", SLoc.GetText("NO_SUCH_NUMBER", false, 3f));
        Assert.Contains(Debug.Warnings, w => w.Contains("'NO_SUCH_TEXT' not found"));
        Assert.Contains(Debug.Warnings, w => w.Contains("'NO_SUCH_NUMBER' not found"));
    }
}
