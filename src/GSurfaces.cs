/*
 * Holds the terrain surface tables as static fields, built once in declaration order when
 * GSurfaces is first touched. Six CSurfaceBg entries take a name key, an index and a color from
 * SMisc.GetColor. The CSurface entries take a name key or null, a number and further settings, and
 * some take other CSurface fields as arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class GSurfaces
{
    /// <summary>
    /// Null until the first CSurfaceBg is constructed, which creates it.
    /// </summary>
    public static List<CSurfaceBg> BgSurfacesList { get; set; }

    /// <summary>
    /// Indices run 0 to 5 in declaration order, with no gaps or repeats.
    /// </summary>
    public static CSurfaceBg bgDirt = new CSurfaceBg("surface_bgDirt", 0, SMisc.GetColor(0x5B4B3BU));
    public static CSurfaceBg bgRock = new CSurfaceBg("surface_bgRock", 1, SMisc.GetColor(0x383B46U));
    public static CSurfaceBg bgGranit = new CSurfaceBg("surface_bgGranit", 2, SMisc.GetColor(0x2A2A30U));
    public static CSurfaceBg bgCrystal = new CSurfaceBg("surface_bgCrystal", 3, SMisc.GetColor(0x53808FU));
    /// <summary>
    /// The object initializer sets m_preventJetpack after the constructor runs, and no other
    /// background sets it.
    /// </summary>
    public static CSurfaceBg bgLava = new CSurfaceBg("surface_bgLava", 4, SMisc.GetColor(0x393939U)) { m_preventJetpack = true };
    public static CSurfaceBg bgOrganic = new CSurfaceBg("surface_bgOrganic", 5, SMisc.GetColor(0x330F0EU));

    /// <summary>
    /// The four unnamed variants must stay above dirt, dirtRed and silt: static initializers run in
    /// textual order, so moving them below would pass null into those constructors.
    /// </summary>
    public static CSurface grass = new CSurface(null, 34, 0, 0, true);
    public static CSurface grassWet = new CSurface(null, 35, 0, 0, true, null, null, true);
    public static CSurface oceanGrass = new CSurface(null, 36, 0, 2, false);
    public static CSurface oceanGrassWet = new CSurface(null, 37, 0, 2, false, null, null, true);

    /// <summary>
    /// dirt and dirtRed share the grass and grassWet pair, while silt takes the ocean pair.
    /// </summary>
    public static CSurface dirt = new CSurface("surface_dirt", 30, 1, 0, true, grass, grassWet);
    public static CSurface dirtRed = new CSurface("surface_dirtred", 28, 4, 2, true, grass, grassWet);
    public static CSurface silt = new CSurface("surface_silt", 26, 1, 2, true, oceanGrass, oceanGrassWet);
    public static CSurface dirtBlack = new CSurface("surface_dirtblack", 24, 5, 0, true);
    public static CSurface dirtSky = new CSurface("surface_dirtsky", 22, 6, 0, true);
    public static CSurface rock = new CSurface("surface_rock", 20, 2, 0, true);
    public static CSurface rockFlying = new CSurface("surface_flyingrock", 18, 4, 0, true);
    public static CSurface granit = new CSurface("surface_granit", 16, 3, 0, true);
    public static CSurface crystal = new CSurface("surface_crystal", 14, 5, 2, true);
    public static CSurface lava = new CSurface("surface_lava", 12, 2, 2, true);
    public static CSurface lavaOld = new CSurface("surface_lavaOld", 10, 3, 2, true);
    public static CSurface organic = new CSurface("surface_organic", 8, 0, 4, true);
}
