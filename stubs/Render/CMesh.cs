// Stands in for the game's mesh layer (batched meshes), which only feeds the renderer: it draws nothing.
using UnityEngine;

/// <summary>
/// Gives the mesh batch of type T for a world layer, a screen, the minimap or a poly material.
/// The stand-in keeps one batch per type, since nothing is drawn.
/// </summary>
public class CMesh<T> where T : new()
{
    static T m_mesh = new T();

    public static T Get(string layerName)
    {
        return m_mesh;
    }

    public static T Get(SScreen screen, bool clear = true)
    {
        return m_mesh;
    }

    public static T GetMeshMinimap()
    {
        return m_mesh;
    }

    public static T GetMeshPoly(Material material, int sortingOrder)
    {
        return m_mesh;
    }
}
