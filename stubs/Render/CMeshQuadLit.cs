// Stands in for the game's mesh layer (lit quads), which only feeds the renderer: it draws nothing.
using UnityEngine;

public class CMeshQuadLit
{
    public void DrawTile(CTile tile, float frame, Vector2 pos, Color color, bool flipX, float angle, float scale, bool b)
    {
    }

    public void Draw(int sortingOrder, Vector2 pos, float scale, Sprite sprite, float alpha, float angle, bool b1, bool b2, float f)
    {
    }
}
