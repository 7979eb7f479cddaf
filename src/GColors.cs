using UnityEngine;

/// <summary>
/// Named colours of the GUI and of the world drawing.
/// </summary>
public class GColors
{
    public enum Enum
    {
        White,
        Blue,
        BlueLight,
        Red,
        DarkGreen,
    }

    static Color[] m_colors = new Color[]
    {
        SMisc.GetColor(0xFFFFFF),   // White
        SMisc.GetColor(0x3C9BE6),   // Blue
        SMisc.GetColor(0x9BD7FF),   // BlueLight
        SMisc.GetColor(0xE63C3C),   // Red
        SMisc.GetColor(0x2D8C2D),   // DarkGreen
    };

    public static Color Get(GColors.Enum color)
    {
        return m_colors[(int)color];
    }

    public static Color m_colorWater = new Color(0.2f, 0.45f, 0.9f, 0.7f);
    public static Color m_colorWaterFall = new Color(0.6f, 0.8f, 1f, 0.8f);
    public static Color m_colorLava = new Color(1f, 0.35f, 0f, 0.9f);
    public static Color m_colorLavaLight = new Color(1f, 0.7f, 0.2f, 1f);
    // Wires and outlets: [0] without power, [1] powered.
    public static Color[] m_colorElectricty = new Color[] { new Color(0.4f, 0.4f, 0.4f, 1f), new Color(1f, 0.85f, 0.1f, 1f) };
}
