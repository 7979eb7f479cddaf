using UnityEngine;

/// <summary>
/// Unit animations cut from one texture row by row, in the order stand, run, jump, fight, dead.
/// </summary>
public class CTilesUnit
{
	public CTile			m_stand;
	public CTile			m_run;
	public CTile			m_jump;
	public CTile			m_fight;
	public CTile			m_dead;
	public string			m_texture;
	public int				m_textureWidth = 1024;

	public CTilesUnit(string texture, int startI, int startJ, int nbImagesStand = 1, int nbImagesRun = 2, int nbImagesJump = 1, int nbImagesFight = 1, int nbImagesDead = 1, int tileSize = 128)
	{
		m_texture = texture;
		m_stand = CreateTile(ref startI, ref startJ, nbImagesStand, tileSize);
		m_run = CreateTile(ref startI, ref startJ, nbImagesRun, tileSize);
		m_jump = CreateTile(ref startI, ref startJ, nbImagesJump, tileSize);
		m_fight = CreateTile(ref startI, ref startJ, nbImagesFight, tileSize);
		m_dead = CreateTile(ref startI, ref startJ, nbImagesDead, tileSize);
	}

	/// <summary>
	/// A count of 0 gives no tile. The cursor wraps to the next row first when the tile's images
	/// would pass the width. With 128 px tiles and width 1024, two images at i = 7 wrap, since
	/// 9 × 128 is more than 1024.
	/// </summary>
	CTile	CreateTile(ref int i, ref int j, int nbImages, int tileSize)
	{
		if (nbImages == 0)
			return null;
		if ((i + nbImages) * tileSize > m_textureWidth)
		{
			i = 0;
			j++;
		}
		CTile	tile = new CTile(i, j, nbImages, tileSize, tileSize);
		i += nbImages;
		return tile;
	}
}
