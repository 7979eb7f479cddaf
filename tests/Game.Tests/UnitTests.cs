/*
 * Checks unit movement and combat. Walking stops at a wall, and a jump rises and lands back at the
 * same height. A night spawn reaches and hurts the player, and a turret shoots an aggressive
 * monster in range.
 */
using UnityEngine;
using Xunit;

public class UnitTests
{
    [Fact]
    public void HoldingRightWalksThePlayerRightUntilAWallStopsIt()
    {
        GameRun.StartNewGame();
        int2 p = G.m_player.PosCell;
        int wallX = p.x + 5;
        // Builds a concrete wall 5 cells right of the player from the floor row up, and clears the
        // cells before it 4 high. That gives a free run that must end at the wall.
        for (int y = p.y - 1; y < p.y + 6; y++)
            SWorld.Inst.SetContent(wallX, y, GItems.wallConcrete);
        for (int x = p.x + 1; x < wallX; x++)
            for (int y = p.y; y < p.y + 4; y++)
                SWorld.Inst.SetContent(x, y, null);
        float x0 = G.m_player.Pos.x;

        Input.SetKey(KeyCode.D, true);
        GameRun.Frames(120);
        float xStopped = G.m_player.Pos.x;
        GameRun.Frames(30);
        Input.SetKey(KeyCode.D, false);

        Assert.True(xStopped > x0 + 3);
        // During 30 more frames of pushing, x must stay put, and the collision box's right edge
        // must not pass wallX.
        Assert.Equal(xStopped, G.m_player.Pos.x, 0.01f);
        Assert.True(G.m_player.RectCol.xMax <= wallX);
    }

    [Fact]
    public void JumpingLeavesTheGroundAndLandsAgain()
    {
        GameRun.StartNewGame();
        Assert.True(G.m_player.IsOnGround());
        float y0 = G.m_player.Pos.y, yMax = y0;

        // Leaving the ground must happen within the press itself. Within 120 frames the player
        // must rise over 0.5, then land back within 0.05 of the start height.
        GameRun.Press(KeyCode.Space);
        Assert.False(G.m_player.IsOnGround());
        for (int i = 0; i < 120; i++)
        {
            GameRun.Frames(1);
            yMax = Mathf.Max(yMax, G.m_player.Pos.y);
        }

        Assert.True(yMax > y0 + 0.5f);
        Assert.True(G.m_player.IsOnGround());
        Assert.Equal(y0, G.m_player.Pos.y, 0.05f);
    }

    [Fact]
    public void AtNightASpawnedMonsterReachesAndDamagesThePlayer()
    {
        GameRun.StartNewGame();
        // Setting the clock to 0.98 and stepping frames is what brings the night that the test
        // asserts.
        GVars.m_clock = 0.98f;
        G.m_units.RemoveAll(u => u is CUnitMonster && !(u is CUnitBoss)); // the day's monsters
        G.m_unitsAlreadyKilled.Add(GUnits.firefly);
        float hp = G.m_player.GetHp();

        // Steps up to 2000 frames in blocks of 10, stopping as soon as hp drops.
        for (int i = 0; i < 200 && G.m_player.GetHp() >= hp; i++)
            GameRun.Frames(10);

        Assert.True(SGame.IsNight());
        Assert.True(G.m_player.GetHp() < hp);
        Assert.Contains(G.m_units, u => u is CUnitMonster m && m.IsNightSpawn() && (u.PosCenter - G.m_player.PosCenter).magnitude < 3);
    }

    [Fact]
    public void ATurretShootsAnAggressiveMonsterInRange()
    {
        GameRun.StartNewGame();
        SItems.AddToInventory(GItems.turret360, 1);
        int2 cell = GameRun.PlaceNearPlayer(GItems.turret360);
        var monster = (CUnitMonster)SSingleton<SUnits>.Inst.SpawnUnit(GUnits.firefly, new Vector2(cell.x + 3.5f, cell.y + 2f));
        monster.SetAggressiveAndPropagate(true);
        float hp = monster.GetHp();

        for (int i = 0; i < 120 && monster.GetHp() == hp; i++)
            GameRun.Frames(1);

        Assert.True(monster.GetHp() < hp);
    }
}
