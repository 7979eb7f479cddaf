/*
 * Runs the options screen. OnInit collects every public GuiOption field by reflection and builds
 * its controls, and OnActivate fills the language, resolution and autosave lists. OnUpdate polls
 * each option; options call back into OnControlChanged, which writes settings and calls Refresh.
 * Display settings reach the screen only through SetDisplayParams when Ok is pressed, and Back
 * overwrites the stored resolution, fullscreen, anti-aliasing and vsync with the current screen
 * state.
 */
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

public partial class SScreenOptions : SSingletonScreen<SScreenOptions>
{
    public CGuiBitmap m_bmpBack;
    public CGuiPanel m_btPanel;
    public CGuiText m_txtControls;
    public CGuiButton m_btControls;
    public CGuiButton m_btOk;
    public CGuiButton m_btBack;

    /// <summary>
    /// Arguments are row y, title key, tooltip key, title x, control x and whether the row counts
    /// as a display change. Rows run from y 430 down to -360. The music and sound toggles share
    /// their row with a volume slider at x 75, so those toggles are narrowed to 100.
    /// </summary>
    public GuiOptionDropDown m_guiResolution = new GuiOptionDropDown(430, "OPTIONS_RES", null, -420, -50, true, 480);
    public GuiOptionBoolean m_guiFullscreen = new GuiOptionBoolean(350, "OPTIONS_FULL", null, -420, -50, true, SDataOptions.Fullscreen);
    public GuiOptionBoolean m_guiAA = new GuiOptionBoolean(280, "OPTIONS_AA", null, -420, -50, true, SDataOptions.AntiAliasing);
    public GuiOptionBoolean m_guiVSync = new GuiOptionBoolean(200, "OPTIONS_VSYNC", null, -420, -50, true, SDataOptions.VSync);
    public GuiOptionBoolean m_guiLockMouse = new GuiOptionBoolean(120, "OPTIONS_MOUSE_LOCK", "OPTIONS_MOUSE_LOCK_DETAIL", -420, -50, false, SDataOptions.MouseLock);
    public GuiOptionDropDown m_guiLanguage = new GuiOptionDropDown(40, "OPTIONS_LANGUAGE", null, -420, -50, true, 480);
    public GuiOptionBoolean m_guiMusic = new GuiOptionBoolean(-40, "OPTIONS_MUSIC", null, -420, -50, false, SDataOptions.Music, 100, true);
    public GuiOptionFloat m_guiMusicVolume = new GuiOptionFloat(-40, null, null, 0, 75, false, SDataOptions.MusicVolume);
    public GuiOptionBoolean m_guiSound = new GuiOptionBoolean(-120, "OPTIONS_SOUND", null, -420, -50, false, SDataOptions.Sound, 100, true);
    public GuiOptionFloat m_guiSoundVolume = new GuiOptionFloat(-120, null, null, 0, 75, false, SDataOptions.SoundVolume);
    public GuiOptionBoolean m_guiShortcut = new GuiOptionBoolean(-280, "OPTIONS_DIRECT_SHORTCUT", "OPTIONS_DIRECT_SHORTCUT_DETAIL", -420, -50, false, SDataOptions.DirectShortcut);
    public GuiOptionDropDown m_guiAutoSave = new GuiOptionDropDown(-360, "OPTIONS_AUTOSAVE", "OPTIONS_AUTOSAVE_DETAIL", -420, -50, false, 240);

    public List<GuiOption> Options { get; set; }

    internal void SetDisplayParams()
    {
        Screen.SetResolution(SDataOptions.ResX.Value, SDataOptions.ResY.Value, SDataOptions.Fullscreen.Value);
        // Anti-aliasing is either 2 samples or off; vsync is either every frame or off.
        QualitySettings.antiAliasing = SDataOptions.AntiAliasing.Value ? 2 : 0;
        QualitySettings.vSyncCount = SDataOptions.VSync.Value ? 1 : 0;
    }

    /////////////////////////////////////////////////////////////////////////////////////

    protected override void OnInit()
    {
        base.OnInit();

        //// Init layout.

        m_btControls.m_y = m_txtControls.m_y = -200;
        // The controls link row sits at y -200, between the sound row at -120 and the shortcut row
        // at -280, with its title at x -420 like the other rows.
        m_txtControls.m_x = -420;

        //// Init all controls of the Actions list

        Options = new List<GuiOption>();

        // Only public fields are returned, and IsSubclassOf excludes GuiOption itself. A new
        // option row must therefore be a public field of a subclass type to be initialized and
        // updated.
        FieldInfo[] fields = typeof(SScreenOptions).GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            if (fields[i].FieldType.IsSubclassOf(typeof(GuiOption)))
            {
                Options.Add(fields[i].GetValue(this) as GuiOption);
            }
        }

        for (int i = 0; i < Options.Count; i++)
        {
            Options[i].OnInit();
        }
    }

    protected override void OnActivate()
    {
        m_isDisplayChanged = false;

        // Languages.

        m_guiLanguage.m_dropDown.m_texts.Clear();
        // The array holds pairs, code then display name; odd indices feed the list, so
        // item k maps to entry k*2.
        for (int i = 1; i < SLoc.m_supportedLanguageNames.Length; i += 2)
        {
            m_guiLanguage.m_dropDown.m_texts.Add(SLoc.m_supportedLanguageNames[i]);
        }
        // IndexOf finds the code's index and halving gives the list item, e.g. index 4 gives item
        // 2. An unknown code gives -1, which integer division turns into item 0.
        m_guiLanguage.m_dropDown.m_selection = System.Array.IndexOf(SLoc.m_supportedLanguageNames, SDataOptions.LanguageSelectedInGame) / 2;
        m_guiLanguage.m_dropDown.m_text = m_guiLanguage.m_dropDown.m_texts[m_guiLanguage.m_dropDown.m_selection];

        // Resolution.

        m_guiResolution.m_dropDown.m_texts.Clear();
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            // The list is filled in reverse, so item 0 is the last entry of Screen.resolutions;
            // OnControlChanged undoes this.
            Resolution r = Screen.resolutions[Screen.resolutions.Length - i - 1];
            m_guiResolution.m_dropDown.m_texts.Add(r.width + "x" + r.height);
        }

        // AutoSave.

        m_guiAutoSave.m_dropDown.m_texts = new List<string>() { "0", "1", "2", "3" };
        // The stored value is clamped to the four choices, e.g. a stored 7 selects item 3.
        m_guiAutoSave.m_dropDown.m_selection = Mathf.Clamp(SDataOptions.AutosaveFrequency.Value, 0, m_guiAutoSave.m_dropDown.m_texts.Count - 1);
        m_guiAutoSave.m_dropDown.m_text = m_guiAutoSave.m_dropDown.m_texts[m_guiAutoSave.m_dropDown.m_selection];

        // Refresh.

        Refresh();
    }

    protected override void OnUpdate()
    {
        for (int i = 0; i < Options.Count; i++)
        {
            Options[i].OnUpdate();
        }

        if (m_btControls.IsClicked())
        {
            SScreenControls.Inst.Activate();
        }
        if (m_btBack.IsClicked() || SInputs.IsEscapePressedInScreen(this))
        {
            // Resets the stored display values to what the screen currently uses, so an unapplied
            // resolution and display toggles are discarded.
            SDataOptions.ResX.Value = Screen.width;
            SDataOptions.ResY.Value = Screen.height;
            SDataOptions.Fullscreen.Value = Screen.fullScreen;
            SDataOptions.AntiAliasing.Value = QualitySettings.antiAliasing != 0;
            SDataOptions.VSync.Value = QualitySettings.vSyncCount != 0;

            Deactivate();
        }
        if (m_btOk.IsClicked())
        {
            if (m_isDisplayChanged)
                SetDisplayParams();

            // Items map back to codes at even indices, e.g. item 2 reads index 4. Nothing reloads
            // when the language is unchanged.
            string languageSelected = SLoc.m_supportedLanguageNames[m_guiLanguage.m_dropDown.m_selection * 2];
            if (languageSelected != SDataOptions.LanguageSelectedInGame)
            {
                SDataOptions.LanguageSelectedInGame = languageSelected;
                SLoc.ReloadLanguage();
                SLoc.ReprocessTexts();
                SScreen.ReactivateAll();
            }

            SDataOptions.AutosaveFrequency.Value = m_guiAutoSave.m_dropDown.m_selection;

            Deactivate();
        }
    }

    void OnControlChanged(GuiOption option)
    {
        // Common behaviors.

        if (option == m_guiMusicVolume)
        {
            // Moving a volume slider also switches its matching toggle on.
            SDataOptions.Music.Value = true;
        }
        if (option == m_guiSoundVolume)
        {
            SDataOptions.Sound.Value = true;
        }
        if (option == m_guiResolution)
        {
            // Undoes the reversed list order, e.g. with 5 resolutions item 0 reads index 4.
            int selection = Screen.resolutions.Length - 1 - m_guiResolution.m_dropDown.m_selection;
            SDataOptions.ResX.Value = Screen.resolutions[selection].width;
            SDataOptions.ResY.Value = Screen.resolutions[selection].height;
        }
        if (option == m_guiAutoSave)
        {
            SDataOptions.AutosaveFrequency.Value = m_guiAutoSave.m_dropDown.m_selection;
        }

        // Specific behaviors.

        if (option.m_isDisplayOption)
        {
            // Any display-flagged row, including language, makes Ok call SetDisplayParams.
            m_isDisplayChanged = true;
        }

        Refresh();
    }

    /// <summary>
    /// Redraws every row from stored values, then overwrites the resolution text with the stored
    /// ResX x ResY. The text thus shows the pending choice even though the list selection is never
    /// set.
    /// </summary>
    void Refresh()
    {
        for (int i=0; i< Options.Count; i++)
        {
            Options[i].OnRefresh();
        }

        // Specific setups.

        m_guiResolution.m_dropDown.m_text = SDataOptions.ResX.Value + "x" + SDataOptions.ResY.Value;
    }

    /// <summary>
    /// Reset on each activation; it decides whether Ok calls SetDisplayParams.
    /// </summary>
    bool m_isDisplayChanged;
}
