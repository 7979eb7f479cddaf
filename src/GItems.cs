/*
 * Builds the item catalogue as static fields, each made through small factory helpers that fill in
 * shared arguments. T wraps a tile coordinate, and Mat, Ore and Plant fix constant arguments. Life
 * fixes every life-condition argument except light, water and minerals. Elec sets power and
 * outlets, and Rev marks a defense reversible. C# runs static initializers in textual order, so a
 * field can take only earlier fields as arguments; an item moved above something it uses would
 * receive null. Attacks refer to the shared descriptors in GBullets.
 */
using System.Collections.Generic;
using UnityEngine;
using SpaceCraft;

/// <summary>
/// Item table. SItems.OnInit registers every static field whose type is a strict subclass of
/// CItem, in declaration order, under its field name (texts "I_name"). Fields are initialised in
/// order: deadPlant and the minerals must come before the plants, wood before the trees.
/// Minerals' hpMax is compared to the miniaturizors' damage (m_customValue): MK1 100, MK2 200,
/// MK3 400, MK4 800, MK5 1600; above that only explosions dig (basalt).
/// </summary>
public class GItems
{
    /// <summary>
    /// Declared without an initializer, so it is null until assigned. Its type is
    /// List&lt;CItem&gt;, not a CItem subclass, so it is not itself registered as an item.
    /// </summary>
    public static List<CItem> Items;

    //---- Materials
    public static CItem_Material deadPlant = Mat(0, 0, 0x6b5a3a);
    public static CItem_Material wood = Mat(1, 0, 0x8a5a2b);
    public static CItem_Material woodGranit = Mat(2, 0, 0x4a4a58);
    public static CItem_Material metalScrap = Mat(3, 0, 0x8c8c8c);
    public static CItem_Material bloodyFlesh1 = Mat(4, 0, 0xb02020);
    public static CItem_Material bloodyFlesh2 = Mat(5, 0, 0x901818);
    public static CItem_Material bloodyFlesh3 = Mat(6, 0, 0x701010);
    public static CItem_Material dogHorn = Mat(7, 0, 0xe0d8c0);
    public static CItem_Material dogHorn3 = Mat(8, 0, 0x303030);
    public static CItem_Material moleShell = Mat(9, 0, 0x806040);
    public static CItem_Material moleShellBlack = Mat(10, 0, 0x202020);
    public static CItem_Material antShell = Mat(11, 0, 0xa03010);
    public static CItem_Material bat2Sonar = Mat(12, 0, 0x9070a0);
    public static CItem_Material bat3Sonar = Mat(13, 0, 0x503070);
    public static CItem_Material fish2Regen = Mat(14, 0, 0x60a0d0);
    public static CItem_Material fish3Regen = Mat(15, 0, 0x3060a0);
    /// <summary>
    /// Materials fill tile row 0 from column 0 to 15, then continue on row 1 from column 0.
    /// </summary>
    public static CItem_Material sharkSkin = Mat(0, 1, 0x708090);
    public static CItem_Material bossMadCrabSonar = Mat(1, 1, 0xd06030);
    public static CItem_Material bossMadCrabMaterial = Mat(2, 1, 0xe07040);
    public static CItem_Material masterGem = Mat(3, 1, 0xffe060);
    public static CItem_Material unstableGemResidue = Mat(4, 1, 0x80ff40);
    public static CItem_Material lootMiniBalrog = Mat(5, 1, 0xff6020);
    public static CItem_Material lootBalrog = Mat(6, 1, 0xff3000);
    public static CItem_Material lootDwellerLord = Mat(7, 1, 0x6040c0);
    public static CItem_Material lootLavaBat = Mat(8, 1, 0xc04020);
    public static CItem_Material lootLavaSpider = Mat(9, 1, 0xe05010);
    public static CItem_Material lootParticleBirds = Mat(10, 1, 0x80ffd0);
    public static CItem_Material lootLargeParticleBirds = Mat(11, 1, 0x40ffb0);
    public static CItem_Material lootParticleGround = Mat(12, 1, 0x60e0a0);

    //---- Minerals (dirt is replaceable; ores can be found by the metal detector)
    public static CItem_MineralDirt dirt = new CItem_MineralDirt(T(0, 0), null, 30, 0x7a5a3a, GSurfaces.dirt, new CLifeConditions(0, 1024, 100, 255, 0, 0.5f, 0, 1));
    /// <summary>
    /// Checked against the miniaturizors' damage: rock at 60 is within MK1's 100, while granit and
    /// crystal at 300 are above MK2's 200 and within MK3's 400.
    /// </summary>
    public static CItem_Mineral rock = new CItem_Mineral(T(1, 0), null, 60, 0x707480, GSurfaces.rock);
    public static CItem_Mineral rockFlying = new CItem_Mineral(T(2, 0), null, 250, 0x9098b0, GSurfaces.rockFlying);
    public static CItem_Mineral granit = new CItem_Mineral(T(3, 0), null, 300, 0x4a4a58, GSurfaces.granit);
    public static CItem_Mineral crystal = new CItem_Mineral(T(4, 0), null, 300, 0x60a0b0, GSurfaces.crystal);
    /// <summary>
    /// lava at 3000 and lavaOld at 5000 are above MK5's 1600. By the table rule, only explosions
    /// dig them.
    /// </summary>
    public static CItem_Mineral lava = new CItem_Mineral(T(5, 0), null, 3000, 0x3a3030, GSurfaces.lava) { m_light = new Color24(60, 20, 0) };
    public static CItem_Mineral lavaOld = new CItem_Mineral(T(6, 0), null, 5000, 0x2a2020, GSurfaces.lavaOld);
    public static CItem_Mineral organicRock = new CItem_Mineral(T(7, 0), null, 400, 0x602020, GSurfaces.organic);
    public static CItem_Mineral organicRockDefense = new CItem_Mineral(T(8, 0), null, 500, 0x802828, GSurfaces.organic);
    public static CItem_Mineral organicRockDefenseLead = new CItem_Mineral(T(9, 0), null, 600, 0x903030, GSurfaces.organic);
    /// <summary>
    /// organicRockHeart at 1500 is above MK4's 800 and within MK5's 1600. It also sets a light, as
    /// lava does.
    /// </summary>
    public static CItem_Mineral organicRockHeart = new CItem_Mineral(T(10, 0), null, 1500, 0xd04040, GSurfaces.organic) { m_light = new Color24(120, 20, 20) };
    /// <summary>
    /// Ore marks the mineral as metal-detectable and adds an optional light. Ores use tile row 1,
    /// columns 0 to 14, and the gems continue on row 2.
    /// </summary>
    public static CItem_Mineral coal = Ore(0, 1, 80, 0x202020, GSurfaces.rock);
    public static CItem_Mineral iron = Ore(1, 1, 80, 0xa07060, GSurfaces.rock);
    public static CItem_Mineral copper = Ore(2, 1, 120, 0xc07030, GSurfaces.rock);
    public static CItem_Mineral gold = Ore(3, 1, 150, 0xffd040, GSurfaces.rock);
    public static CItem_Mineral aluminium = Ore(4, 1, 180, 0xc0c8d0, GSurfaces.rock);
    public static CItem_Mineral rockGaz = Ore(5, 1, 200, 0x80a060, GSurfaces.rock);
    /// <summary>
    /// uranium at 500 is above MK3's 400 and within MK4's 800, while titanium and crystalBlack at
    /// 700 sit in the same band.
    /// </summary>
    public static CItem_Mineral uranium = Ore(6, 1, 500, 0x60ff30, GSurfaces.granit);
    public static CItem_Mineral titanium = Ore(7, 1, 700, 0xd0d0e0, GSurfaces.granit);
    public static CItem_Mineral crystalBlack = Ore(8, 1, 700, 0x202830, GSurfaces.crystal);
    public static CItem_Mineral crystalLight = Ore(9, 1, 600, 0xa0f0ff, GSurfaces.crystal, new Color24(100, 160, 180));
    /// <summary>
    /// These ores use the lava surface, yet at 1000 to 1500 hp they stay within MK5's reach, unlike
    /// lava itself.
    /// </summary>
    public static CItem_Mineral thorium = Ore(10, 1, 1000, 0x506040, GSurfaces.lava);
    public static CItem_Mineral sulfur = Ore(11, 1, 1000, 0xe0e040, GSurfaces.lava);
    public static CItem_Mineral lightonium = Ore(12, 1, 1200, 0xfff0a0, GSurfaces.lava, new Color24(200, 180, 100));
    public static CItem_Mineral diamonds = Ore(13, 1, 1500, 0xe0ffff, GSurfaces.lava);
    public static CItem_Mineral sapphire = Ore(14, 1, 1500, 0x2040ff, GSurfaces.organic);
    /// <summary>
    /// lightGem has rock's hp of 60, so MK1 digs it. darkGem at 600 needs the same band as uranium.
    /// </summary>
    public static CItem_Mineral lightGem = Ore(0, 2, 60, 0xffff80, GSurfaces.rock, new Color24(120, 120, 60));
    public static CItem_Mineral energyGem = Ore(1, 2, 150, 0x40ff80, GSurfaces.rock, new Color24(40, 120, 60));
    public static CItem_Mineral darkGem = Ore(2, 2, 600, 0x400060, GSurfaces.crystal);

    //---- Plants (on the listed minerals) and trees
    public static CItem_Plant flowerBlue = Plant(0, 0x4060ff, Life(150, 255, 0, 0.5f, dirt));
    /// <summary>
    /// flowerWhite and flowerBlue have disjoint light ranges. A cell above with light 100 suits
    /// neither, while fernRed accepts any light from 0 to 255.
    /// </summary>
    public static CItem_Plant flowerWhite = Plant(1, 0xffffff, Life(0, 80, 0, 0.5f, rock, granit));
    public static CItem_Plant fernRed = Plant(2, 0xc03020, Life(0, 255, 0, 0.5f, dirt, rock));
    public static CItem_Plant blackGrass = Plant(3, 0x202020, Life(0, 60, 0, 0.5f, rock, granit));
    public static CItem_Plant blackMushroom = Plant(4, 0x302030, Life(0, 40, 0, 0.5f, granit, crystal));
    /// <summary>
    /// The water plants need a water level from 0.5 up to 10, which dry-land plants capped at 0.5
    /// cannot share. waterCoral raises the minimum to 0.8.
    /// </summary>
    public static CItem_Plant waterBush = Plant(5, 0x20a060, Life(0, 255, 0.5f, 10, dirt, rock));
    public static CItem_Plant waterCoral = Plant(6, 0xff6080, Life(0, 255, 0.8f, 10, rock));
    public static CItem_Plant waterLight = Plant(7, 0x60ffff, Life(0, 255, 0.5f, 10, dirt, rock), new Color24(60, 140, 140));
    public static CItem_Plant skyBush = Plant(8, 0xa0c0ff, Life(100, 255, 0, 0.5f, rockFlying));
    /// <summary>
    /// bushGranit is a tree whose tile T(9, 2) falls in the plant columns between skyBush (8) and
    /// lavaFlower (10). It yields woodGranit, declared earlier.
    /// </summary>
    public static CItem_Tree bushGranit = new CItem_Tree(T(9, 2), null, 100, 0x606070, Life(0, 255, 0, 0.5f, granit), woodGranit, 2, 0, T(0, 2), T(1, 2), T(2, 2), T(3, 2));
    /// <summary>
    /// lavaFlower builds its conditions directly instead of through Life. It uses the same fixed
    /// values except a third flag of true, grows on lava, and accepts water from 0 to 10.
    /// </summary>
    public static CItem_Plant lavaFlower = Plant(10, 0xff8000, new CLifeConditions(0, 1024, 0, 255, 0, 10, 0, 1, true, true, true, lava), new Color24(120, 60, 0));
    /// <summary>
    /// Trees take the wood item they yield, so wood must precede them. The tree takes a count (5
    /// for the pine, 4 for treeWater) and four tiles on one row.
    /// </summary>
    public static CItem_Tree treePine = new CItem_Tree(T(0, 3), null, 100, 0x306020, Life(100, 255, 0, 0.5f, dirt), wood, 5, 0, T(0, 0), T(1, 0), T(2, 0), T(3, 0));
    public static CItem_Tree treeWater = new CItem_Tree(T(1, 3), null, 100, 0x206060, Life(0, 255, 0.5f, 10, dirt, rock), wood, 4, 0, T(0, 1), T(1, 1), T(2, 1), T(3, 1));

    //---- Walls
    public static CItem_Wall backwall = new CItem_Wall(T(0, 0), null, 40, 0x504030, CItem_Wall.Type.Backwall);
    public static CItem_Wall wallWood = new CItem_Wall(T(1, 0), null, 80, 0x9a6a3b, CItem_Wall.Type.Wall, 1000, 8000);
    public static CItem_Wall wallConcrete = new CItem_Wall(T(2, 0), null, 150, 0x909090, CItem_Wall.Type.Wall, 2000, 16000);
    public static CItem_Wall wallIronSupport = new CItem_Wall(T(3, 0), null, 150, 0x806050, CItem_Wall.Type.Wall, 500, 24000);
    public static CItem_Wall wallReinforced = new CItem_Wall(T(4, 0), null, 300, 0x707888, CItem_Wall.Type.Wall, 2000, 40000);
    /// <summary>
    /// The door takes a second tile, T(6, 0), so wallComposite continues at column 7.
    /// </summary>
    public static CItem_Wall wallDoor = new CItem_Wall(T(5, 0), null, 150, 0x707888, CItem_Wall.Type.Door, 1000, 16000, T(6, 0));
    public static CItem_Wall wallComposite = new CItem_Wall(T(7, 0), null, 600, 0x505868, CItem_Wall.Type.Wall, 2000, 80000);
    public static CItem_Wall wallCompositeSupport = new CItem_Wall(T(8, 0), null, 500, 0x60a0b0, CItem_Wall.Type.Wall, 500, 120000);
    public static CItem_Wall wallCompositeLight = new CItem_Wall(T(9, 0), null, 400, 0xd0f0ff, CItem_Wall.Type.Wall, 300, 60000) { m_light = new Color24(160, 200, 220) };
    /// <summary>
    /// Platforms sit on tile row 1, at columns 0 and 4.
    /// </summary>
    public static CItem_Wall platform = new CItem_Wall(T(0, 1), null, 40, 0x9a6a3b, CItem_Wall.Type.Platform);
    public static CItem_Wall platformSteel = new CItem_Wall(T(4, 1), null, 120, 0x808890, CItem_Wall.Type.Platform);

    //---- Machines (m_electricValue: > 0 produces, < 0 consumes, 255 the variable output of logic)
    public static CItem_MachineAutoBuilder autoBuilderMK1 = new CItem_MachineAutoBuilder(T(0, 0), null);
    public static CItem_MachineAutoBuilder autoBuilderMK2 = new CItem_MachineAutoBuilder(T(1, 0), null);
    public static CItem_MachineAutoBuilder autoBuilderMK3 = new CItem_MachineAutoBuilder(T(2, 0), null);
    public static CItem_MachineAutoBuilder autoBuilderMK4 = new CItem_MachineAutoBuilder(T(3, 0), null);
    public static CItem_MachineAutoBuilder autoBuilderMK5 = new CItem_MachineAutoBuilder(T(4, 0), null);
    public static CItem_MachineAutoBuilder autoBuilderUltimate = new CItem_MachineAutoBuilder(T(5, 0), null);
    /// <summary>
    /// light and lightSticky are not passed through Elec, so they set no electric value or outlets
    /// here. They differ in anchor and light.
    /// </summary>
    public static CItem_Machine light = new CItem_Machine(T(0, 1), null, 10, 0xffc060, CItemCell.Anchor.Everywhere_Small) { m_light = new Color24(230, 180, 100) };
    public static CItem_Machine lightSticky = new CItem_Machine(T(2, 1), null, 10, 0x80ffff, CItemCell.Anchor.Everyside_Small) { m_light = new Color24(100, 200, 200) };
    /// <summary>
    /// lightSun draws 2 and elecLight draws 1.
    /// </summary>
    public static CItem_Machine lightSun = Elec(new CItem_Machine(T(4, 1), null, 50, 0xffffc0, CItemCell.Anchor.Everywhere_Small) { m_light = new Color24(255, 255, 200) }, -2);
    public static CItem_Machine elecLight = Elec(new CItem_Machine(T(6, 1), null, 50, 0xffe080, CItemCell.Anchor.Everywhere_Small) { m_light = new Color24(200, 180, 120) }, -1);
    /// <summary>
    /// Producers: generatorSun gives 1, generatorWater 3 with variable power, and the reactor 20,
    /// the largest value here.
    /// </summary>
    public static CItem_Machine generatorSun = Elec(new CItem_Machine(T(0, 2), null, 100, 0x4060a0), 1);
    public static CItem_Machine generatorWater = Elec(new CItem_Machine(T(2, 2), null, 150, 0x406080) { m_electricVariablePower = true }, 3);
    public static CItem_Machine waterPump = Elec(new CItem_Machine(T(4, 2), null, 150, 0x405070), -1);
    public static CItem_Machine reactor = Elec(new CItem_Machine(T(6, 2), null, 800, 0x40ff40) { m_light = new Color24(60, 160, 60) }, 20);
    /// <summary>
    /// Because Elec is generic, the field keeps the type CItem_MachineTeleport while the teleport
    /// draws 5.
    /// </summary>
    public static CItem_MachineTeleport teleport = Elec(new CItem_MachineTeleport(T(8, 2), null, 300, 0x8040ff, CItemCell.Anchor.Bottom_Small) { m_isActivable = true, m_isModeChangeable = true }, -5);
    /// <summary>
    /// The wire is not passed through Elec and keeps its constructor's electric settings.
    /// </summary>
    public static CItem_MachineWire electricWire = new CItem_MachineWire(T(0, 3), null);
    /// <summary>
    /// Switches, the relay and the cross have value 0, so they neither produce nor consume, and all
    /// four outlets are open.
    /// </summary>
    public static CItem_Machine elecSwitch = Elec(new CItem_Machine(T(2, 3), null, 50, 0x808080, CItemCell.Anchor.Everywhere_Small) { m_isActivable = true }, 0);
    public static CItem_Machine elecSwitchPush = Elec(new CItem_Machine(T(4, 3), null, 50, 0x808080, CItemCell.Anchor.Everywhere_Small) { m_isActivable = true }, 0);
    public static CItem_Machine elecSwitchRelay = Elec(new CItem_Machine(T(6, 3), null, 50, 0x808080), 0);
    public static CItem_Machine elecCross = Elec(new CItem_Machine(T(7, 3), null, 50, 0x808080, CItemCell.Anchor.Everywhere_Small), 0);
    public static CItem_Machine elecSignal = Elec(new CItem_Machine(T(8, 3), null, 50, 0xff4040, CItemCell.Anchor.Everywhere_Small), -1);
    /// <summary>
    /// Logic outlets combine corner bits. 3 = 1 + 2 opens only the right corners, an output with no
    /// input (clock, water sensor). 11 = 1 + 2 + 8 adds below-left, one input (toggle, delay, NOT).
    /// 15 opens both left inputs (AND, OR, XOR).
    /// </summary>
    public static CItem_Machine elecClock = Elec(new CItem_Machine(T(0, 4), null, 50, 0x808080), 255, 3);
    public static CItem_Machine elecToggle = Elec(new CItem_Machine(T(1, 4), null, 50, 0x808080), 255, 11);
    public static CItem_Machine elecDelay = Elec(new CItem_Machine(T(2, 4), null, 50, 0x808080), 255, 11);
    public static CItem_Machine elecWaterSensor = Elec(new CItem_Machine(T(3, 4), null, 50, 0x808080), 255, 3);
    public static CItem_Machine elecNOT = Elec(new CItem_Machine(T(4, 4), null, 50, 0x808080), 255, 11);
    public static CItem_Machine elecAND = Elec(new CItem_Machine(T(5, 4), null, 50, 0x808080), 255, 15);
    public static CItem_Machine elecOR = Elec(new CItem_Machine(T(6, 4), null, 50, 0x808080), 255, 15);
    public static CItem_Machine elecXOR = Elec(new CItem_Machine(T(7, 4), null, 50, 0x808080), 255, 15);
    // A defense that detects no monster: set off by the player (use), it blows up with the ground around it.
    public static CItem_Defense explosive = new CItem_Defense(T(8, 4), null, 20, 0xff4000, 0.1f, 0, 360, new CAttackDesc(3, 10000, 1), null) { m_isActivable = true, m_displayRangeOnCells = true };
    /// <summary>
    /// The three rocket parts share hp 1000, and only the top is activable.
    /// </summary>
    public static CItem_Machine rocketTop = new CItem_Machine(T(0, 5), null, 1000, 0xe0e0e0) { m_isActivable = true };
    public static CItem_Machine rocketTank = new CItem_Machine(T(1, 5), null, 1000, 0xe0e0e0);
    public static CItem_Machine rocketEngine = new CItem_Machine(T(2, 5), null, 1000, 0xe0e0e0);

    //---- Defenses (attack: range, damage, bullets per shot, cooldown, knockback own/target, bullet, sound)
    public static CItem_Defense turret360 = new CItem_Defense(T(0, 0), null, 200, 0x808080, 8, 0, 360, new CAttackDesc(8, 10, 1, 0.5f, 0, 1, GBullets.turret, "turret"), T(0, 1));
    /// <summary>
    /// Rev is applied only to the defenses whose two numbers before the attack are a narrow
    /// symmetric pair such as -45, 45. The 0, 360 turrets are not marked.
    /// </summary>
    public static CItem_Defense turretGatling = Rev(new CItem_Defense(T(1, 0), null, 300, 0x808080, 10, -45, 45, new CAttackDesc(10, 8, 1, 0.15f, 0, 0.5f, GBullets.turret, "turret"), T(1, 1)));
    /// <summary>
    /// Both reparators pass no bullet and no sound.
    /// </summary>
    public static CItem_Defense turretReparator = new CItem_Defense(T(2, 0), null, 200, 0x40c040, 5, 0, 360, new CAttackDesc(5, 10, 1, 1, 0, 0), T(2, 1));
    public static CItem_Defense turretHeavy = Rev(new CItem_Defense(T(3, 0), null, 500, 0x606060, 14, -30, 30, new CAttackDesc(14, 40, 1, 1, 0, 4, GBullets.rocket, "rocket"), T(3, 1)));
    public static CItem_Defense turretReparatorMK2 = new CItem_Defense(T(4, 0), null, 400, 0x40e040, 7, 0, 360, new CAttackDesc(7, 25, 1, 1, 0, 0), T(4, 1));
    /// <summary>
    /// The mine has cooldown 0 and the strongest target knockback among the defenses, 10.
    /// </summary>
    public static CItem_Defense turretMine = new CItem_Defense(T(5, 0), null, 50, 0xa04000, 1, 0, 360, new CAttackDesc(3, 100, 1, 0, 0, 10), null);
    public static CItem_Defense turretSpikes = new CItem_Defense(T(6, 0), null, 400, 0x909090, 1, 0, 360, new CAttackDesc(1, 15, 1, 0.5f, 0, 2), null);
    /// <summary>
    /// The anchor set in the initializer replaces whatever the constructor assigned, because
    /// initializers run after the constructor.
    /// </summary>
    public static CItem_Defense turretCeiling = new CItem_Defense(T(7, 0), null, 300, 0x6080a0, 12, 180, 360, new CAttackDesc(12, 30, 1, 0.4f, 0, 1, GBullets.turretLaser, "laser"), T(7, 1)) { m_anchor = CItemCell.Anchor.Everyside_Small };
    public static CItem_Defense turretLaser = Rev(new CItem_Defense(T(8, 0), null, 400, 0xff4040, 16, -45, 45, new CAttackDesc(16, 35, 1, 0.3f, 0, 0.5f, GBullets.turretLaser, "laser"), T(8, 1)));
    /// <summary>
    /// Elec accepts a defense because CItem_Defense satisfies its CItemCell constraint. Tesla draws
    /// 2 and makes 3 hits per shot with no bullet.
    /// </summary>
    public static CItem_Defense turretTesla = Elec(new CItem_Defense(T(9, 0), null, 400, 0x4080ff, 6, 0, 360, new CAttackDesc(6, 40, 3, 0.8f, 0, 2), null), -2);
    public static CItem_Defense turretFlame = Rev(new CItem_Defense(T(10, 0), null, 600, 0xff8000, 8, -30, 30, new CAttackDesc(8, 15, 1, 0.08f, 0, 0, GBullets.flamethrower), T(10, 1)));
    /// <summary>
    /// It has the largest range (20) and damage (120) of the defenses.
    /// </summary>
    public static CItem_Defense turretParticles = new CItem_Defense(T(11, 0), null, 800, 0x80ffd0, 20, 0, 360, new CAttackDesc(20, 120, 1, 0.6f, 0, 3, GBullets.turretParticles, "laser"), T(11, 1));

    //---- Devices (group, passive, custom value: damage of the miniaturizors, heal fraction of
    //     potions, armor, light radius, range, shield...)
    public static CItem_Device miniaturizorMK1 = new CItem_Device(T(0, 0), null, "Miniaturizor", false, 100);
    public static CItem_Device miniaturizorMK2 = new CItem_Device(T(1, 0), null, "Miniaturizor", false, 200);
    public static CItem_Device miniaturizorMK3 = new CItem_Device(T(2, 0), null, "Miniaturizor", false, 400);
    public static CItem_Device miniaturizorMK4 = new CItem_Device(T(3, 0), null, "Miniaturizor", false, 800);
    public static CItem_Device miniaturizorMK5 = new CItem_Device(T(4, 0), null, "Miniaturizor", false, 1600);
    /// <summary>
    /// Both potions share the PotionHP group and differ only in healed fraction, 0.25 against 0.6.
    /// </summary>
    public static CItem_Device potionHp = new CItem_Device(T(0, 1), null, "PotionHP", false, 0.25f) { m_isConsummable = true, m_cooldown = 1 };
    public static CItem_Device potionHpBig = new CItem_Device(T(1, 1), null, "PotionHP", false, 0.6f) { m_isConsummable = true, m_cooldown = 1 };
    /// <summary>
    /// These timed potions set a duration, which potionHp and potionHpBig leave out.
    /// </summary>
    public static CItem_Device potionHpRegen = new CItem_Device(T(2, 1), null, "PotionHPRegen", false, 1) { m_isConsummable = true, m_cooldown = 1, m_duration = 60 };
    public static CItem_Device potionCritics = new CItem_Device(T(3, 1), null, "PotionCritics", false) { m_isConsummable = true, m_cooldown = 1, m_duration = 120 };
    public static CItem_Device potionArmor = new CItem_Device(T(4, 1), null, "PotionArmor", false, 5) { m_isConsummable = true, m_cooldown = 1, m_duration = 120 };
    public static CItem_Device potionSpeed = new CItem_Device(T(5, 1), null, "PotionSpeed", false, 1.4f) { m_isConsummable = true, m_cooldown = 1, m_duration = 120 };
    /// <summary>
    /// The armor values 2, 4 and 7 go with the armor tiles 0, 1 and 2.
    /// </summary>
    public static CItem_Device armorMk1 = new CItem_Device(T(0, 2), null, "Armor", true, 2) { m_armorTileId = 0 };
    public static CItem_Device armorMk2 = new CItem_Device(T(1, 2), null, "Armor", true, 4) { m_armorTileId = 1 };
    public static CItem_Device armorMk3 = new CItem_Device(T(2, 2), null, "Armor", true, 7) { m_armorTileId = 2 };
    /// <summary>
    /// The flashlight value grows from 6 to 10 with MK2.
    /// </summary>
    public static CItem_Device flashLight = new CItem_Device(T(3, 2), null, "FlashLight", true, 6);
    public static CItem_Device flashLightMK2 = new CItem_Device(T(4, 2), null, "FlashLight", true, 10);
    public static CItem_Device minimapper = new CItem_Device(T(5, 2), null, "Minimapper", true);
    public static CItem_Device jetpack = new CItem_Device(T(6, 2), null, "Jetpack", true, 0);
    public static CItem_Device waterBreather = new CItem_Device(T(7, 2), null, "WaterBreather", true);
    public static CItem_Device defenseShield = new CItem_Device(T(8, 2), null, "Shield", true, 100);
    /// <summary>
    /// These two devices pass only a tile, with no group or value.
    /// </summary>
    public static CItem_Device effeilGlasses = new CItem_Device(T(0, 3), null);
    public static CItem_Device waterDetector = new CItem_Device(T(1, 3), null);
    public static CItem_Device metalDetector = new CItem_Device(T(2, 3), null, "MetalDetector", false, 40) { m_cooldown = 5 };
    /// <summary>
    /// The cooldown of 90 is three times the duration of 30.
    /// </summary>
    public static CItem_Device invisibilityDevice = new CItem_Device(T(3, 3), null, "Invisibility", false) { m_cooldown = 90, m_duration = 30 };
    /// <summary>
    /// The three drones share the Drone group and are told apart by value: 0, 1 and 2.
    /// </summary>
    public static CItem_Device drone = new CItem_Device(T(4, 3), null, "Drone", false, 0) { m_isConsummable = true, m_cooldown = 1 };
    public static CItem_Device droneCombat = new CItem_Device(T(5, 3), null, "Drone", false, 1) { m_isConsummable = true, m_cooldown = 1 };
    public static CItem_Device droneWar = new CItem_Device(T(6, 3), null, "Drone", false, 2) { m_isConsummable = true, m_cooldown = 1 };

    //---- Weapons (attack: range, damage, bullets per shot, cooldown, knockback own/target, bullet, sound; heat per shot)
    public static CItem_Weapon gunShotgun = new CItem_Weapon(T(0, 0), null, new CAttackDesc(12, 8, 6, 0.6f, 2, 3, GBullets.shotgun, "gun"), 0.25f);
    /// <summary>
    /// Firing at its cooldown of 0.1, ten shots add 0.6 heat.
    /// </summary>
    public static CItem_Weapon gunMachineGun = new CItem_Weapon(T(1, 0), null, new CAttackDesc(16, 9, 1, 0.1f, 0, 1, GBullets.gun, "gun"), 0.06f);
    public static CItem_Weapon gunLaser = new CItem_Weapon(T(2, 0), null, new CAttackDesc(20, 15, 1, 0.25f, 0, 0, GBullets.laser, "laser"), 0.12f);
    public static CItem_Weapon gunSnipe = new CItem_Weapon(T(3, 0), null, new CAttackDesc(35, 60, 1, 1, 3, 5, GBullets.snipe, "gun"), 0.4f);
    public static CItem_Weapon gunRocket = new CItem_Weapon(T(4, 0), null, new CAttackDesc(25, 50, 1, 1, 4, 8, GBullets.rocket, "rocket"), 0.5f);
    public static CItem_Weapon gunMegaSnipe = new CItem_Weapon(T(5, 0), null, new CAttackDesc(45, 150, 1, 1.2f, 4, 8, GBullets.megaSnipe, "gun"), 0.45f);
    public static CItem_Weapon gunZF0 = new CItem_Weapon(T(6, 0), null, new CAttackDesc(25, 25, 1, 0.2f, 0, 1, GBullets.zf0bullet, "laser"), 0.1f);
    /// <summary>
    /// Its cooldown of 0.06 is the shortest of the guns after the flamethrower.
    /// </summary>
    public static CItem_Weapon gunLaserGatling = new CItem_Weapon(T(7, 0), null, new CAttackDesc(22, 20, 1, 0.06f, 0, 0.5f, GBullets.laserGatling, "laser"), 0.05f);
    public static CItem_Weapon gunStorm = new CItem_Weapon(T(8, 0), null, new CAttackDesc(20, 30, 3, 0.3f, 0, 2, GBullets.storm, "laser"), 0.15f);
    public static CItem_Weapon gunGrenadeLaunch = new CItem_Weapon(T(9, 0), null, new CAttackDesc(20, 80, 1, 0.8f, 2, 8, GBullets.grenade, "rocket"), 0.4f);
    public static CItem_Weapon gunParticlesShotgun = new CItem_Weapon(T(10, 0), null, new CAttackDesc(15, 30, 8, 0.6f, 2, 3, GBullets.particlesShotgun, "laser"), 0.25f);
    public static CItem_Weapon gunParticlesSniper = new CItem_Weapon(T(11, 0), null, new CAttackDesc(50, 250, 1, 1, 3, 6, GBullets.particlesSniper, "laser"), 0.4f);
    /// <summary>
    /// No sound argument is passed. Twenty shots at the 0.05 cooldown add 0.8 heat.
    /// </summary>
    public static CItem_Weapon gunFlamethrower = new CItem_Weapon(T(12, 0), null, new CAttackDesc(8, 12, 1, 0.05f, 0, 0, GBullets.flamethrower), 0.04f);

    //-------------------------------------------------------------------------

    static CTile T(int i, int j)
    {
        // Builds a new tile coordinate on every call.
        return new CTile(i, j);
    }

    /// <summary>
    /// Materials get hp 0 and a tile from their column and row.
    /// </summary>
    static CItem_Material Mat(int i, int j, uint color)
    {
        return new CItem_Material(T(i, j), null, 0, color);
    }

    /// <summary>
    /// When no light is passed, m_light is set to default(Color24).
    /// </summary>
    static CItem_Mineral Ore(int i, int j, ushort hp, uint color, CSurface surface, Color24 light = default(Color24))
    {
        return new CItem_Mineral(T(i, j), null, hp, color, surface) { m_canBeMetalDetected = true, m_light = light };
    }

    /// <summary>
    /// Light is the minimum channel of the cell above (0-255), water the level in that cell.
    /// </summary>
    static CLifeConditions Life(int lightMin, int lightMax, float waterMin, float waterMax, params CItem_Mineral[] minerals)
    {
        // Every plant made through Life shares the first four numbers and the three flags. Only
        // the light window, water window and host minerals vary.
        return new CLifeConditions(0, 1024, lightMin, lightMax, waterMin, waterMax, 0, 1, true, true, false, minerals);
    }

    /// <summary>
    /// A plant's column i picks both its tiles, T(i, 2) and T(i, 3). All such plants have hp 10 and
    /// cannot be placed.
    /// </summary>
    static CItem_Plant Plant(int i, uint color, CLifeConditions conditions, Color24 light = default(Color24))
    {
        return new CItem_Plant(T(i, 2), null, 10, color, CItemCell.Anchor.NotPlacable, conditions, T(i, 3)) { m_light = light };
    }

    /// <summary>
    /// Outlets: corners 1 below-right, 2 top-right, 4 top-left, 8 below-left. Logic machines read
    /// their inputs on the left and give their output on the right.
    /// </summary>
    static I Elec<I>(I item, int value, int outlets = 15) where I : CItemCell
    {
        // Sets the power value and the outlet bits, then returns the same instance so it can wrap
        // an initializer.
        item.m_electricValue = value;
        item.m_electricityOutletFlags = outlets;
        return item;
    }

    static CItem_Defense Rev(CItem_Defense item)
    {
        // Modifies the item in place and returns it, so it can wrap a constructor in a field
        // initializer.
        item.m_isReversable = true;
        return item;
    }
}
