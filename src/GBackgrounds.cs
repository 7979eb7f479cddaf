using System.Collections.Generic;

/// <summary>
/// Every background; each CBackground adds itself here when constructed, so the list comes first.
/// Static rows: the sky above the underground, the cave below the surface.
/// </summary>
public class GBackgrounds
{
    public static List<CBackground> m_backgrounds = new List<CBackground>();

    public static CBackground sky = new CBackground("backgrounds/sky", CBackground.Type.Static, null, 640, 1024);
    public static CBackground skyNight = new CBackground("backgrounds/sky_night", CBackground.Type.StaticNight, null, 640, 1024);
    public static CBackground skyRain = new CBackground("backgrounds/sky_rain", CBackground.Type.StaticRain, null, 640, 1024, true);
    public static CBackground cave = new CBackground("backgrounds/cave", CBackground.Type.Static, null, 0, 720, true);
    public static CBackground hillsBack = new CBackground("backgrounds/hills_back", CBackground.Type.ParralaxBack, new List<int2> { new int2(-2, 5) });
    public static CBackground hillsFront = new CBackground("backgrounds/hills_front", CBackground.Type.ParralaxFront, new List<int2> { new int2(-2, 3) });
}
