using UnityEngine;

/// <summary>
/// Scrolled zone: a visible area of m_size whose child (GetScrollChild) is m_zoneHeight high and
/// moves up as the mouse wheel scrolls down. Controls in it only take the mouse inside the area.
/// </summary>
public class CGuiScroll : CGui
{
    public int m_zoneHeight;
    public int2 m_size;

    CGuiBasic m_child;
    int m_scrollValue;

    public CGuiScroll(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) : base(screen, parent, anchor, x, y, pivot)
    {
        m_child = new CGuiBasic(screen, this, EAnchor.UpperLeft, 0, 0, EAnchor.UpperLeft);
    }

    public CGui GetScrollChild()
    {
        return m_child;
    }

    /// <summary>
    /// Scrolls to value (view units from the top), kept within the zone.
    /// </summary>
    public void SetScrollValue(int value)
    {
        m_scrollValue = Mathf.Clamp(value, 0, Mathf.Max(0, m_zoneHeight - m_size.y));
        m_child.m_y = m_scrollValue;
    }

    protected override Vector2 GetSize()
    {
        return new Vector2(m_size.x, m_size.y);
    }

    protected override bool TakesMouse()
    {
        return true;
    }

    protected override void OnUpdate()
    {
        m_child.m_width = m_size.x;
        m_child.m_height = m_zoneHeight;
        // A wheel notch (0.1) scrolls 60 units.
        int wheel = IsOver() ? (int)(-600 * Input.GetAxis("Mouse ScrollWheel")) : 0;
        SetScrollValue(m_scrollValue + wheel);
    }
}
