/*
 * Tests that run a new game for a number of frames and check two physics rules: water flows down
 * into cells dug beneath the sea, and a row of wooden walls held at one end stands at nine cells
 * but breaks at ten.
 */
using UnityEngine;
using Xunit;

public class WaterForceTests
{
    [Fact]
    public void TwoCellsDugUnderTheSeaFillAndTheSeaAboveDrops()
    {
        GameRun.StartNewGame();
        CCell[,] grid = SWorld.Grid;
        int i = 9;
        int top, j;
        do // a column of the sea whose floor is three blocks thick
        {
            i++;
            // Scans down from two cells below the grid top to the first cell that holds water,
            // which is the sea surface.
            for (top = G.m_gs.y - 2; grid[i, top].m_water <= 0; top--) { }
            // Walks down while the cell below holds water, so j is the lowest water cell and j-1
            // is the first floor block.
            for (j = top; grid[i, j - 1].m_water > 0; j--) { }
        } while (!grid[i, j - 1].IsContentBlock() || !grid[i, j - 2].IsContentBlock() || !grid[i, j - 3].IsContentBlock());
        float surface = grid[i, top].m_water;
        // Digs only the top two of the three floor blocks, so the third still holds the water that
        // flows into them.
        SWorld.Inst.DestroyCell(new int2(i, j - 1), 0);
        SWorld.Inst.DestroyCell(new int2(i, j - 2), 0);
        GameRun.Frames(200);

        Assert.True(grid[i, j - 1].m_water > 0.9f && grid[i, j - 2].m_water > 0.9f);
        // The surface cell holds less water than before because some of it moved down into the two
        // dug cells.
        Assert.True(grid[i, top].m_water < surface);
    }

    [Fact]
    public void ARowOfWoodHeldAtOneEndStaysAtNineAndBreaksAtTen()
    {
        GameRun.StartNewGame();
        int x = G.m_player.PosCell.x + 4;
        int y = G.m_player.PosCell.y - 1;
        // Clears a 12 by 5 area to the right of x, so the wood touches nothing but the cell at x.
        for (int i = x + 1; i <= x + 12; i++)
            for (int j = y - 2; j <= y + 2; j++)
                SWorld.Inst.SetContent(i, j, null);
        for (int i = x + 1; i <= x + 9; i++)
            SWorld.Inst.SetContent(i, y, GItems.wallWood);
        GameRun.Frames(20);
        Assert.Equal(GItems.wallWood, SWorld.Grid[x + 9, y].GetContent());

        SWorld.Inst.SetContent(x + 10, y, GItems.wallWood);
        GameRun.Frames(20);
        // The tenth wall brings down the whole row, right back to the first cell next to x.
        Assert.Null(SWorld.Grid[x + 1, y].GetContent());
        Assert.Null(SWorld.Grid[x + 10, y].GetContent());
    }
}
