using UnityEngine;

/// <summary>
/// Horizontal slider of a value in 0..1 that follows the mouse while it is pressed on it.
/// </summary>
public class CGuiSlider : CGui
{
    float m_value;
    bool m_isPressed;

    public CGuiSlider(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) : base(screen, parent, anchor, x, y, pivot)
    {
        m_width = 350;
        m_height = 60;
    }

    public void SetValue(float value)
    {
        m_value = Mathf.Clamp01(value);
    }

    public float GetValue()
    {
        return m_value;
    }

    /// <summary>
    /// True while the mouse button pressed on the slider is held; the value then follows the mouse.
    /// </summary>
    public bool IsPressed()
    {
        if (!Input.GetMouseButton(0))
            m_isPressed = false;
        else if (Input.GetMouseButtonDown(0) && IsOver())
            m_isPressed = true;
        if (m_isPressed)
        {
            Rect r = GetRect();
            m_value = Mathf.Clamp01((G.m_mouseGuiPos.x - r.x) / r.width);
        }
        return m_isPressed;
    }

    protected override bool TakesMouse()
    {
        return true;
    }

    protected override void Draw()
    {
        Rect r = GetRect();
        DrawSprite(new Rect(r.x, r.center.y - 5 * m_unit, r.width, 10 * m_unit), G.m_main.m_spriteSlider, Color.white);
        float h = r.height * 0.8f;
        DrawSprite(new Rect(r.x + r.width * m_value - h / 2, r.center.y - h / 2, h, h), G.m_main.m_spriteSliderCursor, Color.white);
    }
}
