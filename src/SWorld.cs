/*
 * Holds the world as a 2D grid of CCell values sized from G.m_gs, plus a 128 by 128 wrap-around
 * local grid, and exposes both through static accessors on the singleton instance. All placement
 * and clearing of content goes through SetContent, which resets the cell, keeps m_cellsWithForce
 * in step with which cells add forces, and runs the bridge and tower span check. Damage funnels
 * into DoDamageToCell and DestroyCell; DestroyCell drops loot and recursively destroys backwalls
 * above, unanchored neighbours, tree parts below and unplaceable wires. OnUpdateSimu runs water,
 * simulation, lighting, forces, force-based destruction, electricity and screen water smoothing in
 * a fixed order each tick. OnStartGameFirstStep sets the size, GenerateEmptyWorld allocates from
 * it, and OnStartGame_FinalStep then builds the force list from the filled grid.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SpaceCraft;

public class SWorld : SSingleton<SWorld>
{
    /// <summary>
    /// Indexed [x, y], with y + 1 treated as the cell above by the backwall checks in DestroyCell
    /// and ReplaceWall.
    /// </summary>
    CCell[,] m_grid;

    /// <summary>
    /// Grid size in cells, set together with G.m_gs in OnStartGameFirstStep.
    /// </summary>
    int2 m_gs;

    Rect m_gridRect;

    /// <summary>
    /// Grid rectangle shrunk by 2 cells on every side, used to skip cells whose neighbour lookups
    /// at i ± 1 could leave the array.
    /// </summary>
    Rect m_gridRectM2;

    // the grid 'around' the player usefull for all smoothed value
    public static int GsLocal = 128;

    /// <summary>
    /// Small grid indexed modulo GsLocal, so cells 128 apart in the world share one slot.
    /// </summary>
    CCellLocal[,] m_gridLocal = new CCellLocal[GsLocal, GsLocal];

    // This is the cell with force in the world. Updated when a new cell is set.
    CList<int> m_cellsWithForce = new CList<int>(int.MinValue, 256);

    // This is for bridges 'achievements'
    List<int2> m_bridgeAchievementsListDone = new List<int2>();

    public static CCell[,] Grid
    { get { return Inst.m_grid; } }

    public static int2 Gs
    { get { return Inst.m_gs; } }

    public static Rect GridRect
    { get { return Inst.m_gridRect; } }

    public static Rect GridRectM2
    { get { return Inst.m_gridRectM2; } }

    public static CCellLocal GetCellLocal(int i, int j)
    {
        // Adding 100 * GsLocal makes negative coordinates non-negative before the modulo, so i =
        // -1 maps to slot 127; this holds for coordinates down to -12800.
        return Inst.m_gridLocal[(i + 100*SWorld.GsLocal)%SWorld.GsLocal, (j + 100 * SWorld.GsLocal) % SWorld.GsLocal];
    }

    public static CList<int> CellsWithForce
    { get { return Inst.m_cellsWithForce; } }

    public static bool IsInWorld(Vector2 pos, int margin = 2)
    {
        // Strict comparisons: with margin 2 and a width of 100, x must lie strictly between 2 and
        // 98.
        return pos.x > margin && pos.y > margin && pos.x < G.m_gs.x - margin && pos.y < G.m_gs.y - margin;
    }

    /// <summary>
    /// Damages a square of cells from -r to r - 1 around center with a falloff that drops linearly
    /// from 1 at the centre to 0 at distance r; for r = 4, the offset (2, 0) gives coeff 0.5, so
    /// damage 100 deals 50. Cells outside GridRectM2 or empty are skipped, and loot 2 makes
    /// destroyed cells drop items.
    /// </summary>
    public static void DoDamageAOE(Vector2 center, int r, int damage)
    {
        for (int i = -r; i < r; i++)
            for (int j = -r; j < r; j++)
            {
                int2 cellPos = new int2(center) + new int2(i,j);
                float coeff = Mathf.Clamp01(1f - new int2(i, j).magnitude / r);
                if (!SWorld.GridRectM2.Contains(cellPos.ToVector2()))
                    continue;
                CItemCell cell = SWorld.Grid[cellPos.x, cellPos.y].GetContent();
                // A cell is hit only if its max HP is at most miniaturizorMK5's custom value, or
                // the damage itself exceeds that value.
                if (coeff < r && cell != null && ((cell.m_hpMax <= GItems.miniaturizorMK5.m_customValue) || damage > GItems.miniaturizorMK5.m_customValue))
                {
                    Inst.DoDamageToCell(cellPos, (ushort)(damage * coeff), 2);
                }
            }
    }

    /// <summary>
    /// Assigns m_light outright, unlike LightZone which goes through IncreaseTo; starting at
    /// -(int)radius - 1 covers a fractional radius such as 2.5, and the distance test keeps only
    /// offsets inside the disc.
    /// </summary>
    public static void SetLightAround(int2 pos, float radius, Color24 color)
    {
        for (int i = -(int)radius - 1; i <= radius; i++)
            for (int j = -(int)radius - 1; j <= radius; j++)
            {
                if (i*i +j*j <= radius*radius)
                    Grid[pos.x + i, pos.y + j].m_light = color;
            }
    }

    public static bool IsWireAroundNode(int i, int j)
    {
        // True when the cell itself has a right or top wire, the cell above has a right wire, the
        // cell to the right has a top wire, or any of the right, upper and upper-right cells holds
        // elecCross.
        return SWorld.Grid[i, j].HasFlag(CCell.Flag_HasWireRight | CCell.Flag_HasWireTop)
            || SWorld.Grid[i, j + 1].HasFlag(CCell.Flag_HasWireRight)
            || SWorld.Grid[i + 1, j].HasFlag(CCell.Flag_HasWireTop)
            || SWorld.Grid[i + 1, j].GetContent() == GItems.elecCross || SWorld.Grid[i, j + 1].GetContent() == GItems.elecCross || SWorld.Grid[i + 1, j + 1].GetContent() == GItems.elecCross;
    }

    /// <summary>
    /// Each edge's force is stored on the cell to its right or above: the left and bottom edges use
    /// this cell's m_forceX and m_forceY, the right and top edges use the neighbours'. An edge
    /// counts only when the cell on the far side adds forces, and the largest absolute value of the
    /// four is returned.
    /// </summary>
    public float GetForceMaxInCell(int i, int j)
    {
        return Math.Max(
            m_grid[i - 1, j].IsContentAddingForces() ? Mathf.Abs(m_grid[i, j].m_forceX) : 0,
        Math.Max(m_grid[i, j - 1].IsContentAddingForces() ? Mathf.Abs(-m_grid[i, j].m_forceY) : 0,
        Math.Max(m_grid[i + 1, j].IsContentAddingForces() ? Mathf.Abs(m_grid[i + 1, j].m_forceX) : 0,
              m_grid[i, j + 1].IsContentAddingForces() ? Mathf.Abs(m_grid[i, j + 1].m_forceY) : 0)));
    }

    internal void OnStartGameFirstStep()
    {
        // Must run before GenerateEmptyWorld, which allocates from G.m_gs.
        G.m_gs = m_gs = G.m_gsDefault;
    }

    // This need to be called when the starting size are changed.
    internal void GenerateEmptyWorld()
    {
        m_grid = new CCell[G.m_gs.x, G.m_gs.y];
        m_gridRect = new Rect(0, 0, G.m_gs.x, G.m_gs.y);
        // The inset rectangle is 4 cells narrower and shorter than the grid, matching the 2-cell
        // margin on each side.
        m_gridRectM2 = new Rect(2, 2, G.m_gs.x - 4, G.m_gs.y - 4);
    }

    internal void OnStartGame_FinalStep()
    {
        // Update the list of cell having forces
        // Must be done after wall setups in world
        m_cellsWithForce.Clear();
        // Each cell is stored as the single index i * gs.y + j; with gs.y = 500, cell (3, 7)
        // becomes 1507, and CheckCellsToDestroy recovers it with / and %.
        for (int i = 0; i < G.m_gs.x; i++)
            for (int j = 0; j < G.m_gs.y; j++)
            {
                if (m_grid[i, j].IsContentAddingForces())
                    m_cellsWithForce.Add(i * G.m_gs.y + j);
            }
    }

    public bool IsInWater(Vector2 pos)
    {
        // The fractional part of y is compared with m_water, so at y = 10.3 a water level of 0.5
        // in that cell counts as submerged while 0.2 does not.
        return m_grid[(int)pos.x, (int)pos.y].IsWaterS() && (pos.y % 1f) < m_grid[(int)pos.x, (int)pos.y].m_water;
    }

    public CItemCell GetCellContent(Vector2 posCell)
    {
        return GetCellContent(new int2(posCell));
    }

    public CItemCell GetCellContent(int2 posCell)
    {
        // Only negative coordinates are answered with null; others index the grid directly.
        if (posCell.x < 0 || posCell.y < 0)
            return null;
        return m_grid[posCell.x, posCell.y].GetContent();
    }

    public void SetContent(int2 pos, CItemCell item, bool isBackwall = false)
    {
        SetContent(pos.x, pos.y, item, isBackwall);
    }
    public void SetContent(int i, int j, CItemCell item, bool isBackwall = false)
    {
        // Only whether item is null matters here; which backwall item was given is not stored.
        if (isBackwall)
        {
            // Backwall for now is just a flag
            m_grid[i, j].SetFlag(CCell.Flag_BackWall_0, item != null);
        }
        else
        {
            // Read before the cell is overwritten so the change in force-adding status can be
            // detected below.
            bool oldAddingForce = m_grid[i, j].IsContentAddingForces();

            // A null item clears to id 0 and HP 0; a new item starts at its full m_hpMax.
            m_grid[i, j].m_contentId = (item != null) ? item.m_id : (ushort)0;
            m_grid[i, j].m_contentHP = (item != null) ? item.m_hpMax : (ushort)0;
            m_grid[i, j].SetCustomData(0);
            m_grid[i, j].SetFlag(CCell.Flag_IsXReversed, false);
            m_grid[i, j].SetFlag(CCell.Flag_IsBurning, false);
            m_grid[i, j].m_elecCons = 0;
            m_grid[i, j].m_elecProd = 0;
            // Water is cleared for solid blocks, except mineral dirt and cells that are lava.
            if (item != null && item.IsBlock() && !(item is CItem_MineralDirt) && !m_grid[i, j].IsLava())
                m_grid[i, j].m_water = 0;
            // All four edge forces are cleared: this cell's own m_forceX and m_forceY hold its
            // left and bottom edges, and the next two lines clear the right and top edges stored
            // in the neighbours, as GetForceMaxInCell reads them; Math.Min keeps the last column
            // or row in range.
            m_grid[i, j].m_forceX = 0;
            m_grid[i, j].m_forceY = 0;

            // strange rule, to adjust graphics
            m_grid[Math.Min(i + 1, G.m_gs.x - 1), j].m_forceX = 0;
            m_grid[i, Math.Min(j + 1, G.m_gs.y - 1)].m_forceY = 0;

            bool newAddingForces = m_grid[i, j].IsContentAddingForces();

            // The list changes only when the status flips, so a cell is added once when it starts
            // adding forces and removed once when it stops.
            if (newAddingForces != oldAddingForce)
            {
                int ind = i * G.m_gs.y + j;
                if (!newAddingForces)
                {
                    m_cellsWithForce.RemoveFirst(ind);
                }
                else
                {
                    m_cellsWithForce.Add(ind);
                    // The span check runs only when a force-adding cell has just been placed.
                    CheckBridgeAchievements(i, j);
                }
            }
        }
    }

    /// <summary>
    /// Shifting by 0.5 puts sample points at cell centres, then light is interpolated bilinearly
    /// from the four surrounding cells; at (10.5, 20.5) only cell (10, 20) contributes. Normalized
    /// doubles the value and clamps, so raw light of 127.5 or more reads as 1; otherwise it is
    /// divided by 255 without clamping.
    /// </summary>
    public float GetLight(Vector3 vPos, bool normalized = true)
    {
        Vector2 pos = new Vector2(vPos.x - 0.5f, vPos.y - 0.5f);
        int2 cellPos = new int2((int)pos.x, (int)pos.y);
        Vector2 posInCell = pos - (Vector2)cellPos;
        Vector2 posInCell1 = Vector2.one - posInCell;
        float light = (m_grid[cellPos.x, cellPos.y].Light * posInCell1.y + m_grid[cellPos.x, cellPos.y + 1].Light * posInCell.y) * posInCell1.x
                    + (m_grid[cellPos.x + 1, cellPos.y].Light * posInCell1.y + m_grid[cellPos.x + 1, cellPos.y + 1].Light * posInCell.y) * posInCell.x;
        return normalized ? Mathf.Clamp01(light * 2f / 255f) : light / 255f;
    }

    /// <summary>
    /// Same bilinear interpolation as GetLight, applied to the colour channels of m_light.
    /// </summary>
    public Color GetLightColor(Vector3 vPos)
    {
        Vector2 pos = new Vector2(vPos.x - 0.5f, vPos.y - 0.5f);
        int2 cellPos = new int2((int)pos.x, (int)pos.y);
        Vector2 posInCell = pos - (Vector2)cellPos;
        Vector2 posInCell1 = Vector2.one - posInCell;
        return ((m_grid[cellPos.x, cellPos.y].m_light * posInCell1.y + m_grid[cellPos.x, cellPos.y + 1].m_light * posInCell.y) * posInCell1.x
              + (m_grid[cellPos.x + 1, cellPos.y].m_light * posInCell1.y + m_grid[cellPos.x + 1, cellPos.y + 1].m_light * posInCell.y) * posInCell.x).ToColor();
    }

    /// <summary>
    /// Same interpolation as GetLightColor, with the result returned as a Color32.
    /// </summary>
    public Color32 GetLightColor32(Vector3 vPos)
    {
        Vector2 pos = new Vector2(vPos.x - 0.5f, vPos.y - 0.5f);
        int2 cellPos = new int2((int)pos.x, (int)pos.y);
        Vector2 posInCell = pos - (Vector2)cellPos;
        Vector2 posInCell1 = Vector2.one - posInCell;
        return ((m_grid[cellPos.x, cellPos.y].m_light * posInCell1.y + m_grid[cellPos.x, cellPos.y + 1].m_light * posInCell.y) * posInCell1.x
              + (m_grid[cellPos.x + 1, cellPos.y].m_light * posInCell1.y + m_grid[cellPos.x + 1, cellPos.y + 1].m_light * posInCell.y) * posInCell.x).ToColor();
    }

    // TRUE if cell need to be destroyed
    public bool DoDamageToCell(int2 cellPos, ushort damage, int loot, bool showDamage = false)
    {
        // Rows below 14 never take damage, and the method reports them as not destroyed.
        if (cellPos.y < 14)
            return false;

        // The subtraction happens in int before clamping, so 30 HP hit for 50 ends at 0 and is
        // destroyed rather than wrapping around.
        m_grid[cellPos.x, cellPos.y].m_contentHP = (ushort)Mathf.Max(m_grid[cellPos.x, cellPos.y].m_contentHP - damage, 0);
        bool toDestroy = m_grid[cellPos.x, cellPos.y].m_contentHP == 0;

        if (toDestroy)
            Inst.DestroyCell(cellPos, loot);
        // The popup is added whether or not the cell was destroyed.
        if(showDamage)
            SScreenHudWorld.Inst.AddPopText(damage.ToString(), (Vector2)cellPos + Vector2.one * 0.5f, SScreenHudWorld.PopTextType.DamageOnMonsters);
        return toDestroy;
    }

    public void RepairCell(int2 cellPos, ushort hp)
    {
        // Caps HP at the content's m_hpMax, so the cell must hold content.
        m_grid[cellPos.x, cellPos.y].m_contentHP = System.Math.Min((ushort)((m_grid[cellPos.x, cellPos.y].m_contentHP) + hp), m_grid[cellPos.x, cellPos.y].GetContent().m_hpMax);
    }

    public void ReplaceWall(int2 pos, CItem_Wall oldWall, CItem_Wall newWall)
    {
        // The old wall is always returned as a pickup at the cell centre before the new one is
        // set.
        SItems.CreatePickup(oldWall, 1f, (Vector2)pos + Vector2.one * 0.5f);
        Inst.SetContent(pos, newWall);

        // The new wall may no longer support the backwall above or anchored neighbours, so each is
        // rechecked and destroyed with loot 2 if it fails.
        CItem_Wall wall = m_grid[pos.x, pos.y + 1].GetBackwall();
        if (wall != null && !wall.CanItemBeAncheredAt(pos + int2.up))
            DestroyCell(pos + int2.up, 2, true);

        for (int i = 0; i < 4; i++)
        {
            int2 npos = new int2(pos.x + SMisc.Dirs0to3[i].x, pos.y + SMisc.Dirs0to3[i].y);
            CItemCell neighbourItem = m_grid[npos.x, npos.y].GetContent();
            if (neighbourItem != null)
            if (!neighbourItem.CanItemBeAncheredAt(npos))
                DestroyCell(npos, 2);
        }
    }

    /// <summary>
    /// Loot 2 drops items for this cell; loot 1 drops nothing here but becomes 2 for every cascaded
    /// destruction, and other values pass through unchanged. So loot 1 removes this cell silently,
    /// while anything that falls with it still drops.
    /// </summary>
    public void DestroyCell(int2 pos, int loot, bool isBackwall = false)
    {
        //  To know if stuff need to be destroyed
        CCell cell = m_grid[pos.x, pos.y];
        // If an object is in the cell
        CItemCell item = isBackwall ? cell.GetBackwall() : cell.GetContent();
        if (item != null && loot == 2)
        {
            // A null result drops the item itself; otherwise each stack is rolled independently
            // against its m_probability.
            CStack[] droppedItems = item.GetDroppedItems(pos);
            if (droppedItems == null)
                SItems.CreatePickup(item, 1f, (Vector2)pos + Vector2.one * 0.5f);
            else
                for (int i = 0; i < droppedItems.Length; i++)
                {
                    if (UnityEngine.Random.value < droppedItems[i].m_probability)
                        SItems.CreatePickup(droppedItems[i].m_item, droppedItems[i].m_nb, (Vector2)pos + Vector2.one * 0.5f);
                }
        }


        // Destroy the cell
        Inst.SetContent(pos, null, isBackwall);

        // Check if the wall above support a backwall ?
        CItem_Wall wall = m_grid[pos.x, pos.y + 1].GetBackwall();
        // Recursive: a removed backwall above can in turn unanchor the one above it.
        if (wall != null && !wall.CanItemBeAncheredAt(pos + int2.up))
            DestroyCell(pos + int2.up, loot == 1 ? 2 : loot, true);

        if (!isBackwall)
        {
            //check if some platform are anchered on this cell
            for (int i = 0; i < 4; i++)
            {
                int2 npos = new int2(pos.x + SMisc.Dirs0to3[i].x, pos.y + SMisc.Dirs0to3[i].y);
                CItemCell neighbourItem = m_grid[npos.x, npos.y].GetContent();
                if (neighbourItem != null && !neighbourItem.CanItemBeAncheredAt(npos))
                    DestroyCell(npos, loot == 1 ? 2 : loot);
            }

            // Check if potentially a tree is destroyed
            if (cell.GetContent() is CItem_Tree && m_grid[pos.x, pos.y - 1].GetContent() == cell.GetContent())
            {
                // Recurses downward, so the trunk is removed cell by cell while the cell below
                // holds the same tree item.
                DestroyCell(new int2(pos.x, pos.y - 1), loot == 1 ? 2 : loot);
            }

        }

        // Each cell owns its right and top wire edges, so for negative directions Math.Min(0, dir)
        // picks the left or lower neighbour, and for positive ones the cell itself. i % 2 picks
        // the axis and shifts the wire flag by it, and a wire that can no longer be placed is
        // cleared and dropped as a pickup.
        for (int i = 0; i < 4; i++)
        {
            int2 npos = new int2(pos.x + Math.Min(0, SMisc.Dirs0to3[i].x), pos.y + Math.Min(0, SMisc.Dirs0to3[i].y));
            int axis = i % 2;
            if (m_grid[npos.x, npos.y].HasFlag(CCell.Flag_HasWireRight << axis) && !GItems.electricWire.CanWireBePlacedAt(npos, axis))
            {
                m_grid[npos.x, npos.y].SetFlag(CCell.Flag_HasWireRight << axis, false);
                SItems.CreatePickup(GItems.electricWire, 1f, (Vector2)npos);
            }
        }
    }

    protected override void OnInit()
    {
        for (int i = 0; i < SWorld.GsLocal; i++)
            for (int j = 0; j < SWorld.GsLocal; j++)
            {
                // Runs once at init, so GetCellLocal never returns null.
                m_gridLocal[i, j] = new CCellLocal();
            }
    }

    protected override void OnUpdateSimu()
    {
        SScreenDebug.Inst.BeginFPS("\tSWorld");

        //
        // WATER
        SScreenDebug.Inst.BeginFPS("\t\tSWorld.ProcessWater");
        // The steps run in a fixed order, and later steps read the grid state the earlier ones
        // leave.
        SWorldDll.Inst.ProcessWater(GVars.m_worldTimeD, G.m_worldDeltaTimeD, 1, 100, SGame.GetCloudCenter());
        SScreenDebug.Inst.EndFPS("\t\tSWorld.ProcessWater");

        //
        // SIMU stuff
        SScreenDebug.Inst.BeginFPS("\t\tSWorld.ProcessSimu");
        SWorldDll.Inst.ProcessSimu(GVars.m_simuTimeD, G.m_simuDeltaTime, false);
        SScreenDebug.Inst.EndFPS("\t\tSWorld.ProcessSimu");

        //
        // Light
        float lightTime = Time.realtimeSinceStartup;
        // Camera bounds are padded by 10 cells for the lighting passes below.
        Vector2 camMin = G.m_camMin - Vector2.one * 10f;
        Vector2 camMax = G.m_camMax + Vector2.one * 10f;
        UpdateLightSunValue();
        ProcessLighting_DynamicUnits();
        lightTime = Time.realtimeSinceStartup - lightTime;

        SScreenDebug.Inst.BeginFPS("\t\tSWorld.ProcessLighting World");
        // We update a little bit of the world at each loop
        RectInt camRect = new RectInt((int)camMin.x, (int)camMin.y, (int)(camMax.x - camMin.x), (int)(camMax.y - camMin.y));
        int worldIterator;
        int worldIteratorSize;
        // Only a vertical strip of columns is relit each tick. When the strip runs past the right
        // edge it wraps: with width 1000, start 950 and size 100, columns 950 to 999 are lit, then
        // 0 to 50.
        SMisc.GetIterators(G.m_gs.x, GVars.m_worldTimeD, G.m_worldDeltaTimeD, 2f, out worldIterator, out worldIteratorSize);
        SWorldDll.Inst.ProcessLightingSquare(new int2(worldIterator, 0), new int2(Mathf.Min(worldIterator + worldIteratorSize, G.m_gs.x - 1), G.m_gs.y), camRect);
        if (worldIterator + worldIteratorSize > G.m_gs.x)
            SWorldDll.Inst.ProcessLightingSquare(new int2(0, 0), new int2(Mathf.Min((worldIterator + worldIteratorSize) % G.m_gs.x, G.m_gs.x - 1), G.m_gs.y), camRect);
        SScreenDebug.Inst.EndFPS("\t\tSWorld.ProcessLighting World");

        //
        // Forces
        float lightTime2 = Time.realtimeSinceStartup;
        ProcessLighting_DynamicUnits();
        // The reported time adds both dynamic-light passes together.
        SScreenDebug.Inst.EndFPS("\t\tSWorld.ProcessLighting Dynamic", lightTime + (Time.realtimeSinceStartup - lightTime2));

        SScreenDebug.Inst.BeginFPS("\t\tSWorld.ProcessLighting Camera");
        // The padded camera area is relit every tick on top of the rotating strip.
        SWorldDll.Inst.ProcessLightingSquare(new int2(camMin), new int2(camMax));
        SScreenDebug.Inst.EndFPS("\t\tSWorld.ProcessLighting Camera");

        SScreenDebug.Inst.BeginFPS("\t\tSWorld.Forces");
        SWorldDll.Inst.ProcessForces();
        SScreenDebug.Inst.EndFPS("\t\tSWorld.Forces");

        SScreenDebug.Inst.BeginFPS("\t\tSWorld.ForcesDestroy");
        // Runs after ProcessForces so destruction decisions use this tick's forces.
        CheckCellsToDestroy();
        SScreenDebug.Inst.EndFPS("\t\tSWorld.ForcesDestroy");

        //
        // Electricity (done after the land shift to avoid index out of bound problem)
        SScreenDebug.Inst.BeginFPS("\t\tSWorld.ProcessElectricity");
        SWorldDll.Inst.ProcessElectricity(GVars.m_worldTimeD, G.m_worldDeltaTimeD);
        SScreenDebug.Inst.EndFPS("\t\tSWorld.ProcessElectricity");

        SScreenDebug.Inst.BeginFPS("\t\tSWorld.UpdateWaterScreen");
        // Last step, smoothing water values only for cells on screen.
        UpdateWaterScreen();
        SScreenDebug.Inst.EndFPS("\t\tSWorld.UpdateWaterScreen");

        SScreenDebug.Inst.EndFPS("\tSWorld");
    }

    public void UpdateLightSunValue()
    {
        // Distance of the clock from the wrap point; sunlight is full when that is 0.125 or more
        // and fades linearly to 0 at 0.075. At clock 0.1 the distance is 0.1, giving (0.1 - 0.075)
        // / 0.05 = 0.5.
        float remainLightTime = Mathf.Min(GVars.m_clock, 1f - GVars.m_clock);
        float minLightTime = 0.075f;

        if (remainLightTime < minLightTime + 0.05f)
            G.m_sunLight = 1f * Mathf.Clamp01((remainLightTime - minLightTime) / 0.05f);
        else
            G.m_sunLight = 1f;
    }

    /// <summary>
    /// Flashlight radius comes from the best flashlight's m_customValue; the jetpack,
    /// light-emitting living units and lit bullets use fixed radii of 3, 3 and 2, and null entries
    /// are skipped.
    /// </summary>
    void ProcessLighting_DynamicUnits()
    {
        // Add light of guns and torchs.
        CItem_Device flashLight = SItems.GetBestOfGroupInBar("FlashLight");
        if (flashLight != null)
            LightZone(G.m_player.PosCenter, flashLight.m_customValue, new Color24(0xE7E795u));

        if (G.m_player.IsJetpackOn())
            LightZone(G.m_player.PosCenter, 3, new Color24(255, 128, 000));

        for (int i = 0; i < G.m_units.Count; i++)
            if (G.m_units[i] != null && G.m_units[i].IsAlive())
            {
                if (G.m_units[i].UDesc.m_emitLight != default(Color24))
                    LightZone(G.m_units[i].PosCenter, 3, G.m_units[i].UDesc.m_emitLight);
            }

        // LIGHT BY BULLETS
        for (int i = 0; i < G.m_bullets.Count; i++)
        {
            CBullet bullet = G.m_bullets[i];
            if (bullet != null)
                if (bullet.Desc.m_light != default(Color24))
                    LightZone(bullet.m_pos, 2, bullet.Desc.m_light);
        }
    }

    void LightZone(Vector2 pos, float radius, Color24 color)
    {
        // Only passable cells inside GridRectM2 are lit. Cosine falloff gives 1 at the centre and
        // 0 at the radius; at half the radius cos(PI / 2) = 0, so coeff = 0.5.
        for (int i = Mathf.CeilToInt(pos.x - radius); i <= pos.x + radius - 1; i++)
            for (int j = Mathf.CeilToInt(pos.y - radius); j <= pos.y + radius - 1; j++)
            {
                if (!SWorld.GridRectM2.Contains(new Vector2(i, j)) || !m_grid[i, j].IsPassable())
                    continue;
                float distToCenter = (pos - new Vector2(i + 0.5f, j + 0.5f)).magnitude;
                float coeff = Mathf.Clamp01(0.5f + 0.5f * Mathf.Cos(Mathf.Clamp01(distToCenter / radius) * Mathf.PI));
                m_grid[i, j].m_light.IncreaseTo(new Color24((byte)(color.r * coeff), (byte)(color.g * coeff), (byte)(color.b * coeff)));
            }
    }

    /// <summary>
    /// Destroys at most one cell per call: the one whose edge force most exceeds its m_forceResist.
    /// If no cell exceeds it, the last cell scanned that is pulled or has no receiving neighbours
    /// is destroyed instead.
    /// </summary>
    void CheckCellsToDestroy()
    {
        float maxForce = 0;
        int2 cellPosMaxForce = int2.negative;
        int2 cellPosDestroyed = int2.negative;

        int[] cellIndices = m_cellsWithForce.GetArray();
        for (int k = 0; k < cellIndices.Length; k++)
        {
            // int.MinValue marks empty slots in the list's backing array.
            if (cellIndices[k] == int.MinValue)
                continue;

            int i = cellIndices[k] / G.m_gs.y;
            int j = cellIndices[k] % G.m_gs.y;

            CCell cell = m_grid[i, j];
            CItem_Wall item = cell.GetContent() as CItem_Wall;
            if (item == null)
                Debug.LogError("Cell with force not a wall " + cell.m_contentId + " " + i + ":" + j + "\n");

            bool rightReceiving = m_grid[i + 1, j].IsContentReceivingForces();
            bool leftReceiving = m_grid[i - 1, j].IsContentReceivingForces() ;
            bool upReceiving = m_grid[i, j + 1].IsContentReceivingForces();
            bool downReceiving = m_grid[i, j - 1].IsContentReceivingForces();

            int nbReceiving = (rightReceiving ? 1 : 0) + (leftReceiving ? 1 : 0) + (upReceiving ? 1 : 0) + (downReceiving ? 1 : 0);

            float force = GetForceMaxInCell(i, j) - item.m_forceResist;
            if (force > maxForce)
            {
                maxForce = force;
                cellPosMaxForce = new int2(i, j);
            }

            // Net force on edges shared with receiving neighbours, with right and up taken as
            // positive and left and down as negative; a negative result is treated as a pull.
            int forceIn = (rightReceiving ? m_grid[i + 1, j].m_forceX : 0) - (leftReceiving ? cell.m_forceX : 0) + (upReceiving ? m_grid[i, j + 1].m_forceY : 0) - (downReceiving ? cell.m_forceY : 0);

	        // If force is negative it's a pull, not a push => break it ?
            // If it's a push but the cell is not in contact with ground
            if (forceIn < 0 || nbReceiving == 0 )
                cellPosDestroyed = new int2(i, j);
        }

        // Excess force takes priority over unsupported or pulled cells.
        if (maxForce > 0)
            DestroyCell(cellPosMaxForce, 2);
        else if (cellPosDestroyed != int2.negative)
            DestroyCell(cellPosDestroyed, 2);
    }

    /// <summary>
    /// Breadth-first fill over connected force-adding cells, marking visited cells by writing a
    /// random stamp into m_temp, so no clearing pass is needed between fills. Background-surface
    /// cells met along the way give the nearest supports left, right and below of (i, j).
    /// </summary>
    void CheckBridgeAchievements(int i, int j)
    {
        Color24 stamp = new Color24((byte)UnityEngine.Random.Range(0, 255), (byte)UnityEngine.Random.Range(0, 255), (byte)(Time.frameCount % 255));
        m_bridgeAchievementsListDone.Clear();
        m_bridgeAchievementsListDone.Add(new int2(i, j));
        SWorld.Grid[i, j].m_temp = stamp;
        int nbr = 0;
        int xMin = int.MinValue;
        int xMax = int.MaxValue;
        int yMin = int.MinValue;
        int yMax = int.MaxValue;
        while (m_bridgeAchievementsListDone.Count != 0)
        {
            nbr++;
            // This must be an array for a complex succession of walls
            int2 cell = m_bridgeAchievementsListDone[0];
            // Taking from the front makes the list a FIFO queue.
            m_bridgeAchievementsListDone.RemoveAt(0);
            for (int k = 0; k < 4; k++)
            {
                int2 cellNext = cell + SMisc.Dirs0to3[k];
                if (SWorld.Grid[cellNext.x, cellNext.y].IsContentAddingForces() && SWorld.Grid[cellNext.x, cellNext.y].m_temp != stamp)
                {
                    m_bridgeAchievementsListDone.Add(cellNext);
                    SWorld.Grid[cellNext.x, cellNext.y].m_temp = stamp;
                }
                else if (SWorld.Grid[cellNext.x, cellNext.y].HasBgSurface())
                {
                    if (cellNext.x < i)
                        xMin = Mathf.Max(xMin, cellNext.x);
                    if (cellNext.x >= i)
                        xMax = Mathf.Min(xMax, cellNext.x);
                    if (cellNext.y < j)
                        yMin = Mathf.Max(yMin, cellNext.y);
                    if (cellNext.y >= j)
                        yMax = Mathf.Min(yMax, cellNext.y);
                }
            }
        }

        int nbX = 0;
        int nbY = 0;
        // A tower counts only with support below and none above: nbY is the height above the
        // nearest support below.
        if (yMax == int.MaxValue && yMin != int.MinValue)
            nbY = j - yMin;
        if (xMin == int.MinValue && xMax != int.MaxValue)
            nbX = xMax - i;
        if (xMin != int.MinValue && xMax == int.MaxValue)
            nbX = Mathf.Max(nbX, (i - xMin));
        // With supports on both sides, the span is the gap between them; supports at x = 10 and x
        // = 20 give 9, which is above 5, so the bridge stat is recorded.
        if (xMin != int.MinValue && xMax != int.MaxValue)
            nbX = Mathf.Max(nbX, (xMax - xMin - 1));

        // The third argument of SetStat is passed as true for both stats; spans of 5 or less are
        // not recorded.
        if (nbX > 5)
            SDataSteam.SetStat("ach04_bridge_builder", nbX, true);

        if (nbY > 5)
            SDataSteam.SetStat("ach03_tower_builder", nbY, true);
    }

    void UpdateWaterScreen()
    {
        var gmin = G.m_camMin;
        var gmax = G.m_camMax;
        // Every cell on screen is visited; if the view is 128 cells or wider, cells 128 apart
        // share one local slot.
        for (int i = (int)gmin.x; i < gmax.x; i++)
            for (int j = (int)gmin.y; j < gmax.y; j++)
            {
                var c = GetCellLocal(i, j);
                // Exponential smoothing toward m_water: if water jumps from 0 to 1, the smoothed
                // value reads 0.1 after one tick and 0.19 after two.
                c.m_waterSlowed = .9f * c.m_waterSlowed + .1f * m_grid[i, j].m_water;
            }
    }
}
