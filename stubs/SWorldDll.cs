// Stand-in for the game's wrapper of its native simulation plug-in (water, light, forces,
// electricity), which can't be had. Water, light and forces leave the grid as it is; electricity
// is computed plainly in C# below. Compiled into the game by src/Game.csproj.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SWorldDll : SSingleton<SWorldDll>
{
    // Union-find over the wire nodes (node (i,j) = top-right corner of cell (i,j), index i*h+j);
    // only the entries of this step's nodes are used, found through m_stamp.
    const double ElecPeriod = 0.1;
    int[] m_parent;
    int[] m_netProd;
    int[] m_netCons;
    int[] m_prod;
    int[] m_stamp;
    int m_step;
    List<int> m_cells = new List<int>();
    List<int> m_nodes = new List<int>();

    public void CloseSimu()
    {
        Debug.Log("- Close simulation\n");
    }

    public void ProcessWater(double time, double dt, int rainMode, int n, float cloudCenter) { }
    // Each column of the world is visited by the plants' pass once every PlantsPeriod seconds of
    // simulation time (a fifth of it at each 6 s step of the pre-simulation).
    const float PlantsPeriod = 30f;
    const float PlantsSpawnChance = 0.02f;

    /// <summary>
    /// Plants, trees and grass on the columns due at this step, by day only (at night every cell
    /// is dark and the light conditions would kill every plant): a living plant whose cell and
    /// ground fail its CLifeConditions dies (Flag_CustomData0 on all its cells), else a tree grows
    /// a cell up to m_heightMax; on a floor, grass spreads from beside to lit dirt, and now and
    /// then one of the plants the mineral supports grows if its conditions hold there and fewer
    /// than its m_nbNearbyPlantsMax plants are near.
    /// </summary>
    public void ProcessSimu(double time, double dt, bool presimulation)
    {
        if (G.m_sunLight < 1f)
            return;
        Span<CCell> cells = Cells();
        CItem_PluginData[] items = SItems.ItemsPluginData;
        int h = G.m_gs.y;
        int iterator, size;
        SMisc.GetIterators(G.m_gs.x, time, dt, PlantsPeriod, out iterator, out size);
        for (int n = 0; n < size; n++)
        {
            int i = (iterator + n) % G.m_gs.x;
            if (i < 1 || i >= G.m_gs.x - 1)
                continue;
            for (int j = 1; j < h - 1; j++)
            {
                ref CCell c = ref cells[i * h + j];
                ref CItem_PluginData item = ref items[c.m_contentId];
                if (item.m_isPlant != 0 && cells[i * h + j - 1].m_contentId != c.m_contentId && !c.HasFlag(CCell.Flag_CustomData0))
                    GrowPlant(i, j, GItems.Items[c.m_contentId] as CItem_Plant);
                else if (item.m_isMineral != 0 && cells[i * h + j + 1].m_contentId == 0)
                    GrowOnFloor(i, j, GItems.Items[c.m_contentId] as CItem_Mineral);
            }
        }
    }

    // The grid's cells in its order: cell (i, j) at i * G.m_gs.y + j.
    static Span<CCell> Cells()
    {
        CCell[,] grid = SWorld.Grid;
        return System.Runtime.InteropServices.MemoryMarshal.CreateSpan(ref System.Runtime.CompilerServices.Unsafe.As<byte, CCell>(
            ref System.Runtime.InteropServices.MemoryMarshal.GetArrayDataReference(grid)), grid.Length);
    }

    // The plant's lowest cell is (i, j), its ground (i, j - 1).
    static void GrowPlant(int i, int j, CItem_Plant plant)
    {
        CCell[,] grid = SWorld.Grid;
        int height = 1;
        while (j + height < G.m_gs.y - 1 && grid[i, j + height].m_contentId == plant.m_id)
            height++;
        if (!plant.m_conditions.CheckConditionsForPlant(i, j - 1, plant, true))
        {
            for (int k = 0; k < height; k++)
                grid[i, j + k].SetFlag(CCell.Flag_CustomData0);
        }
        else if (plant is CItem_Tree && height < (plant as CItem_Tree).m_heightMax && grid[i, j + height].m_contentId == 0)
            SWorld.Inst.SetContent(i, j + height, plant);
    }

    // The floor is (i, j): the cell above is empty.
    static void GrowOnFloor(int i, int j, CItem_Mineral ground)
    {
        CCell[,] grid = SWorld.Grid;
        CItem_MineralDirt dirt = ground as CItem_MineralDirt;
        if (dirt != null && dirt.m_grassConditions != null && !grid[i, j].HasFlag(CCell.Flag_HasGrass) && dirt.m_grassConditions.CheckConditionsForGrass(i, j))
            for (int y = j - 1; y <= j + 1; y++)
                if (grid[i - 1, y].HasFlag(CCell.Flag_HasGrass) || grid[i + 1, y].HasFlag(CCell.Flag_HasGrass))
                    grid[i, j].SetFlag(CCell.Flag_HasGrass);

        if (ground.m_plantsSupported == null)
            return;
        CItem_Plant plant = ground.m_plantsSupported[UnityEngine.Random.Range(0, ground.m_plantsSupported.Count)];
        if (UnityEngine.Random.value >= PlantsSpawnChance + plant.m_spontaneousGrowAdditionnalChance)
            return;
        int nearby = 0;
        for (int x = Math.Max(1, i - 4); x <= Math.Min(G.m_gs.x - 2, i + 4); x++)
            for (int y = Math.Max(1, j - 2); y <= Math.Min(G.m_gs.y - 2, j + 2); y++)
                if (grid[x, y].GetContent() is CItem_Plant)
                    nearby++;
        if (nearby < plant.m_nbNearbyPlantsMax && plant.m_conditions.CheckConditionsForPlant(i, j, plant, true))
            SWorld.Inst.SetContent(i, j + 1, plant);
    }

    // From a lit neighbour a cell gets its light less LightFall, or LightFallBlock in a block;
    // the sun's light falls by LightFallBlock under each block and by LightFall under each
    // backwall or background. A cell's own light falls by LightFade a pass at most.
    const int LightFall = 20;
    const int LightFallBlock = 80;
    const int LightFade = 16;
    // A pass relights at most LightColumnsMax columns of a wider rectangle, going on from
    // m_lightColumn at the next pass: the world generation relights the whole world 40 times, and
    // its first 15 passes light it all.
    const int LightColumnsMax = 70;
    int m_lightColumn;

    /// <summary>
    /// One pass over the cells of [min, max) inside the world's border, down each column from the
    /// left: a cell gets the most of the sun's light (G.m_sunLight, down its column from the sky),
    /// its item's light (an electric item's when powered), its own light less LightFade (so the
    /// moving lights SWorld adds with IncreaseTo before the camera's pass stay seen, and fade) and
    /// its four neighbours' light less the fall. Light spreads as far as it goes down and right in a
    /// pass, and a cell up and left; the passes of each frame settle it.
    /// </summary>
    public void ProcessLightingSquare(int2 min, int2 max, RectInt camRect = default(RectInt))
    {
        Span<CCell> cells = Cells();
        CItem_PluginData[] items = SItems.ItemsPluginData;
        int h = G.m_gs.y;
        int x0 = Math.Max(1, min.x), x1 = Math.Min(G.m_gs.x - 1, max.x);
        int y0 = Math.Max(1, min.y), y1 = Math.Min(h - 1, max.y);
        if (x1 - x0 > LightColumnsMax)
        {
            if (m_lightColumn < x0 || m_lightColumn >= x1)
                m_lightColumn = x0;
            x0 = m_lightColumn;
            x1 = m_lightColumn = Math.Min(x1, x0 + LightColumnsMax);
        }
        float sunLight = G.m_sunLight;
        for (int i = x0; i < x1; i++)
        {
            int sun = 255;
            for (int j = h - 2; j >= y1 && sun > 0; j--)
                sun = SunUnder(ref cells[i * h + j], items, sun);
            for (int j = y1 - 1; j >= y0; j--)
            {
                int k = i * h + j;
                ref CCell c = ref cells[k];
                int s = (int)(sun * sunLight);
                if (sun > 0)
                    sun = SunUnder(ref c, items, sun);
                if (s == 255)
                {
                    c.m_light = SpaceCraft.Color24.WhiteBright;
                    continue;
                }
                ref CItem_PluginData item = ref items[c.m_contentId];
                int fall = IsBlock(ref c, items) ? LightFallBlock : LightFall;
                ref SpaceCraft.Color24 l = ref cells[k - h].m_light;
                ref SpaceCraft.Color24 r = ref cells[k + h].m_light;
                ref SpaceCraft.Color24 u = ref cells[k + 1].m_light;
                ref SpaceCraft.Color24 d = ref cells[k - 1].m_light;
                // Dark and nothing to light it (the common case: deep ground).
                if ((s | item.m_light.r | item.m_light.g | item.m_light.b | c.m_light.r | c.m_light.g | c.m_light.b) == 0
                    && (l.r | l.g | l.b | r.r | r.g | r.b | u.r | u.g | u.b | d.r | d.g | d.b) <= fall)
                    continue;
                SpaceCraft.Color24 own = item.m_electricValue >= 0 || c.IsPowered() ? item.m_light : default(SpaceCraft.Color24);
                c.m_light.r = Light(s, own.r, c.m_light.r, l.r, r.r, u.r, d.r, fall);
                c.m_light.g = Light(s, own.g, c.m_light.g, l.g, r.g, u.g, d.g, fall);
                c.m_light.b = Light(s, own.b, c.m_light.b, l.b, r.b, u.b, d.b, fall);
            }
        }
    }

    // CCell.IsContentBlock from the plug-in data.
    static bool IsBlock(ref CCell c, CItem_PluginData[] items)
    {
        return items[c.m_contentId].m_isBlockDoor != 0 ? !c.HasFlag(CCell.Flag_CustomData0) : items[c.m_contentId].m_isBlock != 0;
    }

    // The sun's light under the cell.
    static int SunUnder(ref CCell c, CItem_PluginData[] items, int sun)
    {
        return Math.Max(0, sun - (IsBlock(ref c, items) ? LightFallBlock : c.HasBgSurfaceOrBackwall() ? LightFall : 0));
    }

    // The most of the sun's, the item's, the cell's faded and the neighbours' fallen light.
    static byte Light(int sun, int own, int self, int l, int r, int u, int d, int fall)
    {
        int n = l > r ? l : r;
        n = n > u ? n : u;
        n = (n > d ? n : d) - fall;
        n = n > self - LightFade ? n : self - LightFade;
        n = n > own ? n : own;
        return (byte)(n > sun ? n : sun);
    }

    public void ProcessForces() { }

    /// <summary>
    /// Ten steps a second of world time. Each cell with an electric item produces
    /// SItems.GetElectriciyProducedByItem (negative: consumes).
    /// Wires (and crosses, and passive items through their outlets) join the nodes into networks;
    /// a node gets its network's production (at least its own cell's) in m_elecProd and the
    /// network's consumption in m_elecCons; a consumer on a network with production gets that
    /// production in m_elecProd and 0 in m_elecCons, i.e. it is powered.
    /// </summary>
    public void ProcessElectricity(double time, double dt)
    {
        // One step each ElecPeriod seconds of world time.
        if (Math.Floor(time / ElecPeriod) == Math.Floor((time - dt) / ElecPeriod))
            return;
        CCell[,] grid = SWorld.Grid;
        int w = G.m_gs.x;
        int h = G.m_gs.y;
        if (m_parent == null || m_parent.Length != w * h)
        {
            m_parent = new int[w * h];
            m_netProd = new int[w * h];
            m_netCons = new int[w * h];
            m_prod = new int[w * h];
            m_stamp = new int[w * h];
        }
        CItem_PluginData[] items = SItems.ItemsPluginData;
        m_step++;
        m_cells.Clear();
        m_nodes.Clear();

        // Cells that take part: electric items, wires, and the cells powered at the last step.
        for (int i = 1; i < w - 1; i++)
            for (int j = 1; j < h - 1; j++)
            {
                ref CCell c = ref grid[i, j];
                if (items[c.m_contentId].m_electricValue != 0 || items[c.m_contentId].m_electricOutletFlags != 0
                    || c.HasFlag(CCell.Flag_HasWireRight | CCell.Flag_HasWireTop) || c.m_elecProd != 0 || c.m_elecCons != 0)
                    m_cells.Add(i * h + j);
            }

        // Their nodes (the four corners: outlets and wire ends).
        for (int n = 0; n < m_cells.Count; n++)
        {
            int k = m_cells[n];
            AddNode(k);
            AddNode(k - 1);
            AddNode(k - h);
            AddNode(k - h - 1);
        }

        // Productions first, from the state of the last step (logic items read it).
        for (int n = 0; n < m_cells.Count; n++)
        {
            int k = m_cells[n];
            if (items[grid[k / h, k % h].m_contentId].m_electricValue != 0)
                m_prod[k] = SItems.Inst.GetElectriciyProducedByItem(k / h, k % h);
        }

        // Networks: wires, crosses (two separate diagonals), and passive items (value 0) whose
        // outlets are joined together.
        for (int n = 0; n < m_cells.Count; n++)
        {
            int k = m_cells[n];
            int i = k / h;
            int j = k % h;
            if (grid[i, j].HasFlag(CCell.Flag_HasWireRight))
                Join(k, k - 1);
            if (grid[i, j].HasFlag(CCell.Flag_HasWireTop))
                Join(k, k - h);
            int id = grid[i, j].m_contentId;
            if (items[id].m_elecSwitchType == 1)
            {
                Join(k, k - h - 1);
                Join(k - 1, k - h);
            }
            else if (items[id].m_electricValue == 0)
            {
                for (int o = 0; o < 4; o++)
                    if ((items[id].m_electricOutletFlags & (1 << o)) != 0)
                        Join(k, OutletNode(k, o, h));
            }
        }

        // Production and consumption of each network, through the items' outlets (logic items,
        // of value 255, read their inputs on the left and give their output on the right only).
        for (int n = 0; n < m_cells.Count; n++)
        {
            int k = m_cells[n];
            int id = grid[k / h, k % h].m_contentId;
            for (int o = 0; o < 4; o++)
            {
                if ((items[id].m_electricOutletFlags & (1 << o)) == 0)
                    continue;
                int net = Find(OutletNode(k, o, h));
                if (m_prod[k] > 0 && (items[id].m_electricValue != 255 || o < 2))
                    m_netProd[net] = Mathf.Min(255, m_netProd[net] + m_prod[k]);
                else if (m_prod[k] < 0)
                    m_netCons[net] = Mathf.Min(255, m_netCons[net] - m_prod[k]);
            }
        }

        // A node gets its network's production (at least its own cell's) and consumption; a
        // consumer gets the production of its outlets' networks, and no consumption.
        for (int n = 0; n < m_nodes.Count; n++)
        {
            int k = m_nodes[n];
            int i = k / h;
            int j = k % h;
            int net = Find(k);
            int prod = Mathf.Max(m_netProd[net], Mathf.Max(0, m_prod[k]));
            int cons = m_netCons[net];
            if (m_prod[k] < 0)
            {
                prod = cons = 0;
                int outlets = items[grid[i, j].m_contentId].m_electricOutletFlags;
                for (int o = 0; o < 4; o++)
                    if ((outlets & (1 << o)) != 0)
                        prod = Mathf.Max(prod, m_netProd[Find(OutletNode(k, o, h))]);
            }
            grid[i, j].m_elecProd = prod;
            grid[i, j].m_elecCons = cons;
        }
    }

    void AddNode(int k)
    {
        if (m_stamp[k] == m_step)
            return;
        m_stamp[k] = m_step;
        m_parent[k] = k;
        m_netProd[k] = m_netCons[k] = m_prod[k] = 0;
        m_nodes.Add(k);
    }

    // Outlet bits: 1 below-right, 2 top-right, 4 top-left, 8 below-left corner of cell (i,j).
    static int OutletNode(int k, int outlet, int h)
    {
        switch (outlet)
        {
            case 0: return k - 1;
            case 1: return k;
            case 2: return k - h;
            default: return k - h - 1;
        }
    }

    int Find(int k)
    {
        while (m_parent[k] != k)
        {
            m_parent[k] = m_parent[m_parent[k]];
            k = m_parent[k];
        }
        return k;
    }

    void Join(int a, int b)
    {
        m_parent[Find(a)] = Find(b);
    }
}
