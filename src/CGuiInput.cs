using UnityEngine;

/// <summary>
/// Text field taking the typed text while visible on an active screen whose input is not locked.
/// </summary>
public class CGuiInput : CGui
{
    public string m_text = string.Empty;

    int m_enterFrame = -1;

    public CGuiInput(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) : base(screen, parent, anchor, x, y, pivot)
    {
        m_width = 500;
        m_height = 60;
    }

    /// <summary>
    /// Enter was typed this frame in a filled field.
    /// </summary>
    public bool IsInputEnter()
    {
        return m_enterFrame == SScreen.m_frame && m_text != string.Empty;
    }

    protected override bool TakesMouse()
    {
        return true;
    }

    protected override void OnUpdate()
    {
        if (!m_screen.IsActive() || m_screen.IsInputLocked())
            return;
        foreach (char c in Input.inputString)
        {
            if (c == '\b')
            {
                if (m_text.Length > 0)
                    m_text = m_text.Substring(0, m_text.Length - 1);
            }
            else if (c == '\n' || c == '\r')
                m_enterFrame = SScreen.m_frame;
            else
                m_text += c;
        }
    }

    protected override void Draw()
    {
        Rect r = GetRect();
        DrawPanel(r, G.m_main.m_spriteInput);
        DrawText(m_text + (Time.realtimeSinceStartup % 1 < 0.5f ? "_" : string.Empty), new Vector2(r.x + 10 * m_unit, r.center.y), 36, EAnchor.MiddleLeft, GColors.Get(GColors.Enum.White), TextAlignment.Left);
    }
}
