/*
 * Draws the on-screen part of the world grid on every update. OnUpdate turns the camera bounds
 * into a clamped range of cells and passes that range to each draw pass in a fixed order:
 * backgrounds, ship and clouds, background tiles, wire tiles, cell contents, the end rocket,
 * units, pickups, projectiles, water and lava, lightning bolts, foreground tiles, front particles,
 * the wire overlay and lightning halos. Each tile pass raises the shared SDisplay.m_sortingOrder
 * by 2000, so meshes taken after it get higher sorting values. Drawing also emits particles,
 * starts looping sounds and clears an achievement flag along the way.
 */
using MoonSharp.Interpreter;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Singleton whose OnUpdate runs every world draw call. Apart from one scratch array, it keeps no
/// state of its own and reads the globals in G, GVars, SWorld and SItems.
/// </summary>
public class SDrawWorld : SSingleton<SDrawWorld>
{
    /// <summary>
    /// Corner buffer for one water or lava quad, in the order bottom-left, top-left, top-right,
    /// bottom-right. DrawWater overwrites it for every cell it draws.
    /// </summary>
    Vector2[] m_waterPosTemp = new Vector2[4];

    public SDrawWorld()
    {
    }
    /// <summary>
    /// Runs once per update and sets the draw order of the whole world. The cell range computed
    /// here bounds every grid loop below.
    /// </summary>
    protected override void OnUpdate()
    {
        // Paired with the EndFPS call at the end of this method. Both calls must use the same
        // label.
        SScreenDebug.Inst.BeginFPS("	SDrawWorld");

        // Lower cell bound is the floor of the camera minimum minus one, clamped at 0. For
        // example, camMin (12.3, 4.8) gives gMin (11, 3).
        int2 gMin = new int2(Mathf.Max(0, Mathf.FloorToInt(G.m_camMin.x) - 1), Mathf.Max(0, Mathf.FloorToInt(G.m_camMin.y) - 1));
        // Upper bound is floor(camMax)+2, clamped to grid size minus one. The cell loops stop
        // before gMax, so their i+1 and j+1 neighbour reads can reach gMax at most. For example,
        // camMax.x 30.7 on a 200-wide grid gives 32, so the loops draw up to column 31 and read
        // column 32.
        int2 gMax = new int2(Mathf.Min(G.m_gs.x - 1, Mathf.FloorToInt(G.m_camMax.x) + 2), Mathf.Min(G.m_gs.y - 1, Mathf.FloorToInt(G.m_camMax.y) + 2));

        // Backgrounds go first so every later layer covers them.
        CBackground.DrawBackgrounds(gMin, gMax);

        // The ship is drawn only when its position lies in the cell range grown by 10 cells on
        // each side.
        if(new Rect(gMin.x - 10, gMin.y - 10, gMax.x - gMin.x + 20, gMax.y - gMin.y + 20).Contains(GVars.m_shipPos))
        {
            // After the game, the repaired ship sprite replaces the crashed one, and the crash
            // particles below stop.
            CMesh<CMeshSprite>.Get("World").Draw(GVars.m_shipPos, 1.0f, GVars.m_postGame ? SResources.m_spNewShip.Sprite : SResources.m_spCrashedShip.Sprite, Color.white, 0.0f, true, false);
            if(!GVars.m_postGame)
            {
                SParticles.terrain_CrashedShip.EmitAuto(GVars.m_shipPos, 0.0f);
            }
        }

        // The cloud band is centred at the x from SGame.GetCloudCenter and at the rain height of
        // the current mode.
        Vector2 cloudCenter = new Vector2(SGame.GetCloudCenter(), SGame.Mode.GetRainY());
        Rect cloudRect = new Rect(cloudCenter.x - 100.0f, cloudCenter.y - 30.0f, 200.0f, 60.0f);
        // Clouds are emitted only when their 200 by 60 band overlaps the grown view. The centre
        // must also be more than two cells left of the grid's right edge.
        if (new Rect(gMin.x - 10, gMin.y - 10, gMax.x - gMin.x + 20, gMax.y - gMin.y + 20).Overlaps(cloudRect) && cloudCenter.x < G.m_gs.x - 2)
        {

            // Each emission point is jittered by an integer offset in x from -100 to 99 and in y
            // from -10 to 9, because Random.Range with ints excludes its maximum.
            SParticles.terrain_Clouds.EmitAtFrequency(cloudCenter + new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-10, 10)), 100.0, true, 10.0f, 0.8f, -5.0f, 5.0f, true);

        }

        // Background pass: bg surfaces and backwalls. The foreground pass with false comes later,
        // after units and water.
        DrawCellsTiles(gMin, gMax, true);
        // Wire tiles are drawn under the cell contents. The same method runs again with true for
        // the overlay near the end.
        DrawElectricity(gMin, gMax, false);

        DrawCellsContentObjects(gMin, gMax);

        DrawEndCinematic();

        DrawUnits();

        DrawPickups(gMin, gMax);
        DrawProjectiles(gMin, gMax);
        DrawWater(gMin, gMax);

        // Strikes are read twice in this method. Bolts are drawn here, under the foreground tiles,
        // and halos are drawn at the end, above everything.
        List<SItems.LigthningStrike> strikes = SSingleton<SItems>.Inst.LightningStrikes;
        for(int i =0; i < strikes.Count; i++)
        {
            Sprite sp = SResources.GetSprite("particles/particles", "lightning1").Sprite;
            // The vector points from the end of the bolt back to its start. Its length and angle
            // stretch and rotate the sprite.
            Vector2 p = strikes[i].m_startPos - strikes[i].m_endPos;

            // Alpha falls linearly from 1 at strike time to 0 after Duration. For example, half
            // the Duration later it is 0.5.
            Color c = new Color(1.0f, 1.0f, 1.0f, 1.0f - 1.0f * (GVars.SimuTime - strikes[i].m_simuTime) / SItems.LigthningStrike.Duration);

            // Vertical scale grows with bolt length and texture height. With a texture rect 220
            // high, a bolt 10 units long gets yScale 10.
            float yScale = p.magnitude * sp.textureRect.height / 220.0f;
            // The sprite is anchored at the end point and turned by atan2 minus 90 degrees, so its
            // vertical axis follows the bolt. Small strikes are 0.5 wide and others are 2. The
            // flip flag is set only when endPos.x*1000 is an exact even number, which varies the
            // look between strikes.
            CMesh<CMeshSprite>.Get("Storm").Draw(strikes[i].m_endPos, new Vector2(strikes[i].m_mode == SItems.LightningStrikeMode.Small ? 0.5f : 2.0f, yScale), sp, c, Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg - 90.0f, false, strikes[i].m_endPos.x * 1000.0f % 2 == 0);
        }

        // Foreground pass: top edges, grass, foreground contents, damage cracks and fire. It comes
        // after units and water so solid cells cover them.
        DrawCellsTiles(gMin, gMax, false);

        SSingleton<SParticles>.Inst.DrawParticles(CParticleGroup.Layer.Front);

        // The wire overlay with values and outlets is shown only while the selected item is a
        // CItem_MachineWire.
        if(SItems.GetItemSelected() is CItem_MachineWire)
        {
            DrawElectricity(gMin, gMax, true);
        }

        for(int i=0; i < strikes.Count; i++)
        {
            // The halo appears for the first 0.1 of simulation time after a strike. Its alpha is
            // 0.5 - 5*elapsed, so it fades from 0.5 to 0 over that window. Small strikes get size
            // 3 and others size 20.
            if(GVars.m_simuTimeD - strikes[i].m_simuTime < 0.1f)
            {
                CMesh<CMeshSprite>.Get("Storm").Draw((strikes[i].m_startPos + strikes[i].m_endPos) / 2.0f, Vector2.one * (strikes[i].m_mode==SItems.LightningStrikeMode.Small?3:20), SResources.m_spHalo.Sprite, new Color(1.0f, 1.0f, 1.0f, 0.5f - 5.0f* (GVars.SimuTime - strikes[i].m_simuTime)), 0.0f, false, false);
            }
        }

        SScreenDebug.Inst.EndFPS("	SDrawWorld");
    }

    /// <summary>
    /// Makes two passes over G.m_units. The first calls OnDisplayWorld and draws defense turrets.
    /// The second picks an animation and draws players and monsters, so all of them appear over the
    /// turrets. Both passes skip units whose collision rect misses the camera rect grown by 5 units
    /// on each side.
    /// </summary>
    void DrawUnits()
    {
        // bg

        for (int i = 0; i < G.m_units.Count; i++)
        {
            CUnit unit = G.m_units[i];

            // if not on screen: do not do anything
            if (!new Rect(G.m_camMin.x - 5.0f, G.m_camMin.y - 5.0f, G.m_camMax.x - G.m_camMin.x + 10.0f, G.m_camMax.y - G.m_camMin.y + 10.0f).Overlaps(unit.RectCol))
                continue;

            // Called for every on-screen unit, before any unit is drawn in the second pass.
            unit.OnDisplayWorld();

            // adapt pos and rot since origin is at height 0.5
            Vector2 pos = new Vector2(unit.Pos.x, unit.Pos.y + 0.5f);

            // In this pass, only CUnitDefense units draw anything here.
            if (unit is CUnitDefense)
            {
                DrawSpecificDefenses(pos, unit as CUnitDefense);
            }
        }

        // fg

        for (int i = 0; i < G.m_units.Count; i++)
        {
            CUnit unit = G.m_units[i];
            // if not on screen: do not do anything
            if (!new Rect(G.m_camMin.x - 5.0f, G.m_camMin.y - 5.0f, G.m_camMax.x - G.m_camMin.x + 10.0f, G.m_camMax.y - G.m_camMin.y + 10.0f).Overlaps(unit.RectCol))
                continue;

            // Priority of the animation choice: dead, then fight within 0.2 after the last shot,
            // then jump while moving vertically out of water, then run while moving horizontally,
            // swimming, or flying as a bird off the ground. Otherwise stand is used, or run when
            // the unit has no stand animation. A step is skipped when its animation is null.
            CUnit.CDesc desc = unit.UDesc;

            // adapt pos and rot since origin is at height 0.5
            Vector2 pos = new Vector2(unit.Pos.x, unit.Pos.y + 0.5f);

            CTile anim = (desc.m_animStand != null ? desc.m_animStand : desc.m_animRun);
            if (!unit.IsAlive() && desc.m_animDead != null)
                anim = desc.m_animDead;
            else
                if (GVars.m_simuTimeD < unit.GetLastFireTime() + 0.2f && desc.m_animFight != null)
                    anim = desc.m_animFight;
                else
                    if (unit.GetSpeed().y != 0.0f && !unit.IsInWater() && desc.m_animJump != null)
                        anim = desc.m_animJump;
                    else if ((unit.GetSpeed().x != 0 || unit.IsInWater() || (unit is CUnitBird && !unit.IsOnGround())) && desc.m_animRun != null)
                        anim = desc.m_animRun;

            // GetRand offsets each unit's animation phase, and the result is passed as a frame
            // value. For example, Time.time 2 and rand 0.3 give (2 + 3) * 10 = 50.
            float time = (Time.time + 10 * unit.GetRand()) * 10.0f;

            // Only players and monsters are drawn in this pass. Any other unit type is skipped.
            if (unit is CUnitPlayer)
            {
                DrawSpecificPlayer(pos, anim, time);
            }
            else if (unit is CUnitMonster)
            {
                (unit as CUnitMonster).Draw(pos, anim, time);
            }
        }

    }

    /// <summary>
    /// Builds the player from stacked tiles in a fixed order: first arm, body, armor, jetpack,
    /// InObjects particles, held item, second arm, head, eyes, hair and shield. Each later call is
    /// drawn over the earlier ones. It returns before drawing anything while a cinematic hides the
    /// player or while IsInvinsible is true.
    /// </summary>
    void DrawSpecificPlayer(Vector2 pos, CTile anim, float frame)
    {
        if (SGame.CinematicPlayerHidden)
            return;

        if (G.m_player.IsInvinsible())
            return;

        CUnitPlayer.CDesc desc = G.m_player.UDesc;

        bool dirRight = G.m_player.IsFacingRight();

        // Hair is tinted with this colour. hairIndex is always 0 here, so the first hair variant is
        // always used.
        Color playerColorHair = SMisc.GetColor(0x55431bU);
        // hairIndex selects the hair frame for both the dead pose and the living head.
        int hairIndex = 0;
        // Tint for the third eye layer only.
        Color highlightColor = new Color(0, .2f, .4f, 1);

        // Dead pose: the arms, body, head and hair all use frame 4 of the run animation. They are
        // shifted down and back, and rotated by 0.55π toward the facing side.
        if (!G.m_player.IsAlive())
        {
            float angle = Mathf.PI * 1.1f * (dirRight ? 0.5f : -0.5f);
            CMesh<CMeshSprite>.Get("Units").DrawTile(desc.GetAnimArm(GUnits.player.m_animRun, true), 4, pos + new Vector2(dirRight ? -0.2f : 0.2f, -0.3f), !dirRight, angle);
            CMesh<CMeshSprite>.Get("Units").DrawTile(GUnits.player.m_animRun, 4, pos + new Vector2(dirRight ? -0.2f : 0.2f, -0.3f), !dirRight, angle);
            CMesh<CMeshSprite>.Get("Units").DrawTile(desc.GetAnimArm(GUnits.player.m_animRun, false), 4, pos + new Vector2(dirRight ? -0.2f : 0.2f, -0.3f), !dirRight, angle);
            CMesh<CMeshSprite>.Get("Units").DrawTile(desc.m_tileHeadSkinEyes, 0, pos + new Vector2(dirRight ? -0.3f : 0.3f, -0.3f), !dirRight, angle);
            CMesh<CMeshSprite>.Get("Units").DrawTile(desc.m_tileHeadHairs, hairIndex, pos + new Vector2(dirRight ? -0.3f : 0.3f, -0.3f), !dirRight, angle, 1, playerColorHair);
            return;
        }

        // For the jump animation, frame 0 is used while rising and frame 1 while falling, whatever
        // frame was passed in.
        if (anim == GUnits.player.m_animJump)
            frame = (G.m_player.GetSpeed().y > 0 ? 0 : 1);

        CItem item = G.m_player.GetItemHold();
        CItem_Device jetpack = SItems.GetBestOfGroupInBar("Jetpack", false, false, true);

        // While an item is held, arms, item and head face where the player looks. Without an item,
        // they follow the body.
        bool lookingRight = G.m_player.GetLookingDirection().x >= 0;

        bool dirRightItems = (item != null ? lookingRight : dirRight);

        // The head turns by half the looking angle. It stays level only when no item is held and
        // the player looks away from the body's facing side.
        float angleHead = item != null || lookingRight == dirRight ? G.m_player.GetLookingAngleRelative() / 2 : 0.0f;
        float angleLooking = item != null ? G.m_player.GetLookingAngleRelative() : 0.0f;

        // Offset shared by head, jetpack and held item. It starts as 0.05 away from the
        // item-facing side.
        Vector2 posBallance = Vector2.zero;
        posBallance += Vector2.right * 0.05f * (dirRightItems ? -1 : 1);
        if (anim == G.m_player.UDesc.m_animRun)
        {
            // While running, the offset is replaced by a vertical bob read from
            // G.m_tilePlayerHeadYOffsetRun and divided by 96. The bob is interpolated between the
            // frames around frame ± 0.5. For frame 3.7, it lerps entries 3 and 4 with t = 0.2.
            // When items and body face opposite ways, it adds 0.1 toward the item side.
            posBallance = Vector2.up * Mathf.Lerp(G.m_tilePlayerHeadYOffsetRun[((int)(frame - 0.5f)) % anim.m_nbImages], G.m_tilePlayerHeadYOffsetRun[((int)(frame + 0.5f)) % anim.m_nbImages], ((frame - 0.5f) % 1)) / 96.0f;
            if (dirRightItems != dirRight)
                posBallance += Vector2.right * 0.1f * (dirRightItems ? 1 : -1);
        }
        // Jumping lifts the offset by 0.1. Frame 1, the falling frame, also shifts it 0.05 toward
        // the item side.
        if (anim == G.m_player.UDesc.m_animJump)
            posBallance += Vector2.up * 0.1f;
        if (anim == G.m_player.UDesc.m_animJump && frame == 1)
            posBallance += Vector2.right * 0.05f * (dirRightItems ? 1 : -1);

        // Arms and item follow 80 percent of the offset, and only while an item is held.
        Vector2 posItems = (item != null) ? 0.8f * posBallance : Vector2.zero;

        //dummy for the item held
        CTile tileArm = desc.GetAnimArm(anim, true);
        // Choice of the first arm tile. A held item forces the fight pose. With no item, an owned
        // jetpack and a rising jump, the stand pose is used. Otherwise the arm of the current
        // animation is used.
        if (item != null)
            tileArm = desc.GetAnimArm(desc.m_animFight, true);
        else
        {
            if (jetpack != null)
            {
                if (anim == desc.m_animJump)
                {
                    if (G.m_player.GetSpeed().y > 0)
                        tileArm = desc.GetAnimArm(desc.m_animStand, true);
                }
            }
        }

        CMesh<CMeshSprite>.Get("Units").DrawTile(tileArm, frame, pos + posItems, !dirRightItems, angleLooking);

        // In water, the body and armor tilt by 0.7 against the facing direction.
        float ieWaterRot = G.m_player.IsInWater() ? (dirRight ? -0.7f : 0.7f) : 0;
        CMesh<CMeshSprite>.Get("Units").DrawTile(anim, frame, pos, !dirRight, ieWaterRot);

        CItem_Device armor = SItems.GetBestOfGroupInBar("Armor", false, false, true);
        if (armor != null)
        {
            // Armor follows the body's animation, frame and tilt, with the tile picked by the
            // armor's m_armorTileId.
            CTile armorTile = desc.GetAnimArmor(anim, armor.m_armorTileId);
            CMesh<CMeshSprite>.Get("Units").DrawTile(armorTile, frame, pos, !dirRight, ieWaterRot);
        }

        if (jetpack != null)
        {
            // The jetpack follows half the head offset. Its flame particles are emitted only while
            // it is on and working, placed behind the player's back and pushed against the
            // horizontal speed.
            CMesh<CMeshSprite>.Get("Units").DrawTile(desc.m_tileJetpack, frame, pos + posBallance / 2.0f, !dirRight);
            if (G.m_player.IsJetpackOn() && jetpack.IsJetpackWorking(G.m_player))
                SParticles.item_Jetpack.EmitAuto(pos + new Vector2(dirRight ? -0.3f : 0.3f, -0.3f), -G.m_player.GetSpeed().x * 2);
        }

        // Particles of the InObjects layer are drawn at this point in the sequence, after the body
        // and before the held item.
        SSingleton<SParticles>.Inst.DrawParticles(CParticleGroup.Layer.InObjects);

        // dummy and item braced
        if (item != null && (item is CItem_Device || item is CItem_Weapon))
        {
                // Only devices and weapons are drawn in the hand. Other held items show just the
                // arm pose.
                CMesh<CMeshSprite>.Get("Items").DrawTile(item.m_tile, 0, pos + posItems, !dirRightItems, angleLooking);
        }

        // Second arm layer, chosen by the same rules as the first one but with false.
        tileArm = desc.GetAnimArm(anim, false);
        if (item != null)
            tileArm = desc.GetAnimArm(desc.m_animFight, false);
        else
        {
            if (jetpack != null)
            {
                if (anim == desc.m_animJump)
                {
                    if (G.m_player.GetSpeed().y > 0)
                        tileArm = desc.GetAnimArm(desc.m_animStand, false);
                }
            }
        }
        CMesh<CMeshSprite>.Get("Units").DrawTile(tileArm, frame, pos + posItems, !dirRightItems, angleLooking);


        // Layer 0 of the head is always drawn. Layers 1 to 3 are skipped whenever time modulo 3,
        // 7.55 or 13.33 is at most 0.15, which makes the eyes blink on three overlapping cycles.
        // For example, Time.time 6.1 gives 6.1 % 3 = 0.1, so the eyes are hidden.
        CMesh<CMeshSprite>.Get("Units").DrawTile(desc.m_tileHeadSkinEyes, 0, pos + posBallance + Vector2.up * 0.1f, !dirRightItems, angleHead);
        if (Time.time % 3.0f > 0.15f && Time.time % 7.55f > 0.15f && Time.time % 13.33f > 0.15f)
        {
            // The eye layers move vertically by angleHead/30, signed by the facing side and
            // clamped to ±0.01. For example, angleHead 0.15 facing right gives 0.005.
            float posBallaneEyes = Mathf.Clamp((dirRightItems ? 1 : -1) * angleHead / 30, -0.01f, 0.01f);
            CMesh<CMeshSprite>.Get("Units").DrawTile(desc.m_tileHeadSkinEyes, 1, pos + posBallance + Vector2.up * 0.1f, !dirRightItems, angleHead);
            CMesh<CMeshSprite>.Get("Units").DrawTile(desc.m_tileHeadSkinEyes, 2, pos + posBallance + Vector2.up * (0.1f + posBallaneEyes), !dirRightItems, angleHead, 1, highlightColor);
            CMesh<CMeshSprite>.Get("Units").DrawTile(desc.m_tileHeadSkinEyes, 3, pos + posBallance + Vector2.up * (0.1f + posBallaneEyes), !dirRightItems, angleHead);
        }
        // Hair goes last so it covers the head and eyes, tinted with playerColorHair.
        CMesh<CMeshSprite>.Get("Units").DrawTile(desc.m_tileHeadHairs, hairIndex, pos + posBallance + Vector2.up * 0.1f, !dirRightItems, angleHead, 1, playerColorHair);

        CItem_Device shield = SItems.GetBestOfGroupInBar("Shield", false, false, true);
        if (shield != null)
        {
            // Bubble opacity is ShieldValue / m_customValue, so a full shield is opaque and an
            // empty one is invisible.
            CMesh<CMeshSprite>.Get("Units").Draw(G.m_player.PosCenter, 1.0f, SResources.GetSprite("particles/particles", "shield").Sprite, new Color(1.0f, 1.0f, 1.0f, shield.m_vars.ShieldValue / shield.m_customValue), 0.0f, true, false);
            float timeImpact = GVars.SimuTime - shield.m_vars.ShieldLastHitTime;
            // The impact flash fades as 1 - 2*elapsed, from 1 to 0 over half a unit of simulation
            // time. It is rotated to the angle of the last hit.
            if (timeImpact < 0.5f)
            {
                CMesh<CMeshSprite>.Get("Units").Draw(G.m_player.PosCenter, 1.0f, SResources.GetSprite("particles/particles", "shield_impact").Sprite, new Color(1.0f, 1.0f, 1.0f, 1.0f - 2.0f * timeImpact), shield.m_vars.ShieldLastHitAngle, true, false);
            }
        }
    }

    /// <summary>
    /// Draws the turret part of a defense, and only when its item has m_tileUnit.
    /// </summary>
    void DrawSpecificDefenses(Vector2 pos, CUnitDefense def)
    {
        CItem_Defense item = def.m_item;

        if (item.m_tileUnit != null)
        {
            // retractable defense unit and yet fire controlable
            float xOffsetFactor = Mathf.Clamp01(1.0f - 10.0f * (GVars.SimuTime - def.GetLastFireTime()));

            // Defenses in X-reversed cells are mirrored. Their angle gets π added so the flipped
            // sprite still points along the aim.
            bool isReversed = SWorld.Grid[def.PosCell.x, def.PosCell.y].HasFlag(CCell.Flag_IsXReversed);

            CMesh<CMeshSprite>.Get("Units").DrawTile(item.m_tileUnit, 0, pos - SMisc.GetVector(def.GetAngleRad(), 0.1f * xOffsetFactor), isReversed, def.GetAngleRad() + (isReversed ? Mathf.PI : 0));
        }
    }

    /// <summary>
    /// Draws each pickup whose position lies inside the cell range. Both bounds are inclusive here,
    /// unlike the cell loops, and null entries are skipped.
    /// </summary>
    void DrawPickups(int2 gMin, int2 gMax)
    {
        for (int i = 0; i < SItems.Pickups.Count; i++)
        {
            if (SItems.Pickups[i] == null)
                continue;

            Vector2 pos = SItems.Pickups[i].m_pos;
            if (pos.x < gMin.x || pos.x > gMax.x || pos.y < gMin.y || pos.y > gMax.y)
                continue;

            CItem item = SItems.Pickups[i].m_item;

            // Items flagged with m_pickupDrawTileInsteadOfTileIcon show their world tile rather
            // than the icon. Pickups are drawn at half size unless m_pickupDrawNormalSize is set.
            CMesh<CMeshSprite>.Get("Items").DrawTile(item.m_pickupDrawTileInsteadOfTileIcon ? item.m_tile : item.m_tileIcon, 0, SItems.Pickups[i].m_pos, false, 0.0f, item.m_pickupDrawNormalSize ? 1.0f : 0.5f);
        }
    }
    /// <summary>
    /// Draws cell contents that are not drawn on the foreground, column by column and from the top
    /// row down. Non-plants get an anchor variant or rotation, a machine overlay and LEDs. Plants
    /// get tree segments or dead variants. Foreground contents are drawn by the foreground pass of
    /// DrawCellsTiles.
    /// </summary>
    void DrawCellsContentObjects(int2 gMin, int2 gMax)
    {
        CCell[,] grid = SWorld.Grid;

        for (int i = gMin.x; i < gMax.x; i++)
        {
            for (int j = gMax.y - 1; j >= gMin.y; j--)
            {
                CItemCell content = grid[i, j].GetContent();

                if (content == null || content.IsDrawnOnForeground())
                    continue;

                Vector2 pos = new Vector2(i + 0.5f, j + 0.5f);

                if (content.m_tile == null)
                {
                    // A content without a tile logs an error and is skipped. This repeats every
                    // frame while the cell is on screen.
                    Debug.LogError("Tile for ItemMaterial " + content.m_id + " " + content.Name + " is null" + "\n");
                    continue;
                }

                if (!(content is CItem_Plant))
                {
                    CTile tileToDraw = content.m_tile;
                    float angle = 0.0f;

                    // draw anchors
                    if (content.m_anchor == CItemCell.Anchor.LeftRightBack_Big)
                    {
                        if (!grid[i, j].HasBgSurface())
                        {
                            bool leftIsAnchorable = grid[i - 1, j].IsContentAnchorableByBig() == CItemCell.Anchorable.Everywhere;
                            bool rightIsAnchorable = grid[i + 1, j].IsContentAnchorableByBig() == CItemCell.Anchorable.Everywhere;

                            if (leftIsAnchorable && rightIsAnchorable)
                                tileToDraw = content.m_tilesAdditionalAnchors[2];
                            else if (rightIsAnchorable)
                                tileToDraw = content.m_tilesAdditionalAnchors[0];
                            else if(leftIsAnchorable)
                                tileToDraw = content.m_tilesAdditionalAnchors[1];
                        }
                    }
                    else
                    {
                        // Small anchors rotate toward the first supporting neighbour, checked in
                        // this order: below (any anchorable value but Nowhere), above (π), right
                        // (π/2), left (3π/2). The last three need Everywhere. If none supports it,
                        // a bg surface gives Everywhere_Small items variant 0 at angle 0. An
                        // Everyside_Small item then keeps its base tile at angle 0.
                        if (content.m_anchor == CItemCell.Anchor.Everywhere_Small || content.m_anchor == CItemCell.Anchor.Everyside_Small)
                        {
                            //item placed from ground
                            if (grid[i, j - 1].IsContentAnchorableBySmall() != CItemCell.Anchorable.Nowhere)
                                angle = 0.0f;
                            //from top
                            else if (grid[i, j + 1].IsContentAnchorableBySmall() == CItemCell.Anchorable.Everywhere)
                                angle = Mathf.PI;
                            //from right
                            else if (grid[i + 1, j].IsContentAnchorableBySmall() == CItemCell.Anchorable.Everywhere)
                                angle = Mathf.PI / 2.0f;
                            //from left
                            else if (grid[i - 1, j].IsContentAnchorableBySmall() == CItemCell.Anchorable.Everywhere)
                                angle = 3.0f * Mathf.PI / 2.0f;
                            else if (grid[i, j].HasBgSurface() && content.m_anchor == CItemCell.Anchor.Everywhere_Small)
                            {
                                tileToDraw = content.m_tilesAdditionalAnchors[0];
                            }
                        }
                    }
                    //generic case
                    CMesh<CMeshQuadLit>.Get("Items").DrawTile(tileToDraw, 0, new Vector2(i + 0.5f, j + 0.5f), Color.white, grid[i, j].HasFlag(CCell.Flag_IsXReversed), angle, 1.0f, false);

                    CItem_Machine machine = content as CItem_Machine;
                    // A second tile is drawn on top of the base tile with the same angle. This
                    // happens for a powered consumer (negative m_electricValue) with
                    // m_tileAlternative, or for the two switch items whose cell has
                    // Flag_CustomData0.
                    if (machine != null && machine.m_tileAlternative != null && ((content.m_electricValue < 0 && grid[i, j].IsPowered()) || ((content == GItems.elecSwitch || content == GItems.elecSwitchPush) && grid[i, j].HasFlag(CCell.Flag_CustomData0))))
                    {
                        tileToDraw = machine.m_tileAlternative;
                        CMesh<CMeshQuadLit>.Get("Items").DrawTile(tileToDraw, 0, new Vector2(i + 0.5f, j + 0.5f), Color.white, grid[i, j].HasFlag(CCell.Flag_IsXReversed), angle, 1.0f, false);
                    }

                    DrawElectricLightIFN(grid, i, j, content, Vector2.zero);
                }
                else
                {
                    //PLANTS
                    CTile tileToDraw = content.m_tile;

                    // A tree cell draws one segment when at least one vertical neighbour holds the
                    // same tree. A tree cell alone in its column falls through to the generic
                    // plant draw below.
                    if (content is CItem_Tree)
                    {
                        CItem_Tree tree = (content as CItem_Tree);
                        // These flags are true when the neighbour is NOT this tree. A trunk is drawn
                        // only when at least one vertical neighbour is the same tree.
                        bool topIsOtherContent = grid[i, j + 1].GetContent() != tree;
                        bool bottomIsOtherContent = grid[i, j - 1].GetContent() != tree;

                        //unless there is something else in top and bottom, draw a part of the tree
                        if (!topIsOtherContent || !bottomIsOtherContent)
                        {
                            // Segment index is 0 when the cell above is not this tree, 3 when the
                            // cell below is not, and otherwise 1 or 2 chosen by the parity of
                            // i*i+j. For example, i=3, j=5 gives 14 % 2 = 0, so segment 1.
                            int id = topIsOtherContent ? 0 : bottomIsOtherContent ? 3 : 1 + ((i * i + j) % 2);

                            // Dead and alive trees use separate tile arrays with the same
                            // indexing.
                            CTile[] tilesTree = grid[i, j].HasDeadPlant() ? tree.m_tilesDead : tree.m_tilesAlive;

                            //get the asset if it exists
                            if (id == 1 && tilesTree[id] == null)
                                id = 2;

                            if (id == 2 && tilesTree[id] == null)
                                id = 3;

                            // Segments are drawn 2/3 of a cell above the cell centre, at y = j + 1
                            // + 1/6, and mirrored by GetRandomBool on the cell coordinates. The
                            // continue skips the generic plant draw.
                            CMesh<CMeshQuadLit>.Get("Items").DrawTile(tilesTree[id], 0, new Vector2(i + 0.5f, j + 1 + 1.0f / 6.0f), Color.white, SMisc.GetRandomBool(i, j), 0.0f, 1.0f, false);
                            continue;
                        }
                    }
                    // Non-tree plants, and trees with no neighbour of the same tree, use the dead
                    // tile when the cell has a dead plant and such a tile exists. They are then
                    // animated with Time.frameCount as the frame.
                    CItem_Plant p = content as CItem_Plant;
                    if (p != null && grid[i, j].HasDeadPlant())
                    {
                        if (p.m_tileDead != null)
                            tileToDraw = p.m_tileDead;
                    }

                    //all tree cases failed, draw the simple shadow

                    CMesh<CMeshQuadLit>.Get("Items").DrawTile(tileToDraw, Time.frameCount, pos, Color.white, SMisc.GetRandomBool(i, j), 0, 1.0f, false);
                }
            }
        }
    }

    /// <summary>
    /// Once the launch time is set and the rocket is below the top grid row, draws it as a
    /// seven-cell column. The top piece sits at the rocket position, five tanks sit 1 to 5 cells
    /// below, and the engine sits 6 cells below.
    /// </summary>
    void DrawEndCinematic()
    {
        // draw rocket
        if (GVars.m_cinematicRocketLaunchTime > 0 && GVars.m_cinematicRocketPos.y < G.m_gs.y - 1)
        {
            CMesh<CMeshQuadLit>.Get("World").DrawTile(GItems.rocketTop.m_tile, 0, GVars.m_cinematicRocketPos, Color.white, false, 0.0f, 1.0f, true);
            for (int i = 1; i < 6; i++)
            {
                CMesh<CMeshQuadLit>.Get("World").DrawTile(GItems.rocketTank.m_tile, 0, GVars.m_cinematicRocketPos + new Vector2(0, -i), Color.white, false, 0.0f, 1.0f, true);
            }
            CMesh<CMeshQuadLit>.Get("World").DrawTile(GItems.rocketEngine.m_tile, 0, GVars.m_cinematicRocketPos + new Vector2(0, -6), Color.white, false, 0.0f, 1.0f, true);
        }
    }

    /// <summary>
    /// Works on a dual grid. Each step looks at the 2x2 block with corner point (i+1, j+1): s11
    /// bottom-left, s12 top-left, s22 top-right, s21 bottom-right. It draws the pieces of each
    /// surface that meet at that point. After the surfaces it draws either the foreground extras or
    /// the backwalls. It raises SDisplay.m_sortingOrder by 1000 twice per call.
    /// </summary>
    void DrawCellsTiles(int2 gMin, int2 gMax, bool isBg = false)
    {
        CCell[,] grid = SWorld.Grid;

        #region single surfaces
        for (int i = gMin.x; i < gMax.x; i++)
        {
            for (int j = gMax.y - 1; j >= gMin.y; j--)
            {
                // get current and neightbor surface mat
                CSurface s11 = isBg ? grid[i, j].GetBgSurface() : grid[i, j].GetContentSurface();
                CSurface s12 = isBg ? grid[i, j + 1].GetBgSurface() : grid[i, j + 1].GetContentSurface();
                CSurface s22 = isBg ? grid[i + 1, j + 1].GetBgSurface() : grid[i + 1, j + 1].GetContentSurface();
                CSurface s21 = isBg ? grid[i + 1, j].GetBgSurface() : grid[i + 1, j].GetContentSurface();

                if(isBg)
                {
                    // Background blocks are skipped when each of the four cells either has a
                    // content surface covering it or has no bg surface. So a bg piece is drawn
                    // only where some background is still visible.
                    if(grid[i,j].GetContentSurface() != null || s11 == null)
                    if(grid[i,j+1].GetContentSurface() !=null || s12 == null)
                    if(grid[i+1,j+1].GetContentSurface()!=null || s22 == null)
                    if(grid[i+1,j].GetContentSurface() != null || s21 == null)
                    continue;
                }

                Vector2 pos = new Vector2(i + 1, j + 1);

                //to see the background differently
                if (grid[i, j].m_light.IsZero())
                {
                    if (s11 != null || s12 != null || s22 != null || s21 != null)
                    {
                        if (grid[i, j].HasBgSurface() && grid[i, j + 1].HasBgSurface() && grid[i + 1, j].HasBgSurface() && grid[i + 1, j + 1].HasBgSurface())
                        {
                            CSurface sToUse = s11 != null ? s11 : s12 != null ? s12 : s22 != null ? s22 : s21;
                            s21 = sToUse; s22 = sToUse; s12 = sToUse; s11 = sToUse;
                        }
                    }
                }

                // light surfaces
                if (s11 != null && s12 == s11 && s22 == s11 && s21 == s11)
                {
                    bool isOdd = (i + j) % 2 == 0;
                    CMesh<CMeshPoly>.GetMeshPoly(s11.m_surfaceMat.Material, SDisplay.m_sortingOrder + s11.m_sortingOrder).DrawTextureRepeated(new Vector2(i + 0.5f, j + 0.5f), int2.one, isOdd);
                    continue;
                }

                // heavy surfaces

                int sortingOrder = SDisplay.m_sortingOrder;

                // in corner: inner edge of polygon drawn

                // main bottom left

                if (s11 != null && s12 != s11 && s21 != s11)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s11.m_surfaceMat.Material, sortingOrder + s11.m_sortingOrder).DrawSurfaceParts(pos, 0, 0, isBg, s12 == null, false);
                }

                // main bottom right
                if (s21 != null && s11 != s21 && s22 != s21)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s21.m_surfaceMat.Material, sortingOrder + s21.m_sortingOrder).DrawSurfaceParts(pos, 0, 1, isBg, false, s22 == null);
                }

                // main top right
                if (s22 != null && s12 != s22 && s21 != s22)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s22.m_surfaceMat.Material, sortingOrder + s22.m_sortingOrder).DrawSurfaceParts(pos, 0, 2, isBg, false, false);
                }

                // main top left
                if (s12 != null && s11 != s12 && s22 != s12)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s12.m_surfaceMat.Material, sortingOrder + s12.m_sortingOrder).DrawSurfaceParts(pos, 0, 3, isBg, false, false);
                }

                // not in corner: straight edges

                // straight left
                if (s11 != null && s21 == s11 && s12 != s11 && s22 != s11)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s11.m_surfaceMat.Material, sortingOrder + s11.m_sortingOrder).DrawSurfaceParts(pos, 1, 0, isBg, s12 == null, s22 == null);
                }

                // straight right
                if (s22 != null && s21 == s22 && s11 != s22 && s12 != s22)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s22.m_surfaceMat.Material, sortingOrder + s22.m_sortingOrder).DrawSurfaceParts(pos, 1, 1, isBg, false, false);
                }

                // straight top
                if (s12 != null && s22 == s12 && s11 != s12 && s21 != s12)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s12.m_surfaceMat.Material, sortingOrder + s12.m_sortingOrder).DrawSurfaceParts(pos, 1, 2, isBg, false, false);
                }

                // straight bottom
                if (s11 != null && s12 == s11 && s21 != s11 && s22 != s11)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s11.m_surfaceMat.Material, sortingOrder + s11.m_sortingOrder).DrawSurfaceParts(pos, 1, 3, isBg, false, false);
                }

                // in plateau: very inner middle of polygon drawn
                if (s11 != null && s21 == s11 && s12 == s11 && s22 != s11)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s11.m_surfaceMat.Material, sortingOrder + s11.m_sortingOrder).DrawSurfaceParts(pos, 2, 0, isBg, s22 == null, false);
                }

                if (s21 != null && s22 == s21 && s11 == s21 && s12 != s21)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s21.m_surfaceMat.Material, sortingOrder + s21.m_sortingOrder).DrawSurfaceParts(pos, 2, 1, isBg, false, s12 == null);
                }

                if (s22 != null && s12 == s22 && s21 == s22 && s11 != s22)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s22.m_surfaceMat.Material, sortingOrder + s22.m_sortingOrder).DrawSurfaceParts(pos, 2, 2, isBg, false, false);
                }

                if (s12 != null && s11 == s12 && s22 == s12 && s21 != s12)
                {
                    CMesh<CMeshPoly>.GetMeshPoly(s12.m_surfaceMat.Material, sortingOrder + s12.m_sortingOrder).DrawSurfaceParts(pos, 2, 3, isBg, false, false);
                }
            }
        }
        #endregion

        #region empty surfaces

        // Extras go 1000 above the surfaces. Top edges use a further 500 on top of that.
        SDisplay.m_sortingOrder += 1000;
        int sortingOrder2 = SDisplay.m_sortingOrder + 500;

        if (!isBg)
        {
            int nbFire = 0;
            Vector2 centerPos = Vector2.zero;
            for (int i = gMin.x; i < gMax.x; i++)
            {
                for (int j = gMax.y - 1; j >= gMin.y; j--)
                {
                    // Unlit cells whose whole block is solid content show nothing, so they skip
                    // fire, top edges and contents.
                    if (grid[i, j].m_light.IsZero() && grid[i, j].GetContentSurface() != null && grid[i, j + 1].GetContentSurface() != null && grid[i + 1, j + 1].GetContentSurface() != null && grid[i + 1, j].GetContentSurface() != null)
                        continue;

                    if (grid[i, j].HasFlag(CCell.Flag_IsBurning))
                    {
                        // Fire spawns at a random point inside each burning cell, 0.25 higher for
                        // minerals. The count and the summed centres drive the fire sound below.
                        SParticles.common_Fire.EmitAtFrequency(new Vector2(i + UnityEngine.Random.value, j + UnityEngine.Random.value + ((grid[i, j].GetContent() is CItem_Mineral)?0.25f:0.0f)), 15, false, 0.0f, 0.0f, 0.0f, 0.0f, false);
                        nbFire++;
                        centerPos += new Vector2(i + 0.5f, j + 0.5f);
                    }

                    CSurface s = grid[i, j].GetContentSurface();
                    // Top edge decoration is drawn only for a surface with empty content space
                    // above it. The grass variant is used when the cell has grass.
                    if (s != null && grid[i, j + 1].GetContentSurface() == null)
                    {
                        bool hasGrass = grid[i, j].HasGrass();
                        CSurface ss = hasGrass ? s.m_surfaceGrass : s;
                        CSurface sw = s.m_surfaceGrassWet;

                        int so = sortingOrder2 + ss.m_sortingOrder;

                        // Wet overlay opacity rises linearly from 0 to 0.8 as m_waterSlowed of the
                        // cell above goes from 0 to 0.15. For example, 0.075 gives 0.4.
                        float wetFactor = 0.8f * Mathf.Min(SWorld.GetCellLocal(i, j + 1).m_waterSlowed, 0.15f) / 0.15f;

                        // main surface
                        Sprite mainSprite = ss.m_spTopAlt != null && SMisc.GetRandomBool(i, j) ? ss.m_spTopAlt : ss.SpTop;
                        // When an alternative top exists, GetRandomBool on the cell picks between
                        // it and SpTop. The wet overlay below matches that choice.
                        CMesh<CMeshQuadLit>.Get("World").Draw(so, new Vector2(i + 0.5f, j + 0.5f), 1.0f, mainSprite, 1.0f, 0.0f, true, false, -1.0f);
                        // The wet grass overlay is drawn only for grass cells where IsWaterS is
                        // true for the cell above. It uses so + 1 to sort over the grass.
                        if (grid[i, j + 1].IsWaterS() && hasGrass)
                        {
                            Sprite sprite = (mainSprite == ss.m_spTopAlt ? sw.m_spTopAlt : sw.SpTop);
                            CMesh<CMeshQuadLit>.Get("World").Draw(so + 1, new Vector2(i + 0.5f, j + 0.5f), 1.0f, sprite, wetFactor, 0.0f, true, false, -1.0f);
                        }

                        // extension right
                        if (grid[i + 1, j].GetContentSurface() != s || grid[i + 1, j].HasGrass() != hasGrass || grid[i + 1, j + 1].GetContentSurface() != null)
                        {
                            // Right end cap. It is drawn when the right neighbour has another
                            // surface or grass state, or has content above it, so the edge does
                            // not continue seamlessly.
                            CMesh<CMeshQuadLit>.Get("World").Draw(so, new Vector2(i + 1, j + 0.5f), 1.0f, ss.m_spTopR, 1.0f, 0.0f, true, false, i + 1);
                            if (grid[i, j + 1].IsWaterS() && hasGrass)
                            {
                                CMesh<CMeshQuadLit>.Get("World").Draw(so + 1, new Vector2(i + 1, j + 0.5f), 1.0f, sw.m_spTopR, wetFactor, 0.0f, true, false, i + 1);
                            }
                        }

                        // extension left
                        if (grid[i - 1, j].GetContentSurface() != s || grid[i - 1, j].HasGrass() != hasGrass || grid[i - 1, j + 1].GetContentSurface() != null)
                        {
                            // Left end cap, drawn under the same rules mirrored to the left
                            // neighbour.
                            CMesh<CMeshQuadLit>.Get("World").Draw(so, new Vector2(i, j + 0.5f), 1.0f, ss.m_spTopL, 1.0f, 0.0f, true, false, i);
                            if (grid[i, j + 1].IsWaterS() && hasGrass)
                            {
                                CMesh<CMeshQuadLit>.Get("World").Draw(so + 1, new Vector2(i, j + 0.5f), 1.0f, sw.m_spTopL, wetFactor, 0.0f, true, false, i);
                            }

                        }
                    }

                    CItemCell item = grid[i, j].GetContent();
                    if (item != null && item.IsDrawnOnForeground())
                    {
                        // For walls receiving forces, the highlight step is clamp01((F - 0.6R) /
                        // 0.4R): 0 below 60 percent of the resistance and 1 at full resistance.
                        // For example, R 100 and F 80 give 0.5. From 0.5 up, the wall jitters
                        // randomly by up to step/20.
                        float highlightForceStep = 0.0f;
                        Vector2 vibration = Vector2.zero;
                        if (item.IsReceivingForces() && item is CItem_Wall)
                        {
                            float forceResist = (item as CItem_Wall).m_forceResist;
                            highlightForceStep = Mathf.Clamp01((SSingleton<SWorld>.Inst.GetForceMaxInCell(i, j) - 0.6f * forceResist) / (0.4f*forceResist));
                            vibration = highlightForceStep < 0.5f ? Vector2.zero : (Vector2)UnityEngine.Random.insideUnitCircle * Mathf.Max(0.0f,highlightForceStep/20.0f);
                        }

                        if (item.m_tile != null)
                        {
                            CItem_Mineral mineral = item as CItem_Mineral;
                            // Minerals are rotated by an entry of G.m_randomList chosen from the
                            // cell coordinates, unless m_isDisplayInSameDirection is set. They are
                            // also mirrored by GetRandomBool.
                            float angleMineral = (mineral == null || mineral.m_isDisplayInSameDirection) ? 0.0f : (Mathf.PI * 2.0f * G.m_randomList[(i + 210 * j) % 1024]);
                            bool sideActive = grid[i, j].HasFlag(CCell.Flag_IsXReversed) || (item is CItem_Mineral && SMisc.GetRandomBool(i,j));
                            CMesh<CMeshQuadLit>.Get("Items").DrawTile(item.m_tile, 0, new Vector2(i + 0.5f, j + 0.5f) + vibration, Color.white, sideActive, angleMineral, 1.0f, false);
                        }

                        // draw led if wall is electric light
                        DrawElectricLightIFN(grid, i, j, item, vibration);

                        // hackish
                        if (item == GItems.wallDoor && !grid[i, j].HasFlag(CCell.Flag_CustomData0))
                        {
                            // The door's closed tile is drawn over it while the cell lacks
                            // Flag_CustomData0.
                            CMesh<CMeshSprite>.Get("Items").DrawTile((item as CItem_Wall).m_tileDoorClosed, 0, new Vector2(i + 0.5f, j + 0.5f) + vibration);
                        }


                        // damages
                        float damageLevel = 1.0f - Mathf.Clamp01(grid[i, j].m_contentHP / (item.m_hpMax * 0.9f - 8.0f));
                        // Damage is 1 - clamp01(hp / (0.9*hpMax - 8)). For hpMax 100 the divisor
                        // is 82, so hp 41 gives 0.5 and any hp from 82 up gives 0. Block contents
                        // show the damage crack with alpha equal to the larger of damage and
                        // force. The sorting order is raised by 200 around the draw and then
                        // restored.
                        if (grid[i, j].IsContentBlock() && damageLevel > 0.0f)
                        {
                            SDisplay.m_sortingOrder += 200;
                            float angle = G.m_randomList[(i + 313 * j) % 1024] * 360.0f;
                            CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i + 0.5f, j + 0.5f) + vibration, 1.0f, SResources.m_spCrackDamage.Sprite, new Color(1.0f, 1.0f, 1.0f, Mathf.Max(damageLevel,highlightForceStep)), angle, true, false);
                            SDisplay.m_sortingOrder -= 200;
                        }

                        // A second crack sprite marks force load. A block both damaged and loaded
                        // shows both sprites at the same random angle.
                        if (grid[i, j].IsContentBlock() && highlightForceStep > 0.0f)
                        {
                            SDisplay.m_sortingOrder += 200;
                            float angle = G.m_randomList[(i + 313 * j) % 1024] * 360.0f;
                            CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i + 0.5f, j + 0.5f) + vibration, 1.0f, SResources.m_spCrack.Sprite, new Color(1.0f, 1.0f, 1.0f, Mathf.Max(damageLevel, highlightForceStep)), angle, true, false);
                            SDisplay.m_sortingOrder -= 200;
                        }
                    }

                }
            }
            // The averaged fire position is used only when two or more cells burn. Volume is
            // nbFire/20, reaching full at 20 cells.
            centerPos /= nbFire;
            if (nbFire >= 2)
                SAudio.Get("fireForest", "Solo").PlayLoop(centerPos, Mathf.Clamp01(nbFire / 20.0f));
        }
        else
        {
            // Backwalls are drawn in the bg pass after the bg surfaces, one tile per cell centre.
            for (int i = gMin.x; i < gMax.x; i++)
            {
                for (int j = gMax.y - 1; j >= gMin.y; j--)
                {
                    CItem_Wall backwall = grid[i, j].GetBackwall();
                    if (backwall != null && backwall.m_tile != null)
                    {
                        CMesh<CMeshQuadLit>.Get("World").DrawTile(backwall.m_tile, 0, new Vector2(i + 0.5f, j + 0.5f), Color.white, false, 0.0f, 1.0f, false);
                    }
                }
            }
        }
        #endregion

        // Second raise of 1000, so each call moves the shared order up by 2000 in total. The
        // damage raises of 200 cancel out.
        SDisplay.m_sortingOrder += 1000;
    }
    /// <summary>
    /// Draws bullets inside the cell range, with both bounds inclusive, and skips null entries.
    /// fract is the share of the attack range already travelled.
    /// </summary>
    void DrawProjectiles(int2 gMin, int2 gMax)
    {
        for (int i = 0; i < G.m_bullets.Count; i++)
        {
            CBullet b = G.m_bullets[i];
            if (b==null || b.m_pos.x < gMin.x || b.m_pos.x > gMax.x || b.m_pos.y < gMin.y || b.m_pos.y > gMax.y)
                continue;
            float fract = Mathf.Clamp01(b.m_distDone / b.m_attackDesc.m_range); //[0..1]
            // Flamethrower shots draw two custom flame parts that grow with distance, from size 6
            // at the start to 24 at full range. Opacity peaks halfway, as 1 - clamp01(2|0.5 -
            // fract|). For example, fract 0.25 gives 0.5. The second part sits slightly behind and
            // is drawn with fract 0.05 further along.
            if (b.Desc == GBullets.flamethrower)
            {
                SParticles.particlesFlamethrower.DrawCustomPart(b.m_pos, 1.5f*(4.0f + 12.0f* fract), new Color(1.0f, 1.0f, 1.0f, 1.0f - Mathf.Clamp01(2.0f * Mathf.Abs(0.5f - fract))), -b.m_angleRad * Mathf.Rad2Deg - 90.0f, 1.0f - fract, false);
                fract += 0.05f;
                SParticles.particlesFlamethrower.DrawCustomPart(b.m_pos - SMisc.GetVector(b.m_angleRad + 0.2f, 0.2f * (2.0f + 10.0f * fract)), 1.5f * (3.0f + 10.0f * fract), new Color(1.0f, 1.0f, 1.0f, 1.0f - Mathf.Clamp01(2.0f * Mathf.Abs(0.5f - fract))), -b.m_angleRad * Mathf.Rad2Deg - 90.0f, fract, false);
            }
            else
            {
                // Explosive bullets stay opaque. Others fade over the last 20 percent of their
                // range: alpha 1 at fract 0.8 and 0 at fract 1.
                float alpha = b.Desc.m_explosionRadius != 0.0f ? 1.0f : Mathf.Clamp01(5.0f - 5.0f * fract);
                // Grenades spin by 100 degrees per unit of simulation time since they were fired.
                CMesh<CMeshSprite>.Get("Particles").Draw(b.m_pos, 1f, b.Desc.m_sprite.Sprite, new Color(1.0f, 1.0f, 1.0f, alpha), b.m_angleRad * Mathf.Rad2Deg + (b.Desc.m_isGrenade?(GVars.SimuTime - b.m_fireTime)*100:0), true, false);
                if(b.GetTrail()!=null)
                {
                    // Each trail takes the current shared order and then raises it by one, so
                    // every trail sorts above the one before it.
                    b.GetTrail().sortingOrder = SDisplay.m_sortingOrder++;
                }
            }
        }
    }

    /// <summary>
    /// Draws water and lava between the behind-water and front-of-water particle layers. Flagged
    /// waterfall cells become streaks and smoke, and other cells become quads. The loop also counts
    /// cells to drive the waterfall, rain and lava loops.
    /// </summary>
    void DrawWater(int2 gMin, int2 gMax)
    {
        SSingleton<SParticles>.Inst.DrawParticles(CParticleGroup.Layer.InBackOfWater);

        float nbClose = 0;
        float nbFar = 0;
        Vector2 centerPos = Vector2.zero;
        float nbLava = 0;
        Vector2 centerLava = Vector2.zero;

        // Each mesh is fetched on the first cell of its kind and takes one step of the shared
        // sorting order. A view with no such cell fetches neither mesh.
        CMeshPoly meshWater = null;
        CMeshPoly meshLava = null;
        for (int i = gMin.x; i < gMax.x; i++)
        {
            for (int j = gMax.y - 1; j >= gMin.y; j--)
            {
                if (G.m_debug && G.m_debugWater && SWorld.Grid[i, j].m_water > 0.001f)
                {
                    // Debug text shows three decimals below 10 and whole numbers above.
                    CMesh<CMeshText>.Get("WaterDebug").Draw(string.Format(SWorld.Grid[i, j].m_water < 10.0f ? "{0:0.000}" : "{0:0}", SWorld.Grid[i, j].m_water), new Vector2(i + 0.9f, j + 0.5f), 0.35f, EAnchor.MiddleRight, Color.red);
                }
                // Cells with almost no water, or impassable cells, draw nothing. This also keeps
                // them out of every counter.
                if (SWorld.Grid[i, j].m_water <= 0.001f || !SWorld.Grid[i, j].IsPassable())
                    continue;

                CCell c = SWorld.Grid[i, j];
                CCell cBottom = SWorld.Grid[i, j - 1];
                CCell cLeft = SWorld.Grid[i - 1, j];
                CCell cRight = SWorld.Grid[i + 1, j];
                CCell cTop = SWorld.Grid[i, j + 1];
                // Levels are clamped to 0..1 for geometry. The raw values are still used in the
                // thresholds on the neighbours.
                float w = Mathf.Clamp01(c.m_water);
                float wl = Mathf.Clamp01(cLeft.m_water);
                float wr = Mathf.Clamp01(cRight.m_water);
                if (c.HasFlag(CCell.Flag_WaterFall))
                {
                    // increase amount of particles depending on water amount

                    // rain calculation
                    float nbStreaksPerCell = Mathf.Min((w - 0.0025f) * 500.0f, 5.0f);
                    // When the cell above has water and CItem_MineralDirt content, three rows of
                    // streaks are drawn instead of two. They may also reach one cell higher.
                    bool isMetalCovered = cTop.m_water > 0.01f && cTop.GetContent() is CItem_MineralDirt;
                    // Set when water arrives only from one side with nothing above and water
                    // below. The streaks then bend away from that side edge as they fall.
                    bool waterRight = wr > 0.005f && (wl < 0.001f || cLeft.IsContentBlock()) && cTop.m_water < 0.001f && cBottom.m_water > 0.005f;
                    bool waterLeft = wl > 0.005f && (wr < 0.001f || cRight.IsContentBlock()) && cTop.m_water < 0.001f && cBottom.m_water > 0.005f;

                    for (int k = 0; k < nbStreaksPerCell; k++)
                    {
                        // Streak size grows with the water amount from 1 up to 2. The colour
                        // reaches the full waterfall colour at w 0.1, and lava uses its own light
                        // colour.
                        float randomSpectrum = Mathf.Min(2.0f, 1.0f + 2.0f * w);
                        Color color = Color.Lerp(GColors.m_colorWater, GColors.m_colorWaterFall, w * 10.0f);

                        if (c.IsLava())
                        {
                            color = GColors.m_colorLavaLight;
                        }

                        int dh = (isMetalCovered ? 3 : 2);
                        for (int hh = 0; hh < dh; hh++)
                        {

                            // Rows scroll down at 10 cells per second. The integer part of the
                            // scroll reseeds the random-list lookups, and the fractional part
                            // slides each streak smoothly between reseeds.
                            int ih = j + hh + (int)(10.0f * Time.time);
                            Vector2 pos = new Vector2(i + G.m_randomList[(3 * i + 27 * ih + 2 * k) % G.m_randomList.Length], j + hh - G.m_randomList[(243 * i + 13 * ih + 3 * k) % G.m_randomList.Length] - (10.0f * Time.time) % 1.0f);
                            // Only streaks inside this cell's band are kept: from j-1 up to j, or
                            // up to j+1 when covered.
                            if (pos.y < j + (isMetalCovered ? 1 : 0) && pos.y >= j - 1)
                            {

                                // Streaks under the surface of water below are hidden. They are
                                // kept only above j - 1 + max(0, water - 0.2).
                                if (!cBottom.IsWaterS() || pos.y > j - 1 + Mathf.Max(0.0f, cBottom.m_water - 0.2f))
                                {

                                    if (waterLeft)
                                    {
                                        // The streak's offset from the left edge is scaled by
                                        // sin(π/2 * depth). At depth 0 it starts on the edge, and
                                        // at depth 0.5 it keeps 0.707 of its offset.
                                        pos.x = i + (pos.x - i) * (Mathf.Sin((Mathf.PI / 2.0f) * (j - pos.y)));
                                    }

                                    if (waterRight)
                                    {
                                        pos.x = i + 1 - (i + 1 - pos.x) * (Mathf.Sin((Mathf.PI / 2.0f) * (j - pos.y)));
                                    }

                                    SParticles.particlesRain.DrawCustomPart(pos, randomSpectrum, color, 0.0f, 1.0f, true);
                                }
                            }
                        }
                    }

                    if (!c.IsLava())
                    {
                        // A fall landing on water below with w over 0.03 emits smoke. The rate
                        // grows with the number of cells above where IsWaterF is true: a factor of
                        // 0.3, 1, 2 or 3, capped at 20. These cells count toward the waterfall
                        // sound, and falls that make no smoke count toward the rain sound.
                        if (SWorld.Grid[i, j - 1].IsWaterS() && w > 0.03f)
                        {
                            float fallHeightCoef = SWorld.Grid[i, j + 1].IsWaterF() ? (SWorld.Grid[i, j + 2].IsWaterF() ? (SWorld.Grid[i, j + 3].IsWaterF() ? 3.0f : 2.0f) : 1.0f) : 0.3f;
                            SParticles.terrain_WaterSmoke.EmitAtFrequency(new Vector2(i, j - 1 + Mathf.Min(1.0f, w)), Mathf.Min(20.0f, w * 70.0f * fallHeightCoef), true, 5.0f + 5.0f * fallHeightCoef, 0.4f, 20.0f, 160.0f, false);
                            nbClose++;
                            centerPos += new Vector2(i, j);
                        }
                        else if (SWorld.Grid[i, j - 1].IsWaterF() && w > 0.1f && cBottom.IsPassable() && cBottom.m_water > 0.1f)
                        {
                            SParticles.terrain_WaterSmoke.EmitAtFrequency(new Vector2(i, j + UnityEngine.Random.value), Mathf.Min(10.0f, w * 15.0f), true, 10.0f, 0.4f, 20.0f, 160.0f, false);
                            nbClose++;
                            centerPos += new Vector2(i, j);
                        }
                        else
                        {
                            nbFar++;
                        }
                    }

                    for (int i2 = 0; i2 < 4; i2++)
                    {
                        int2 dir = SMisc.Dirs0to3[i2];
                        // Each passable side neighbour holding more than 0.05 of the other liquid
                        // (water against lava) emits burn particles at this cell.
                        if (SWorld.Grid[i + dir.x, j + dir.y].m_water > 0.05 && SWorld.Grid[i + dir.x, j + dir.y].IsLava() != c.IsLava() && SWorld.Grid[i + dir.x, j + dir.y].IsPassable())
                        {
                            SParticles.terrain_LavaWaterBurn.EmitAtFrequency(new Vector2(i, j + UnityEngine.Random.value - 0.5f), 3D, true, 3.0f, 0.4f, 20f, 160f, false);
                        }
                    }
                }
                else
                {
                    CCell cLL = SWorld.Grid[i - 1, j + 1];
                    CCell cRR = SWorld.Grid[i + 1, j + 1];

                    // Nearly full cells under IsWaterS water are treated as full, so the column
                    // shows no gap at the top.
                    if (w > 0.8f && cTop.IsWaterS())
                        w = 1;

                    // Each side height starts at this cell's level and takes a passable
                    // neighbour's level instead, snapped to 1 the same way. It is then pinned when
                    // the neighbour is passable and IsWaterS is false for both that neighbour and
                    // the cell above: to 0 over passable ground, or to at most 0.15 on solid
                    // ground. Otherwise the edge is raised to at least w. For example, w 0.5
                    // beside dry space on solid ground gives an edge height of 0.
                    float hL = w;
                    float hR = w;
                    if (cLeft.IsPassable())
                        hL = wl > 0.8f && cLL.IsWaterS() ? 1 : wl;
                    if (cRight.IsPassable())
                        hR = wr > 0.8f && cRR.IsWaterS() ? 1 : wr;
                    hL = !cLeft.IsWaterS() && !cTop.IsWaterS() && cLeft.IsPassable() ? Mathf.Min((cBottom.IsPassable() ? 0 : 0.15f), hL) : Mathf.Max(w, hL);
                    hR = !cRight.IsWaterS() && !cTop.IsWaterS() && cRight.IsPassable() ? Mathf.Min((cBottom.IsPassable() ? 0 : 0.15f), hR) : Mathf.Max(w, hR);

                    // The quad spans the whole cell width. Its top edge slopes from hL at x = i to
                    // hR at x = i+1.
                    m_waterPosTemp[0] = new Vector2(i, j);
                    m_waterPosTemp[1] = new Vector2(i, j + hL);
                    m_waterPosTemp[2] = new Vector2(i + 1, j + hR);
                    m_waterPosTemp[3] = new Vector2(i + 1, j);

                    if (c.IsLava())
                    {
                        // Lava is drawn at 0.7 opacity and water at 0.4.
                        if (meshLava == null)
                            meshLava = CMesh<CMeshPoly>.GetMeshPoly(SResources.m_matLava.Material, SDisplay.m_sortingOrder++);
                        meshLava.DrawTextureQuad(m_waterPosTemp, new Color(1.0f, 1.0f, 1.0f, 0.7f), true);
                    }
                    else
                    {
                        if (meshWater == null)
                            meshWater = CMesh<CMeshPoly>.GetMeshPoly(SResources.m_matWater.Material, SDisplay.m_sortingOrder++);
                        meshWater.DrawTextureQuad(m_waterPosTemp, new Color(1.0f, 1.0f, 1.0f, 0.4f), true);
                    }

                    // draw vapor if can view
                    if (SWorld.Grid[i, j + 1].IsPassable() && SWorld.Grid[i, j + 1].m_water < 0.1f)
                    {
                        if (c.IsLava())
                        {
                            SParticles.terrain_LavaSmoke.EmitAtFrequency(new Vector2(i + UnityEngine.Random.value, j + w), 1.0, true, 10.0f, 0.4f, 20.0f, 160.0f, false);

                            // from time to time create a burst
                            if (UnityEngine.Random.value < 0.3 * G.m_deltaTimeReal)
                            {
                                SParticles.terrain_LavaBurst.EmitNb(new Vector2(i + UnityEngine.Random.value, j + w), 25, false, UnityEngine.Random.Range(1.5f, 5.0f), 0.1f, 0.0f, 180.0f, false);
                            }
                        }
                    }
                    for (int i2 = 0; i2 < 4; i2++)
                    {
                        int2 dir = SMisc.Dirs0to3[i2];
                        // Same liquid contact test as for falls, with the particle x also
                        // randomised inside the cell.
                        if (SWorld.Grid[i + dir.x, j + dir.y].m_water > 0.05 && SWorld.Grid[i + dir.x, j + dir.y].IsLava() != c.IsLava() && SWorld.Grid[i + dir.x, j + dir.y].IsPassable())
                        {
                            SParticles.terrain_LavaWaterBurn.EmitAtFrequency(new Vector2(i + UnityEngine.Random.value, j + UnityEngine.Random.value - 0.5f), 3D, true, 3.0f, 0.4f, 20f, 160f, false);
                        }
                    }
                }

                // Lava cells with any level count toward the lava sound and its averaged position.
                if (c.IsLava() && w > 0.01f)
                {
                    nbLava++;
                    centerLava += new Vector2(i, j);
                }
            }
        }
        // The averages are used only when the counts pass the thresholds below.
        centerPos /= nbClose;
        centerLava /= nbLava;

        // Squared diagonal of the view in world units. A 40 by 22 view gives 2084, so maxRain is
        // 625.2. Rain then needs more than 187.56 non-splashing fall cells and reaches full volume
        // at 625.2.
        int sMax = (int)(G.m_camMax - G.m_camMin).sqrMagnitude;
        float maxRain = 0.3f * sMax;

        // The waterfall sound needs more than 5 splashing cells, with full volume at 15. The rain
        // sound plays at the player's position. The lava sound needs more than 5 cells, with full
        // volume at 100.
        if (nbClose > 5)
            SAudio.Get("waterfall", "Solo").PlayLoop(centerPos, Mathf.Clamp01(nbClose / 15.0f));
        if (nbFar > maxRain * 0.3f)
            SAudio.Get("rain", "Solo").PlayLoop(G.m_player.Pos, Mathf.Clamp01(nbFar / maxRain));
        if (nbLava > 5)
            SAudio.Get("lava", "Solo").PlayLoop(centerLava, Mathf.Clamp01(nbLava / 100.0f));

        SSingleton<SParticles>.Inst.DrawParticles(CParticleGroup.Layer.InFrontOfWater);
    }

    /// <summary>
    /// With false, draws the wire tiles of each cell: a right segment and a top segment. With true,
    /// draws the build overlay: outlets and value labels, thin coloured lines, cross diagonals, and
    /// a label for the wire cell nearest the mouse. Colour index 1 marks cells with production
    /// above 0.
    /// </summary>
    void DrawElectricity(int2 gMin, int2 gMax, bool isWireFrontUI)
    {
        int2 nearestPos = int2.negative;
        float nearestSqrMagn = float.MaxValue;

        for (int i = gMin.x; i < gMax.x; i++)
        {
            for (int j = gMax.y - 1; j >= gMin.y; j--)
            {
                CCell c = SWorld.Grid[i, j];
                if (isWireFrontUI)
                {
                    // Outlets and labels are drawn for the cell one row below the current cell.
                    DrawItemElectricUI(i, j - 1);

                    if (c.HasFlag(CCell.Flag_HasWireRight))
                    {
                        // The right wire is a 0.05-wide vertical bar at the cell's right edge. The
                        // top wire below is the matching horizontal bar.
                        CMesh<CMeshSprite>.Get("Electricity").Draw(new Vector2(i + 0.95f, j + 0.45f), new Vector2(0.05f, 1.00f), SSingletonMono<SMain>.Inst.m_spriteWhite, GColors.m_colorElectricty[c.m_elecProd > 0 ? 1 : 0], 0.0f, false, false);
                    }

                    if (c.HasFlag(CCell.Flag_HasWireTop))
                    {
                        CMesh<CMeshSprite>.Get("Electricity").Draw(new Vector2(i + 0.45f, j + 0.95f), new Vector2(1.00f, 0.05f), SSingletonMono<SMain>.Inst.m_spriteWhite, GColors.m_colorElectricty[c.m_elecProd > 0 ? 1 : 0], 0.0f, false, false);
                    }

                    if (c.GetContent() == GItems.elecCross)
                    {
                        // Crosses get two 1.415-long diagonals, about one cell diagonal each. One
                        // comes from the cross cell itself at 45 degrees. The other is drawn while
                        // visiting its left neighbour, at -45 degrees and in that neighbour's
                        // colour.
                        CMesh<CMeshSprite>.Get("Electricity").Draw(new Vector2(i + 0.45f, j + 0.45f), new Vector2(1.415f, 0.05f), SSingletonMono<SMain>.Inst.m_spriteWhite, GColors.m_colorElectricty[c.m_elecProd > 0 ? 1 : 0], 45.0f, false, false);
                    }
                    if (SWorld.Grid[i + 1, j].GetContent() == GItems.elecCross)
                    {
                        CMesh<CMeshSprite>.Get("Electricity").Draw(new Vector2(i + 1.45f, j + 0.45f), new Vector2(1.415f, 0.05f), SSingletonMono<SMain>.Inst.m_spriteWhite, GColors.m_colorElectricty[c.m_elecProd > 0 ? 1 : 0], -45.0f, false, false);
                    }
                    // Only wired cells whose content has electric value 0 can get the mouse label.
                    // The nearest one is found by squared distance from its centre to the mouse.
                    if (c.HasFlag(CCell.Flag_HasWireRight)||c.HasFlag(CCell.Flag_HasWireTop))
                    if (SItems.ItemsPluginData[c.m_contentId].m_electricValue == 0)
                    {
                        float sqrMag = (new Vector2(i+0.5f,j+0.5f) - G.m_mouseWorldPos).sqrMagnitude;
                        if(sqrMag < nearestSqrMagn)
                        {
                            nearestPos = new int2(i,j); nearestSqrMagn = sqrMag;
                        }
                    }
                }
                else
                {
                    if (c.HasFlag(CCell.Flag_HasWireRight))
                    {
                        CMesh<CMeshSprite>.Get("Electricity").DrawTile(GItems.electricWire.m_tile, 0, new Vector2(i + 0.5f, j + 0.5f));
                    }

                    if (c.HasFlag(CCell.Flag_HasWireTop))
                    {
                        CMesh<CMeshSprite>.Get("Electricity").DrawTile(GItems.electricWire.m_tileAlternative, 0, new Vector2(i + 0.5f, j + 0.5f));
                    }
                }
            }
        }

        // The label is a half-transparent box with production above and consumption below. The
        // value 255 is shown with a symbol instead of a number.
        if (nearestPos != int2.negative)
        {
            CCell c = SWorld.Grid[nearestPos.x, nearestPos.y];
            CMesh<CMeshSprite>.Get("Electricity").Draw(new Vector2(nearestPos.x + 0.62f, nearestPos.y + 0.58f), new Vector2(0.6f, 0.7f), SSingletonMono<SMain>.Inst.m_spriteWhite, new Color(1, 1, 1, 0.5f), 0.0f, true, false);
            string prodText = c.m_elecProd != 255 ? SResources.GetCachedText("+{1}", c.m_elecProd) : "+ɛ";
            string consText = c.m_elecCons != 255 ? SResources.GetCachedText("-{1}", c.m_elecCons) : "-ɛ";
            CMesh<CMeshText>.Get("Electricty").Draw(prodText, new Vector2(nearestPos.x + 0.68f, nearestPos.y + 0.75f), 0.33f, EAnchor.Center, GColors.m_colorElectricty[c.m_elecProd > 0 ? 1 : 0]);
            CMesh<CMeshText>.Get("Electricty").Draw(consText, new Vector2(nearestPos.x + 0.68f, nearestPos.y + 0.41f), 0.33f, EAnchor.Center, GColors.m_colorElectricty[c.m_elecProd > 0 ? 1 : 0]);
        }
    }

    /// <summary>
    /// Outlet bits map to the four corners of cell (i, j) through DrawElecOutlet's +0.95 offset: 1
    /// bottom-right, 2 top-right, 4 top-left, 8 bottom-left. Items with a value other than 0 or
    /// ±255 also get a label.
    /// </summary>
    void DrawItemElectricUI(int i, int j)
    {
        CCell cell = SWorld.Grid[i, j];
        CItem_PluginData item = SItems.ItemsPluginData[cell.m_contentId];

        if ((item.m_electricOutletFlags & 1) != 0)
        {
            DrawElecOutlet(i, j - 1);
        }
        if ((item.m_electricOutletFlags & 2) != 0)
        {
            DrawElecOutlet(i, j);
        }
        if ((item.m_electricOutletFlags & 4) != 0)
        {
            DrawElecOutlet(i - 1, j);
        }
        if ((item.m_electricOutletFlags & 8) != 0)
        {
            DrawElecOutlet(i - 1, j - 1);
        }

        int v = item.m_electricValue;
        if (v != 0 && Mathf.Abs(v) != 255)
        {
            CMesh<CMeshSprite>.Get("Electricity").Draw(new Vector2(i + 0.5f, j + 0.7f), new Vector2(0.7f, 0.35f), SSingletonMono<SMain>.Inst.m_spriteWhite, new Color(1, 1, 1, 0.5f), 0.0f, true, false);
            // The label shows 0 when the cell is unpowered. Otherwise it shows the cell's custom
            // data for variable-power items, or the absolute value. The sign comes from the value:
            // plus for production, minus for consumption.
            int displayedValue = cell.IsPowered() ? (item.m_elecVariablePower != 0 ? cell.GetCustomData() : Mathf.Abs(v)) : 0;
            string text = v > 0 ? "+{1}" : "-{1}";
            CMesh<CMeshText>.Get("Electricty").Draw(SResources.GetCachedText(text, displayedValue), new Vector2(i + 0.5f, j + 0.7f), 0.35f, EAnchor.Center, GColors.m_colorElectricty[cell.IsPowered() ? 1 : 0]);
        }
    }

    /// <summary>
    /// Draws a black square 0.2 wide with a coloured 0.15 square inside. It is centred 0.05 inside
    /// the top-right corner of cell (i, j), coloured by that cell's production.
    /// </summary>
    void DrawElecOutlet(int i, int j)
    {
        CMesh<CMeshSprite>.Get("Electricity").Draw(new Vector2(i+1-0.05f, j+1-0.05f), new Vector2(0.2f, 0.2f), SSingletonMono<SMain>.Inst.m_spriteWhite, Color.black, 0.0f, false, false);
        CMesh<CMeshSprite>.Get("Electricity").Draw(new Vector2(i + 1 - 0.05f, j + 1 - 0.05f), new Vector2(0.15f, 0.15f), SSingletonMono<SMain>.Inst.m_spriteWhite, GColors.m_colorElectricty[SWorld.Grid[i,j].m_elecProd>0?1:0], 0.0f, false, false);
    }

    /// <summary>
    /// Powered producers with a value other than 255 get one LED per unit of value, placed right to
    /// left from x + 0.9 in steps of 0.145. For example, value 3 puts LEDs at 0.9, 0.755 and 0.61.
    /// Variable-power items use the cell's custom data as the count. The vibration offset is
    /// applied to each LED and returned unchanged.
    /// </summary>
    Vector2 DrawElectricLightIFN(CCell[,] grid, int i, int j, CItemCell item, Vector2 offset)
    {
        if (item.m_electricValue > 0 && item.m_electricValue != 255 && grid[i, j].IsPowered())
        {
            int v = item.m_electricVariablePower ? grid[i, j].GetCustomData() : item.m_electricValue;
            for (int k = v - 1; k >= 0; k--)
            {
                CMesh<CMeshSprite>.Get("Items").Draw(new Vector2(i + 0.9f - 0.145f * k, j + 0.12f) + offset, 1.0f, SResources.m_spElectricityLed.Sprite, UnityEngine.Color.white, 0.0f, false, false);
            }
        }

        // Any powered producer drawn, including value 255, clears GVars.m_achievNoElectricity.
        if(item.m_electricValue > 0 && grid[i,j].IsPowered())
        {
            GVars.m_achievNoElectricity = false;
        }
        return offset;
    }
}
