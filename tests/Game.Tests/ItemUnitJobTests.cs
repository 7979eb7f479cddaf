/*
 * Exercises bar items, wiring and units through real key presses, clicks and frame steps. The
 * tests cover a heal key drinking a potion, a jetpack lifting the player, and reactor power
 * reaching a light over a wire or through a closed switch. They also cover a drone following the
 * player and a boss waking when the player enters its detection zone. Each test first rewrites the
 * cells it needs with SetContent, so the result does not hinge on the terrain generated around the
 * spawn point.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemUnitJobTests
{
    [Fact]
    public void TheHealKeyDrinksAPotionFromTheBarAndRestoresHp()
    {
        GameRun.StartNewGame();
        SItems.AddToInventory(GItems.potionHp, 2);
        // Half hp leaves room below the maximum for the quarter-of-max heal that the assertion
        // expects.
        G.m_player.Damage(0.5f * G.m_player.GetHpMax());
        float hp = G.m_player.GetHp();

        GameRun.Press(KeyCode.Q);

        // With a maximum of 100 and hp at 50, the expected hp is 50 + 25 = 75, give or take 0.5.
        // One of the two potions is used up, leaving a stack of 1.
        Assert.Equal(hp + 0.25f * G.m_player.GetHpMax(), G.m_player.GetHp(), 0.5f);
        Assert.Equal(1, (int)SItems.GetStack(GItems.potionHp).m_nb);
    }

    [Fact]
    public void AJetpackSwitchedOnInTheBarLiftsThePlayerWhileUpIsHeld()
    {
        GameRun.StartNewGame();
        int2 p = G.m_player.PosCell;
        // Clears a column 3 cells wide and 12 tall from the player's row upward, so blocks
        // overhead cannot stop the flight.
        for (int x = p.x - 1; x <= p.x + 1; x++)
            for (int y = p.y; y < p.y + 12; y++)
                SWorld.Inst.SetContent(x, y, null);
        SItems.AddToInventory(GItems.jetpack, 1, true);
        // ClickBesidePlayer uses the jetpack selected in the bar, which switches it on.
        GameRun.ClickBesidePlayer();
        GameRun.Frames(150); // switching on empties it: it fills again on the ground
        float y0 = G.m_player.Pos.y;

        Input.SetKey(KeyCode.Space, true);
        GameRun.Frames(90);
        Assert.True(G.m_player.IsJetpackOn());
        GameRun.Frames(90);
        Input.SetKey(KeyCode.Space, false);

        Assert.False(G.m_player.IsOnGround());
        // Being still airborne and more than 8 cells up after 180 held frames shows sustained
        // lift, not a jump.
        Assert.True(G.m_player.Pos.y > y0 + 8);
    }

    [Fact]
    public void AReactorWiredToALightPowersItUntilTheWireIsCutAndThroughASwitch()
    {
        GameRun.StartNewGame();
        int2 p = G.m_player.PosCell;
        // Lays a dirt floor under three cells and clears the player's row. Dirt above only the
        // right cell sets up the reactor and the light to land in the side cells the next
        // assertions expect.
        for (int x = p.x - 1; x <= p.x + 1; x++)
        {
            SWorld.Inst.SetContent(x, p.y - 1, GItems.dirt);
            SWorld.Inst.SetContent(x, p.y, null);
            SWorld.Inst.SetContent(x, p.y + 1, x > p.x ? GItems.dirt : null);
        }
        SItems.AddToInventory(GItems.reactor, 1);
        SItems.AddToInventory(GItems.elecLight, 2);
        SItems.AddToInventory(GItems.electricWire, 1);
        SItems.AddToInventory(GItems.elecSwitch, 1);
        Assert.Equal(new int2(p.x + 1, p.y), GameRun.PlaceNearPlayer(GItems.reactor));
        int2 light = GameRun.PlaceNearPlayer(GItems.elecLight);
        Assert.Equal(new int2(p.x - 1, p.y), light);
        GameRun.Frames(20);
        Assert.False(SWorld.Grid[light.x, light.y].IsPowered());

        // The wire goes on the edge under the player's cell, from the reactor's corner to the light's.
        GameRun.Select(GItems.electricWire);
        // A y of 0.05 puts the click just above the bottom edge of the player's cell. That edge is
        // the top of the cell below, which is why the wire shows up as Flag_HasWireTop on cell p.y
        // - 1.
        Vector2 edge = new Vector2(p.x + 0.5f, p.y + 0.05f);
        GameRun.ClickWorld(edge, 2, 20);
        Assert.True(SWorld.Grid[p.x, p.y - 1].HasFlag(CCell.Flag_HasWireTop));
        Assert.True(SWorld.Grid[light.x, light.y].IsPowered());

        // Clicking the same edge again removes the wire, which cuts the network and leaves the
        // light unpowered.
        GameRun.ClickWorld(edge, 2, 20);
        Assert.False(SWorld.Grid[p.x, p.y - 1].HasFlag(CCell.Flag_HasWireTop));
        Assert.False(SWorld.Grid[light.x, light.y].IsPowered());

        // A switch in the player's cell joins its four corners, two of the reactor's and two of
        // the light's, while E has closed it; a second light above it has two corners there too.
        GameRun.Select(GItems.elecSwitch);
        GameRun.ClickWorld(new Vector2(p.x + 0.5f, p.y + 0.5f), 2, 20);
        GameRun.Select(GItems.elecLight);
        GameRun.ClickWorld(new Vector2(p.x + 0.5f, p.y + 1.5f), 2, 20);
        Assert.Equal(GItems.elecLight, SWorld.Grid[p.x, p.y + 1].GetContent());
        Assert.False(SWorld.Grid[light.x, light.y].IsPowered());
        GameRun.MouseAtWorld(new Vector2(p.x + 0.5f, p.y + 0.5f));
        GameRun.Press(KeyCode.E);
        GameRun.Frames(20);
        Assert.True(SWorld.Grid[light.x, light.y].IsPowered());
        Assert.True(SWorld.Grid[p.x, p.y + 1].IsPowered());
        // The network totals are read from the switch's cell: 20 produced and 2 consumed by the
        // two lights.
        Assert.Equal(20, SWorld.Grid[p.x, p.y].m_elecProd); // each item counts once on the network
        Assert.Equal(2, SWorld.Grid[p.x, p.y].m_elecCons);

        // A second E opens the switch again, splitting the network so the side light loses power.
        GameRun.Press(KeyCode.E);
        GameRun.Frames(20);
        Assert.False(SWorld.Grid[light.x, light.y].IsPowered());
    }

    [Fact]
    public void ADroneUsedFromTheBarFollowsThePlayer()
    {
        GameRun.StartNewGame();
        int2 p = G.m_player.PosCell;
        // Digs a corridor 9 cells wide to the left of the player over a dirt floor, leaving room
        // to walk left and for the drone to follow.
        for (int x = p.x - 8; x <= p.x; x++)
            for (int y = p.y - 1; y < p.y + 5; y++)
                SWorld.Inst.SetContent(x, y, y < p.y ? GItems.dirt : null);
        SItems.AddToInventory(GItems.drone, 1, true);
        GameRun.ClickBesidePlayer();
        // Single also proves that using the drone spawned exactly one drone unit. The stack of 0
        // then shows the item left the inventory.
        CUnit drone = G.m_units.OfType<CUnitDrone>().Single();
        Assert.Equal(0, (int)SItems.GetStack(GItems.drone).m_nb);
        float x0 = drone.Pos.x;

        Input.SetKey(KeyCode.A, true);
        GameRun.Frames(90);
        Input.SetKey(KeyCode.A, false);
        GameRun.Frames(60);

        // After 90 frames walking left and 60 at rest, the drone must be over 2 cells left of its
        // start and within 2.5 of the player.
        Assert.True(drone.Pos.x < x0 - 2);
        Assert.True((drone.PosCenter - G.m_player.PosCenter).magnitude < 2.5f);
    }

    [Fact]
    public void ABossTurnsAggressiveWhenThePlayerEntersItsDetectionZone()
    {
        GameRun.StartNewGame();
        var boss = G.m_units.OfType<CUnitBossCrab>().Single();
        CUnitBoss.CDesc d = boss.UDesc;
        // The first position is at the detection zone's height, 2 cells in from the pursuit zone's
        // left edge. The test expects the boss to stay calm there.
        G.m_player.Pos = new Vector2(d.m_zonePursuit.xMin + 2, d.m_zoneDetect.center.y);
        GameRun.Frames(10);
        Assert.False(boss.IsAggressive());

        // Moving to the detection zone's center must make the boss aggressive within 2 frames, and
        // SUnits must report an aggressive boss too.
        G.m_player.Pos = d.m_zoneDetect.center;
        GameRun.Frames(2);

        Assert.True(boss.IsAggressive());
        Assert.True(SUnits.IsThereABossAggressive());
    }
}
