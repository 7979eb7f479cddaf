/*
 * Tests that run a new game through simulated key presses, clicks and frames. They cover quick
 * save and load, the save screen's list, night counting, autosave, quitting from the pause menu,
 * whether every recipe ingredient can be obtained, and explosives. They count save files with
 * GetFilesByDate("*.save"), and a new game starts with no save files. The checks on list order
 * treat index 0 as the newest file.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void QuickLoadRestoresTheDugCellTheInventoryAndAMonstersPlaceAndHp()
    {
        GameRun.StartNewGame();
        // A dirt cell near the player, dug after the save so that the load must bring it back.
        int2 cell = GameRun.CellNearPlayer(c => c.GetContent() == GItems.dirt);
        SItems.AddToInventory(GItems.iron, 3);
        CUnit monster = SSingleton<SUnits>.Inst.SpawnUnit(GUnits.hound, G.m_player.Pos + new Vector2(8, 0));
        GameRun.Frames(60);
        monster.Damage(7);
        Vector2 pos = monster.Pos;
        float hp = monster.GetHp();
        // F5 makes the quick save, and it must be the only save file.
        GameRun.Press(KeyCode.F5);
        Assert.Single(SDataSave.Inst.GetFilesByDate("*.save"));

        // Each change from here to the load must be undone by the load: the dug cell, the extra
        // iron, and the monster's new position and hp.
        SWorld.Inst.DestroyCell(cell, 0);
        SItems.AddToInventory(GItems.iron, 5);
        monster.Pos += new Vector2(0, 10);
        monster.Damage(5);
        Assert.Null(SWorld.Grid[cell.x, cell.y].GetContent());
        GameRun.Press(KeyCode.F8);
        // Five frames give the F8 load time to finish before the checks.
        GameRun.Frames(5);

        Assert.True(SGame.Playing);
        Assert.Equal(GItems.dirt, SWorld.Grid[cell.x, cell.y].GetContent());
        Assert.Equal(3, (int)SItems.GetStack(GItems.iron).m_nb);
        CUnit loaded = SUnits.GetUnit(monster.m_id);
        // The unit found by the same id is a new object, so the load rebuilt the monster instead
        // of keeping the old one.
        Assert.NotSame(monster, loaded);
        Assert.Same(GUnits.hound, loaded.UDesc);
        Assert.Equal(hp, loaded.GetHp());
        Assert.True((loaded.Pos - pos).magnitude < 0.5f);
    }

    /// <summary>
    /// Reads the save screen's private m_btFiles array by reflection, so a renamed field breaks
    /// these tests. It returns the buttons the screen holds now, so callers fetch it again after
    /// each save or delete.
    /// </summary>
    static CGuiButton[] SaveFileButtons()
    {
        return (CGuiButton[])typeof(SScreenSave).GetField("m_btFiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SScreenSave.Inst);
    }

    [Fact]
    public void ANamedSaveFromThePauseMenuComesFirstAndTheListFollowsOverwriteAndDelete()
    {
        GameRun.StartNewGame();
        GameRun.Press(KeyCode.F5);
        GameRun.Press(KeyCode.Escape);
        Assert.True(SScreenPause.Inst.IsActive());
        GameRun.Click(SScreenPause.Inst.m_btSave);
        CGuiButton[] files = SaveFileButtons();
        // The last button in the list must open the naming popup.
        GameRun.Click(files[files.Length - 1]);
        Assert.True(SScreenPopup.Inst.IsActive());
        GameRun.Click(SScreenPopup.Inst.m_inputText);
        // Types the name after the text field is clicked, and one frame lets the field pick it up.
        Input.inputString = "mine";
        GameRun.Frames(1);
        GameRun.Click(SScreenPopup.Inst.m_btPopinYes);

        FileInfo[] saves = SDataSave.Inst.GetFilesByDate("*.save");
        Assert.Equal(2, saves.Length);
        Assert.Equal("mine", Path.GetFileNameWithoutExtension(saves[0].Name));

        // The list follows each save without reopening: the overwritten quick save comes first.
        GameRun.Click(SaveFileButtons()[1]);
        GameRun.Click(SScreenSave.Inst.m_btSave);
        GameRun.Click(SScreenPopup.Inst.m_btPopinYes);
        // After the overwrite moved the quick save to the top, index 1 is the save named "mine",
        // which this deletes.
        GameRun.Click(SaveFileButtons()[1]);
        GameRun.Click(SScreenSave.Inst.m_btDelete);
        GameRun.Click(SScreenPopup.Inst.m_btPopinYes);
        saves = SDataSave.Inst.GetFilesByDate("*.save");
        Assert.Single(saves);
        Assert.NotEqual("mine", Path.GetFileNameWithoutExtension(saves[0].Name));
    }

    [Fact]
    public void NightComesAndASurvivedNightIsCounted()
    {
        GameRun.StartNewGame();
        // Sets the clock just short of 0.9 so that the 90 frames must carry it into night.
        GVars.m_clock = 0.9f - 1f / 600f;
        int nights = GVars.m_nbNightsSurvived;
        GameRun.Frames(90);
        Assert.True(SGame.IsNight());

        GVars.m_clock = 0.1f - 1f / 600f;
        GameRun.Frames(90);
        Assert.False(SGame.IsNight());
        // Getting through the night adds exactly one to the count.
        Assert.Equal(nights + 1, GVars.m_nbNightsSurvived);
    }

    [Fact]
    public void AutosaveWritesASaveAtTheChosenPeriodAndNotWhenOff()
    {
        GameRun.StartNewGame();
        // A value of 0 turns autosave off, so adding 301 to the simulated time still writes no
        // save.
        SDataOptions.AutosaveFrequency.Value = 0;
        GVars.m_simuTimeD += 301;
        GameRun.Frames(2);
        Assert.Empty(SDataSave.Inst.GetFilesByDate("*.save"));

        SDataOptions.AutosaveFrequency.Value = 1;
        GameRun.Frames(2);
        Assert.Single(SDataSave.Inst.GetFilesByDate("*.save"));
    }

    [Fact]
    public void QuitFromThePauseMenuStopsPlayAndOpensHome()
    {
        GameRun.StartNewGame();
        GameRun.Press(KeyCode.Escape);
        GameRun.Click(SScreenPause.Inst.m_btQuit);

        Assert.False(SGame.Playing);
        Assert.True(SScreenHome.Inst.IsActive());
        Assert.False(SScreenHud.Inst.IsActive());
        GameRun.Frames(5);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ANewWorldHoldsASourceOfEveryRecipeIngredient()
    {
        GameRun.StartNewGame();
        // Sources: the starting kit, recipes, monsters' loot and night drops, and what the world's cells drop when dug.
        var sources = new HashSet<CItem>(SUnits.m_nightDropItems);
        foreach (CItem item in GItems.Items)
            if (SItems.GetStack(item) != null && SItems.GetStack(item).m_nb > 0)
                sources.Add(item);
        foreach (CRecipesGroup g in GRecipeGroups.RecipesGroups)
            foreach (CRecipe r in g.m_recipes)
                sources.Add(r.m_out.m_item);
        foreach (CUnit.CDesc d in GUnits.UDescs)
            if (d is CUnitMonster.CDesc m)
                foreach (CStack s in m.m_loot)
                    sources.Add(s.m_item);
        for (int i = 0; i < G.m_gs.x; i++)
            for (int j = 0; j < G.m_gs.y; j++)
            {
                CItemCell c = SWorld.Grid[i, j].GetContent();
                // An empty cell has no drops. A null result means the cell yields its own content.
                CStack[] drops = c == null ? new CStack[0] : c.GetDroppedItems(new int2(i, j));
                if (drops == null)
                    sources.Add(c);
                else
                    foreach (CStack s in drops)
                        sources.Add(s.m_item);
                if (c is CItem_Plant)
                    sources.Add(GItems.deadPlant);
            }

        foreach (CRecipesGroup g in GRecipeGroups.RecipesGroups)
            foreach (CRecipe r in g.m_recipes)
                foreach (CStack s in new[] { r.m_in1, r.m_in2, r.m_in3 })
                    Assert.True(s.m_item == null || sources.Contains(s.m_item), s.m_item == null ? "" : s.m_item.m_codeName);
    }

    [Fact]
    public void AnExplosiveSetOffBreaksTheOldBasaltBesideIt()
    {
        GameRun.StartNewGame();
        int2 p = G.m_player.PosCell;
        SWorld.Inst.SetContent(p.x + 2, p.y, GItems.lavaOld);
        SItems.AddToInventory(GItems.explosive, 1);
        int2 cell = GameRun.PlaceNearPlayer(GItems.explosive);
        // The explosive must land between the player and the basalt, right beside both.
        Assert.Equal(p.x + 1, cell.x);

        // Aims the mouse at the centre of the explosive's cell, and E sets it off.
        GameRun.MouseAtWorld(new Vector2(cell.x + 0.5f, cell.y + 0.5f));
        GameRun.Press(KeyCode.E);
        GameRun.Frames(2);

        Assert.Null(SWorld.Grid[cell.x, cell.y].GetContent());
        Assert.Null(SWorld.Grid[p.x + 2, p.y].GetContent());
    }
}
