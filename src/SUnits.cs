/*
 * Manages every unit in the shared list G.m_units: on init it registers each unit descriptor found
 * by reflection on GUnits, and on each simulation tick it updates units, spawns monsters, and
 * keeps defense units matched to defense items near the camera. Removed units are first set to
 * null in place and only compacted out at the end of the tick, so indices stay valid while the
 * loops run. Monster spawning first fills SUnits_SpawnPool with candidate kinds, asks it for a
 * weighted pick, then searches for a valid cell off screen. Save and Load write and read units,
 * killed kinds and the id counter in one fixed field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;


public class SUnits : SSingleton<SUnits>
{
    public const float BURN_DURATION = 5f;
    public const float BURN_HIT_PERIOD = 0.5f;
    public const float BURN_HIT_DAMAGE = 3f;
    public const float LAVA_HIT_DAMAGE = 10f;
    public const float LAVA_DEEP_HIT_DAMAGE = 25f;

    /// <summary>
    /// One spawn frequency per difficulty index, four entries for indices 0 to 3.
    /// </summary>
    public readonly static float[] m_nightDropFrequencyByDifficulty = new float[] { 0.6f, 0.4f, 0.25f, 0.25f };
    public readonly static CItem[] m_nightDropItems = new CItem[] { GItems.bloodyFlesh1, GItems.bloodyFlesh1, GItems.bloodyFlesh2, GItems.bloodyFlesh2, GItems.bloodyFlesh3 };

    /// <summary>
    /// Starts at float.MinValue so the first daytime spawn is not held back by the two-second gap
    /// check in OnUpdateSimu.
    /// </summary>
    float m_lastTimeDaySpawn = float.MinValue;
    /// <summary>
    /// Fractional count of night monsters still owed; it grows by rate times delta time and each
    /// successful spawn takes one off.
    /// </summary>
    float m_nightMonstersToSpawnNb;
    /// <summary>
    /// Recomputed from scratch on every OnUpdateSimu pass, so it reflects only the last tick.
    /// </summary>
    bool m_isThereABossAggressive = false;

    /// <summary>
    /// Next free instance id. SpawnUnit raises it past any explicit id, and it is saved and
    /// restored so ids stay unique across loads.
    /// </summary>
    int m_instanceIdMax = 0;


    /// <summary>
    /// Damages every living unit whose center is strictly inside radius r of pos. When isFromPlayer
    /// is set, only monsters are hit. The optional arc test is skipped while angleMin keeps its
    /// float.MinValue default.
    /// </summary>
    public static void DoDamageAOE(Vector2 pos, float r, float damage, CUnit unitToSkip = null, float knockbackTarget = 0, bool knockbackDirUp = false, bool isFromPlayer = true,
        SItems.LightningStrikeMode strikeMode = SItems.LightningStrikeMode.None, float angleMin = float.MinValue, float angleMax = float.MaxValue, bool fullDamage = false)
    {
        // Compare squared distances so the range test needs no square root.
        float r2 = r * r;
        for (int n = 0; n < G.m_units.Count; ++n)
        {
            CUnit unit = G.m_units[n];
            if (unit != null)
            {
                if ((unit.PosCenter - pos).sqrMagnitude < r2
                    && unit != unitToSkip && unit.IsAlive()
                    && (!isFromPlayer || unit is CUnitMonster)
                    && (angleMin == float.MinValue || SMisc.IsRectInCircleArc(unit.RectCol, pos, angleMin, angleMax)))
                {
                    // Linear falloff from 1 at the center to 0 at the edge; at half the radius the
                    // factor is 0.5.
                    float factor = Mathf.Clamp01(1f - (unit.PosCenter - pos).magnitude / r);
                    // Armor is subtracted after falloff and the result is kept at 1 or more.
                    // Example: damage 20 at half radius against armor 3 gives 20*0.5-3 = 7.
                    ushort d = ((ushort)Mathf.Max(1f, damage * (fullDamage ? 1f : factor) - unit.GetArmor()));
                    unit.Damage(d, isFromPlayer ? G.m_player : null, true);
                    // Knockback is also scaled by the falloff. Up mode pushes upward with a random
                    // horizontal part in [-1,1]; otherwise the push points away from the blast
                    // center.
                    if (knockbackTarget != 0f)
                        unit.Push((knockbackDirUp ? new Vector2(UnityEngine.Random.Range(-1F, 1F), 1f) : (unit.PosCenter - pos).normalized) * factor * knockbackTarget);
                    if (strikeMode != SItems.LightningStrikeMode.None)
                        SItems.AddLightningStrike(pos, unit.PosCenter, strikeMode);
                }
            }
        }
    }

    public static bool IsThereABossAggressive()
    {
        return Inst.m_isThereABossAggressive;
    }

  
    public static void SpawnMonster(bool nightSpawn, CUnit forceTarget = null, CUnitMonster.CDesc forceUnit = null)
    {
        Inst.SpawnMonster_(nightSpawn, forceTarget, forceUnit);
    }


    public static CUnit GetUnit(int id)
    { for (int n = 0; n < G.m_units.Count; ++n) if(G.m_units[n].m_id == id) return G.m_units[n]; return null; }


    /// <summary>
    /// Builds the unit through its non-public (desc, position) constructor of the class chosen by
    /// the descriptor. A created player becomes G.m_player.
    /// </summary>
    public CUnit SpawnUnit(CUnit.CDesc uDesc, Vector2 pos, int newInstanceId = -1)
    {
        CUnit u = Activator.CreateInstance(uDesc.GetUnitClass(), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { uDesc, pos }, null) as CUnit;
        if (u is CUnitPlayer)
            G.m_player = u as CUnitPlayer;
        // A negative id means pick a fresh one. An explicit id, as when loading, lifts the counter
        // past it. Example: counter 5, loaded id 9, counter becomes 10.
        if (newInstanceId < 0)
            newInstanceId = m_instanceIdMax++;
        else
            m_instanceIdMax = Mathf.Max(m_instanceIdMax, newInstanceId + 1);
        u.m_id = newInstanceId;
        G.m_units.Add(u);
        return u;
    }


    /// <summary>
    /// Returns true when a living unit's collision rect overlaps the unit square of the cell. The
    /// comparisons are strict, so a rect that only touches an edge does not count.
    /// </summary>
    public bool IsUnitInCell(int2 cell, bool skipDrones = false)
    {
        for (int n = 0; n < G.m_units.Count; ++n)
        {
            var u = G.m_units[n]; if (u == null || u.IsAlive() == false) continue;
            if(skipDrones && u is CUnitDrone) continue;
            var r = u.RectCol;
            if (r.x < cell.x + 1 && r.xMax > cell.x && r.y < cell.y + 1 && r.yMax > cell.y)
                return true;
        }

        return false;
    }
    /// <summary>
    /// Applies damage with no attacker to each living unit overlapping the cell, using the same
    /// overlap test as IsUnitInCell.
    /// </summary>
    public bool DamageAllUnitsInCell(int2 cell, int damage)
    {
        for (int n = 0; n < G.m_units.Count; ++n)
        {
            var u = G.m_units[n]; if (u == null || u.IsAlive() == false) continue;
            var r = u.RectCol;
            if (r.x < cell.x + 1 && r.xMax > cell.x && r.y < cell.y + 1 && r.yMax > cell.y)
                u.Damage(damage, null, true);
        }

        return false;
    }


    /// <summary>
    /// Returns the first defense unit standing exactly on the cell, or null.
    /// </summary>
    public CUnitDefense GetUnitDefenseInCell(int2 cell)
    {
        for (int n = 0; n < G.m_units.Count; ++n)
        {
            CUnitDefense u = G.m_units[n] as CUnitDefense;
            if (u != null && u.PosCell == cell) return u;
        }

        return null;
    }


    /// <summary>
    /// Empties the unit list and the killed-kinds list, and resets the day spawn timer so the next
    /// day spawn is not delayed.
    /// </summary>
    public void CleanAll()
    {
        for (int n = 0; n < G.m_units.Count; ++n)
        {
            if (G.m_units[n] != null)
            {
                G.m_units[n] = null;
            }
        }
        G.m_units.Clear();
        G.m_unitsAlreadyKilled.Clear();
        m_lastTimeDaySpawn = float.MinValue;
    }


    /// <summary>
    /// Per unit, writes code name, x, y, id, hp and air, then a night flag for monsters only. Load
    /// reads the same sequence and uses the descriptor's class to know if the flag is present.
    /// </summary>
    public void Save(BinaryWriter w)
    {
        w.Write(G.m_units.Count);
        for (int n = 0; n < G.m_units.Count; ++n)
        {
            w.Write(G.m_units[n].UDesc.m_codeName);
            w.Write(G.m_units[n].Pos.x);
            w.Write(G.m_units[n].Pos.y);
            w.Write(G.m_units[n].m_id);
            w.Write(G.m_units[n].GetHp());
            w.Write(G.m_units[n].GetAir());

            if(G.m_units[n] is CUnitMonster)
                w.Write((G.m_units[n] as CUnitMonster).IsNightSpawn());
            
            // Moves 16 bytes ahead per unit; Load consumes the same 16 bytes with ReadBytes to
            // stay in step.
            w.Seek(16, SeekOrigin.Current);
        }
        w.Write(G.m_unitsAlreadyKilled.Count);
        for (int n = 0; n < G.m_unitsAlreadyKilled.Count; ++n)
            w.Write(G.m_unitsAlreadyKilled[n].m_codeName);
        w.Write(m_instanceIdMax);
    }


    public void Load(BinaryReader r)
    {
        // Index 0 of UDescs is the null placeholder added in OnInit, so the lookup starts at 1. An
        // unknown saved name makes the dictionary indexer throw KeyNotFoundException.
        Dictionary<string, CUnit.CDesc> dicoUdescByName = new Dictionary<string, CUnit.CDesc>();
        for(int n=1;n< GUnits.UDescs.Count; ++n)
            dicoUdescByName.Add(GUnits.UDescs[n].m_codeName, GUnits.UDescs[n]);

        int count = r.ReadInt32();
        for (int n = 0; n < count; ++n)
        {
            var uDesc = dicoUdescByName[r.ReadString()];
            // C# evaluates arguments left to right, so x, y and id are read in the order Save
            // wrote them.
            CUnit u = Inst.SpawnUnit(uDesc, new Vector2(r.ReadSingle(), r.ReadSingle()), r.ReadInt32());
            // A loaded player gets at least 1 hp; other units get at least -1.
            u.SetHp(Mathf.Max(u is CUnitPlayer ? 1 : -1, r.ReadSingle()));
            u.SetAir(r.ReadSingle());
            if (u is CUnitMonster)
                (u as CUnitMonster).SetNightSpawn(r.ReadBoolean());
            r.ReadBytes(16);
        }
        G.m_unitsAlreadyKilled.Clear();
        count = r.ReadInt32();
        for (int n = 0; n < count; ++n)
            G.m_unitsAlreadyKilled.Add(dicoUdescByName[r.ReadString()]);

        m_instanceIdMax = r.ReadInt32();
    }

    
    /// <summary>
    /// Spawns one unit of each boss descriptor at the center of its home zone.
    /// </summary>
    internal void SpawnBosses()
    {
        for (int n = 1; n < GUnits.UDescs.Count; ++n)
        {
            var uDesc = GUnits.UDescs[n] as CUnitBoss.CDesc;
            if (uDesc != null)
                SpawnUnit(uDesc, uDesc.m_zoneHome.center);
        }
    }



    /// <summary>
    /// Index 0 is reserved as null, so each descriptor's byte m_id equals its index in UDescs and
    /// is never 0.
    /// </summary>
    protected override void OnInit()
    {
        GUnits.UDescs = new List<CUnit.CDesc>();
        GUnits.UDescs.Add(null);

        FieldInfo[] fields = typeof(GUnits).GetFields();
        for (int n = 0; n < fields.Length; ++n)
        {
            System.Type type = fields[n].FieldType;
            if (type.IsSubclassOf(typeof(CUnit.CDesc)))
            {
                // The GUnits fields are read through reflection; each descriptor gets its code
                // name from the field name and a localisation id of "U_" plus that name.
                var uDesc = fields[n].GetValue(this) as CUnit.CDesc;
                uDesc.m_codeName = fields[n].Name;
                uDesc.m_locTextId = "U_" + uDesc.m_codeName;
                uDesc.m_id = (byte)GUnits.UDescs.Count;
                GUnits.UDescs.Add(uDesc);
                // m_id is stored in a byte, so the registry size is checked here and an error is
                // logged if it grows too large.
                if (GUnits.UDescs.Count > 254)
                    Debug.LogError("Max 255 Units types");
            }
        }
    }

    protected override void OnUpdateSimu()
    {
        SScreenDebug.Inst.BeginFPS("\tSUnits");

        // Counts monsters that are alive and able to move; the daytime spawn cap compares against
        // this.
        int aliveMonsterNb = 0;
        m_isThereABossAggressive = false;

        // Update Units
        for (int n = 0; n < G.m_units.Count; ++n)
        {
            // A unit whose Update returns false is nulled here. The later checks use the same
            // slot, so they see null and skip it.
            bool keep = G.m_units[n].Update();
            if (!keep)
                G.m_units[n] = null;
            CUnitMonster m = G.m_units[n] as CUnitMonster;
            if (m != null && G.m_units[n].CanMove() && G.m_units[n].IsAlive() ) aliveMonsterNb++;
            if (m is CUnitBoss && m.IsAlive() && m.IsAggressive() )
                m_isThereABossAggressive = true;
            // Any player unit other than G.m_player is dropped.
            if (G.m_units[n] is CUnitPlayer && G.m_units[n] != G.m_player)        // Clean other coop players
                G.m_units[n] = null;
        }

        // Spawn Monsters
        if (false == SGame.CinematicPeacefulMonsters)
        {
            bool isNight = SGame.IsNight();
            bool preparePhase = SGame.IsRocketPrep();
            if ( (isNight || preparePhase ) && GVars.m_difficulty >= 0)
            {
                const float stopNightSpawnTS = 10;
                // Night debt stops growing when less than 10 seconds of night remain, except
                // during the rocket prep phase. Example: rate 0.5 and delta 0.02 add 0.01 per
                // tick, about one monster every 100 ticks.
                m_nightMonstersToSpawnNb += SGame.GetNightDurationLeft() < stopNightSpawnTS && !preparePhase ? 0 : G.m_nightSpawnFrequency[GVars.m_difficulty] * G.m_simuDeltaTime;
                // At most 10 tries per tick. A failed spawn keeps its debt, so it is retried on a
                // later tick.
                for (int n = 0; n < 10 && m_nightMonstersToSpawnNb > 1f; ++n)
                    if (SpawnMonster_(true))
                        m_nightMonstersToSpawnNb--;
            }
            else
            {
                // By day the night debt is cleared. A monster spawns when fewer than 5 mobile
                // monsters are alive and at least 2 time units have passed since the last day
                // spawn.
                m_nightMonstersToSpawnNb = 0;
                if (aliveMonsterNb < 5 && GVars.m_simuTimeD > m_lastTimeDaySpawn + 2 && SpawnMonster_(false))
                    m_lastTimeDaySpawn = GVars.SimuTime;
            }
        }

        // Frame stamp used to mark grid cells that already have a defense unit this tick; it wraps
        // within 0..254.
        byte timeStamp = ((byte)(Time.frameCount % 255));
        // Spawn small defenses
        var camExtended = new Rect(G.m_camMin.x - CCamera.AddBorder, G.m_camMin.y - CCamera.AddBorder , G.m_camMax.x - G.m_camMin.x + 2 * CCamera.AddBorder ,  G.m_camMax.y - G.m_camMin.y + 2 * CCamera.AddBorder );
        for (int n = 0; n < G.m_units.Count; ++n)
        {
            // Every defense unit stamps its cell, even one removed below, so that cell is not
            // respawned in this same tick. Units outside the extended camera are removed unless
            // their item has m_neverUnspawn set. Living units whose cell no longer holds a defense
            // item are removed too.
            CUnitDefense u = G.m_units[n] as CUnitDefense;
            if (u != null)
            {
                SWorld.Grid[u.PosCell.x, u.PosCell.y].m_temp.r = timeStamp;
                if (camExtended.Contains(u.Pos) || u.m_item.m_neverUnspawn)
                {
                    if (u.IsAlive() && SWorld.Grid[u.PosCell.x, u.PosCell.y].GetContent() is CItem_Defense == false)
                        G.m_units[n] = null;
                }
                else
                    G.m_units[n] = null;
            }
        }
        // This scan rectangle sits two cells inside the removal rectangle on every side, so a unit
        // spawned here is not removed on the next tick.
        var camExtended2 = new Rect(G.m_camMin.x - (CCamera.AddBorder - 2), G.m_camMin.y - (CCamera.AddBorder - 2), G.m_camMax.x - G.m_camMin.x + (2 * CCamera.AddBorder - 4), G.m_camMax.y - G.m_camMin.y + (2 * CCamera.AddBorder - 4));
        for (int x = ((int)camExtended2.x); x < camExtended2.xMax; ++x)
            for (int y = ((int)camExtended2.y); y < camExtended2.yMax; ++y)
            {
                if (SWorld.GridRect.Contains(new Vector2(x, y)) == false) continue;
                CItem_Defense item = SWorld.Grid[x, y].GetContent() as CItem_Defense;
                // A defense item on an unstamped cell has no unit yet, so one is spawned at the
                // cell's horizontal middle and linked to the item.
                if (item != null && SWorld.Grid[x, y].m_temp.r != timeStamp)
                {
                        var u = SpawnUnit(GUnits.defense, new Vector2(x + 0.5f, y)) as CUnitDefense;
                        u.m_item = item;
                }
            }

        // Compacts all slots nulled during this tick in a single pass.
        G.m_units.RemoveAll((CUnit x) => { return x == null; });

        SScreenDebug.Inst.EndFPS("\tSUnits");
    }


    /// <summary>
    /// Returns false when no kind is picked or no valid cell is found. A forced unit skips the
    /// pool. A night spawn with no killed kinds leaves the pool empty after Reset, so nothing
    /// spawns.
    /// </summary>
    bool SpawnMonster_(bool nightSpawn, CUnit forceTarget = null, CUnitMonster.CDesc forceUnit = null)
    {
         if(forceUnit == null)
        {
            SUnits_SpawnPool.Reset();
            if (nightSpawn && G.m_unitsAlreadyKilled.Count > 0)
            {
                // Night pool is made of the up to four most recently killed kinds, read from the
                // end of the list.
                for (int n = 0; n < 4 && n < G.m_unitsAlreadyKilled.Count; ++n)
                    SUnits_SpawnPool.Add(G.m_unitsAlreadyKilled[G.m_unitsAlreadyKilled.Count - 1 - n]);
            }
            else if (nightSpawn == false)
            {
                // Daytime candidates come from the player's position: y thresholds pick a depth
                // band, and x ranges choose special zones within it.
                Vector2 p = G.m_player.Pos;
                
                // Cavern
                if (p.y < 580) // underground world
                {
                    if (p.x > 800 && p.x < 900)
                    {
                        CUnit.CDesc d = p.y < 190 ? GUnits.lavaBat : GUnits.lavaAnt;
                        SUnits_SpawnPool.Add(d);
                    }
                    else if (p.y < 130)
                    {
                        SUnits_SpawnPool.Add(GUnits.balrogMini, GUnits.particleBird2);
                    }
                    else
                    if (p.y < 275)
                    { 
                        SUnits_SpawnPool.Add(GUnits.particleBird, GUnits.particleGround); 
                    }
                    else
                    if (p.y < 350)
                    { 
                        SUnits_SpawnPool.Add(GUnits.antClose, GUnits.antDist); 
                    }
                    else
                    if (p.y < 400)
                    { 
                        SUnits_SpawnPool.Add(GUnits.shark); 
                    }
                    else
                    if (p.y < 450)
                    { 
                        SUnits_SpawnPool.Add(GUnits.fishBlack, GUnits.batBlack);
                    }
                    else
                    if (p.x > 150 && p.x < 250)
                        SUnits_SpawnPool.Add(GUnits.batBlack);
                    else
                    { 
                        SUnits_SpawnPool.Add(GUnits.dwellerBlack, GUnits.houndBlack);
                    }
                }
                else
                    // Underground
                    if (p.y < 755)
                {
                    if (p.x > 150 && p.x < 250)
                        SUnits_SpawnPool.Add(GUnits.bat);
                    else
                    if (p.x > 765 && p.x < 940)
                        SUnits_SpawnPool.Add(GUnits.dwellerBlack, GUnits.houndBlack);
                    else
                    if (p.y < 700)
                        SUnits_SpawnPool.Add(GUnits.hound, GUnits.dweller);
                    else
                    if (p.x > 710)
                        SUnits_SpawnPool.Add(GUnits.fireflyRed);
                    else
                        SUnits_SpawnPool.Add(GUnits.firefly, GUnits.hound, GUnits.fish);
                }
                else
                    // Underground Red
                    if (p.y < 790)
                {
                    SUnits_SpawnPool.Add(GUnits.fireflyRed);
                }
                else
                    // Dark
                    if (p.y < 920)
                {
                    SUnits_SpawnPool.Add(GUnits.fireflyBlack);
                }
                else
                {
                    // Dark Fly
                    SUnits_SpawnPool.Add(GUnits.fireflyBlack, GUnits.fireflyExplosive);
                }
            }
        }

        var unitDescToSpawn = forceUnit == null ? SUnits_SpawnPool.GetUnitToSpawn(nightSpawn) : forceUnit;
        if (unitDescToSpawn != null)
        {
            // Candidates are drawn from the camera view grown by m_distMonstersSpawn. Points
            // inside the view plus a one-cell margin, or outside GridRectM2, are rejected, so
            // monsters appear just off screen.
            var screenExtended = new Rect(G.m_camMin.x - G.m_distMonstersSpawn.x, G.m_camMin.y - G.m_distMonstersSpawn.y, G.m_camMax.x - G.m_camMin.x + 2 * G.m_distMonstersSpawn.x, G.m_camMax.y - G.m_camMin.y + 2 * G.m_distMonstersSpawn.y);
            var screenFit = new Rect(G.m_camMin.x - 1, G.m_camMin.y - 1, G.m_camMax.x - G.m_camMin.x + 2, G.m_camMax.y - G.m_camMin.y + 2);
            bool isFlying = unitDescToSpawn is CUnitBird.CDesc;
            bool isSwimmer = unitDescToSpawn is CUnitFish.CDesc;
            bool isAttachedToWall = unitDescToSpawn is CUnitWall.CDesc;
            for (int tryId = 0; tryId < 600; ++tryId)
            {
                Vector2 pos = new Vector2(screenExtended.x + UnityEngine.Random.value * screenExtended.width, screenExtended.y + UnityEngine.Random.value * screenExtended.height);
                if (screenFit.Contains(pos) || !SWorld.GridRectM2.Contains(pos)) continue;
                int2 c = new int2(pos);

                CCell cell = SWorld.Grid[c.x, c.y];
                if (cell.IsPassable()==false) continue;
                
                // Habitat test: flyers need a cell with water below 0.5, swimmers above 0.5, wall
                // units a background surface or backwall, and walkers a block underneath.
                if (!(isFlying && ((cell.m_water < 0.5f)) || 
                    isSwimmer && ((cell.m_water > 0.5f)) || 
                    (isAttachedToWall && cell.HasBgSurfaceOrBackwall()) ||
                    (isFlying == false && isSwimmer == false && SWorld.Grid[c.x, c.y - 1].IsContentBlock())))
                    continue;

                int leftOpen = SWorld.Grid[c.x - 1, c.y].IsPassable() ? 1 : 0;
                int rightOpen = SWorld.Grid[c.x + 1, c.y].IsPassable() ? 1 : 0;
                int belowOpen = SWorld.Grid[c.x, c.y - 1].IsPassable() ? 1 : 0;
                int aboveOpen = SWorld.Grid[c.x, c.y + 1].IsPassable() ? 1 : 0;

                // At least two of the four neighbours must be passable, which rules out dead-end
                // pockets.
                if (leftOpen + rightOpen + belowOpen + aboveOpen < 2) continue;
                // Backwall cells are refused for tries 0 to 400, and water cells for non-swimmers
                // for tries 0 to 200. These relaxations let crowded areas still get a spawn within
                // the 600 tries.
                if(cell.GetBackwall() != null && tryId <= 400 )continue;
                if(isSwimmer == false && cell.m_water >= 0.5f && tryId <= 200)continue;

                CUnitMonster u = SpawnUnit(unitDescToSpawn, (Vector2)c + Vector2.right * 0.5f) as CUnitMonster;
                // Night spawns are made aggressive; a null forceTarget is passed through
                // unchanged.
                u.SetAggressiveAndPropagate(nightSpawn);
                u.SetTarget(forceTarget);
                u.SetNightSpawn(nightSpawn);
                return true;
            }
        }

        return false;
    }

}



// ======================================================
public class SUnits_SpawnPool
{
    /// <summary>
    /// Static and shared across calls. Entries are never removed; Reset only clears their spawn
    /// flags.
    /// </summary>
    private static Dictionary<CUnit.CDesc, CUDescParams> m_dicoParams = new Dictionary<CUnit.CDesc, CUDescParams>();

    public static void Reset()
    {
        var enumerator = m_dicoParams.GetEnumerator();
        while (enumerator.MoveNext())
            enumerator.Current.Value.m_spawn = false;
   }

    /// <summary>
    /// Adds up to four kinds; null slots are ignored by the single-kind overload.
    /// </summary>
    public static void Add(CUnit.CDesc u1, CUnit.CDesc u2, CUnit.CDesc u3 = null, CUnit.CDesc u4 = null)
    {
        Add(u1);
        Add(u2);
        Add(u3);
        Add(u4);
    }
    public static void Add(CUnit.CDesc udesc)
    {
        if (udesc == null)
            return;
        if (m_dicoParams.ContainsKey(udesc) == false)
            m_dicoParams[udesc] = new CUDescParams();
        m_dicoParams[udesc].m_spawn = true;
    }


    /// <summary>
    /// Weighted random pick among enabled kinds; returns null when none is enabled.
    /// </summary>
    public static CUnit.CDesc GetUnitToSpawn(bool isNight)
    {
        var enumerator = m_dicoParams.GetEnumerator();
        while (enumerator.MoveNext())
            enumerator.Current.Value.m_proba = 0;

        for (int n = 0; n < G.m_units.Count; n++)
        {
            if (G.m_units[n] is CUnitMonster == false) continue;
            CUnitMonster u = G.m_units[n] as CUnitMonster; if (u.IsAlive() == false) continue;
            if (m_dicoParams.ContainsKey(u.UDesc) == false) continue;
            // Each alive monster of a pooled kind adds 1, or 10 if its last pathfind failed, so
            // stuck monsters count heavily against their kind.
            m_dicoParams[u.UDesc].m_proba += u.IsLastPathfindSuccessful() ? 1 : 10;
        }

        float sum = 0;
        enumerator = m_dicoParams.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.m_spawn == false ) continue;

            // By day every enabled kind weighs 1. At night a kind with none alive weighs 2,
            // otherwise 1 over its count. Example: A none alive gives 2, B with one pathing
            // monster gives 1, C with one stuck monster gives 0.1, for a sum of 3.1.
            if (isNight == false)
                enumerator.Current.Value.m_proba = 1;
            else
                enumerator.Current.Value.m_proba = enumerator.Current.Value.m_proba == 0 ? 2 : 1f / enumerator.Current.Value.m_proba;
            sum += enumerator.Current.Value.m_proba;
        }

        CUnit.CDesc d = null;
        // Roulette selection: draw in [0, sum] and take the first enabled kind whose running total
        // reaches the draw.
        float ran = UnityEngine.Random.value * sum, s = 0;
        enumerator = m_dicoParams.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.m_spawn == false) continue;
            s += enumerator.Current.Value.m_proba;
            if (s >= ran)
            {
                d = enumerator.Current.Key;
                break;
            }
        }

        return d;
    }

    /// <summary>
    /// Logs each enabled kind with its current weight.
    /// </summary>
    public static void DebugPool()
    {
        string str = string.Empty;
        var enumerator = m_dicoParams.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var p = enumerator.Current;

            if (p.Value.m_spawn)
            { 
                str += enumerator.Current.Key.m_codeName + "(" + enumerator.Current.Value.m_proba + ") | ";
            }
        }

        Debug.Log(str + "\n");
    }

    private class CUDescParams
    {
        public float m_proba;
        /// <summary>
        /// A new entry starts enabled; Add sets it enabled anyway.
        /// </summary>
        public bool m_spawn = true;
    }
}
