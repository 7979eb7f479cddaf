// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CMesh<T>
{
    public static T Get(string layerName) => default;
    public static T Get(SScreen screen, bool clear = true) => default;
    public static T GetMeshMinimap() => default;
    public static T GetMeshPoly(Material material, int sortingOrder) => default;
}
