using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the GUI controls. A control's rect follows its parent: the anchor is a point of the
/// parent's rect, the pivot the point of the control put there, moved by (m_x, m_y). Positions and
/// sizes are in view units, times the screen's view scale (m_unit) to give GUI units (y up).
/// </summary>
public class CGui
{
    public int m_x;
    public int m_y;
    public int m_width;
    public int m_height;

    internal SScreen m_screen;
    internal CGui m_parent;
    internal List<CGui> m_children = new List<CGui>();
    internal EAnchor m_anchor;
    internal EAnchor m_pivot;
    // GUI units per view unit, taken from the parent (the root gets the screen's view scale).
    internal float m_unit = 1;
    // Text id given by the view, applied again when the language changes.
    internal string m_textId;
    bool m_visible = true;

    // The one control that took this frame's click, so a click never reaches two controls.
    static int m_clickFrame = -1;
    static CGui m_clickOwner;

    public CGui(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot)
    {
        m_anchor = anchor;
        m_pivot = pivot;
        m_x = x;
        m_y = y;
        Init(screen, parent);
    }

    /// <summary>
    /// Moves the control under another parent (and screen).
    /// </summary>
    public void Init(SScreen screen, CGui parent)
    {
        if (m_parent != null)
            m_parent.m_children.Remove(this);
        m_screen = screen;
        m_parent = parent;
        if (parent != null)
        {
            parent.m_children.Add(this);
            m_unit = parent.m_unit;
        }
    }

    public void ClearChildren()
    {
        m_children.Clear();
    }

    public void SetVisible(bool visible)
    {
        m_visible = visible;
    }

    public bool IsVisible()
    {
        return m_visible && (m_parent == null || m_parent.IsVisible());
    }

    /// <summary>
    /// Size in view units.
    /// </summary>
    protected virtual Vector2 GetSize()
    {
        return new Vector2(m_width, m_height);
    }

    protected virtual bool IsLocked()
    {
        return false;
    }

    // Anchor as fractions of a rect: x 0/0.5/1 from the left, y 1/0.5/0 from the bottom.
    static Vector2 GetAnchorRatio(EAnchor anchor)
    {
        int i = (int)anchor;
        return new Vector2(i % 3 * 0.5f, 1 - i / 3 * 0.5f);
    }

    public Rect GetRect()
    {
        if (m_parent == null)
            return new Rect(0, 0, G.m_screenGuiSize.x, G.m_screenGuiSize.y);
        Rect p = m_parent.GetRect();
        Vector2 size = GetSize() * m_unit;
        Vector2 anchor = GetAnchorRatio(m_anchor);
        Vector2 pivot = GetAnchorRatio(m_pivot);
        return new Rect(p.x + p.width * anchor.x + m_x * m_unit - size.x * pivot.x, p.y + p.height * anchor.y + m_y * m_unit - size.y * pivot.y, size.x, size.y);
    }

    public Vector2 GetCenter()
    {
        return GetRect().center;
    }

    /// <summary>
    /// Moves the control so that its center is at guiPos (GUI units).
    /// </summary>
    public void SetGuiPos(Vector2 guiPos)
    {
        Vector2 d = (guiPos - GetCenter()) / m_unit;
        m_x += Mathf.RoundToInt(d.x);
        m_y += Mathf.RoundToInt(d.y);
    }

    /// <summary>
    /// The mouse is on the control, which is visible, on an active screen whose input is not locked,
    /// inside the visible part of any scroll it is in, and not under an open drop-down list.
    /// </summary>
    public bool IsOver()
    {
        if (!IsVisible() || !m_screen.IsActive() || m_screen.IsInputLocked() || !GetRect().Contains(G.m_mouseGuiPos))
            return false;
        for (CGui p = m_parent; p != null; p = p.m_parent)
            if (p is CGuiScroll && !p.GetRect().Contains(G.m_mouseGuiPos))
                return false;
        CGuiDropDownList list = CGuiDropDownList.m_openList;
        return list == null || list == this || !list.IsOverList();
    }

    public virtual bool IsClicked()
    {
        return IsClickedOn(Input.GetMouseButtonUp(0));
    }

    /// <summary>
    /// True when mouseEvent happened over the unlocked control and no other control took this
    /// frame's click.
    /// </summary>
    protected bool IsClickedOn(bool mouseEvent)
    {
        return mouseEvent && !IsLocked() && IsOver() && TakeClick();
    }

    /// <summary>
    /// Takes this frame's click for the control, unless another control took it.
    /// </summary>
    protected bool TakeClick()
    {
        if (m_clickFrame == SScreen.m_frame && m_clickOwner != this)
            return false;
        m_clickFrame = SScreen.m_frame;
        m_clickOwner = this;
        return true;
    }

    /// <summary>
    /// Controls that take the mouse hold the display focus while it is over them.
    /// </summary>
    protected virtual bool TakesMouse()
    {
        return false;
    }

    protected virtual void OnUpdate()
    {
    }

    internal virtual void ApplyText(string text)
    {
    }

    protected virtual void Draw()
    {
    }

    internal void UpdateTree()
    {
        if (!m_visible)
            return;
        if (TakesMouse() && IsOver())
            SSingleton<SDisplay>.Inst.AskForFocus(this);
        OnUpdate();
        for (int i = 0; i < m_children.Count; i++)
            m_children[i].UpdateTree();
    }

    internal void DrawTree()
    {
        if (!m_visible)
            return;
        Draw();
        for (int i = 0; i < m_children.Count; i++)
            m_children[i].DrawTree();
    }

    internal void ApplyTextTree()
    {
        if (m_textId != null)
            ApplyText(SLoc.GetText(m_textId));
        for (int i = 0; i < m_children.Count; i++)
            m_children[i].ApplyTextTree();
    }

    // Drawing helpers for the subclasses (the mesh layer only feeds the renderer).
    protected void DrawSprite(Rect rect, Sprite sprite, Color color, float angle = 0, bool flipX = false)
    {
        if (sprite != null)
            CMesh<CMeshSprite>.Get(m_screen, false).DrawGui(rect, sprite, m_screen.GetColorAlphaModified(color), angle, flipX);
    }

    protected void DrawPanel(Rect rect, Sprite sprite)
    {
        CMeshSprite.DrawGuiSpliced(m_screen, false, rect, sprite, m_screen.GetColorAlphaModified(Color.white));
    }

    protected void DrawText(string text, Vector2 pos, float size, EAnchor anchor, Color color, TextAlignment align = TextAlignment.Center)
    {
        if (!string.IsNullOrEmpty(text))
            CMesh<CMeshText>.Get(m_screen, false).DrawGui(text, pos, size * m_unit, anchor, m_screen.GetColorAlphaModified(color), FontStyle.Normal, align, false);
    }
}
