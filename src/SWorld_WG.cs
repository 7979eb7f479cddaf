/*
 * Builds a new world as a coroutine that drives the loading screen. Ground is generated, every
 * cell's content is re-applied, and lighting is settled. Water and plant growth are then
 * presimulated before the game mode is told presimulation is finished. Each yield return null
 * hands a frame back so progress can redraw between heavy steps.
 */
using System.Collections;
using UnityEngine;

public class SWorld_WG : SSingleton<SWorld_WG>
{
	public IEnumerator GenerateWorld()
	{
		SScreenLoading.Inst.Refresh(4, "GENERATION_START");
		yield return null;
		SGame.Mode.GenerateGround();
		SScreenLoading.Inst.Refresh(10, "GENERATION_START");
		yield return null;
		for (int i = 0; i < G.m_gs.x; i++)
		{
			for (int j = 0; j < G.m_gs.y; j++)
			{
				CItemCell contentCell = SWorld.Grid[i, j].GetContent();
				// Each cell's existing content is passed back through SetContent, so its placement
				// work runs over the whole generated grid.
				SWorld.Inst.SetContent(i, j, contentCell, false);
			}
		}
		SScreenLoading.Inst.Refresh(11, "GENERATION_START");
		yield return null;
		SWorld.Inst.UpdateLightSunValue();
		// Fifteen lighting passes over the grid from (1,1) to one short of each far edge.
		for (int k = 0; k < 15; k++)
		{
			SWorldDll.Inst.ProcessLightingSquare(new int2(1, 1), new int2(G.m_gs.x - 1, G.m_gs.y - 1), default(RectInt));
		}
		SScreenLoading.Inst.Refresh(14, "GENERATION_LIGHT");
		yield return null;
		for (int l = 0; l < 42; l++)
		{
			// With m_fastGeneration set, this loop and the next run no simulation. Otherwise 42
			// water steps of 2 simulated seconds advance both clocks, the first 15 with rain, and
			// progress moves from 15 to 69.
			if (!G.m_fastGeneration)
			{
				bool isRaining = l < 15;
				double dt = ((!isRaining) ? 2.0 : 2.0);
				GVars.m_simuTimeD += dt;
				GVars.m_worldTimeD = GVars.m_simuTimeD;
				SWorldDll.Inst.ProcessWater(GVars.m_simuTimeD, dt, isRaining ? 2 : 0, 100, -1f);
				SScreenLoading.Inst.Refresh((int)(15.0 + l * 56.0 / 42.0), "GENERATION_WATER");
				yield return null;
			}
		}
		for (int m = 0; m < 25; m++)
		{
			// 25 steps of 6 simulated seconds each run the simulation and relight the grid, with
			// progress 72 to 96.
			if (!G.m_fastGeneration)
			{
				double dt2 = 6.0;
				GVars.m_simuTimeD += dt2;
				GVars.m_worldTimeD = GVars.m_simuTimeD;
				SWorldDll.Inst.ProcessSimu(GVars.m_simuTimeD, dt2, true);
				SWorldDll.Inst.ProcessLightingSquare(new int2(1, 1), new int2(G.m_gs.x - 1, G.m_gs.y - 1), default(RectInt));
				SScreenLoading.Inst.Refresh(72 + m, "GENERATION_PLANTS");
				yield return null;
			}
		}
		SGame.Mode.OnPresimulationFinished();
		SScreenLoading.Inst.Refresh(98, "GENERATION_FINAL");
		yield return null;
	}

	public void ExportWorldToPNG()
	{
		// Editor-only dump at one pixel per cell. Colour goes by priority: content (grass
		// overrides it), then water above 0.3 (lava or water), then background surface, else the
		// empty colour.
		if (!Application.isEditor)
		{
			return;
		}
		Texture2D texture = new Texture2D(G.m_gs.x, G.m_gs.y, TextureFormat.RGB24, false);
		Color emptyColor = SMisc.GetColor(0xF4E3D2u);
		Color bgColor = SMisc.GetColor(0x9B9B9Bu);
		for (int i = 0; i < G.m_gs.x; i++)
		{
			for (int j = 0; j < G.m_gs.y; j++)
			{
				CItemCell contentCell = SWorld.Grid[i, j].GetContent();
				Color pixelColor = emptyColor;
				if (contentCell != null)
				{
					pixelColor = (SWorld.Grid[i, j].HasGrass() ? SMisc.GetColor(0xFFFF6Eu) : (Color)contentCell.m_mainColor);
				}
				else if (SWorld.Grid[i, j].m_water > 0.3f)
				{
					pixelColor = (SWorld.Grid[i, j].IsLava() ? GColors.m_colorLava : GColors.m_colorWater);
				}
				else if (SWorld.Grid[i, j].HasBgSurface())
				{
					pixelColor = bgColor;
				}
				texture.SetPixel(i, j, pixelColor);
			}
		}
		texture.Apply();
		byte[] bytes = texture.EncodeToPNG();
		// Written next to the project's data folder, replacing any earlier SavedScreen.png.
		System.IO.File.WriteAllBytes(Application.dataPath + "/../SavedScreen.png", bytes);
	}
}
