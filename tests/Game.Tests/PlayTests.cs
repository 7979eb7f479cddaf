/*
 * Checks basic play from a fresh game. The minimapper marks cells as mapped only once it is
 * switched on. The new player stands on ground with free cells above. Dirt dug with the
 * miniaturizor goes to the inventory and can be placed back in the same cell.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
    [Fact]
    public void TheMinimapperOnMapsTheCellsAroundThePlayerAsItMoves()
    {
        GameRun.StartNewGame();
        SItems.AddToInventory(GItems.minimapper);
        GameRun.Select(GItems.minimapper);
        G.m_player.Pos += new Vector2(100, 40); // far from the area mapped around the ship
        GameRun.Frames(30);
        int2 p = G.m_player.PosCell;
        // The cell is read after the 30 frames, so it matches where the player settled after being
        // moved.
        Assert.False(SWorld.Grid[p.x, p.y].HasFlag(CCell.Flag_IsMapped));

        GameRun.ClickBesidePlayer(); // switches it on
        GameRun.Frames(2);
        p = G.m_player.PosCell;
        Assert.True(SWorld.Grid[p.x, p.y].HasFlag(CCell.Flag_IsMapped));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheNewPlayerStandsOnGroundWithAirAbove()
    {
        GameRun.StartNewGame();

        int2 p = G.m_player.PosCell;
        Assert.True(G.m_player.IsOnGround());
        Assert.False(SWorld.Grid[p.x, p.y - 1].IsPassable());
        Assert.True(SWorld.Grid[p.x, p.y].IsPassable());
        Assert.True(SWorld.Grid[p.x, p.y + 1].IsPassable());
    }

    [Fact]
    public void DiggingDirtWithTheMiniaturizorPutsItInTheInventoryAndItCanBePlacedBack()
    {
        GameRun.StartNewGame();
        int2 cell = GameRun.CellNearPlayer(c => c.GetContent() == GItems.dirt);
        Assert.NotEqual(int2.negative, cell);
        // GetStack returns null when no dirt is held, and before counts that as 0.
        int before = SItems.GetStack(GItems.dirt) == null ? 0 : (int)SItems.GetStack(GItems.dirt).m_nb;

        // Digs at the cell for up to 60 frames; its content must be gone and the dirt stack larger
        // than before.
        GameRun.DigWorld(cell, 60);

        Assert.Null(SWorld.Grid[cell.x, cell.y].GetContent());
        Assert.True(SItems.GetStack(GItems.dirt).m_nb > before);

        GameRun.Select(GItems.dirt);
        Assert.Equal(GItems.dirt, SItems.GetItemSelected());
        GameRun.ClickWorld(new Vector2(cell.x + 0.5f, cell.y + 0.5f));

        Assert.Equal(GItems.dirt, SWorld.Grid[cell.x, cell.y].GetContent());
    }
}
