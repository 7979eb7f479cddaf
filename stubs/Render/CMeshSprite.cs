// Stands in for the game's mesh layer (sprite batches), which only feeds the renderer: it draws nothing.
using UnityEngine;

public class CMeshSprite
{
    public static void DrawGuiSpliced(SScreen screen, bool b, Rect rect, Sprite sprite, Color color)
    {
    }

    public void Draw(Vector2 pos, Vector2 size, Sprite sprite, Color color, float angle = 0, bool b1 = false, bool b2 = false)
    {
    }

    public void Draw(Vector2 pos, float scale, Sprite sprite, Color color, float angle = 0, bool b1 = false, bool b2 = false)
    {
    }

    public void DrawTile(CTile tile, float frame, Vector2 pos, bool flipX = false, float angle = 0, float scale = 1, float alpha = 1)
    {
    }

    // No optional parameters here, so that calls with 3 to 6 arguments pick the overload above.
    public void DrawTile(CTile tile, float frame, Vector2 pos, bool flipX, float angle, float scale, Color color)
    {
    }

    public void DrawGui(Rect rect, Sprite sprite, Color color, float angle = 0, bool b = false)
    {
    }
}
