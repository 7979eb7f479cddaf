/*
 * Describes the ranges of altitude, light and water, and the grass and lava preferences, that a
 * grid cell must meet for grass or a plant to grow there. Both checks read the shared world grid.
 * They test the cell at (i, j) as the ground and the cell at (i, j + 1) directly above it.
 */
using UnityEngine;
using System.Linq;

public class CLifeConditions
{
	public int			m_altMin;
	public int			m_altMax;
	public int			m_lightMin;
	public int			m_lightMax;
	public float		m_waterAboveMin;
	public float		m_waterAboveMax;
	public float		m_waterInMineralMin;
	public float		m_waterInMineralMax;
	public bool			m_nograss;
	public bool			m_grass;
	public bool			m_isLavaPlant;
	public CItem_Mineral[]	m_minerals;

	/// <summary>
	/// The defaults accept altitude 0 to 1024, light 0 to 1, water 0 to 10 above the ground and 0
	/// to 1 within it. Grass and no grass are both accepted, and the minerals are simply stored.
	/// </summary>
	public	CLifeConditions(int altMin = 0, int altMax = 1024, int lightMin = 0, int lightMax = 1, float waterAboveMin = 0, float waterAboveMax = 10, float waterInMineralMin = 0, float waterInMineralMax = 1, bool okIfNoGrass = true, bool okIfGrass = true, bool isLavaPlant = false, params CItem_Mineral[] minerals)
	{
		m_altMin = altMin;
		m_altMax = altMax;
		m_lightMin = lightMin;
		m_lightMax = lightMax;
		m_waterAboveMin = waterAboveMin;
		m_waterAboveMax = waterAboveMax;
		m_waterInMineralMin = waterInMineralMin;
		m_waterInMineralMax = waterInMineralMax;
		m_nograss = okIfNoGrass;
		m_grass = okIfGrass;
		m_minerals = minerals;
		m_isLavaPlant = isLavaPlant;
	}

	/// <summary>
	/// Grass needs a passable cell above, a ground cell that is not burning and every range met,
	/// with bounds inclusive. Lava and existing grass are not tested here, and j + 1 must lie
	/// inside the grid.
	/// </summary>
	public bool	CheckConditionsForGrass(int i, int j)
	{
		CCell[,] grid = SWorld.Grid;
		return	grid[i, j + 1].IsPassable() &&
			j >= m_altMin && j <= m_altMax &&
			grid[i, j + 1].m_light.Min >= m_lightMin && grid[i, j + 1].m_light.Min <= m_lightMax &&
			grid[i, j + 1].m_water >= m_waterAboveMin && grid[i, j + 1].m_water <= m_waterAboveMax &&
			grid[i, j + 0].m_water >= m_waterInMineralMin && grid[i, j + 0].m_water <= m_waterInMineralMax &&
			!grid[i, j + 0].HasFlag(CCell.Flag_IsBurning);
	}

	/// <summary>
	/// The cell above may be empty or already hold this same plant. Lava is compared only when
	/// checkLava is set. Whether the ground already has grass decides if m_grass or m_nograss
	/// applies.
	/// </summary>
	public bool	CheckConditionsForPlant(int i, int j, CItem_Plant plant, bool checkLava = false)
	{
		CCell[,] grid = SWorld.Grid;

		return	(grid[i, j + 1].m_contentId == 0 || grid[i, j + 1].m_contentId == plant.m_id) &&
				j >= m_altMin && j <= m_altMax &&
				grid[i, j + 1].m_light.Min >= m_lightMin && grid[i, j + 1].m_light.Min <= m_lightMax &&
				grid[i, j + 1].m_water >= m_waterAboveMin && (!checkLava || grid[i, j + 1].IsLava() == m_isLavaPlant) &&  grid[i, j + 1].m_water <= m_waterAboveMax &&
				grid[i, j + 0].m_water >= m_waterInMineralMin && grid[i, j + 0].m_water <= m_waterInMineralMax &&
				(grid[i, j].HasGrass() ? m_grass : m_nograss) &&
				!grid[i, j + 0].HasFlag(CCell.Flag_IsBurning);
	}
}
