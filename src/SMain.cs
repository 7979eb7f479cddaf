/*
 * Drives the application from Unity's frame callbacks. Awake sets up the window, cameras and start
 * time, checks Steam and loads localization. Update waits until Steam is ready (or skipped) and
 * more than ten frames have passed, then runs InitApp once and calls UpdateApp every frame after
 * that. UpdateApp writes cursor, real time, pause and mouse state into the shared G fields, then
 * updates the simulation and display singletons in a fixed order. OnGUI replays the callbacks
 * added to m_onGuiCallbacks during the frame.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SMain : SSingletonMono<SMain>
{
    public Font m_font;
    public Sprite m_spritePanel;
    public Sprite m_spritePanelHL;
    public Sprite m_spriteBt;
    public Sprite m_spriteDropDownList;
    public Sprite m_spriteDropDownListBottom;
    public Sprite m_spriteInput;
    public Sprite m_spriteWhite;
    public Sprite m_spriteItem;
    public Sprite m_spriteItemHL;
    public Sprite m_spriteSlider;
    public Sprite m_spriteSliderCursor;
    public Sprite m_spritePanelBorder;
    public Sprite m_spriteMinimapCam;
    public Sprite m_spriteMinimapPlayer;
    public Sprite m_spriteItemNbBack;
    /// <summary>
    /// The last texture is the default cursor; UpdateApp picks the others by weapon cooldown and
    /// heating.
    /// </summary>
    public Texture2D[] m_txCursors;

    bool m_initialized = false;
    /// <summary>
    /// Wall-clock seconds at Awake, used as the origin of G.m_timeReal.
    /// </summary>
    double m_appStartTime = 0;

    /// <summary>
    /// Starts at int2.negative so the first RefreshScaleIFN always sees a size change and computes
    /// the scale.
    /// </summary>
    int2 m_screenSize = int2.negative;

    /// <summary>
    /// -1 matches no real index, so the first UpdateApp always sets the cursor.
    /// </summary>
    int m_cursorIndex = -1;

    /// <summary>
    /// Cleared at the start of each Update, so a callback has to be added again every frame it
    /// should run in OnGUI.
    /// </summary>
    public List<OnGuiCallback> m_onGuiCallbacks = new List<OnGuiCallback>();
    public delegate void OnGuiCallback();

    /// <summary>
    /// A DateTime tick is 100 ns, so dividing by 10,000,000 gives seconds since Awake, unaffected
    /// by Time.timeScale.
    /// </summary>
    public float GetTimeRealUpdated()
    {
        return (float)(System.DateTime.Now.Ticks / 10000000.0 - m_appStartTime);
    }
    protected void Awake()
    {
        TextAsset txVersionBuild = Resources.Load("next_build_version") as TextAsset;
        G.m_versionBuild = int.Parse(txVersionBuild.text);
        Debug.Log("- Application launched (" + Time.realtimeSinceStartup + "s). Version = " + 0.25f + " (build " + G.m_versionBuild + ")\n");


        Screen.SetResolution(624, 384, false);
        Application.runInBackground = true;
        Application.targetFrameRate = 60;
        G.m_main = this;
        G.m_cameraUI = GameObject.Find("_CameraUI").GetComponent<Camera>();
        G.m_cameraWorld = GameObject.Find("_CameraWorld").GetComponent<Camera>();
        m_appStartTime = System.DateTime.Now.Ticks / 10000000.0;

        Debug.Log("- Steam initialized: " + SteamManager.Initialized + "\n");

        // Without Steam, and unless skipping is enabled, Awake stops here, before localization and
        // scaling. m_initialized stays false, so Update keeps waiting on SteamManager.Initialized.
        if (!SteamManager.Initialized && !G.m_skipSteam)
        {
            SSingletonScreen<SScreenDebug>.Inst.AddDebugMessage("Error launching Dig or Die: Steam not initialized.\n\nPlease launch the game from your Steam client.");
            return;
        }

        if (!G.m_skipSteam)
        {
            if (SteamManager.Initialized)
            {
                string betaName = string.Empty;
                Steamworks.SteamApps.GetCurrentBetaName(out betaName, 50);
                Debug.Log(
                    "- Steam infos: BuildId=[" + Steamworks.SteamApps.GetAppBuildId() + "]" +
                    " Language=[" + Steamworks.SteamApps.GetCurrentGameLanguage() + "]" +
                    " Beta=[" + betaName + "]" +
                    " User=[" + Steamworks.SteamFriends.GetPersonaName() + "]" +
                    "\n");
            }
        }

        // Localization loads in Awake, ahead of every singleton that InitApp starts; InitApp later
        // regenerates the dynamic texts.
        SSingleton<SLoc>.Inst.InitBase();

        RefreshScaleIFN();
    }
    protected void Update()
    {
        m_onGuiCallbacks.Clear();

        // Wait for steam init
        if (m_initialized == false)
        {
            if (SteamManager.Initialized || G.m_skipSteam)
            {
                // InitApp returns right after running, so the first UpdateApp happens on the next
                // frame.
                if (Time.frameCount > 10) // Was needed to init the Steamworks.Packsize back then. Not anymore...
                {
                    InitApp();
                    return;
                }
            }
        }

        if (m_initialized == true)
        {
            UpdateApp();
        }
    }
    protected void OnGUI()
    {
        // Callbacks run in the order they were added.
        for (int i = 0; i < m_onGuiCallbacks.Count; i++)
            m_onGuiCallbacks[i]();
        SSingletonScreen<SScreenDebug>.Inst.DebugOnGui();
    }
    protected void OnApplicationFocus(bool focus)
    {
        // Set the volume to 0/1 on focus changes to save CPU/Battery
        AudioListener.volume = focus == true ? 1 : 0;
    }
    protected void OnApplicationQuit()
    {
        SSingleton<SWorldDll>.Inst.CloseSimu();
    }

    /// <summary>
    /// Resets the time scale and simulation clocks, fills the shared random table, then initializes
    /// the singletons in a fixed order. SLoc.ReprocessTexts runs after SItems and the screens are
    /// initialized, so item names are rebuilt from loaded data. m_initialized is set last, after
    /// either a new game or the launcher starts.
    /// </summary>
    void InitApp()
    {
        Debug.Log("- Init application (" + Time.realtimeSinceStartup + "s)\n");

        Time.timeScale = 1;
        GVars.m_simuTimeD = 0;
        GVars.m_worldTimeD = 0;

        for (int i = 0; i < G.m_randomList.Length; i++)
            G.m_randomList[i] = Random.value;

        Debug.Log("- Start init singletons (" + Time.realtimeSinceStartup + "s)\n");

        SSingleton<SModsManager>.Inst.InitBase();
        SSingleton<SMinimap>.Inst.InitBase();
        SSingleton<SDataSteam>.Inst.InitBase();
        SSingleton<SDataSave>.Inst.InitBase();
        SSingleton<SInputs>.Inst.InitBase();
        SSingleton<SWorldDll>.Inst.InitBase();
        SSingleton<SShipAI>.Inst.InitBase();
        SSingleton<SDisplay>.Inst.InitBase();
        SSingleton<SParticles>.Inst.InitBase();
        SSingleton<SItems>.Inst.InitBase();
        SSingleton<SUnits>.Inst.InitBase();
        SSingleton<SWorld>.Inst.InitBase();

        SScreen.InitScreens();
        SLoc.ReprocessTexts();

        Debug.Log("- End init singletons (" + Time.realtimeSinceStartup + "s)\n");
        SSingletonScreen<SScreenDebug>.Inst.Activate(false);
        SSingletonScreen<SScreenTooltip>.Inst.Activate(false);

        if (G.m_autoCreateGame)
        {
            SSingleton<SGame>.Inst.StartNewGame(0);
        }
        else
        {
            SSingletonScreen<SScreenLauncher>.Inst.Activate(false);
        }
        m_initialized = true;
    }

    void UpdateApp()
    {
        RefreshScaleIFN();

        // The cursor is confined to the window only while a game is running, not paused, and the
        // mouse-lock option is on.
        CursorLockMode lockState = SGame.Playing && !G.m_isPaused && SDataOptions.MouseLock.Value ? CursorLockMode.Confined : CursorLockMode.None;
        if (Cursor.lockState != lockState)
            Cursor.lockState = lockState;

        // Set Cursor according to the current weapon
        int spriteIndex = m_txCursors.Length - 1;
        CItem_Weapon item = SItems.GetItemSelected() as CItem_Weapon;
        if (!G.m_isPaused && SGame.Playing && item != null)
        {
            // The index is 13 in cooldown or 0 otherwise, plus the heating ratio scaled to 0..12.
            // For example, half heating gives 0 + round(0.5 * 12) = 6, and the same heating during
            // cooldown gives 19.
            spriteIndex = (item.IsInCooldown() ? 13 : 0) + Mathf.RoundToInt(Mathf.Clamp01(item.m_vars.Heating / SItems.HeatingMax) * 12);
        }
        if (m_cursorIndex != spriteIndex)
        {
            m_cursorIndex = spriteIndex;
            // Weapon cursors use the hotspot (32,32) and the default cursor uses (10,4). SetCursor
            // is called only when the index changes.
            Cursor.SetCursor(
                m_txCursors[spriteIndex],
                m_cursorIndex != m_txCursors.Length - 1 ? new Vector2(32, 32) : new Vector2(10, 4),
                CursorMode.Auto);
        }

        // Since the ticks resets sometimes
        float timeReal = (float)(System.DateTime.Now.Ticks / 10000000.0 - m_appStartTime);
        // Wall-clock delta, which keeps advancing while paused, unlike Unity's scaled time.
        G.m_deltaTimeReal = timeReal - G.m_timeReal;
        G.m_timeReal = timeReal;

        // Pause game or normal
        if ((Time.timeScale == 0) != G.m_isPaused)
        {
            // Keeps Unity's timeScale in step with G.m_isPaused: 0 while paused and 1 otherwise.
            Time.timeScale = G.m_isPaused ? 0 : 1;
        }

        // Mouse
        G.m_mouseWorldPos = G.m_cameraWorld.ScreenToWorldPoint(Input.mousePosition);
        G.m_mouseGuiPos = SMisc.WorldToGuiPoint(G.m_mouseWorldPos);
        // Integer cell coordinates of the mouse, used below to index the grid.
        G.m_mouseWorldPosInt = new int2(G.m_mouseWorldPos);

        // Outside the grid the mouse cell is CCell.None, so the grid index stays in range. The
        // cell is refreshed only while playing.
        if (SGame.Playing)
            G.m_mouseCell = SWorld.GridRect.Contains(G.m_mouseWorldPos) ? SWorld.Grid[G.m_mouseWorldPosInt.x, G.m_mouseWorldPosInt.y] : CCell.None;

        // Update All
        SSingletonScreen<SScreenDebug>.Inst.BeginFPS("Scripts");

        if (SGame.Playing)
        {
            // Caps the per-frame step at 0.2 s for the simulation and 0.025 s for the world, both
            // scaled by timeScale. For example, a 0.5 s frame advances the simulation clock by 0.2
            // and the world clock by 0.025. While paused, timeScale is 0, so both clocks stop.
            G.m_simuDeltaTimeD = System.Math.Min(0.2 * Time.timeScale, Time.deltaTime);
            G.m_worldDeltaTimeD = System.Math.Min(0.025 * Time.timeScale, Time.deltaTime);
            G.m_simuDeltaTime = (float)G.m_simuDeltaTimeD;

            GVars.m_simuTimeD += G.m_simuDeltaTimeD;
            GVars.m_worldTimeD += G.m_worldDeltaTimeD;

            // A paused game skips the simulation step but still runs the minimap, game, drawing,
            // particle and resource updates below.
            if (G.m_isPaused == false)
            {
                SSingleton<SWorld>.Inst.UpdateSimuBase();
                SSingleton<SUnits>.Inst.UpdateSimuBase();
                SSingleton<SItems>.Inst.UpdateSimuBase();
                SSingleton<SBullets>.Inst.UpdateSimuBase();
                SSingleton<SGame>.Inst.UpdateSimuBase();
                SSingleton<SShipAI>.Inst.UpdateSimuBase();
            }

            SSingleton<SMinimap>.Inst.UpdateBase();
            SSingleton<SGame>.Inst.UpdateBase();
            SSingleton<SDrawWorld>.Inst.UpdateBase();
            SSingleton<SParticles>.Inst.UpdateBase();
            SSingleton<SResources>.Inst.UpdateBase();
        }
        // Screens and display update even when no game is being played.
        SScreen.OnUpdateAll();
        SSingleton<SDisplay>.Inst.UpdateBase();

        SSingletonScreen<SScreenDebug>.Inst.EndFPS("Scripts");
        SSingletonScreen<SScreenDebug>.Inst.EndFPS("DT real", G.m_deltaTimeReal);
        SSingletonScreen<SScreenDebug>.Inst.EndFPS("DT simu", G.m_simuDeltaTime);
        SSingletonScreen<SScreenDebug>.Inst.UpdateFPS();
    }
    /// <summary>
    /// The scale is the largest factor at which the GUI resolution fits the screen on both axes:
    /// twice the GUI width and three times its height gives 2. The UI camera uses 0.01 unit per GUI
    /// pixel. Placing it at half the GUI size with an orthographic size of half the height puts GUI
    /// (0,0) at the lower-left corner of the screen.
    /// </summary>
    void RefreshScaleIFN()
    {
        if (m_screenSize.x != Screen.width || m_screenSize.y != Screen.height)
        {
            m_screenSize = new int2(Screen.width, Screen.height);
            G.m_guiToScreen = Mathf.Min((float)m_screenSize.x / G.m_guiRes.x, (float)m_screenSize.y / G.m_guiRes.y);

            Debug.Log("- Refresh screen size: Screen size = " + Screen.width + ":" + Screen.height + " Game res = " + G.m_guiRes + " => Scale = " + G.m_guiToScreen + " m_guiToScreen=" + G.m_guiToScreen + "\n");
            G.m_screenGuiSize = m_screenSize / G.m_guiToScreen;
            G.m_cameraUI.transform.position = new Vector3(0.01f * G.m_screenGuiSize.x / 2, 0.01f * G.m_screenGuiSize.y / 2, -10);
            G.m_cameraUI.orthographicSize = 0.01f * G.m_screenGuiSize.y / 2;
        }
    }
}
