// Stands in for the game's mesh layer (textured quads), which only feeds the renderer: it draws nothing.
using UnityEngine;

public class CMeshQuad
{
    public void DrawGui(Rect rect, Texture texture)
    {
    }

    public void Draw(Vector2 pos, Vector2 size, Texture texture)
    {
    }
}
