using System.Collections.Generic;

/// <summary>
/// Every background; each CBackground adds itself here when constructed.
/// </summary>
public class GBackgrounds
{
    public static List<CBackground> m_backgrounds = new List<CBackground>();
}
