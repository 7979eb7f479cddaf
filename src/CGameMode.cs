using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game mode (the type of SGame.Mode): the world generation, deterministic from GVars.m_seed.
/// The ground is a hilly surface at 70% of the world height with air above and a sea on the left
/// side; under it come dirt, rock, granit and basalt layers with their background surfaces, caves
/// (with water, or lava deep down), mineral veins, the old basalt zone, flying rock islands and
/// the organic zone in the sky, and the plants of GItems; the ship stands on a flat ground in the
/// middle and the bosses' home zones are left open.
/// </summary>
public class CGameMode
{
    const float SurfaceRatio = 0.70f;
    const float GranitRatio = 0.35f;
    const float LavaRatio = 0.14f;
    const int Border = 3;           // solid columns on each side and rows at the bottom
    const int ShipPadHalfWidth = 16;    // flat ground around the ship
    const int DirtDepth = 7;
    const int ShipSkyHalfWidth = 40;    // open sky over the ship
    static readonly Rect OrganicZone = new Rect(0, 940, 725, 90);  // SShipAI, AI_ORGANIC

    System.Random m_rand;
    int[] m_surface;                // y of the top ground cell of each column
    int m_surfaceY;
    int m_seaEndX;

    public float GetRainY()
    {
        return G.m_gs.y * SurfaceRatio + 45;
    }

    public void GenerateGround()
    {
        m_rand = new System.Random(GVars.m_seed);
        m_surfaceY = (int)(G.m_gs.y * SurfaceRatio);
        m_seaEndX = G.m_gs.x / 8;
        GVars.m_shipPos = new int2(G.m_gs.x / 2, m_surfaceY + 1);

        GenerateSurface();
        GenerateLayers();
        for (int n = G.m_gs.x * G.m_gs.y / 10000; n > 0; n--)
            GenerateCave();
        GenerateMinerals();
        GenerateOldBasalt();
        GenerateFlyingIslands();
        GenerateOrganicZone();
        GenerateBossesZones();
        GenerateGrassAndPlants();
        Debug.Log("- World generated (seed " + GVars.m_seed + ")\n");
    }

    /// <summary>
    /// Ends the generation once water and plants have settled: the ground around the ship is
    /// dry and free, and the surroundings are mapped.
    /// </summary>
    public void OnPresimulationFinished()
    {
        CCell[,] grid = SWorld.Grid;
        int2 ship = GVars.m_shipPos;
        for (int i = ship.x - ShipPadHalfWidth; i <= ship.x + ShipPadHalfWidth; i++)
            for (int j = ship.y; j < ship.y + 10; j++)
            {
                SWorld.Inst.SetContent(i, j, null);
                grid[i, j].m_water = 0;
            }
        for (int i = Mathf.Max(0, ship.x - 40); i < Mathf.Min(G.m_gs.x, ship.x + 40); i++)
            for (int j = Mathf.Max(0, ship.y - 40); j < Mathf.Min(G.m_gs.y, ship.y + 40); j++)
                grid[i, j].SetFlag(CCell.Flag_IsMapped);
    }

    //----------------------------------------------------------------------------

    float Rand(float min, float max)
    {
        return min + (float)m_rand.NextDouble() * (max - min);
    }

    static void SetCell(int i, int j, CItem item, CSurfaceBg bg)
    {
        CItemCell cell = item as CItemCell;
        SWorld.Grid[i, j].m_contentId = cell != null ? cell.m_id : (ushort)0;
        SWorld.Grid[i, j].m_contentHP = cell != null ? cell.m_hpMax : (ushort)0;
        SWorld.Grid[i, j].m_bgSurfaceId = (byte)(bg != null ? bg.m_id : 0);
    }

    /// <summary>
    /// Hills from three waves, flattened around the ship and sinking into the sea on the left.
    /// </summary>
    void GenerateSurface()
    {
        m_surface = new int[G.m_gs.x];
        float p1 = Rand(0, 7), p2 = Rand(0, 7), p3 = Rand(0, 7);
        for (int i = 0; i < G.m_gs.x; i++)
        {
            float hills = 10f * Mathf.Sin(i / 151f + p1) + 6f * Mathf.Sin(i / 37f + p2) + 2f * Mathf.Sin(i / 9f + p3);
            hills *= Mathf.Clamp01((Mathf.Abs(i - GVars.m_shipPos.x) - ShipPadHalfWidth) / 30f);
            float sea = 40f * Mathf.Clamp01((m_seaEndX - i) / 50f);
            m_surface[i] = i < Border ? m_surfaceY : m_surfaceY + (int)(hills * (1f - sea / 40f) - sea);
        }
    }

    CSurfaceBg GetBgAt(int j, int depth)
    {
        return depth < DirtDepth ? GSurfaces.bgDirt : j > G.m_gs.y * GranitRatio ? GSurfaces.bgRock : j > G.m_gs.y * LavaRatio ? GSurfaces.bgGranit : GSurfaces.bgLava;
    }

    /// <summary>
    /// Dirt under the surface, then rock, granit and basalt; the sea fills up to just under the
    /// surface height. The sides (up to the top) and the bottom are solid.
    /// </summary>
    void GenerateLayers()
    {
        CCell[,] grid = SWorld.Grid;
        for (int i = 0; i < G.m_gs.x; i++)
            for (int j = 0; j < G.m_gs.y; j++)
            {
                int depth = m_surface[i] - j;
                bool border = i < Border || i >= G.m_gs.x - Border || j < Border;
                if (depth < 0 && !border)
                {
                    SetCell(i, j, null, null);
                    grid[i, j].m_water = (i < m_seaEndX && j < m_surfaceY - 2) ? 1f : 0f;
                    continue;
                }
                CItem item = depth < 0 ? GItems.rock : depth < DirtDepth ? GItems.dirt : j > G.m_gs.y * GranitRatio ? GItems.rock : j > G.m_gs.y * LavaRatio ? GItems.granit : GItems.lava;
                SetCell(i, j, item, depth > 0 ? GetBgAt(j, depth) : null);
            }
    }

    /// <summary>
    /// A worm carved by a random walk; some are filled with water, all of those in the lava layer
    /// with lava.
    /// </summary>
    void GenerateCave()
    {
        CCell[,] grid = SWorld.Grid;
        Vector2 pos = new Vector2(Rand(Border + 10, G.m_gs.x - Border - 10), Rand(Border + 10, m_surfaceY - 40));
        bool isLava = pos.y < G.m_gs.y * LavaRatio;
        float water = isLava || m_rand.Next(3) == 0 ? 1f : 0f;
        float angle = Rand(0, 2 * Mathf.PI);
        for (int step = m_rand.Next(60, 200); step > 0; step--)
        {
            angle += Rand(-0.5f, 0.5f);
            pos += new Vector2(Mathf.Cos(angle), Mathf.Sin(angle) * 0.6f);
            float r = Rand(1.5f, 3.5f);
            for (int i = (int)(pos.x - r); i <= pos.x + r; i++)
                for (int j = (int)(pos.y - r); j <= pos.y + r; j++)
                {
                    if (i < Border || j < Border || i >= G.m_gs.x - Border || j > m_surface[i] - 8 || (new Vector2(i, j) - pos).sqrMagnitude > r * r)
                        continue;
                    SetCell(i, j, null, GetBgAt(j, m_surface[i] - j));
                    grid[i, j].m_water = water;
                    grid[i, j].SetFlag(CCell.Flag_IsLava, isLava);
                }
        }
    }

    /// <summary>
    /// Veins of the ores and crystal of GItems, each in its own height band (parts of the world height).
    /// </summary>
    void GenerateMinerals()
    {
        CItem_Mineral[] items = { GItems.lightGem, GItems.coal, GItems.iron, GItems.copper, GItems.gold, GItems.energyGem, GItems.aluminium, GItems.rockGaz,
            GItems.uranium, GItems.titanium, GItems.crystalLight, GItems.crystalBlack, GItems.darkGem, GItems.thorium, GItems.sulfur, GItems.lightonium, GItems.diamonds, GItems.sapphire, GItems.crystal };
        float[] bands = { .45f, .68f, .45f, .68f, .4f, .68f, .35f, .6f, .3f, .55f, .3f, .55f, .3f, .5f, .35f, .55f,
            .18f, .35f, .18f, .35f, .18f, .35f, .15f, .3f, .15f, .3f, .03f, .15f, .03f, .15f, .03f, .12f, .03f, .12f, .03f, .12f, .15f, .35f };

        CCell[,] grid = SWorld.Grid;
        for (int n = G.m_gs.x * G.m_gs.y / 500; n > 0; n--)
        {
            int k = m_rand.Next(items.Length);
            int x = m_rand.Next(Border, G.m_gs.x - Border);
            int y = (int)(G.m_gs.y * Rand(bands[2 * k], bands[2 * k + 1]));
            int r = m_rand.Next(1, 3);
            for (int i = Mathf.Max(Border, x - r); i <= Mathf.Min(G.m_gs.x - Border - 1, x + r); i++)
                for (int j = Mathf.Max(Border, y - r); j <= y + r; j++)
                    if (j < m_surface[i] - 2 && grid[i, j].m_contentId != 0 && (i - x) * (i - x) + (j - y) * (j - y) <= r * r + m_rand.Next(2))
                        SetCell(i, j, items[k], grid[i, j].GetBgSurface());
        }
    }

    /// <summary>
    /// Old basalt fills its zone (CUnitDefense.LavaExplosiveTriggerArea, SShipAI AI_OLD_BASALT),
    /// around the balrog's home: only explosions dig it.
    /// </summary>
    void GenerateOldBasalt()
    {
        CCell[,] grid = SWorld.Grid;
        Rect r = CUnitDefense.LavaExplosiveTriggerArea;
        for (int i = (int)r.x; i < r.xMax; i++)
            for (int j = (int)r.y; j < r.yMax; j++)
            {
                SetCell(i, j, GItems.lavaOld, GSurfaces.bgLava);
                grid[i, j].m_water = 0;
                grid[i, j].SetFlag(CCell.Flag_IsLava, false);
            }
    }

    /// <summary>
    /// Islands of flying rock, flat on top, in the sky between the hills and the organic zone.
    /// </summary>
    void GenerateFlyingIslands()
    {
        for (int n = G.m_gs.x / 32; n > 0; n--)
        {
            int w = m_rand.Next(5, 11), h = m_rand.Next(2, 5);
            int x = m_rand.Next(Border + w, G.m_gs.x - Border - w);
            int y = m_rand.Next(m_surfaceY + 60, (int)OrganicZone.y - 10);
            if (Mathf.Abs(x - GVars.m_shipPos.x) < ShipSkyHalfWidth + w)
                continue;
            for (int i = x - w; i <= x + w; i++)
                for (int j = y - h; j <= y; j++)
                    if ((i - x) * (i - x) * h * h + (j - y) * (j - y) * w * w <= w * w * h * h)
                        SetCell(i, j, GItems.rockFlying, null);
        }
    }

    /// <summary>
    /// Lumps of organic rock across the organic zone at the top of the sky, each with its heart in
    /// the middle, thorns (defense rocks) on its rim and the core that calls them on top.
    /// </summary>
    void GenerateOrganicZone()
    {
        for (int x = (int)OrganicZone.x + 20; x < OrganicZone.xMax - 10; x += 50)
        {
            int r = m_rand.Next(6, 10);
            if (Mathf.Abs(x - GVars.m_shipPos.x) < ShipSkyHalfWidth + r)
                continue;
            int y = m_rand.Next((int)OrganicZone.y + r, G.m_gs.y - r - 1);
            for (int i = x - r; i <= x + r; i++)
                for (int j = y - r; j <= y + r; j++)
                {
                    int d2 = (i - x) * (i - x) + (j - y) * (j - y);
                    if (d2 > r * r)
                        continue;
                    CItem item = d2 == 0 ? GItems.organicRockHeart : d2 > (r - 2) * (r - 2) && m_rand.Next(4) == 0 ? GItems.organicRockDefense : GItems.organicRock;
                    SetCell(i, j, item, GSurfaces.bgOrganic);
                }
            SetCell(x, y + r, GItems.organicRockDefenseLead, GSurfaces.bgOrganic);
        }
    }

    /// <summary>
    /// The home zone of each boss is emptied so that it spawns in the open.
    /// </summary>
    void GenerateBossesZones()
    {
        CCell[,] grid = SWorld.Grid;
        for (int n = 1; n < GUnits.UDescs.Count; n++)
        {
            CUnitBoss.CDesc boss = GUnits.UDescs[n] as CUnitBoss.CDesc;
            if (boss == null)
                continue;
            Rect r = boss.m_zoneHome;
            for (int i = Mathf.Max(Border, (int)r.x); i < Mathf.Min(G.m_gs.x - Border, (int)r.xMax); i++)
                for (int j = Mathf.Max(Border, (int)r.y); j < Mathf.Min(G.m_gs.y, (int)r.yMax); j++)
                {
                    SetCell(i, j, null, j < m_surface[i] ? GetBgAt(j, m_surface[i] - j) : null);
                    grid[i, j].m_water = 0;
                    grid[i, j].SetFlag(CCell.Flag_IsLava, false);
                }
        }
    }

    /// <summary>
    /// Grass on the dry dirt open to the sky, then on every floor (a mineral with an empty cell
    /// above), up to the islands in the sky, a plant that the mineral supports, at random, if its
    /// conditions fit (the light is the sun's above the ground, none below). Trees grow up to their height. Nothing grows on
    /// the ship's ground.
    /// </summary>
    void GenerateGrassAndPlants()
    {
        CCell[,] grid = SWorld.Grid;
        for (int i = Border; i < G.m_gs.x - Border; i++)
        {
            int j = m_surface[i];
            CItem_MineralDirt dirt = grid[i, j].GetContent() as CItem_MineralDirt;
            if (dirt != null && dirt.m_grassConditions != null && grid[i, j + 1].m_water == 0)
                grid[i, j].SetFlag(CCell.Flag_HasGrass);
        }

        var plants = new List<CItem_Plant>();
        for (int i = Border; i < G.m_gs.x - Border; i++)
        {
            if (Mathf.Abs(i - GVars.m_shipPos.x) <= ShipPadHalfWidth)
                continue;
            for (int j = Border; j < G.m_gs.y - 1; j++)
            {
                CItem_Mineral ground = grid[i, j].GetContent() as CItem_Mineral;
                if (ground == null || ground.m_plantsSupported == null || grid[i, j + 1].m_contentId != 0 || m_rand.Next(8) != 0)
                    continue;
                plants.Clear();
                // The light to come: the sun above the ground, none in the caves.
                int light = j + 1 > m_surface[i] ? 255 : 0;
                foreach (CItem_Plant p in ground.m_plantsSupported)
                {
                    CLifeConditions c = p.m_conditions;
                    if (j >= c.m_altMin && j <= c.m_altMax && light >= c.m_lightMin && light <= c.m_lightMax
                        && grid[i, j + 1].m_water >= c.m_waterAboveMin && grid[i, j + 1].m_water <= c.m_waterAboveMax
                        && (grid[i, j + 1].m_water == 0 || grid[i, j + 1].IsLava() == c.m_isLavaPlant) && (grid[i, j].HasGrass() ? c.m_grass : c.m_nograss))
                        plants.Add(p);
                }
                if (plants.Count == 0)
                    continue;
                CItem_Plant plant = plants[m_rand.Next(plants.Count)];
                int height = plant is CItem_Tree ? (plant as CItem_Tree).m_heightMax : 1;
                for (int k = 1; k <= height && grid[i, j + k].m_contentId == 0; k++)
                    SetCell(i, j + k, plant, grid[i, j + k].GetBgSurface());
            }
        }
    }
}
