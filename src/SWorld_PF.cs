/*
 * Finds a short grid route for a unit with an A* search over world cells, returning at most
 * PF_PathSize steps as offsets from the start cell. GetPath seeds the search and pops cells from
 * the open list, expanding each through AddMove, which applies movement rules, cost and heuristic.
 * GetSolution then follows parent links back from the goal. Per-cell search state lives in
 * SWorld's local cell data and counts only when its stamp equals PF_Count, so each search bumps
 * that counter instead of clearing the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class SWorld_PF : SSingleton<SWorld_PF>
{
	/// <summary>
	/// Unsorted open set kept in two parallel lists; entries past m_count are stale but reused,
	/// which is why Clear only resets the count.
	/// </summary>
	private class OpenList
	{
		private int m_count;

		private List<float> m_nodesF = new List<float>(1024);

		private List<int2> m_nodesPos = new List<int2>(1024);

		public OpenList()
		{
		}

		public void Clear()
		{
			m_count = 0;
		}

		/// <summary>
		/// Returns true when the node is new or its F drops; a node already present keeps the
		/// smaller of its old and new F.
		/// </summary>
		public bool AddOrUpdateNode(int2 pos, float newF)
		{
			for (int i = 0; i < m_count; i++)
			{
				if (m_nodesPos[i] == pos)
				{
					bool result = newF < m_nodesF[i];
					m_nodesF[i] = Mathf.Min(m_nodesF[i], newF);
					return result;
				}
			}
			// Overwrite a stale slot when one exists, else grow the list; both lists grow in step.
			if (m_count >= m_nodesPos.Count)
			{
				m_nodesPos.Add(pos);
			}
			else
			{
				m_nodesPos[m_count] = pos;
			}
			if (m_count >= m_nodesF.Count)
			{
				m_nodesF.Add(newF);
			}
			else
			{
				m_nodesF[m_count] = newF;
			}
			m_count++;
			return true;
		}

		/// <summary>
		/// Linear scan for the lowest F; the winner is replaced by the last live entry, so order is
		/// not kept. An empty set yields int2.negative, which GetPath treats as the end of the
		/// search.
		/// </summary>
		public int2 PopBest()
		{
			if (m_count <= 0)
			{
				return int2.negative;
			}
			int bestIndex = 0;
			for (int i = 1; i < m_count; i++)
			{
				if (m_nodesF[i] < m_nodesF[bestIndex])
				{
					bestIndex = i;
				}
			}
			int2 result = m_nodesPos[bestIndex];
			m_nodesPos[bestIndex] = m_nodesPos[m_count - 1];
			m_nodesF[bestIndex] = m_nodesF[m_count - 1];
			m_count--;
			return result;
		}
	}

	public const int PF_PathSize = 16;

	private const int ItMax = 1024;

	private const int MaxDist = 40;

	private OpenList m_openMap = new OpenList();

	private int2 m_cellEndPos;

	private int m_cellStartPosX;

	private int m_cellStartPosY;

	private int m_cellEndPosX;

	private int m_cellEndPosY;

	private CUnit m_unit;

	private CUnitMonster m_monster;

	private float m_dps;

	private bool m_isGroundPF;

	private int m_worldGsX;

	private int m_worldGsY;

	private CCell[,] m_grid;

	private int2 m_cellStartPos = int2.zero;

	private int2 m_pPos;

	private int m_pPosX;

	private int m_pPosY;

	private float m_pG;

	private int m_tmpIt;

	private List<int2> m_tmpPath = new List<int2>();

	private static int PF_Count = 1;

	public void GetPath(CUnitPF unit, Vector2 dest, List<sbyte2> solutionPath)
	{
		solutionPath.Clear();
		// Destinations farther than 0.5*GsLocal-3 cells leave the path empty; squared lengths are
		// compared to avoid a square root.
		if ((dest - unit.PosCenter).sqrMagnitude > Mathf.Pow(0.5f * SWorld.GsLocal - 3f, 2f))
		{
			return;
		}
		m_unit = unit;
		m_monster = unit as CUnitMonster;
		// Fish, birds, walls and drones move freely in all directions; every other unit walks
		// under gravity (see AddMove).
		m_isGroundPF = !(m_unit is CUnitFish || m_unit is CUnitBird || m_unit is CUnitWall || m_unit is CUnitDrone);
		// Digging rate used to cost blocked cells; units that are not monsters get 0.
		m_dps = ((m_monster == null) ? 0f : m_monster.UDesc.m_attackDesc.GetDPS());
		// New search stamp: cell data written by earlier searches has a different m_pfCount and
		// counts as unvisited.
		PF_Count++;
		m_cellStartPos = new int2(unit.PosCenter);
		m_cellEndPos = new int2(dest);
		m_cellStartPosX = (int)unit.PosCenter.x;
		m_cellStartPosY = (int)unit.PosCenter.y;
		m_cellEndPosX = (int)dest.x;
		m_cellEndPosY = (int)dest.y;
		m_worldGsX = SWorld.Gs.x;
		m_worldGsY = SWorld.Gs.y;
		m_grid = SWorld.Grid;
		if (G.m_debug && G.m_debugPFDetails)
		{
			SMisc.DrawCell(m_cellStartPos, new Color(1f, 0.5f, 1f), 1f);
		}
		CCellLocal cellLocal = SWorld.GetCellLocal(m_cellStartPos.x, m_cellStartPos.y);
		cellLocal.m_pfClosed = false;
		cellLocal.m_pfG = 0f;
		cellLocal.m_pfParentCellPos = int2.negative;
		cellLocal.m_pfCount = PF_Count;
		m_openMap.Clear();
		m_openMap.AddOrUpdateNode(m_cellStartPos, 0f);
		// At most ItMax expansions; if the goal is never popped, or the open set empties,
		// solutionPath stays empty.
		for (int i = 0; i < ItMax; i++)
		{
			m_tmpIt = i + 1;
			m_pPos = m_openMap.PopBest();
			m_pPosX = m_pPos.x;
			m_pPosY = m_pPos.y;
			if (m_pPos == int2.negative)
			{
				break;
			}
			CCellLocal parentCellLocal = SWorld.GetCellLocal(m_pPosX, m_pPosY);
			parentCellLocal.m_pfClosed = true;
			m_pG = parentCellLocal.m_pfG;
			// The goal is tested when popped, not when pushed, so its G is final before the path
			// is traced.
			if (m_pPos == m_cellEndPos)
			{
				GetSolution(ref solutionPath);
				break;
			}
			if (!m_isGroundPF)
			{
				// Fish do not expand out of cells with water below 0.4, though such a cell may
				// still be reached.
				if (m_monster is CUnitFish && SWorld.Grid[m_pPosX, m_pPosY].m_water < 0.4f)
				{
					continue;
				}
				AddMove(1, 0, 1f);
				AddMove(-1, 0, 1f);
				AddMove(0, 1, 1f);
				AddMove(0, -1, 1f);
				bool rightOpen = m_grid[m_pPosX + 1, m_pPosY].IsPassable();
				bool upOpen = m_grid[m_pPosX, m_pPosY + 1].IsPassable();
				bool leftOpen = m_grid[m_pPosX - 1, m_pPosY].IsPassable();
				bool downOpen = m_grid[m_pPosX, m_pPosY - 1].IsPassable();
				// Diagonals need both adjoining orthogonal cells passable so corners are not cut;
				// wall units need only one.
				if ((m_monster is CUnitWall) ? (rightOpen || upOpen) : (rightOpen && upOpen))
				{
					AddMove(1, 1, 1.414213f);
				}
				if ((m_monster is CUnitWall) ? (upOpen || leftOpen) : (upOpen && leftOpen))
				{
					AddMove(-1, 1, 1.414213f);
				}
				if ((m_monster is CUnitWall) ? (leftOpen || downOpen) : (leftOpen && downOpen))
				{
					AddMove(-1, -1, 1.414213f);
				}
				if ((m_monster is CUnitWall) ? (downOpen || rightOpen) : (downOpen && rightOpen))
				{
					AddMove(1, -1, 1.414213f);
				}
				continue;
			}
			AddMove(1, 0, 1f);
			AddMove(-1, 0, 1f);
			AddMove(0, 1, 1f);
			AddMove(0, -1, 1f);
			// j=-1 and j=1 mirror left and right. With the cell above open, a walker may step one
			// up diagonally, two up and one across (cost 2.236, about sqrt 5), or one up and two
			// across when the side cell and the one above it are open.
			for (int j = -1; j <= 1; j += 2)
			{
				if (m_grid[m_pPosX, m_pPosY + 1].IsPassable())
				{
					AddMove(1 * j, 1, 1.414213f);
					if (m_grid[m_pPosX, m_pPosY + 2].IsPassable())
					{
						AddMove(1 * j, 2, 2.236f);
					}
					if (m_grid[m_pPosX + 1 * j, m_pPosY].IsPassable() && m_grid[m_pPosX + 1 * j, m_pPosY + 1].IsPassable())
					{
						AddMove(2 * j, 1, 2.236f);
					}
				}
			}
		}
	}

	private void AddMove(int moveX, int moveY, float moveDist)
	{
		int cellX = m_pPosX + moveX;
		int cellY = m_pPosY + moveY;
		// The two-cell margin keeps the neighbour reads here and in GetPath inside the grid.
		if (cellX < 2 || cellY < 2 || cellX >= m_worldGsX - 2 || cellY >= m_worldGsY - 2)
		{
			return;
		}
		if (m_isGroundPF && m_grid[cellX, cellY].IsPassable())
		{
			// Walkers drop onto the first support within 10 cells. Example: a target at y=20 with
			// solid ground at y=16 lands at y=17.
			for (int i = 0; i < 10; i++)
			{
				int belowY = cellY - 1;
				if (belowY <= 1 || (m_unit.UDesc.m_skipColsOnPlatforms ? m_grid[cellX, belowY].IsContentBlock() : m_grid[cellX, belowY].IsContentBlockOrPlat()))
				{
					break;
				}
				cellY--;
			}
		}
		CCellLocal cellLocal = SWorld.GetCellLocal(cellX, cellY);
		if (cellLocal.m_pfCount == PF_Count && cellLocal.m_pfClosed)
		{
			return;
		}
		// Prunes cells more than 16 cells (256 squared) from the straight start-to-end segment.
		float distToSegmentSqr = SMisc.DistancePointSegment_Sqr(cellX, cellY, m_cellStartPosX, m_cellStartPosY, m_cellEndPosX, m_cellEndPosY);
		if (distToSegmentSqr > 256f)
		{
			return;
		}
		if (m_monster is CUnitWall)
		{
			CCell cell = m_grid[cellX, cellY];
			if (!cell.HasBgSurfaceOrBackwall() && !m_grid[cellX - 1, cellY].IsContentBlock() && !m_grid[cellX + 1, cellY].IsContentBlock() && !m_grid[cellX, cellY - 1].IsContentBlock() && !m_grid[cellX, cellY + 1].IsContentBlock())
			{
				return;
			}
		}
		if ((m_monster is CUnitFish && !m_grid[cellX, cellY].IsPassable()) || (m_monster != null && !m_monster.UDesc.m_canDive && m_grid[cellX, cellY].m_water > 0.4f))
		{
			return;
		}
		// G is travel time: distance over max speed, plus time to break a non-passable cell at
		// m_dps. Example: with speedMax 5, a diagonal into open space adds 1.414/5, about 0.28.
		float newG = m_pG + moveDist / m_unit.UDesc.m_speedMax + (m_grid[cellX, cellY].IsPassable() ? 0f : (m_grid[cellX, cellY].m_contentHP / m_dps));
		// The first touch in this search initialises the cell; a later touch wins only if strictly
		// cheaper.
		if (cellLocal.m_pfCount != PF_Count)
		{
			cellLocal.m_pfCount = PF_Count;
			cellLocal.m_pfClosed = false;
			cellLocal.m_pfG = newG;
		}
		else
		{
			if (cellLocal.m_pfG <= newG)
			{
				return;
			}
			cellLocal.m_pfG = newG;
		}
		cellLocal.m_pfParentCellPos = m_pPos;
		int2 pos = new int2(cellX, cellY);
		// The heuristic is straight-line distance over the same max speed, so G and H share time
		// units.
		float newH = (m_cellEndPos - pos).magnitude / m_unit.UDesc.m_speedMax;
		float newF = cellLocal.m_pfG + newH;
		m_openMap.AddOrUpdateNode(pos, newF);
		if (G.m_debug && G.m_debugPFDetails)
		{
			// Arrows darken as iterations pass, reaching black at 512.
			float colorCoeff = 1f - m_tmpIt / 512f;
			SMisc.DrawArrow((Vector2)m_pPos + 0.5f * Vector2.one, (Vector2)pos + 0.5f * Vector2.one, new Color(1f * colorCoeff, 0.5f * colorCoeff, 1f * colorCoeff, 1f));
		}
	}

	private void GetSolution(ref List<sbyte2> solutionPath)
	{
		m_tmpPath.Clear();
		int2 pos = m_pPos;
		int nbSteps = 0;
		// Walks parent links from the goal back to the start; the 500-step cap and the
		// int2.negative sentinel end a broken chain.
		while (pos != m_cellStartPos && pos != int2.negative && nbSteps++ < 500)
		{
			m_tmpPath.Add(pos);
			pos = SWorld.GetCellLocal(pos.x, pos.y).m_pfParentCellPos;
		}
		// Reverses the chain so steps run start to goal, keeping the first PF_PathSize. Example:
		// start (10,10) and chain (12,11),(11,10) give (1,0),(2,1).
		for (int i = m_tmpPath.Count - 1; i >= 0; i--)
		{
			if (solutionPath.Count >= PF_PathSize)
			{
				break;
			}
			solutionPath.Add((sbyte2)(m_tmpPath[i] - m_cellStartPos));
		}
	}
}
