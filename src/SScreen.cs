using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the screens. InitScreens builds every screen from the view file (Resources/screens):
/// its public CGui fields, placed under m_guiRoot. Active screens are kept in activation order;
/// a modal screen locks the input of the screens activated before it.
/// </summary>
public class SScreen
{
    public CGui m_guiRoot;

    // Counts the screen updates; the controls' once-a-frame input works on it.
    internal static int m_frame;
    static List<SScreen> m_screens = new List<SScreen>();
    static List<SScreen> m_active = new List<SScreen>();

    bool m_isActive;
    bool m_isModal;

    /////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// View lines (words split by spaces, '#' starts a comment line):
    ///   screen TYPE SCALE [modal]                 a screen; SCALE = GUI units per view unit
    ///   FIELD KIND PARENT ANCHOR X Y PIVOT W H [TEXTID|- [TEXTSIZE [COLOR]]]
    ///   FIELD Sprites COUNT                       a sprite array of blank placeholders
    ///   page TITLEID / text X Y ARROWX ARROWY TEXTID   help pages and their texts
    /// PARENT is "root" or a field given above. Sprite fields get blank placeholders.
    /// </summary>
    public static void InitScreens()
    {
        m_screens.Clear();
        m_active.Clear();
        CGuiDropDownList.m_openList = null;

        SScreen screen = null;
        Dictionary<string, CGui> guis = new Dictionary<string, CGui>();
        List<SScreenHelp.HelpPage> pages = new List<SScreenHelp.HelpPage>();
        List<SScreenHelp.HelpText> texts = new List<SScreenHelp.HelpText>();
        string[] lines = (Resources.Load("screens") as TextAsset).text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string[] words = lines[i].Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;

            if (words[0] == "screen")
            {
                screen = CreateScreen(Type.GetType(words[1]));
                screen.m_isModal = words.Length > 3 && words[3] == "modal";
                screen.m_guiRoot = new CGuiBasic(screen, null, EAnchor.LowerLeft, 0, 0, EAnchor.LowerLeft) { m_unit = ParseFloat(words[2]) };
                guis.Clear();
                guis["root"] = screen.m_guiRoot;
                m_screens.Add(screen);
            }
            else if (words[0] == "page")
            {
                texts = new List<SScreenHelp.HelpText>();
                pages.Add(new SScreenHelp.HelpPage() { m_titleId = words[1], m_images = new SScreenHelp.HelpImage[0], m_texts = new SScreenHelp.HelpText[0] });
            }
            else if (words[0] == "text")
            {
                texts.Add(new SScreenHelp.HelpText() { m_pos = new Vector2(ParseFloat(words[1]), ParseFloat(words[2])), m_arrowPos = new Vector2(ParseFloat(words[3]), ParseFloat(words[4])), m_textId = words[5] });
                pages[pages.Count - 1].m_texts = texts.ToArray();
                (screen as SScreenHelp).m_pages = pages.ToArray();
            }
            else if (words[1] == "Sprites")
            {
                Sprite[] sprites = new Sprite[int.Parse(words[2])];
                for (int j = 0; j < sprites.Length; j++)
                    sprites[j] = Resources.Load<Sprite>(words[0] + j);
                screen.GetType().GetField(words[0]).SetValue(screen, sprites);
            }
            else
            {
                CGui gui = CreateGui(screen, guis[words[2]], words);
                screen.GetType().GetField(words[0]).SetValue(screen, gui);
                guis[words[0]] = gui;
            }
        }

        for (int i = 0; i < m_screens.Count; i++)
        {
            screen = m_screens[i];
            foreach (FieldInfo field in screen.GetType().GetFields())
            {
                if (field.FieldType == typeof(Sprite) && field.GetValue(screen) == null)
                    field.SetValue(screen, Resources.Load<Sprite>(field.Name));
            }
        }
        for (int i = 0; i < m_screens.Count; i++)
            m_screens[i].OnInit();
        Debug.Log("- " + m_screens.Count + " screens initialized\n");
    }

    static SScreen CreateScreen(Type type)
    {
        SScreen screen = (SScreen)Activator.CreateInstance(type);
        typeof(SSingletonScreen<>).MakeGenericType(type).GetField("m_inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, screen);
        return screen;
    }

    static float ParseFloat(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Builds a control from a view line: FIELD KIND PARENT ANCHOR X Y PIVOT W H [TEXTID [TEXTSIZE [COLOR]]].
    /// </summary>
    static CGui CreateGui(SScreen screen, CGui parent, string[] words)
    {
        EAnchor anchor = (EAnchor)Enum.Parse(typeof(EAnchor), words[3]);
        int x = int.Parse(words[4]);
        int y = int.Parse(words[5]);
        EAnchor pivot = (EAnchor)Enum.Parse(typeof(EAnchor), words[6]);
        int w = int.Parse(words[7]);
        int h = int.Parse(words[8]);
        string textId = words.Length > 9 && words[9] != "-" ? words[9] : null;
        int textSize = words.Length > 10 ? int.Parse(words[10]) : 36;
        GColors.Enum color = words.Length > 11 ? (GColors.Enum)Enum.Parse(typeof(GColors.Enum), words[11]) : GColors.Enum.Blue;

        CGui gui;
        switch (words[1])
        {
            case "Basic": gui = new CGuiBasic(screen, parent, anchor, x, y, pivot); break;
            case "Text": gui = new CGuiText(screen, parent, anchor, x, y, pivot, string.Empty, textSize, color); break;
            case "Button": gui = new CGuiButton(screen, parent, anchor, x, y, pivot) { m_textSize = textSize }; break;
            case "Bitmap": gui = new CGuiBitmap(screen, parent, anchor, x, y, pivot); break;
            case "Panel": gui = new CGuiPanel(screen, parent, anchor, x, y, pivot); break;
            case "Item": gui = new CGuiItem(screen, parent, anchor, x, y, pivot) { m_size = w }; break;
            case "Scroll": gui = new CGuiScroll(screen, parent, anchor, x, y, pivot) { m_size = new int2(w, h) }; break;
            case "Slider": gui = new CGuiSlider(screen, parent, anchor, x, y, pivot); break;
            case "Input": gui = new CGuiInput(screen, parent, anchor, x, y, pivot); break;
            case "DropDown": gui = new CGuiDropDownList(screen, parent, anchor, x, y, pivot); break;
            default: throw new Exception("Screen view: unknown control kind " + words[1]);
        }
        gui.m_width = w;
        gui.m_height = h;
        gui.m_textId = textId;
        if (textId != null)
            gui.ApplyText(SLoc.GetText(textId));
        return gui;
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public static void OnUpdateAll()
    {
        m_frame++;
        // Screens activated during this update wait for the next one.
        SScreen[] screens = m_active.ToArray();
        for (int i = 0; i < screens.Length; i++)
        {
            if (screens[i].m_isActive)
            {
                screens[i].m_guiRoot.UpdateTree();
                screens[i].OnUpdate();
            }
        }
        for (int i = 0; i < screens.Length; i++)
        {
            if (screens[i].m_isActive)
            {
                screens[i].OnPostUpdate();
                screens[i].m_guiRoot.DrawTree();
            }
        }
    }

    /// <summary>
    /// After a language change: the view texts are set again and the active screens activated again.
    /// </summary>
    public static void ReactivateAll()
    {
        for (int i = 0; i < m_screens.Count; i++)
            m_screens[i].m_guiRoot.ApplyTextTree();
        SScreen[] screens = m_active.ToArray();
        for (int i = 0; i < screens.Length; i++)
            screens[i].OnActivate();
    }

    /// <summary>
    /// toTop: an already active screen is put back on top of the others.
    /// </summary>
    public void Activate(bool toTop = true)
    {
        if (m_isActive)
        {
            if (toTop)
            {
                m_active.Remove(this);
                m_active.Add(this);
            }
            return;
        }
        m_isActive = true;
        m_active.Add(this);
        OnActivate();
    }

    /// <summary>
    /// withAbove: the screens activated after this one are deactivated first.
    /// </summary>
    public void Deactivate(bool withAbove = false)
    {
        if (!m_isActive)
            return;
        while (withAbove && m_active[m_active.Count - 1] != this)
            m_active[m_active.Count - 1].Deactivate();
        m_isActive = false;
        m_active.Remove(this);
        if (CGuiDropDownList.m_openList != null && CGuiDropDownList.m_openList.m_screen == this)
            CGuiDropDownList.m_openList = null;
        OnDeactivate();
    }

    /// <summary>
    /// update: kept for the callers; the state is always the current one.
    /// </summary>
    public bool IsActive(bool update = false)
    {
        return m_isActive;
    }

    /// <summary>
    /// A modal screen was activated after this one and is still active.
    /// </summary>
    public bool IsInputLocked()
    {
        for (int i = m_active.IndexOf(this) + 1; i < m_active.Count; i++)
            if (m_active[i].m_isModal)
                return true;
        return false;
    }

    public Color GetColorAlphaModified(Color color, float alpha = 1)
    {
        color.a = Mathf.Clamp01(color.a * alpha);
        return color;
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnPostUpdate()
    {
    }
}
