/*
 * Builds every unit descriptor once, as static fields set up when GUnits is first touched: the
 * player, the defense unit, three drone models, the roaming monsters and three bosses. Monster and
 * boss descriptors take their loot items from GItems and, for ranged ones, their bullets from
 * GBullets, so reading these fields also initialises those classes. Nothing here runs logic. The
 * fields are plain mutable statics, so code that reassigns one changes it for every later reader.
 */
using System.Collections.Generic;
using UnityEngine;
using SpaceCraft;

// Unit descriptors. SUnits.OnInit registers every field whose type is a descriptor class (codeName =
// field name, text id "U_" + field name). Speeds in cells per second, sizes in cells.
public class GUnits
{
    /// <summary>
    /// Has no initializer and is never assigned in this class, so it stays null until other code
    /// fills it.
    /// </summary>
    public static List<CUnit.CDesc> UDescs;

    /// <summary>
    /// The player takes four CTile frames after its numbers, while each monster below takes a
    /// single CTilesUnit sheet.
    /// </summary>
    public static CUnitPlayer.CDesc player = new CUnitPlayer.CDesc(6.5f, new Vector2(0.5f, 0.9f), 100,
        new CTile(0, 0, 1, 102, 102), new CTile(1, 0, 1, 102, 102), new CTile(4, 0, 6, 102, 102), new CTile(2, 0, 2, 102, 102));

    public static CUnitDefense.CDesc defense = new CUnitDefense.CDesc(new Vector2(0.8f, 0.8f));

    /// <summary>
    /// The plain drone passes null where the other two pass a CAttackDesc, so it is the only drone
    /// without an attack. All three set the same m_emitLight through an object initializer, which
    /// runs after the constructor.
    /// </summary>
    public static CUnitDrone.CDesc drone = new CUnitDrone.CDesc(8, new Vector2(0.5f, 0.5f), 50, null, GItems.drone, new CTile(0, 0, 2)) { m_emitLight = new Color24(160, 160, 200) };
    /// <summary>
    /// With the attack order given for monsters below, the combat drone hits for 10 per 0.5 of
    /// cooldown at range 8, a damage-to-cooldown ratio of 20. It plays the droneFire sound and uses
    /// no bullet.
    /// </summary>
    public static CUnitDrone.CDesc droneCombat = new CUnitDrone.CDesc(9, new Vector2(0.5f, 0.5f), 80, new CAttackDesc(8, 10, 1, 0.5f, 0, 2, null, "droneFire"), GItems.droneCombat, new CTile(2, 0, 2)) { m_emitLight = new Color24(160, 160, 200) };
    /// <summary>
    /// The war drone raises this to 25 damage per 0.4 cooldown, a ratio of 62.5, at range 10, and
    /// is slightly larger at 0.6 cells.
    /// </summary>
    public static CUnitDrone.CDesc droneWar = new CUnitDrone.CDesc(10, new Vector2(0.6f, 0.6f), 120, new CAttackDesc(10, 25, 1, 0.4f, 0, 3, null, "droneFire"), GItems.droneWar, new CTile(4, 0, 2)) { m_emitLight = new Color24(160, 160, 200) };

    //--- Monsters (tier, speed, size, hp, armor, attack (range, damage, nb, cooldown, knockback own/target, bullet, sound), tiles, loot)
    public static CUnitBird.CDesc fireflyExplosive = new CUnitBird.CDesc(4, 3.5f, new Vector2(0.5f, 0.5f), 20, 0,
        new CAttackDesc(1.2f, 30, 1, 1, 0, 10, null, "monsterHit"), new CTilesUnit("units_fireflies", 0, 3, 2, 2, 0, 1, 1), CStack.CreateList(GItems.energyGem, 1, 0.3f, GItems.unstableGemResidue, 1, 0.5f));
    public static CUnitFish.CDesc fishBlack = new CUnitFish.CDesc(3, 4.5f, new Vector2(0.8f, 0.5f), 70, 3,
        new CAttackDesc(1, 14, 1, 1, 0, 3, null, "monsterHit"), new CTilesUnit("units_fishes", 0, 1, 1, 2, 0, 1, 1), CStack.CreateList(GItems.fish3Regen, 1, 0.5f));
    /// <summary>
    /// Shares the units_bats sheet with bat and differs from it only in the other CTilesUnit
    /// arguments. As tier 3 it has 60 hp and armor 2, against the tier-1 bat's 25 and 0.
    /// </summary>
    public static CUnitBird.CDesc batBlack = new CUnitBird.CDesc(3, 4.5f, new Vector2(0.6f, 0.5f), 60, 2,
        new CAttackDesc(1, 12, 1, 1, 0, 3, null, "monsterHit"), new CTilesUnit("units_bats", 0, 1, 1, 3, 0, 1, 1), CStack.CreateList(GItems.bat2Sonar, 1, 0.5f));
    public static CUnitBird.CDesc lavaBat = new CUnitBird.CDesc(5, 5, new Vector2(0.7f, 0.6f), 110, 6,
        new CAttackDesc(1, 22, 1, 1, 0, 4, null, "monsterHit"), new CTilesUnit("units_lava", 0, 0, 1, 3, 0, 1, 1), CStack.CreateList(GItems.lootLavaBat, 1, 0.5f));
    public static CUnitGround.CDesc lavaAnt = new CUnitGround.CDesc(5, 4, new Vector2(0.9f, 0.6f), 140, 8,
        new CAttackDesc(1, 25, 1, 1, 0, 4, null, "monsterHit"), new CTilesUnit("units_lava", 0, 2, 1, 3, 1, 1, 1), CStack.CreateList(GItems.lootLavaSpider, 1, 0.5f));
    public static CUnitGround.CDesc balrogMini = new CUnitGround.CDesc(5, 3.5f, new Vector2(1, 1.6f), 350, 10,
        new CAttackDesc(1.5f, 35, 1, 1.2f, 0, 6, null, "monsterHit"), new CTilesUnit("units_lava", 0, 4, 1, 3, 1, 1, 1), CStack.CreateList(GItems.lootMiniBalrog, 1, 0.5f));
    public static CUnitBird.CDesc particleBird = new CUnitBird.CDesc(4, 4.5f, new Vector2(0.7f, 0.6f), 90, 4,
        new CAttackDesc(1, 18, 1, 1, 0, 3, null, "monsterHit"), new CTilesUnit("units_particles", 0, 0, 1, 3, 0, 1, 1), CStack.CreateList(GItems.lootParticleBirds, 1, 0.5f));
    public static CUnitBird.CDesc particleBird2 = new CUnitBird.CDesc(5, 5, new Vector2(0.9f, 0.7f), 180, 7,
        new CAttackDesc(1.2f, 28, 1, 1, 0, 4, null, "monsterHit"), new CTilesUnit("units_particles", 0, 2, 1, 3, 0, 1, 1), CStack.CreateList(GItems.lootLargeParticleBirds, 1, 0.5f));
    public static CUnitGround.CDesc particleGround = new CUnitGround.CDesc(4, 3.5f, new Vector2(0.9f, 0.7f), 140, 5,
        new CAttackDesc(1, 20, 1, 1, 0, 4, null, "monsterHit"), new CTilesUnit("units_particles", 0, 4, 1, 3, 1, 1, 1), CStack.CreateList(GItems.lootParticleGround, 1, 0.5f));
    public static CUnitGround.CDesc antClose = new CUnitGround.CDesc(3, 3.5f, new Vector2(0.9f, 0.6f), 80, 3,
        new CAttackDesc(1, 14, 1, 0.8f, 0, 3, null, "monsterHit"), new CTilesUnit("units_ants", 0, 0, 1, 3, 1, 1, 1), CStack.CreateList(GItems.antShell, 1, 0.5f));
    /// <summary>
    /// The only ranged ordinary monster: range 6 instead of about 1, firing GBullets.monster with
    /// the monsterFire sound. For that reach it has lower damage (10 against antClose's 14) and a
    /// longer cooldown (1.5 against 0.8). Both ants drop antShell.
    /// </summary>
    public static CUnitGround.CDesc antDist = new CUnitGround.CDesc(3, 3, new Vector2(0.9f, 0.6f), 60, 2,
        new CAttackDesc(6, 10, 1, 1.5f, 0, 2, GBullets.monster, "monsterFire"), new CTilesUnit("units_ants", 0, 2, 1, 3, 1, 1, 1), CStack.CreateList(GItems.antShell, 1, 0.5f));
    public static CUnitFish.CDesc shark = new CUnitFish.CDesc(3, 5.5f, new Vector2(1.5f, 0.6f), 160, 4,
        new CAttackDesc(1.2f, 22, 1, 1, 0, 5, null, "monsterHit"), new CTilesUnit("units_fishes", 0, 3, 1, 2, 0, 1, 1), CStack.CreateList(GItems.sharkSkin, 1, 0.5f));
    public static CUnitWall.CDesc dwellerBlack = new CUnitWall.CDesc(3, 3.5f, new Vector2(0.8f, 0.8f), 110, 4,
        new CAttackDesc(1, 16, 1, 1, 0, 3, null, "monsterHit"), new CTilesUnit("units_dwellers", 0, 2, 1, 2, 0, 1, 1), CStack.CreateList(GItems.moleShellBlack, 1, 0.5f));
    public static CUnitGround.CDesc houndBlack = new CUnitGround.CDesc(3, 5.5f, new Vector2(1, 0.8f), 120, 4,
        new CAttackDesc(1, 18, 1, 0.9f, 0, 4, null, "monsterHit"), new CTilesUnit("units_hounds", 0, 2, 1, 4, 1, 1, 1), CStack.CreateList(GItems.dogHorn3, 1, 0.5f));
    public static CUnitBird.CDesc bat = new CUnitBird.CDesc(1, 4, new Vector2(0.6f, 0.5f), 25, 0,
        new CAttackDesc(1, 6, 1, 1, 0, 2, null, "monsterHit"), new CTilesUnit("units_bats", 0, 0, 1, 3, 0, 1, 1), CStack.CreateList(GItems.bat3Sonar, 1, 0.3f));
    public static CUnitGround.CDesc hound = new CUnitGround.CDesc(2, 5, new Vector2(1, 0.8f), 50, 1,
        new CAttackDesc(1, 9, 1, 0.9f, 0, 3, null, "monsterHit"), new CTilesUnit("units_hounds", 0, 0, 1, 4, 1, 1, 1), CStack.CreateList(GItems.dogHorn, 1, 0.5f));
    public static CUnitWall.CDesc dweller = new CUnitWall.CDesc(2, 3, new Vector2(0.8f, 0.8f), 45, 1,
        new CAttackDesc(1, 8, 1, 1, 0, 2, null, "monsterHit"), new CTilesUnit("units_dwellers", 0, 0, 1, 2, 0, 1, 1), CStack.CreateList(GItems.moleShell, 1, 0.5f));
    /// <summary>
    /// Three of the four fireflies set m_emitLight after construction, each in its own colour;
    /// fireflyExplosive sets none.
    /// </summary>
    public static CUnitBird.CDesc fireflyRed = new CUnitBird.CDesc(2, 3.5f, new Vector2(0.4f, 0.4f), 35, 1,
        new CAttackDesc(1, 8, 1, 1, 0, 2, null, "monsterHit"), new CTilesUnit("units_fireflies", 0, 1, 2, 2, 0, 1, 1), CStack.CreateList(GItems.lightGem, 1, 0.3f)) { m_emitLight = new Color24(200, 60, 40) };
    public static CUnitBird.CDesc firefly = new CUnitBird.CDesc(1, 3, new Vector2(0.4f, 0.4f), 15, 0,
        new CAttackDesc(1, 4, 1, 1, 0, 1, null, "monsterHit"), new CTilesUnit("units_fireflies", 0, 0, 2, 2, 0, 1, 1), CStack.CreateList(GItems.lightGem, 1, 0.2f)) { m_emitLight = new Color24(200, 200, 80) };
    /// <summary>
    /// Its loot list holds two entries, which shows that CStack.CreateList takes its arguments in
    /// repeating triples, as fireflyExplosive and the crab boss also do.
    /// </summary>
    public static CUnitBird.CDesc fireflyBlack = new CUnitBird.CDesc(3, 4, new Vector2(0.5f, 0.5f), 70, 3,
        new CAttackDesc(1, 14, 1, 1, 0, 3, null, "monsterHit"), new CTilesUnit("units_fireflies", 0, 2, 2, 2, 0, 1, 1), CStack.CreateList(GItems.darkGem, 1, 0.2f, GItems.masterGem, 1, 0.1f)) { m_emitLight = new Color24(90, 40, 160) };
    public static CUnitFish.CDesc fish = new CUnitFish.CDesc(1, 3.5f, new Vector2(0.7f, 0.4f), 20, 0,
        new CAttackDesc(1, 5, 1, 1, 0, 1, null, "monsterHit"), new CTilesUnit("units_fishes", 0, 0, 1, 2, 0, 1, 1), CStack.CreateList(GItems.fish2Regen, 1, 0.5f));

    //--- Bosses, with their zones in world cells (home, detection, pursuit), deep in the world (inside
    // 512 x 512 cells: the crab under the sea side, the dweller lord in the granit, the balrog in the lava layer)
    public static CUnitBossCrab.CDesc bossCrab = new CUnitBossCrab.CDesc(3, 3, new Vector2(3, 2), 2500, 6,
        new CAttackDesc(3, 25, 1, 1.5f, 0, 12, null, "bossCrab"), new CTilesUnit("units_bossCrab", 0, 0, 1, 2, 0, 1, 1, 256), CStack.CreateList(GItems.bossMadCrabMaterial, 1, 1f, GItems.bossMadCrabSonar, 1, 1f),
        new Rect(70, 210, 28, 10), new Rect(50, 200, 68, 30), new Rect(30, 190, 108, 50));
    /// <summary>
    /// Worked zones: home spans x 300 to 328 and y 120 to 130, detection 280 to 348 and 110 to 140,
    /// pursuit 260 to 368 and 100 to 150. All three are centred on (314, 125), each wider than the
    /// one before. With attack range 14 and GBullets.monster it fights from a distance, unlike the
    /// crab's bulletless range 3.
    /// </summary>
    public static CUnitBossDweller.CDesc bossDweller = new CUnitBossDweller.CDesc(4, 2.5f, new Vector2(3, 2.5f), 3500, 8,
        new CAttackDesc(14, 15, 1, 0.6f, 0, 5, GBullets.monster, "bossDweller"), new CTilesUnit("units_bossDweller", 0, 0, 1, 2, 0, 1, 1, 256), CStack.CreateList(GItems.lootDwellerLord, 1, 1f),
        new Rect(300, 120, 28, 10), new Rect(280, 110, 68, 30), new Rect(260, 100, 108, 50));
    /// <summary>
    /// Its zones still nest (x 400 to 428, 380 to 448, 370 to 458) but are not centred alike: their
    /// vertical centres are 36, 37.5 and 39.5. It is the only unit firing GBullets.monsterFire,
    /// with the shortest cooldown here, 0.3. Like the other bosses it passes a ninth CTilesUnit
    /// argument, 256.
    /// </summary>
    public static CUnitBossBalrog.CDesc bossBalrog = new CUnitBossBalrog.CDesc(5, 3, new Vector2(2, 4.5f), 5000, 10,
        new CAttackDesc(8, 25, 1, 0.3f, 0, 6, GBullets.monsterFire, "balrogFire"), new CTilesUnit("units_bossBalrog", 0, 0, 1, 2, 0, 1, 1, 256), CStack.CreateList(GItems.lootBalrog, 1, 1f),
        new Rect(400, 30, 28, 12), new Rect(380, 20, 68, 35), new Rect(370, 12, 88, 55));
}
