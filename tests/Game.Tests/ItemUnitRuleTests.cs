/*
 * Checks placement, support, power and damage rules, mostly with theories that run one scenario
 * under each input value. Each test rewrites cells near the player with SetContent into a known
 * layout, then adds and selects items. It reads the outcome back from SWorld.Grid, the inventory
 * stacks, unit hp, air or Debug.Errors. The helper NextBlow steps single frames and turns one drop
 * in player hp into the size of a blow; the armor test calls it once with the armor off and once
 * with it on.
 */
using UnityEngine;
using Xunit;

public class ItemUnitRuleTests
{
    [Theory]
    [InlineData("ground", true)]
    [InlineData("air", false)]
    [InlineData("occupied", false)]
    public void AnItemIsPlacedOnlyOnSupportIntoAFreeCell(string cellState, bool placed)
    {
        GameRun.StartNewGame();
        int2 c = G.m_player.PosCell + new int2(2, 0);
        // Ground leaves the target empty over dirt, air leaves it empty over nothing, and occupied
        // fills it with dirt over dirt.
        SWorld.Inst.SetContent(c.x, c.y, cellState == "occupied" ? GItems.dirt : null);
        SWorld.Inst.SetContent(c.x, c.y - 1, cellState == "air" ? null : GItems.dirt);
        SItems.AddToInventory(GItems.turret360, 1);
        GameRun.Select(GItems.turret360);

        GameRun.ClickWorld(new Vector2(c.x + 0.5f, c.y + 0.5f));

        Assert.Equal(placed, SWorld.Grid[c.x, c.y].GetContent() == GItems.turret360);
        // A refused placement must also leave the turret in the inventory, so its stack stays at
        // 1.
        Assert.Equal(placed ? 0 : 1, (int)SItems.GetStack(GItems.turret360).m_nb);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnItemFallsAndDropsWhenTheBlockHoldingItIsDug(bool heldAlsoBySide)
    {
        GameRun.StartNewGame();
        int2 c = G.m_player.PosCell + new int2(2, 0);
        // Empties a block 3 wide and 2 high around the target. After that, only the dirt below,
        // and in one case dirt to the right, can hold the torch.
        for (int x = c.x - 1; x <= c.x + 1; x++)
            for (int y = c.y; y < c.y + 2; y++)
                SWorld.Inst.SetContent(x, y, null);
        SWorld.Inst.SetContent(c.x, c.y - 1, GItems.dirt);
        SWorld.Inst.SetContent(c.x + 1, c.y, heldAlsoBySide ? GItems.dirt : null);
        SWorld.Inst.SetContent(c.x, c.y, GItems.light);

        // Digging the only support drops the torch into the inventory as a stack of 1. With dirt
        // beside it, the torch stays in its cell and no stack appears.
        GameRun.DigWorld(new int2(c.x, c.y - 1), 60);

        Assert.Null(SWorld.Grid[c.x, c.y - 1].GetContent());
        Assert.Equal(heldAlsoBySide ? GItems.light : null, SWorld.Grid[c.x, c.y].GetContent());
        Assert.Equal(heldAlsoBySide, SItems.GetStack(GItems.light) == null);
        if (!heldAlsoBySide)
            Assert.Equal(1, (int)SItems.GetStack(GItems.light).m_nb);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OnlyAWallReplacesAWall(bool wall)
    {
        GameRun.StartNewGame();
        int2 c = G.m_player.PosCell + new int2(2, 0);
        SWorld.Inst.SetContent(c.x, c.y, GItems.wallConcrete);
        CItemCell item = wall ? GItems.wallWood : GItems.dirt;
        // nb comes from the stack that AddToInventory returns, so it also counts any of this item
        // already held, not just the 2 added.
        int nb = (int)SItems.AddToInventory(item, 2).m_nb;
        GameRun.Select(item);

        GameRun.ClickWorld(new Vector2(c.x + 0.5f, c.y + 0.5f));

        Assert.Equal(wall ? item : GItems.wallConcrete, SWorld.Grid[c.x, c.y].GetContent());
        Assert.Equal(wall ? nb - 1 : nb, (int)SItems.GetStack(item).m_nb);
        // Neither the replacement nor the refusal may log an error.
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheMiniaturizorHeldOnABackwallDigsIt()
    {
        GameRun.StartNewGame();
        int2 c = G.m_player.PosCell + new int2(1, 1);
        // The content is cleared and a backwall is set in the same cell through the true argument,
        // so the backwall is the only thing the right button can dig there.
        SWorld.Inst.SetContent(c.x, c.y, null);
        SWorld.Inst.SetContent(c.x, c.y, GItems.backwall, true);

        GameRun.MouseAtWorld(new Vector2(c.x + 0.5f, c.y + 0.5f));
        Input.SetMouseButton(1, true);
        // Right button is held until the backwall is gone, for at most 100 frames.
        for (int i = 0; i < 100 && SWorld.Grid[c.x, c.y].GetBackwall() != null; i++)
            GameRun.Frames(1);
        Input.SetMouseButton(1, false);

        Assert.Null(SWorld.Grid[c.x, c.y].GetBackwall());
    }

    [Fact]
    public void AGeneratorTooWeakForItsLightsPowersNoneOfThem()
    {
        GameRun.StartNewGame();
        int2 c = G.m_player.PosCell + new int2(3, 0);
        for (int x = c.x - 1; x <= c.x + 1; x++)
        {
            SWorld.Inst.SetContent(x, c.y - 1, GItems.dirt);
            SWorld.Inst.SetContent(x, c.y, null);
            SWorld.Inst.SetContent(x, c.y + 1, null);
        }
        // By day, a closed switch joins corners of a sun generator (1) and of a sun light (2) into one network.
        SWorld.Inst.SetContent(c.x, c.y, GItems.elecSwitch);
        // The switch is closed by setting Flag_CustomData0 on its cell directly, not through
        // input.
        SWorld.Grid[c.x, c.y].SetFlag(CCell.Flag_CustomData0);
        SWorld.Inst.SetContent(c.x + 1, c.y, GItems.generatorSun);
        SWorld.Inst.SetContent(c.x, c.y + 1, GItems.lightSun);
        GameRun.Frames(15);
        // The sun light needs 2 but the generator gives 1, so the light gets no power at all
        // instead of a share. An m_elecCons of 2 confirms the network does include the light.
        Assert.False(SWorld.Grid[c.x, c.y + 1].IsPowered());
        Assert.Equal(2, SWorld.Grid[c.x, c.y + 1].m_elecCons);

        // With an electric light swapped in, the light is powered on the same layout, so the
        // earlier failure came from the shortfall and not from the wiring.
        SWorld.Inst.SetContent(c.x, c.y + 1, GItems.elecLight);
        GameRun.Frames(15);
        Assert.True(SWorld.Grid[c.x, c.y + 1].IsPowered());
    }

    [Fact]
    public void AnOverheatedGunStopsFiringUntilItHasCooledDown()
    {
        GameRun.StartNewGame();
        CItem_Weapon gun = GItems.gunLaserGatling;
        SItems.AddToInventory(gun, 1, true);
        GameRun.MouseAtWorld(G.m_player.PosCenter + new Vector2(4, 6));
        Input.SetMouseButton(0, true);
        // Fires continuously until the gun enters cooldown, for at most 900 frames.
        for (int i = 0; i < 900 && !gun.IsInCooldown(); i++)
            GameRun.Frames(1);
        Assert.True(gun.IsInCooldown());

        // TimeLastUse marks the last shot. While cooldown lasts it must not change, even though
        // the button stays down.
        float lastShot = gun.m_vars.TimeLastUse;
        int cooling = 0;
        for (; cooling < 300; cooling++)
        {
            GameRun.Frames(1);
            if (!gun.IsInCooldown())
                break;
            Assert.Equal(lastShot, gun.m_vars.TimeLastUse);
        }
        // Five more frames with the button held let the cooled gun fire again, which moves
        // TimeLastUse forward.
        GameRun.Frames(5);
        Input.SetMouseButton(0, false);

        // By the comment's rates, 1.2 / 0.6 = 2 seconds of cooling. The window of 100 to 299
        // frames rejects a gun that cools at once or never.
        Assert.InRange(cooling, 100, 299); // 1.2 of heat at 0.6 a second
        Assert.True(gun.m_vars.TimeLastUse > lastShot);
    }

    // Hp lost by the player in the frame of the monster's next blow.
    static float NextBlow()
    {
        // Watches for up to 300 frames. A drop under 0.1 is not counted as a blow, and 0 is
        // returned when no blow lands.
        for (int i = 0; i < 300; i++)
        {
            float hp = G.m_player.GetHp();
            GameRun.Frames(1);
            if (G.m_player.GetHp() < hp - 0.1f)
                return hp - G.m_player.GetHp();
        }
        return 0;
    }

    [Fact]
    public void ArmorSwitchedOnLowersTheDamageOfAMonstersBlow()
    {
        GameRun.StartNewGame();
        // Removes every monster except bosses, so the spawned firefly is the only one that can hit
        // the player.
        G.m_units.RemoveAll(u => u is CUnitMonster && !(u is CUnitBoss));
        SItems.AddToInventory(GItems.armorMk3, 1, true);
        var monster = (CUnitMonster)SSingleton<SUnits>.Inst.SpawnUnit(GUnits.fireflyBlack, G.m_player.PosCenter + new Vector2(1, 0));
        monster.SetAggressiveAndPropagate(true);
        int damage = GUnits.fireflyBlack.m_attackDesc.m_damage;

        // The first blow, with the armor off, must equal the attack's m_damage. After
        // ClickBesidePlayer switches the armor on, the next blow is lower by m_customValue; a
        // damage of 10 and a value of 3 would give 7.
        Assert.Equal(damage, NextBlow(), 0.1f);
        GameRun.ClickBesidePlayer();
        Assert.Equal(damage - GItems.armorMk3.m_customValue, NextBlow(), 0.1f);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheShieldAbsorbsTheMonstersFireButNotTheirPhysicalShots(bool fire)
    {
        GameRun.StartNewGame();
        G.m_units.RemoveAll(u => u is CUnitMonster && !(u is CUnitBoss));
        SItems.AddToInventory(GItems.defenseShield, 1, true);
        GameRun.ClickBesidePlayer();
        // The shield is set to its m_customValue, so it starts full whatever it held after
        // switching on. Any absorption then shows as a value below that.
        GItems.defenseShield.m_vars.ShieldValue = GItems.defenseShield.m_customValue;
        CUnit monster = SSingleton<SUnits>.Inst.SpawnUnit(GUnits.fireflyBlack, G.m_player.PosCenter + new Vector2(8, 8));
        float hp = G.m_player.GetHp();

        // One bullet is fired from 2 cells right of the player at its center. Only the bullet
        // type, fire or plain, differs between the two cases.
        SSingleton<SBullets>.Inst.FireBullet(new CAttackDesc(6, 10, 1, 1, 0, 0, fire ? GBullets.monsterFire : GBullets.monster), monster, G.m_player.PosCenter + new Vector2(2, 0), G.m_player.PosCenter);
        GameRun.Frames(30);

        // A fire bullet leaves hp untouched and drains the shield; a plain one hurts the player
        // and leaves the shield full.
        Assert.Equal(fire, G.m_player.GetHp() == hp);
        Assert.Equal(fire, GItems.defenseShield.m_vars.ShieldValue < GItems.defenseShield.m_customValue);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheTeslaTurretShootsOnlyWhenItsCellIsPowered(bool powered)
    {
        GameRun.StartNewGame();
        G.m_units.RemoveAll(u => u is CUnitMonster && !(u is CUnitBoss));
        int2 c = G.m_player.PosCell + new int2(-3, 0);
        // Clears four cells upward, giving the turret a clear line to the firefly spawned three
        // cells above it.
        for (int y = c.y; y < c.y + 4; y++)
            SWorld.Inst.SetContent(c.x, y, null);
        SWorld.Inst.SetContent(c.x, c.y, GItems.turretTesla);
        // The reactor beside the turret is its only power source; in the unpowered case that cell
        // is emptied instead.
        SWorld.Inst.SetContent(c.x - 1, c.y, powered ? GItems.reactor : null);
        var monster = (CUnitMonster)SSingleton<SUnits>.Inst.SpawnUnit(GUnits.fireflyBlack, new Vector2(c.x + 0.5f, c.y + 3));
        monster.SetAggressiveAndPropagate(true);
        float hp = monster.GetHp();

        GameRun.Frames(60);

        Assert.Equal(powered, monster.GetHp() < hp);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void UnderWaterThePlayerRunsOutOfAirAndDrownsUnlessTheBreatherIsOn(bool breather)
    {
        GameRun.StartNewGame();
        G.m_units.RemoveAll(u => u is CUnitMonster && !(u is CUnitBoss));
        if (breather)
        {
            SItems.AddToInventory(GItems.waterBreather, 1, true);
            GameRun.ClickBesidePlayer();
        }
        int2 p = G.m_player.PosCell;
        for (int y = p.y; y < p.y + 4; y++) // a pool: the water stays
        {
            SWorld.Inst.SetContent(p.x - 2, y, GItems.dirt);
            SWorld.Inst.SetContent(p.x + 2, y, GItems.dirt);
        }
        // Only the passable cells between the two dirt walls get water level 1, so solid cells are
        // left as they are.
        for (int x = p.x - 1; x <= p.x + 1; x++)
            for (int y = p.y; y < p.y + 4; y++)
                if (SWorld.Grid[x, y].IsPassable())
                    SWorld.Grid[x, y].m_water = 1;
        GameRun.Frames(60);
        // After 60 frames under water, only the player with the breather still has full air of 1.
        Assert.Equal(breather, G.m_player.GetAir() == 1);

        G.m_player.SetAir(0.02f); // the last breath, not twenty seconds on
        float hp = G.m_player.GetHp();
        // Over the next 150 frames, a player without the breather loses 5 hp or more. With it, air
        // is back to 1 and hp holds.
        GameRun.Frames(150);

        Assert.Equal(breather, G.m_player.GetAir() == 1);
        Assert.Equal(breather, G.m_player.GetHp() > hp - 5);
    }
}
