/*
 * Adds grid pathfinding to a unit: ComputePathfinding asks the world pathfinder for a route to a
 * target cell, rate-limited by simulation time, and keeps it as offsets from the cell where the
 * search started. Each call drops the first waypoint once the unit stands in it, then sets m_pfDir
 * toward the next cell centre and records the centre of the first impassable cell left on the
 * path. Update only adds debug drawing of that route before running the base unit update.
 */
using System.Collections.Generic;
using UnityEngine;

public class CUnitPF : CUnit
{
    //----------------------------------------------------------------
    public new class CDesc : CUnit.CDesc
    {
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, string texture = null, CTile animStand = null, CTile animRun = null, CTile animJump = null, CTile animFight = null, CTile animDead = null) : base(tier, speed, size, hpMax, armor, texture, animStand, animRun, animJump, animFight, animDead) { }
    }//class

    //----------------------------------------------------------------
    protected int2          m_pfStart;
    /// <summary>
    /// Starts at int2.negative so the first objective is treated as a new one and uses the shorter
    /// 1-second repath delay.
    /// </summary>
    protected int2          m_pfObjective = int2.negative;
    /// <summary>
    /// Waypoints stored as small signed offsets from m_pfStart; the absolute cell is m_pfStart +
    /// offset.
    /// </summary>
    protected List<sbyte2>  m_pfPath = new List<sbyte2>(16);

    protected float m_pfLastTime;
    protected bool  m_pfLastIsSuccessful;

    protected float m_pfLastSuccessTime;

    protected Vector2 m_pfDir;
    /// <summary>
    /// Vector2.zero means no impassable cell was found on the remaining path.
    /// </summary>
    protected Vector2 m_pfPathBlockedCenter;
    //----------------------------------------------------------------
    public CUnitPF(CUnit.CDesc uDesc, Vector2 pos) : base(uDesc, pos)
    {
        m_pfLastSuccessTime = GVars.SimuTime;
    }

    //----------------------------------------------------------------
    public bool IsLastPathfindSuccessful()
    {
        return m_pfLastIsSuccessful;
    }
    public int2 GetNextPfCell()
    {
        // Returns int2.negative when the path is empty, which no real cell position should match.
        return m_pfPath.Count > 0 ? m_pfStart + (int2)(m_pfPath[0]) : int2.negative;
    }

    //----------------------------------------------------------------
    internal override bool Update()
    {
        if (G.m_debug && G.m_debugPF)
        {
            // Draws the remaining path as arrows between cell centres (+0.5), starting from the
            // next waypoint.
            Vector2 prevPos = (Vector2)GetNextPfCell() + Vector2.one * 0.5f;
            for (int i = 1; i < m_pfPath.Count; i++)
            {
                Vector2 newPos = (Vector2)(m_pfStart + (int2)(m_pfPath[i])) + Vector2.one * 0.5f;
                SMisc.DrawArrow(prevPos, newPos, Color.blue);
                prevPos = newPos;
            }
            SMisc.DrawCell(m_pfPathBlockedCenter - Vector2.one * 0.4f, Color.blue);
            Debug.DrawLine(PosCenter, PosCenter + m_pfDir, Color.cyan);
        }

        return base.Update();
    }

    //----------------------------------------------------------------
    protected void ComputePathfinding(int2 objective)
    {
        // Repaths after 3 s for the same objective or 1 s for a new one, plus m_rand * 0.5 s; e.g.
        // same objective and m_rand 0.4 gives a 3.2 s wait.
        if (GVars.SimuTime > m_pfLastTime + (objective == m_pfObjective ? 3 : 1) + m_rand * 0.5f)
        {
            // Offsets returned by GetPath are relative to this cell, so it must be refreshed
            // together with the path.
            m_pfStart = new int2(PosCenter);
            m_pfObjective = objective;

            SSingleton<SWorld_PF>.Inst.GetPath(this, (Vector2)m_pfObjective, m_pfPath);

            m_pfLastTime = GVars.SimuTime;
            // An empty result counts as failure; m_pfLastSuccessTime only advances on success.
            m_pfLastIsSuccessful = m_pfPath.Count > 0;
            if (m_pfLastIsSuccessful)
            {
                m_pfLastSuccessTime = GVars.SimuTime;
            }
        }

        // Removes at most one reached waypoint per call.
        if (m_pfPath.Count > 0 && GetNextPfCell() == PosCell) m_pfPath.RemoveAt(0);

        //---
        m_pfPathBlockedCenter = Vector2.zero;

        if (m_pfPath.Count > 0)
        {
            // Direction vector to the centre of the next cell, not normalised.
            m_pfDir = (Vector2)(GetNextPfCell()) + Vector2.one * 0.5f - PosCenter;

            //---
            for (int i = 0; i < m_pfPath.Count; i++)
            {
                var cell = m_pfStart + (int2)(m_pfPath[i]);
                // Scans the whole remaining path each call, so blocks that appear after the search
                // are still detected.
                if (!SWorld.Grid[cell.x, cell.y].IsPassable())
                {
                    m_pfPathBlockedCenter = (Vector2)cell + Vector2.one * 0.5f;
                    break;
                }
            }
        }
    }

}//class
