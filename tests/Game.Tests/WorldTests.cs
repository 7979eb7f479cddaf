using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void QuickLoadRestoresTheDugCellAndTheInventory()
    {
        GameRun.StartNewGame();
        int2 cell = GameRun.CellNearPlayer(c => c.GetContent() == GItems.dirt);
        SItems.AddToInventory(GItems.iron, 3);
        GameRun.Press(KeyCode.F5);
        Assert.Single(SDataSave.Inst.GetFilesByDate("*.save"));

        SWorld.Inst.DestroyCell(cell, 0);
        SItems.AddToInventory(GItems.iron, 5);
        Assert.Null(SWorld.Grid[cell.x, cell.y].GetContent());
        GameRun.Press(KeyCode.F8);
        GameRun.Frames(5);

        Assert.True(SGame.Playing);
        Assert.Equal(GItems.dirt, SWorld.Grid[cell.x, cell.y].GetContent());
        Assert.Equal(3, (int)SItems.GetStack(GItems.iron).m_nb);
    }

    [Fact]
    public void ANamedSaveComesFirstAndIsGoneAfterDelete()
    {
        GameRun.StartNewGame();
        SGame.Inst.SaveGame(SDataSave.SaveType.QuickSave);
        System.Threading.Thread.Sleep(20);
        SGame.Inst.SaveGame(SDataSave.SaveType.Named, "mine");

        FileInfo[] files = SDataSave.Inst.GetFilesByDate("*.save");
        Assert.Equal(2, files.Length);
        Assert.Equal("mine", Path.GetFileNameWithoutExtension(files[0].Name));

        SDataSave.Inst.DeleteSave(files[0]);
        Assert.Single(SDataSave.Inst.GetFilesByDate("*.save"));
    }

    [Fact]
    public void AnOptionChangedIsReadBackOnTheNextStart()
    {
        string path = GameRun.Start();
        GameRun.Click(SScreenLauncher.Inst.m_btPlay);
        GameRun.Click(SScreenHome.Inst.m_btOptions);
        bool music = SDataOptions.Music.Value;
        GameRun.Click(SScreenOptions.Inst.m_guiMusic.m_bt);
        GameRun.Click(SScreenOptions.Inst.m_btOk);
        GameRun.Click(SScreenHome.Inst.m_btQuit);

        GameRun.Start(path);
        Assert.Equal(!music, SDataOptions.Music.Value);
    }

    [Fact]
    public void ChoosingALanguageWithoutItsFileKeepsEnglishAndTheScreensWork()
    {
        GameRun.Start();
        GameRun.Click(SScreenLauncher.Inst.m_btPlay);
        GameRun.Click(SScreenHome.Inst.m_btOptions);
        CGuiDropDownList list = SScreenOptions.Inst.m_guiLanguage.m_dropDown;
        GameRun.Click(list);
        Rect entry = (Rect)typeof(CGuiDropDownList).GetMethod("GetEntryRect", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { 1 });
        Input.mousePosition = entry.center * G.m_guiToScreen;
        GameRun.Frames(1);
        Input.SetMouseButton(0, true);
        GameRun.Frames(1);
        Input.SetMouseButton(0, false);
        GameRun.Frames(1);
        Assert.Equal(1, list.m_selection);
        GameRun.Click(SScreenOptions.Inst.m_btOk);

        Assert.Equal("german", SDataOptions.LanguageSelectedInGame);
        Assert.False(SScreenOptions.Inst.IsActive());
        Assert.Equal("Dirt", GItems.dirt.Name);
        GameRun.Click(SScreenHome.Inst.m_btHelp);
        Assert.True(SScreenHelp.Inst.IsActive());
    }
}
