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

    public void ProcessWater(double time, double dt, int rainMode, int n, float cloudCenter) { }
    public void ProcessSimu(double time, double dt, bool b) { }
    public void ProcessLightingSquare(int2 min, int2 max, RectInt camRect = default(RectInt)) { }
    public void ProcessForces() { }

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
