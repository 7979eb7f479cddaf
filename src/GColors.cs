// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class GColors
{
    public static Color Get(GColors.Enum color) => default;
    public static Color m_colorWater;
    public static Color m_colorWaterFall;
    public static Color m_colorLava;
    public static Color m_colorLavaLight;
    public static Color[] m_colorElectricty;
    public enum Enum
    {
        White,
        Blue,
        BlueLight,
        Red,
        DarkGreen,
    }
}
