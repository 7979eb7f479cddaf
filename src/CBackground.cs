/*
 * Holds background sprites that register themselves in a global list when constructed, and draws
 * them back to front each frame for the visible grid range. Static layers come first: day, then a
 * night layer that fades in as sunlight drops, then rain. Clouds and parallax tiles follow in
 * order of closeness. Each layer is offset by a fraction of the camera position, and a larger
 * divisor makes the layer move less.
 */
using UnityEngine;

using System.Collections.Generic;


public class CBackground
{
	public enum Type
	{
		Static,
		StaticNight,
		StaticRain,
		ParralaxFront,
		ParralaxBack,
	}

	const float Background_SunColorMax = 1f;

	public Sprite m_sprite;
	public Type m_type;
	// For each spritesheet case, which parts should be displayed. -2 => all lines or rows
	public List<int2> m_parralaxCoords;
	/// <summary>
	/// The static layer is drawn only while the visible grid rows overlap the range from
	/// m_staticYMin to m_staticYMax, both ends excluded.
	/// </summary>
	public int m_staticYMin;
	public int m_staticYMax;
	public bool m_isStaticMoving;


	public CBackground(string spriteName, Type type, List<int2> parralaxCoords = null, int staticYMin = -1, int staticYMax = -1, bool isStaticMoving = false)
	{
		GBackgrounds.m_backgrounds.Add(this);

		m_sprite = Resources.Load<Sprite>("Textures/" + spriteName);
		m_type = type;
		m_parralaxCoords = parralaxCoords;
		m_staticYMin = staticYMin;
		m_staticYMax = staticYMax;
		m_isStaticMoving = isStaticMoving;
	}


	public static void DrawBackgrounds(int2 gMin, int2 gMax)
	{
		// Background_SunColorMax is 1, so sunValue equals G.m_sunLight.
		float sunValue = G.m_sunLight / Background_SunColorMax;

		DrawBackgroundStatic(gMin, gMax, CBackground.Type.Static, Color.white);

		// At a sun value of 0.25, the night layer is drawn at alpha 0.75. It is skipped near full
		// daylight.
		if (sunValue < 0.999f)
			DrawBackgroundStatic(gMin, gMax, CBackground.Type.StaticNight, new Color(1f, 1f, 1f, 1f - sunValue));

		if (SGame.RainRate > 0)
			DrawBackgroundStatic(gMin, gMax, CBackground.Type.StaticRain, new Color(sunValue, sunValue, sunValue, 0.8f * SGame.RainRate));

		DrawCloud(gMin, gMax, SResources.m_spCloudBack.Sprite, 8f, new Color(sunValue, sunValue, sunValue, 1f));
		DrawBackgroundParralax(gMin, gMax, CBackground.Type.ParralaxBack, 4f);
		DrawCloud(gMin, gMax, SResources.m_spCloudFront.Sprite, 3f, new Color(sunValue, sunValue, sunValue, 1f));
		DrawBackgroundParralax(gMin, gMax, CBackground.Type.ParralaxFront, 2f);
	}


	public static void DrawBackgroundStatic(int2 gMin, int2 gMax, CBackground.Type type, Color color)
	{
		Vector2 cameraPos = G.m_cameraWorld.transform.position;

		// Both axes get the same length. With an orthographic size of 10 on a 16:9 screen, the
		// length is 2 × 10 × 1.778 ≈ 35.6, and narrow screens keep the factor at 1.
		Vector2 halfScreenGameSize = Vector2.one * G.m_cameraWorld.orthographicSize * 2 * Mathf.Max(1f, 1f * UnityEngine.Screen.width / UnityEngine.Screen.height); // At least over-scanned to cover whole width
											 
		for (int i = 0; i < GBackgrounds.m_backgrounds.Count; ++i)
		{
			CBackground bg = GBackgrounds.m_backgrounds[i];
			if (bg.m_type == type && gMax.y > bg.m_staticYMin && gMin.y < bg.m_staticYMax)
			{
				if (bg.m_isStaticMoving)
				{
					// A moving layer is drawn at twice the size and slides one full width for each
					// 1024 units the camera moves. Both axes use the x length for this shift.
					CMesh<CMeshSprite>.Get("World").Draw(cameraPos + halfScreenGameSize / 2f - cameraPos / 1024f * halfScreenGameSize.x, halfScreenGameSize * 2f, bg.m_sprite, color);
				}
				else
				{
					CMesh<CMeshSprite>.Get("World").Draw(cameraPos, halfScreenGameSize, bg.m_sprite, color);
				}
			}
		}
	}


	public static void DrawCloud(int2 gMin, int2 gMax, Sprite sprite, float diviser, Color color)
	{
		Rect camRect = new Rect(G.m_camMin.x, G.m_camMin.y, G.m_camMax.x - G.m_camMin.x, G.m_camMax.y - G.m_camMin.y);
		Vector2 cameraPos = G.m_cameraWorld.transform.position;
		
		// The sprite is sized at 8 units per 96 pixels, so a 192 pixel wide cloud spans 16 units.
		Vector2 sizeDrawn = 8f * sprite.rect.size / 96f;
		// A divisor of 8 makes the cloud follow 7/8 of the camera movement, so it appears to move
		// slowly across the view.
		Vector2 pos_abs = cameraPos * (1f - 1f / diviser);

		// The cloud drifts over time at 2/(1+divisor/6) units per second, about 0.86 for divisor 8
		// and 1.33 for divisor 3. Mathf.Repeat wraps x into a range from gMin.x one cloud width
		// wide.
		pos_abs.x = gMin.x + Mathf.Repeat((pos_abs.x + GVars.SimuTime * 2f / (1f + diviser / 6f)) - gMin.x, sizeDrawn.x);

		// The culling rect spans both copies, from one width left of x to one width right of it.
		Rect r = new Rect(pos_abs.x - sizeDrawn.x, pos_abs.y - sprite.pivot.y / sprite.rect.height * sizeDrawn.y, sizeDrawn.x * 2, sizeDrawn.y);

		if (camRect.Overlaps(r))
		{
			CMesh<CMeshSprite>.Get("World").Draw(pos_abs - Vector2.right * sizeDrawn.x, 8f, sprite, color); // Draw cloud twice to avoid cut, when the translation make borders outside screen
			CMesh<CMeshSprite>.Get("World").Draw(pos_abs, 8f, sprite, color);

			SMisc.DrawRect(new Rect(pos_abs - sizeDrawn / 2, sizeDrawn), Color.gray);
		}
	}


	public static void DrawBackgroundParralax(int2 gMin, int2 gMax, CBackground.Type type, float parralaxDiviser)
	{
		Rect camRect = new Rect(G.m_camMin.x, G.m_camMin.y, G.m_camMax.x - G.m_camMin.x, G.m_camMax.y - G.m_camMin.y);
		Vector2 cameraPos = G.m_cameraWorld.transform.position;
		
		float sunLight = G.m_sunLight / Background_SunColorMax;
		// Mathf.Lerp clamps t to the range 0 to 1. Below 60% of the default grid height the tiles
		// stay at full brightness, above 70% they take the sun value, and at 65% they are halfway
		// between.
		float sunlightX = Mathf.Lerp(1f, sunLight, 10f * (cameraPos.y / G.m_gsDefault.y - 0.6f));

		float length = 128f; // Each movable background or cloud is part of a spritesheet unity : 128x128
		// Tiles are 128 units divided by the divisor, so a divisor of 2 gives 64-unit tiles.
		float size = length / parralaxDiviser;
		Vector2 pos_abs = (cameraPos * (1f - 1f / parralaxDiviser));

		// Tile indexes run from -1 up to the grid size divided by 128. A grid 1024 wide gives i
		// from -1 to 8, and the tiles are spaced at the parallax size.
		for (int i = -1; i < G.m_gs.x / length + 1f; ++i)
		{
			for (int j = -1; j < G.m_gs.y / length + 1f; ++j)
			{
				Sprite spriteToDisplay = null;
				Vector2 pos1 = new Vector2(pos_abs.x + i * size, pos_abs.y + j * size);
				Rect r = new Rect(pos1.x, pos1.y, size, size);

				if (camRect.Overlaps(r))
				{
					for (int k = 0; k < GBackgrounds.m_backgrounds.Count; ++k)
					{
						CBackground bg = GBackgrounds.m_backgrounds[k];
						if (bg.m_type == type)
						{
							// Parallax backgrounds need a non-null m_parralaxCoords list, because
							// it is iterated here without a check.
							for (int l = 0; l < bg.m_parralaxCoords.Count; ++l)
							{
								int2 coord = bg.m_parralaxCoords[l];
								if (coord.x == i || coord.x == -2)
								{
									if (coord.y == j || coord.y == -2)
									{
										// When several backgrounds of this type match a tile, the
										// one later in the list wins.
										spriteToDisplay = bg.m_sprite;
									}
								}
							}
						}
					}

					if (spriteToDisplay != null)
						CMesh<CMeshSprite>.Get("World").Draw(r.center, r.size, spriteToDisplay, new Color(sunlightX, sunlightX, sunlightX, 1f));
				}
			}
		}
	}
}
