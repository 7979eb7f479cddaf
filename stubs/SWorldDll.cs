// Stand-in for the game's wrapper of its native simulation plug-in (water, light, forces,
// electricity), which can't be had: each pass is computed plainly in C# below over the cells it is
// given, and hands them to the game's own checks. Compiled into the game by src/Game.csproj.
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
    int[] m_netItem;
    int[] m_prod;
    int[] m_stamp;
    int m_step;
    List<int> m_cells = new List<int>();
    List<int> m_nodes = new List<int>();

    public void CloseSimu()
    {
        Debug.Log("- Close simulation\n");
    }

    // Water: the cells to look at this step (index i*h+j) and the next; a cell is queued for a
    // step when m_wMark holds that step's number. m_w* hold the grid of this call.
    const float WaterMinFlow = 0.005f;
    const int WaterBand = 16;
    const float RainHalfWidth = 100f;
    const float RainDrop = 0.05f;
    const float PumpRate = 0.1f;
    int[] m_wMark;
    int m_wStep;
    int m_wBand = 1;
    int m_basaltId;
    List<int> m_wActive = new List<int>();
    List<int> m_wNext = new List<int>();
    System.Random m_rainRand = new System.Random(0);
    CCell[,] m_wGrid;
    CItem_PluginData[] m_wItems;
    int m_wW;
    int m_wH;

    /// <summary>
    /// One step each time a step of 1/n second begins, at most one a call. A step moves the liquid
    /// (water, or lava with Flag_IsLava) of each queued cell down into the cell below up to 1, then
    /// a quarter of the difference to each lower side (if more than WaterMinFlow, or if the side
    /// cell falls), then what is above 1 (pressure) up. Blocks, closed doors and pumps stop it. A
    /// cell that changes queues itself and its neighbours with liquid; a band of columns queues all
    /// its liquid cells each step, so changes made by the game are found. Rain (rainMode drops a
    /// step, under the cloud for 1, everywhere for 2) falls into the first liquid of a column or
    /// onto its first block. Lava meeting water (below or beside it) turns into the basalt item. A powered pump moves water from below it to above it; a water generator keeps
    /// in its custom data the power (up to its electric value) of the water falling through it.
    /// </summary>
    public void ProcessWater(double time, double dt, int rainMode, int n, float cloudCenter)
    {
        if (Math.Floor(time * n) == Math.Floor((time - dt) * n))
            return;
        CCell[,] grid = m_wGrid = SWorld.Grid;
        int w = m_wW = G.m_gs.x;
        int h = m_wH = G.m_gs.y;
        CItem_PluginData[] items = m_wItems = SItems.ItemsPluginData;
        if (m_wMark == null || m_wMark.Length != w * h)
        {
            m_wMark = new int[w * h];
            m_wActive.Clear();
            m_wNext.Clear();
        }
        for (int i = m_wBand; i < m_wBand + WaterBand && i < w - 1; i++)
            for (int j = 1; j < h - 1; j++)
            {
                int id = grid[i, j].m_contentId;
                if (grid[i, j].m_water > 0.001f || items[id].m_isWaterPump != 0 || items[id].m_isWaterGenerator != 0)
                    Wake(i * h + j);
            }
        m_wBand = m_wBand + WaterBand >= w - 1 ? 1 : m_wBand + WaterBand;
        for (int d = 0; d < rainMode; d++)
            Rain(rainMode == 2 ? m_rainRand.Next(1, w - 1) : (int)(cloudCenter + RainHalfWidth * (2 * m_rainRand.NextDouble() - 1)));

        m_wStep++;
        List<int> active = m_wNext;
        m_wNext = m_wActive;
        m_wActive = active;
        m_wNext.Clear();
        for (int a = 0; a < active.Count; a++)
        {
            int k = active[a];
            int i = k / h;
            int j = k % h;
            ref CCell c = ref grid[i, j];
            if (items[c.m_contentId].m_isWaterPump != 0)
            {
                Wake(k);
                if (c.IsPowered() && Open(i, j - 1))
                    Flow(k - 1, k + 1, Mathf.Min(PumpRate, grid[i, j - 1].m_water));
                continue;
            }
            if (!Open(i, j))
                continue;
            float down = Flow(k, k - 1, 1f - grid[i, j - 1].m_water);
            float left = (c.m_water - grid[i - 1, j].m_water) / 4f;
            left = Flow(k, k - h, left > WaterMinFlow || Falls(i - 1, j) ? left : 0);
            float right = (c.m_water - grid[i + 1, j].m_water) / 4f;
            right = Flow(k, k + h, right > WaterMinFlow || Falls(i + 1, j) ? right : 0);
            if (c.m_water > 1f)
                Flow(k, k + 1, c.m_water - Mathf.Max(1f, (c.m_water + grid[i, j + 1].m_water) / 2f));
            c.SetFlag(CCell.Flag_WaterFall, Falls(i, j));
            c.SetFlag(CCell.Flag_StreamLFast, left > 0.05f);
            c.SetFlag(CCell.Flag_StreamRFast, right > 0.05f);
            if (items[c.m_contentId].m_isWaterGenerator != 0)
            {
                Wake(k);
                c.SetCustomData(Mathf.Min(items[c.m_contentId].m_electricValue, Mathf.RoundToInt(down * 10f)));
            }
        }
    }

    void Wake(int k)
    {
        if (m_wMark[k] == m_wStep + 1)
            return;
        m_wMark[k] = m_wStep + 1;
        m_wNext.Add(k);
    }

    void WakeIfLiquid(int k)
    {
        if (m_wGrid[k / m_wH, k % m_wH].m_water > 0)
            Wake(k);
    }

    // Liquid goes into the cells inside the world's edge that hold no block (an open door is
    // none) and no pump.
    bool Open(int i, int j)
    {
        if (i < 1 || j < 1 || i >= m_wW - 1 || j >= m_wH - 1)
            return false;
        return !IsBlock(ref m_wGrid[i, j], m_wItems) && m_wItems[m_wGrid[i, j].m_contentId].m_isWaterPump == 0;
    }

    // Liquid in the cell would fall: the cell below is open and not full.
    bool Falls(int i, int j)
    {
        return Open(i, j - 1) && m_wGrid[i, j - 1].m_water < 0.99f;
    }

    /// <summary>
    /// Moves up to amount of the liquid of cell a (at most what it has) into cell b if open, and
    /// queues b, a and a's neighbours with liquid; gives what was moved. If b holds the other
    /// liquid, the lava cell (if empty of items) turns to basalt instead.
    /// </summary>
    float Flow(int a, int b, float amount)
    {
        int h = m_wH;
        ref CCell ca = ref m_wGrid[a / h, a % h];
        ref CCell cb = ref m_wGrid[b / h, b % h];
        if (!Open(b / h, b % h))
            return 0;
        bool meet = ca.m_water > 0.001f && cb.m_water > 0.001f && cb.HasFlag(CCell.Flag_IsLava) != ca.HasFlag(CCell.Flag_IsLava);
        amount = Mathf.Min(amount, ca.m_water);
        if (!meet && (amount <= 0 || (amount < 0.0001f && amount < ca.m_water)))
            return 0;
        if (meet)
        {
            ref CCell lava = ref ca.HasFlag(CCell.Flag_IsLava) ? ref ca : ref cb;
            if (lava.m_contentId != 0)
                return 0;
            while (m_wItems[m_basaltId].m_isBasalt == 0)
                m_basaltId++;
            int l = ca.HasFlag(CCell.Flag_IsLava) ? a : b;
            SWorld.Inst.SetContent(l / h, l % h, GItems.Items[m_basaltId] as CItemCell);
            lava.m_water = 0;
            lava.SetFlag(CCell.Flag_IsLava, false);
            amount = 0;
        }
        else
        {
            if (cb.m_water <= 0.001f)
                cb.SetFlag(CCell.Flag_IsLava, ca.HasFlag(CCell.Flag_IsLava));
            ca.m_water -= amount;
            cb.m_water += amount;
        }
        Wake(a);
        Wake(b);
        WakeIfLiquid(a - 1);
        WakeIfLiquid(a + 1);
        WakeIfLiquid(a - h);
        WakeIfLiquid(a + h);
        return amount;
    }

    // A rain drop on column i: into the first liquid from the top (none into lava), or onto the
    // first block.
    void Rain(int i)
    {
        if (i < 1 || i >= m_wW - 1)
            return;
        int j = m_wH - 2;
        while (j > 1 && Open(i, j) && m_wGrid[i, j].m_water <= 0.001f)
            j--;
        if (!Open(i, j))
            j++;
        if (j > m_wH - 2 || m_wGrid[i, j].IsLava())
            return;
        if (m_wGrid[i, j].m_water <= 0.001f)
            m_wGrid[i, j].SetFlag(CCell.Flag_IsLava, false);
        m_wGrid[i, j].m_water += RainDrop;
        Wake(i * m_wH + j);
    }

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


    // Forces: the walls of this pass (index i*h+j), their distance to the ground (m_fStamp marks
    // the walls of this pass) and the load each carries.
    int[] m_fStamp;
    int[] m_fDist;
    int[] m_fLoad;
    int m_fPass;
    List<int> m_fWalls = new List<int>();

    /// <summary>
    /// Each wall (SWorld.CellsWithForce) passes its weight and what it carries to its neighbours
    /// one step nearer the ground (the cells below or beside it that receive forces, walls through
    /// walls down to the ground), shared equally; the load crossing an edge is written on it, in
    /// the direction it goes (m_forceX on the left edge, m_forceY on the lower edge). A wall with
    /// no such way to the ground pulls by its weight on its left and lower neighbours and on the
    /// others that are not such walls (receiving ones only).
    /// </summary>
    public void ProcessForces()
    {
        CCell[,] grid = SWorld.Grid;
        int h = G.m_gs.y;
        CItem_PluginData[] items = SItems.ItemsPluginData;
        if (m_fStamp == null || m_fStamp.Length != G.m_gs.x * h)
        {
            m_fStamp = new int[G.m_gs.x * h];
            m_fDist = new int[G.m_gs.x * h];
            m_fLoad = new int[G.m_gs.x * h];
        }
        m_fPass++;
        m_fWalls.Clear();
        int[] arr = SWorld.CellsWithForce.GetArray();
        for (int n = 0; n < arr.Length; n++)
            if (arr[n] != int.MinValue)
            {
                int k = arr[n];
                m_fStamp[k] = m_fPass;
                m_fDist[k] = 0;
                m_fLoad[k] = (int)items[grid[k / h, k % h].m_contentId].m_weight;
                grid[k / h, k % h].m_forceX = grid[k / h, k % h].m_forceY = 0;
                grid[k / h + 1, k % h].m_forceX = grid[k / h, k % h + 1].m_forceY = 0;
            }

        // Distances, nearest first: 1 beside the ground, then the walls above or beside a
        // receiving wall.
        for (int n = 0; n < arr.Length; n++)
            if (arr[n] != int.MinValue && (IsGround(grid, h, Side(arr[n], 0, h)) || IsGround(grid, h, Side(arr[n], 1, h)) || IsGround(grid, h, Side(arr[n], 2, h))))
            {
                m_fDist[arr[n]] = 1;
                m_fWalls.Add(arr[n]);
            }
        for (int n = 0; n < m_fWalls.Count; n++)
        {
            int k = m_fWalls[n];
            if (items[grid[k / h, k % h].m_contentId].m_isReceivingForces == 0)
                continue;
            for (int d = 1; d < 4; d++)
            {
                int o = Side(k, d, h);
                if (m_fStamp[o] == m_fPass && m_fDist[o] == 0)
                {
                    m_fDist[o] = m_fDist[k] + 1;
                    m_fWalls.Add(o);
                }
            }
        }

        // Loads, farthest first.
        for (int n = m_fWalls.Count - 1; n >= 0; n--)
        {
            int k = m_fWalls[n];
            int nb = 0;
            for (int d = 0; d < 3; d++)
                if (IsNearer(grid, h, k, Side(k, d, h)))
                    nb++;
            int rest = m_fLoad[k];
            for (int d = 0; d < 3; d++)
            {
                int o = Side(k, d, h);
                if (IsNearer(grid, h, k, o))
                {
                    int share = rest / nb--;
                    rest -= share;
                    if (m_fStamp[o] == m_fPass)
                        m_fLoad[o] += share;
                    AddForce(grid, h, k, o, share);
                }
            }
        }

        // Walls without a way to the ground pull.
        for (int n = 0; n < arr.Length; n++)
        {
            int k = arr[n];
            if (k == int.MinValue || m_fDist[k] != 0)
                continue;
            for (int d = 0; d < 4; d++)
            {
                int o = Side(k, d, h);
                if (items[grid[o / h, o % h].m_contentId].m_isReceivingForces != 0 && (o < k || m_fStamp[o] != m_fPass || m_fDist[o] != 0))
                    AddForce(grid, h, k, o, -m_fLoad[k]);
            }
        }
    }

    // The cell below, left of, right of, above cell k for d = 0 to 3.
    static int Side(int k, int d, int h)
    {
        return d == 0 ? k - 1 : d == 1 ? k - h : d == 2 ? k + h : k + 1;
    }

    // The ground: a cell receiving forces that is not a wall.
    bool IsGround(CCell[,] grid, int h, int k)
    {
        return m_fStamp[k] != m_fPass && SItems.ItemsPluginData[grid[k / h, k % h].m_contentId].m_isReceivingForces != 0;
    }

    // Wall k passes its load to o: a receiving wall one step nearer the ground, or the ground.
    bool IsNearer(CCell[,] grid, int h, int k, int o)
    {
        if (m_fDist[k] == 1)
            return IsGround(grid, h, o);
        return m_fStamp[o] == m_fPass && m_fDist[o] == m_fDist[k] - 1 && SItems.ItemsPluginData[grid[o / h, o % h].m_contentId].m_isReceivingForces != 0;
    }

    // Writes the load going from cell k to its neighbour o on their common edge.
    static void AddForce(CCell[,] grid, int h, int k, int o, int load)
    {
        if (o == k - 1)
            grid[k / h, k % h].m_forceY -= load;
        else if (o == k + 1)
            grid[k / h, k % h + 1].m_forceY += load;
        else if (o == k - h)
            grid[k / h, k % h].m_forceX -= load;
        else
            grid[o / h, o % h].m_forceX += load;
    }

    /// <summary>
    /// Ten steps a second of world time. Each cell with an electric item produces
    /// SItems.GetElectriciyProducedByItem (negative: consumes).
    /// Wires (and crosses, closed switches, and passive items through their outlets) join the nodes
    /// into networks; an item counts once on each network of its outlets. A node gets its network's
    /// production (at least its own cell's) in m_elecProd and the network's consumption in
    /// m_elecCons; a consumer gets those of the network of its outlets that powers it, if any: a
    /// network that consumes more than it produces powers none of its consumers.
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
            m_netItem = new int[w * h];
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
        // outlets are joined together; a switch or push switch only while closed (its
        // Flag_CustomData0, which the step of a push switch clears again), a relay only while its
        // input, the below-left corner that logic items read too, was powered at the last step,
        // and then without its input.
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
            else if (items[id].m_electricValue == 0 && (items[id].m_elecSwitchType == 0
                || (items[id].m_elecSwitchType == 2 ? grid[i - 1, j - 1].m_elecProd > 0 : grid[i, j].HasFlag(CCell.Flag_CustomData0))))
            {
                for (int o = 0; o < 4; o++)
                    if ((items[id].m_electricOutletFlags & (1 << o)) != 0 && (items[id].m_elecSwitchType != 2 || o != 3))
                        Join(k, OutletNode(k, o, h));
                if (items[id].m_elecSwitchType == 4)
                    grid[i, j].SetFlag(CCell.Flag_CustomData0, false);
            }
        }

        // Production and consumption of each network, once for each item through its outlets
        // (logic items, of value 255, read their inputs on the left and give their output on the
        // right only).
        for (int n = 0; n < m_cells.Count; n++)
        {
            int k = m_cells[n];
            int id = grid[k / h, k % h].m_contentId;
            for (int o = 0; o < 4; o++)
            {
                if ((items[id].m_electricOutletFlags & (1 << o)) == 0)
                    continue;
                int net = Find(OutletNode(k, o, h));
                if (m_netItem[net] == n + 1)
                    continue;
                m_netItem[net] = n + 1;
                if (m_prod[k] > 0 && (items[id].m_electricValue != 255 || o < 2))
                    m_netProd[net] = Mathf.Min(255, m_netProd[net] + m_prod[k]);
                else if (m_prod[k] < 0)
                    m_netCons[net] = Mathf.Min(255, m_netCons[net] - m_prod[k]);
            }
        }

        // A node gets its network's production (at least its own cell's) and consumption; a
        // consumer gets those of its outlets' network that powers it, else of the one that
        // produces most.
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
                int best = -1;
                int outlets = items[grid[i, j].m_contentId].m_electricOutletFlags;
                for (int o = 0; o < 4; o++)
                {
                    if ((outlets & (1 << o)) == 0)
                        continue;
                    int net2 = Find(OutletNode(k, o, h));
                    int score = m_netProd[net2] + (m_netProd[net2] > 0 && m_netProd[net2] >= m_netCons[net2] ? 256 : 0);
                    if (score > best)
                    {
                        best = score;
                        prod = m_netProd[net2];
                        cons = m_netCons[net2];
                    }
                }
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
        m_netProd[k] = m_netCons[k] = m_netItem[k] = m_prod[k] = 0;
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
