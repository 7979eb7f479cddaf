// Stands in for the game's mesh layer (text batches), which only feeds the renderer: it draws nothing.
// WordWrapGuiText still wraps, since the screens' layout reads its result.
using System.Text;
using UnityEngine;

public class CMeshText
{
    // Glyph width and line height as fractions of the text size (a fixed-width measure).
    const float CharWidth = 0.5f;
    const float LineHeight = 1.2f;

    public void DrawGui(string text, Vector2 guiPos, float size, EAnchor anchor, Color color = default(Color), FontStyle style = FontStyle.Normal, TextAlignment align = TextAlignment.Left, bool clear = true)
    {
    }

    public void Draw(string text, Vector2 pos, float size, EAnchor anchor, Color color)
    {
    }

    /// <summary>
    /// Breaks the text into lines no wider than width (a word longer than a line keeps its own
    /// line), keeping its own line breaks, and gives the height of the lines.
    /// </summary>
    public string WordWrapGuiText(float width, out float height, string text, float size, EAnchor anchor, FontStyle style, TextAlignment align)
    {
        int maxChars = Mathf.Max(1, (int)(width / (size * CharWidth)));
        StringBuilder sb = new StringBuilder();
        int nbLines = 0;
        foreach (string paragraph in text.Split('\n'))
        {
            int lineLength = 0;
            if (nbLines > 0)
                sb.Append('\n');
            nbLines++;
            foreach (string word in paragraph.Split(' '))
            {
                if (lineLength > 0 && lineLength + 1 + word.Length > maxChars)
                {
                    sb.Append('\n');
                    nbLines++;
                    lineLength = 0;
                }
                else if (lineLength > 0)
                {
                    sb.Append(' ');
                    lineLength++;
                }
                sb.Append(word);
                lineLength += word.Length;
            }
        }
        height = nbLines * size * LineHeight;
        return sb.ToString();
    }
}
