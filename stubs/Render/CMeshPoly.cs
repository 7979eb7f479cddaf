// Stands in for the game's mesh layer (polygon batches), which only feeds the renderer: it draws nothing.
using UnityEngine;

public class CMeshPoly
{
    public void DrawTextureRepeated(Vector2 pos, int2 size, bool isOdd)
    {
    }

    public void DrawSurfaceParts(Vector2 pos, int shape, int corner, bool isBg, bool b1, bool b2)
    {
    }

    public void DrawTextureQuad(Vector2[] points, Color color, bool b)
    {
    }
}
