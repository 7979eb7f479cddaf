/*
 * Describes a terrain surface: an optional opaque material, a sorting order and, when a top tile
 * is given, top edge sprites cut from a shared atlas of 128 × 64 cells. Grass and wet grass
 * variants are kept only when a top tile exists. The top sprites are built lazily on the first
 * read of SpTop.
 */
using UnityEngine;

public class CSurface
{
	public bool				m_isBackground;
	public string			m_surfaceTexture;
	public CAssetMaterial	m_surfaceMat;
	public int				m_sortingOrder;
	Sprite					m_spTop;
	public Sprite			m_spTopAlt;
	public Sprite			m_spTopL;
	public Sprite			m_spTopR;
	public CSurface			m_surfaceGrass;
	public CSurface			m_surfaceGrassWet;
	public CTile			m_topIcon;

	int2					m_topTileCoords;
	bool					m_hasAltTop;
	bool					m_isGrassWet;

	public	CSurface(string surfaceTexture, int surfaceSortingOrder, int topTileI = -1, int topTileJ = -1, bool hasAltTop = false, CSurface surfaceGrass = null, CSurface surfaceGrassWet = null, bool isGrassWet = false)
	{
		if (surfaceTexture != null)
		{
			m_surfaceTexture = "surfaces/" + surfaceTexture;
			m_surfaceMat = SResources.GetMaterial("SurfaceOpaque", m_surfaceTexture);
		}
		m_sortingOrder = surfaceSortingOrder;
		m_hasAltTop = hasAltTop;
		m_isGrassWet = isGrassWet;
		// A negative topTileI means the surface has no top, so no icon is made and the grass
		// variants are not kept.
		if (topTileI >= 0)
		{
			m_topTileCoords = new int2(topTileI, topTileJ);
			m_surfaceGrass = surfaceGrass;
			m_surfaceGrassWet = surfaceGrassWet;
			m_topIcon = new CTile(topTileI, topTileJ, 1, 128, 128);
			m_topIcon.m_tileSize = new int2(128, 64);
			m_topIcon.CreateSprite("surfaces/_surface_tops");
		}
	}

	/// <summary>
	/// None has no texture and no top tile, so its material stays null.
	/// </summary>
	static public CSurface	None = new CSurface(null, 0);

	public Sprite	SpTop { get { if (m_spTop == null) InitSprites(); return m_spTop; } }

	public void	InitSprites()
	{
		Texture	texTop = m_isGrassWet ?
			SResources.GetTexture(string.Empty, true).Texture :
			SResources.GetTexture("surfaces/_surface_tops").Texture as Texture2D;
		// The atlas is addressed from the bottom, so tile row y starts at height − (y + 1) × 64.
		// The centre sprite skips 16 pixels on each side, leaving a 96 pixel strip. The alternate
		// top comes from the next row down. The left and right 16 pixel edges are pivoted so they
		// attach outside the centre.
		m_spTop = Sprite.Create(texTop as Texture2D, new Rect(m_topTileCoords.x * 128 + 16, texTop.height - (m_topTileCoords.y + 1) * 64, 96, 64), new Vector2(0.5f, 0));
		if (m_hasAltTop)
			m_spTopAlt = Sprite.Create(texTop as Texture2D, new Rect(m_topTileCoords.x * 128 + 16, texTop.height - (m_topTileCoords.y + 1) * 64 - 64, 96, 64), new Vector2(0.5f, 0));

		m_spTopL = Sprite.Create(texTop as Texture2D, new Rect(m_topTileCoords.x * 128 + 0, texTop.height - (m_topTileCoords.y + 1) * 64, 16, 64), new Vector2(1f, 0));
		m_spTopR = Sprite.Create(texTop as Texture2D, new Rect(m_topTileCoords.x * 128 + 128 - 16, texTop.height - (m_topTileCoords.y + 1) * 64, 16, 64), new Vector2(0f, 0));
	}
}
