// Stand-in for the game's wrapper of its native simulation plug-in (water, light, forces,
// electricity), which can't be had. Water, light and forces leave the grid as it is; electricity
// is computed plainly in C# below. Compiled into the game by src/Game.csproj.
using UnityEngine;

public class SWorldDll : SSingleton<SWorldDll>
{
    int[] m_parent;     // union-find over the wire nodes (node (i,j) = top-right corner of cell (i,j))
    int[] m_netProd;
    int[] m_netCons;
    int[] m_prod;

    public void CloseSimu()
    {
        Debug.Log("- Close simulation\n");
    }

    public void ProcessWater(double time, double dt, int rainMode, int n, float cloudCenter) { }
    public void ProcessSimu(double time, double dt, bool b) { }
    public void ProcessLightingSquare(int2 min, int2 max, RectInt camRect = default(RectInt)) { }
    public void ProcessForces() { }

    /// <summary>
    /// Each cell with content produces SItems.GetElectriciyProducedByItem (negative: consumes).
    /// Wires (and crosses, and passive items through their outlets) join the nodes into networks;
    /// a node gets its network's production (at least its own cell's) in m_elecProd and the
    /// network's consumption in m_elecCons; a consumer on a network with production gets that
    /// production in m_elecProd and 0 in m_elecCons, i.e. it is powered.
    /// </summary>
    public void ProcessElectricity(double time, double dt)
    {
        CCell[,] grid = SWorld.Grid;
        int w = G.m_gs.x;
        int h = G.m_gs.y;
        int size = w * h;
        if (m_parent == null || m_parent.Length != size)
        {
            m_parent = new int[size];
            m_netProd = new int[size];
            m_netCons = new int[size];
            m_prod = new int[size];
        }
        CItem_PluginData[] items = SItems.ItemsPluginData;

        // Productions first, from the state of the previous step (logic items read it).
        for (int i = 0; i < w; i++)
            for (int j = 0; j < h; j++)
            {
                int k = i * h + j;
                m_parent[k] = k;
                m_netProd[k] = m_netCons[k] = 0;
                m_prod[k] = grid[i, j].m_contentId != 0 ? SItems.Inst.GetElectriciyProducedByItem(i, j) : 0;
            }

        // Networks.
        for (int i = 1; i < w - 1; i++)
            for (int j = 1; j < h - 1; j++)
            {
                int k = i * h + j;
                if (grid[i, j].HasFlag(CCell.Flag_HasWireRight))
                    Join(k, k - 1);
                if (grid[i, j].HasFlag(CCell.Flag_HasWireTop))
                    Join(k, k - h);
                CItem_PluginData item = items[grid[i, j].m_contentId];
                if (item.m_elecSwitchType == 1)
                {
                    // Cross: two separate diagonals.
                    Join(k, k - h - 1);
                    Join(k - 1, k - h);
                }
                else if (item.m_electricValue == 0 && item.m_electricOutletFlags != 0)
                {
                    // Passive item: its outlets are joined together.
                    for (int o = 0; o < 4; o++)
                        if ((item.m_electricOutletFlags & (1 << o)) != 0)
                            Join(k, OutletNode(i, j, o, h));
                }
            }

        // Production and consumption of each network, through the items' outlets.
        for (int i = 1; i < w - 1; i++)
            for (int j = 1; j < h - 1; j++)
            {
                int k = i * h + j;
                int outlets = items[grid[i, j].m_contentId].m_electricOutletFlags;
                for (int o = 0; o < 4; o++)
                {
                    if ((outlets & (1 << o)) == 0)
                        continue;
                    int net = Find(OutletNode(i, j, o, h));
                    if (m_prod[k] > 0)
                        m_netProd[net] = Mathf.Min(255, m_netProd[net] + m_prod[k]);
                    else if (m_prod[k] < 0)
                        m_netCons[net] = Mathf.Min(255, m_netCons[net] - m_prod[k]);
                }
            }

        for (int i = 0; i < w; i++)
            for (int j = 0; j < h; j++)
            {
                int k = i * h + j;
                int net = Find(k);
                int prod = Mathf.Max(m_netProd[net], Mathf.Max(0, m_prod[k]));
                int cons = m_netCons[net];
                if (m_prod[k] < 0 && i > 0 && j > 0 && i < w - 1 && j < h - 1)
                {
                    // Consumer: powered if one of its outlets' networks produces.
                    prod = cons = 0;
                    int outlets = items[grid[i, j].m_contentId].m_electricOutletFlags;
                    for (int o = 0; o < 4; o++)
                        if ((outlets & (1 << o)) != 0)
                            prod = Mathf.Max(prod, m_netProd[Find(OutletNode(i, j, o, h))]);
                }
                grid[i, j].m_elecProd = prod;
                grid[i, j].m_elecCons = cons;
            }
    }

    // Outlet bits: 1 below-right, 2 top-right, 4 top-left, 8 below-left corner of cell (i,j).
    static int OutletNode(int i, int j, int outlet, int h)
    {
        switch (outlet)
        {
            case 0: return i * h + j - 1;
            case 1: return i * h + j;
            case 2: return (i - 1) * h + j;
            default: return (i - 1) * h + j - 1;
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
