using UnityEngine;

/// <summary>
/// Text label; its text lives in m_str. Its rect is the text's estimated extent around the pivot.
/// </summary>
public class CGuiText : CGui
{
    public StringFast m_str = new StringFast();
    public int m_textSize;
    public GColors.Enum m_textColor;
    public TextAlignment m_textAlign = TextAlignment.Center;
    public bool m_shadow;

    public CGuiText(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot, string text, int textSize, GColors.Enum color) : base(screen, parent, anchor, x, y, pivot)
    {
        m_textSize = textSize;
        m_textColor = color;
        SetText(text);
    }

    public void SetText(string text)
    {
        m_str.Set(text);
    }

    protected override Vector2 GetSize()
    {
        // Width estimated at half the text size a character, on the longest line.
        string[] lines = m_str.ToString().Split('\n');
        int length = 0;
        for (int i = 0; i < lines.Length; i++)
            length = Mathf.Max(length, lines[i].Length);
        return new Vector2(m_width > 0 ? m_width : length * m_textSize * 0.5f, lines.Length * m_textSize);
    }

    internal override void ApplyText(string text)
    {
        SetText(text);
    }

    protected override void Draw()
    {
        Rect r = GetRect();
        if (m_shadow)
            DrawText(m_str.ToString(), r.center + new Vector2(2, -2), m_textSize, EAnchor.Center, Color.black, m_textAlign);
        DrawText(m_str.ToString(), r.center, m_textSize, EAnchor.Center, GColors.Get(m_textColor), m_textAlign);
    }
}
