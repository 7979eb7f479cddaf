using UnityEngine;

/// <summary>
/// Image: a sprite, or the first frame of a tile when m_tile is set; m_scale scales its size.
/// </summary>
public class CGuiBitmap : CGui
{
    public Sprite m_sprite;
    public CTile m_tile;
    public Color m_color = Color.white;
    public float m_angle;
    public float m_scale = 1;
    public bool m_inverseX;

    public CGuiBitmap(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot = EAnchor.Center) : base(screen, parent, anchor, x, y, pivot)
    {
        m_width = 64;
        m_height = 64;
    }

    public void SetColor(Color color)
    {
        m_color = color;
    }

    protected override Vector2 GetSize()
    {
        return new Vector2(m_width, m_height) * m_scale;
    }

    protected override void Draw()
    {
        Sprite sprite = m_tile != null && m_tile.m_sprites != null ? m_tile.m_sprites[0].Sprite : m_sprite;
        DrawSprite(GetRect(), sprite, m_color, m_angle * Mathf.Rad2Deg, m_inverseX);
    }
}
