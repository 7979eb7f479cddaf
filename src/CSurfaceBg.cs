/*
 * A background surface that takes the next id in GSurfaces.BgSurfacesList. Slot zero of that list
 * holds a null placeholder, so ids start at 1.
 */
using UnityEngine;

public class CSurfaceBg : CSurface
{
	public int			m_id;
	public bool			m_preventJetpack;
	public Color		m_color;

	public	CSurfaceBg(string surfaceTexture, int surfaceSortingOrder, Color color) : base(surfaceTexture, surfaceSortingOrder)
	{
		if (GSurfaces.BgSurfacesList == null)
		{
			GSurfaces.BgSurfacesList = new System.Collections.Generic.List<CSurfaceBg>();
			GSurfaces.BgSurfacesList.Add(null);
		}
		m_id = GSurfaces.BgSurfacesList.Count;
		m_color = color;
		GSurfaces.BgSurfacesList.Add(this);
	}
}
