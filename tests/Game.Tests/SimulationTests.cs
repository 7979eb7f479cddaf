/*
 * Runs the world simulation to check light and plant growth. A torch lights a dark room walled
 * with dirt, and its light goes when it is dug. A pine grows in daylight, while one buried 20
 * cells down dies without growing.
 */
using UnityEngine;
using Xunit;

public class SimulationTests
{
    [Fact]
    public void ATorchLightsTheCellsAroundItInADarkRoomUntilItIsDug()
    {
        GameRun.StartNewGame();
        int2 p = G.m_player.PosCell;
        // Fills everything with dirt except a room 9 wide and 4 high around the player.
        for (int x = p.x - 8; x <= p.x + 8; x++)
            for (int y = p.y; y <= p.y + 7; y++)
                if (Mathf.Abs(x - p.x) > 4 || y > p.y + 3)
                    SWorld.Inst.SetContent(x, y, GItems.dirt);
        SItems.AddToInventory(GItems.light, 1);
        GameRun.Frames(30);
        int2 above = new int2(p.x, p.y + 3);
        Assert.True(SWorld.Grid[above.x, above.y].Light < 15);

        int2 torch = GameRun.PlaceNearPlayer(GItems.light);
        GameRun.Frames(10);
        Assert.True(SWorld.Grid[above.x, above.y].Light > 100);

        GameRun.DigWorld(torch, 30);
        Assert.Null(SWorld.Grid[torch.x, torch.y].GetContent());
        Assert.True(SWorld.Grid[above.x, above.y].Light < 15);
    }

    [Fact]
    public void APinePlantedInDaylightGrowsTallerAndOneInTheDarkDiesUngrown()
    {
        GameRun.StartNewGame();
        int2 p = G.m_player.PosCell;
        int2 dark = new int2(p.x, p.y - 20);
        SWorld.Inst.SetContent(dark.x, dark.y + 1, null);
        SWorld.Inst.SetContent(dark.x, dark.y, GItems.treePine);
        SItems.AddToInventory(GItems.treePine, 1);
        int2 pine = GameRun.PlaceNearPlayer(GItems.treePine);

        // A time scale of 10 makes the 200 frames cover ten times their normal game time, which is
        // when growth is checked.
        Time.timeScale = 10;
        GameRun.Frames(200);

        Assert.Equal(GItems.treePine, SWorld.Grid[pine.x, pine.y + 1].GetContent());
        Assert.False(SWorld.Grid[pine.x, pine.y].HasDeadPlant());
        Assert.Null(SWorld.Grid[dark.x, dark.y + 1].GetContent());
        Assert.True(SWorld.Grid[dark.x, dark.y].HasDeadPlant());
    }
}
