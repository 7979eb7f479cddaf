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
        int2 cell = GameRun.CellNearPlayer(c => c.GetContent() == GItems.dirt);
        SItems.AddToInventory(GItems.iron, 3);
        CUnit monster = SSingleton<SUnits>.Inst.SpawnUnit(GUnits.hound, G.m_player.Pos + new Vector2(8, 0));
        GameRun.Frames(60);
        monster.Damage(7);
        Vector2 pos = monster.Pos;
        float hp = monster.GetHp();
        GameRun.Press(KeyCode.F5);
        Assert.Single(SDataSave.Inst.GetFilesByDate("*.save"));

        SWorld.Inst.DestroyCell(cell, 0);
        SItems.AddToInventory(GItems.iron, 5);
        monster.Pos += new Vector2(0, 10);
        monster.Damage(5);
        Assert.Null(SWorld.Grid[cell.x, cell.y].GetContent());
        GameRun.Press(KeyCode.F8);
        GameRun.Frames(5);

        Assert.True(SGame.Playing);
        Assert.Equal(GItems.dirt, SWorld.Grid[cell.x, cell.y].GetContent());
        Assert.Equal(3, (int)SItems.GetStack(GItems.iron).m_nb);
        CUnit loaded = SUnits.GetUnit(monster.m_id);
        Assert.NotSame(monster, loaded);
        Assert.Same(GUnits.hound, loaded.UDesc);
        Assert.Equal(hp, loaded.GetHp());
        Assert.True((loaded.Pos - pos).magnitude < 0.5f);
    }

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
        GameRun.Click(files[files.Length - 1]);
        Assert.True(SScreenPopup.Inst.IsActive());
        GameRun.Click(SScreenPopup.Inst.m_inputText);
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
        GVars.m_clock = 0.9f - 1f / 600f;
        int nights = GVars.m_nbNightsSurvived;
        GameRun.Frames(90);
        Assert.True(SGame.IsNight());

        GVars.m_clock = 0.1f - 1f / 600f;
        GameRun.Frames(90);
        Assert.False(SGame.IsNight());
        Assert.Equal(nights + 1, GVars.m_nbNightsSurvived);
    }

    [Fact]
    public void AutosaveWritesASaveAtTheChosenPeriodAndNotWhenOff()
    {
        GameRun.StartNewGame();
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
}
