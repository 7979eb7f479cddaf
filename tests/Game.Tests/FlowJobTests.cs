/*
 * End-to-end tests that drive the game through GameRun's clicks, key presses and frames, from the
 * launcher through Home, the difficulty choice, loading, save and load, an inventory drag, the
 * ship AI's opening lines, the rocket and the Home links. Each then checks the state of the screen
 * singletons and the game variables. Field reads private instance fields by reflection so a test
 * can check values such as tooltip state or file button arrays, and FlowRuleTests uses it too.
 * StartAtHome and SaveAndRestartAtHome build the shared starting points. FramesWhile advances
 * frames while a condition holds, with a cap so that a stuck condition fails at the next assertion
 * instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class FlowJobTests
{
    /// <summary>
    /// Only non-public instance fields on the object's runtime type are searched, so a private
    /// field declared in a base class is not found. A wrong name makes GetField give null and the
    /// GetValue call throw NullReferenceException, and a wrong T throws InvalidCastException.
    /// </summary>
    public static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    /// <summary>
    /// The path goes to GameRun.Start unchanged, and null is the default. SaveAndRestartAtHome
    /// passes Application.persistentDataPath so the new start uses the folder the earlier game
    /// saved into. Clicking Play on the launcher is the step that reaches Home.
    /// </summary>
    static void StartAtHome(string path = null)
    {
        GameRun.Start(path);
        GameRun.Click(SScreenLauncher.Inst.m_btPlay);
    }

    /// <summary>
    /// The condition is checked before every frame, so no frame runs if it is already false. After
    /// 500 frames the loop stops without failing, which leaves the caller's next assertion to
    /// report the problem.
    /// </summary>
    static void FramesWhile(System.Func<bool> test)
    {
        for (int i = 0; i < 500 && test(); i++)
            GameRun.Frames(1);
    }

    [Fact]
    public void BackLeavesTheDifficultyChoiceAndHardGivesAHardGame()
    {
        StartAtHome();
        GameRun.Click(SScreenHome.Inst.m_btNew);
        // Back must do two things: hide the difficulty screen and bring Home back, so both are
        // asserted.
        GameRun.Click(SScreenChooseDifficulty.Inst.m_btBack);
        Assert.False(SScreenChooseDifficulty.Inst.IsActive());
        Assert.True(SScreenHome.Inst.IsActive());

        GameRun.Click(SScreenHome.Inst.m_btNew);
        GameRun.Click(SScreenChooseDifficulty.Inst.m_btHard);
        GameRun.Click(SScreenChooseDifficulty.Inst.m_btStart);
        // Playing turns true only after the loading frames have run, so the difficulty and HP are
        // read only once play has begun.
        FramesWhile(() => !SGame.Playing);

        // Hard is expected to be stored as difficulty 2 and to leave the player's maximum HP at
        // three quarters of UDesc.m_hpMax. For example, a base of 100 must give 75.
        Assert.Equal(2, GVars.m_difficulty);
        Assert.Equal(G.m_player.UDesc.m_hpMax * 0.75f, G.m_player.GetHpMax());
    }

    [Fact]
    public void TheLoadingScreenShowsTheGenerationPercentRising()
    {
        StartAtHome();
        GameRun.Click(SScreenHome.Inst.m_btNew);
        GameRun.Click(SScreenChooseDifficulty.Inst.m_btStart);
        var percents = new List<int>();
        while (SScreenLoading.Inst.IsActive())
        {
            // Every frame the loading text must read "Loading... N%", then a line break, then at
            // least one non-space character. One frame that does not match fails the test at once.
            Match m = Regex.Match(SScreenLoading.Inst.m_txtLoading.m_str.ToString(), @"^Loading\.\.\. (\d+)%\n\S");
            Assert.True(m.Success);
            percents.Add(int.Parse(m.Groups[1].Value));
            GameRun.Frames(1);
        }

        // More than 20 distinct values show that the percent is updated over many frames.
        // Comparing the list with its sorted copy shows it never goes down, for example 0, 3, 3, 7
        // … 98. The last frame before the screen closes must show 98.
        Assert.True(percents.Distinct().Count() > 20);
        Assert.Equal(percents.OrderBy(p => p), percents);
        Assert.Equal(98, percents.Last());
        Assert.True(SGame.Playing);
    }

    /// <summary>A game with 7 iron saved (quick or named), then a new start at Home in the same folder.</summary>
    static void SaveAndRestartAtHome(string name)
    {
        GameRun.StartNewGame();
        SItems.AddToInventory(GItems.iron, 7);
        // A null name takes the quick-save key F5; any other name makes a named save.
        if (name == null)
            GameRun.Press(KeyCode.F5);
        else
            SGame.Inst.SaveGame(SDataSave.SaveType.Named, name);
        // The assertion checks that the restart stopped at Home with no game running, so the load
        // that follows starts from an empty game.
        StartAtHome(Application.persistentDataPath);
        Assert.False(SGame.Playing);
    }

    [Fact]
    public void LoadOnHomeOpensTheLoadListAndLoadsTheChosenSave()
    {
        SaveAndRestartAtHome("mine");
        GameRun.Click(SScreenHome.Inst.m_btLoad);
        Assert.True(SScreenSave.Inst.IsActive());
        // The same SScreenSave serves both saving and loading. Opened from Home, its main button
        // must read Load, and this is read from the private m_text.
        Assert.Equal("Load", Field<string>(SScreenSave.Inst.m_btSave, "m_text"));
        // The first entry of the private file list is chosen, and the main button then confirms
        // the load.
        GameRun.Click(Field<CGuiButton[]>(SScreenSave.Inst, "m_btFiles")[0]);
        GameRun.Click(SScreenSave.Inst.m_btSave);

        Assert.True(SGame.Playing);
        Assert.False(SScreenHome.Inst.IsActive());
        // Seven iron shows that the saved inventory came back, not a fresh game.
        Assert.Equal(7, (int)SItems.GetStack(GItems.iron).m_nb);
    }

    [Fact]
    public void TheQuickLoadKeyOnHomeLoadsTheQuickSave()
    {
        SaveAndRestartAtHome(null);
        // F8 must load the quick save directly from Home, with no list shown.
        GameRun.Press(KeyCode.F8);

        Assert.True(SGame.Playing);
        Assert.Equal(7, (int)SItems.GetStack(GItems.iron).m_nb);
    }

    [Fact]
    public void AStockItemDraggedToABarSlotGoesThereAndShowsItsTooltip()
    {
        GameRun.StartNewGame();
        CStack wood = SItems.AddToInventory(GItems.wood, 5, false, false); // materials come first in the stock
        GameRun.Press(KeyCode.F2);
        Assert.True(SScreenInventory.Inst.IsOpen());
        // The stock list can hold hidden entries, so the visible one bound to this wood stack is
        // taken. Bar slot 9 is the drop target.
        CGuiItem stock = Field<List<CGuiItem>>(SScreenInventory.Inst, "m_guiStockItems").First(g => g.IsVisible() && g.m_stack == wood);
        CGuiItem slot = Field<List<CGuiItem>>(SScreenInventory.Inst, "m_guiBarItems")[9];

        // GUI coordinates are scaled by G.m_guiToScreen to give the screen position written to
        // Input.mousePosition.
        Input.mousePosition = stock.GetCenter() * G.m_guiToScreen;
        var clock = System.Diagnostics.Stopwatch.StartNew(); // the tooltip waits 0.5 s of real time
        // Frames run until the tooltip shows or 2 seconds of wall time pass. The 0.5 s lower bound
        // checked next confirms that the delay was really waited, so this test always takes at
        // least half a second.
        while (clock.Elapsed.TotalSeconds < 2 && !Field<bool>(SScreenTooltip.Inst, "m_isShown"))
            GameRun.Frames(1);
        Assert.True(clock.Elapsed.TotalSeconds > 0.5);
        Assert.True(Field<bool>(SScreenTooltip.Inst, "m_isShown"));
        Assert.Equal("Wood", Field<string>(SScreenTooltip.Inst, "m_strTitle"));

        // The drag is press, move, release, with two frames after each step so each change gets
        // frames of its own before the next one.
        Input.SetMouseButton(0, true);
        GameRun.Frames(2);
        Input.mousePosition = slot.GetCenter() * G.m_guiToScreen;
        GameRun.Frames(2);
        Input.SetMouseButton(0, false);
        GameRun.Frames(2);

        // Success means the wood stack is now assigned to bar slot 9.
        Assert.Equal(9, SItems.GetItemBarSlot(wood));
    }

    [Fact]
    public void TheShipAITellsItsFirstSentencesInTurnAfterTheIntro()
    {
        GameRun.StartNewGame();
        // Two frames after the start only AI_10 has been told and its "Hello!" text shown. AI_20
        // must then follow with no input within FramesWhile's 500 frames, and its text must
        // appear.
        GameRun.Frames(2);
        Assert.Equal(new[] { "AI_10" }, GVars.m_aiSentencesTold);
        Assert.Contains("Hello!", Field<string>(SScreenHudWorld.Inst, "m_shipText"));

        FramesWhile(() => GVars.m_aiSentencesTold.Count < 2);
        Assert.Equal(new[] { "AI_10", "AI_20" }, GVars.m_aiSentencesTold);
        Assert.Contains("Monsters", Field<string>(SScreenHudWorld.Inst, "m_shipText"));
    }

    [Fact]
    public void UsingTheRocketTopStartsTheEndOnlyOnceTheRocketIsComplete()
    {
        GameRun.StartNewGame();
        // A column is built one cell to the right of the player: rocketTop at y+1, five rocketTank
        // cells from y down to y-4, and dirt at y-5. With the player at (10, 20), the top is at
        // (11, 21), the tanks run from (11, 20) to (11, 16), and the dirt is at (11, 15).
        int2 p = G.m_player.PosCell;
        int x = p.x + 1;
        SWorld.Inst.SetContent(x, p.y + 1, GItems.rocketTop);
        for (int k = 1; k <= 5; k++)
            SWorld.Inst.SetContent(x, p.y + 1 - k, GItems.rocketTank);
        SWorld.Inst.SetContent(x, p.y - 5, GItems.dirt);
        // The mouse is placed at the centre of the top cell, so E acts on the rocket top.
        GameRun.MouseAtWorld(new Vector2(x + 0.5f, p.y + 1.5f));
        int messages = SScreenMessages.Inst.GetNbMessages();

        // With dirt where the engine belongs, the use must be refused: rocket prep does not start
        // and exactly one message is added.
        GameRun.Press(KeyCode.E);
        Assert.False(SGame.IsRocketPrepOrLaunch());
        Assert.Equal(messages + 1, SScreenMessages.Inst.GetNbMessages());

        // Once an engine replaces the dirt, the same key starts rocket prep, and the player still
        // has control at this stage.
        SWorld.Inst.SetContent(x, p.y - 5, GItems.rocketEngine);
        GameRun.Press(KeyCode.E);
        Assert.True(SGame.IsRocketPrep());
        Assert.False(SGame.CinematicPlayerNoControl);
    }

    [Fact]
    public void HomeLinksOpenTheirAddresses()
    {
        StartAtHome();
        // Only logs made after each click are counted, so each link must log exactly one "-
        // OpenURL: http" line. The final count of four different lines means no two links open the
        // same address.
        foreach (CGuiButton link in new[] { SScreenHome.Inst.m_txtInfosLink1, SScreenHome.Inst.m_txtInfosLink2, SScreenHome.Inst.m_txtInfosLink3, SScreenHome.Inst.m_txtInfosLink4 })
        {
            int logs = Debug.Logs.Count;
            GameRun.Click(link);
            Assert.Single(Debug.Logs.Skip(logs), l => l.StartsWith("- OpenURL: http"));
        }
        Assert.Equal(4, Debug.Logs.Where(l => l.StartsWith("- OpenURL: ")).Distinct().Count());
    }
}
