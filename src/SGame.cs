using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using SpaceCraft;

/// <summary>
/// The game manager: new game (world generation), play, day and night, rain, cinematics (intro
/// and rocket end), saving and loading, autosave and quitting.
/// </summary>
public class SGame : SSingleton<SGame>
{
    const float DayDuration = 600f;             // simulation seconds for a day and its night
    const float NightHalfLength = 0.1f;         // night while the clock is this close to 0 (midnight)
    const float NewGameClock = 0.25f;
    const float RainPeriod = 1200f;             // a cloud crosses the world during the first half
    const float RainHalfWidth = 100f;
    const float IntroDuration = 4f;
    const float RocketPhaseDuration = 150f;     // preparation, then the countdown in the rocket
    const float RespawnDelay = 5f;              // the game over message's time
    const string QuickSaveName = "QuickSave";
    const string AutoSaveName = "AutoSave";
    // Autosave period in simulation seconds for each SDataOptions.AutosaveFrequency (0 is off).
    static readonly float[] AutosavePeriods = { 0f, 300f, 600f, 1200f };

    // GVars as they are before any game, to reset them for a new game.
    static readonly byte[] GVarsDefault = GVarsToBytes();

    CGameMode m_mode = new CGameMode();
    bool m_playing;
    double m_gameStartTime;
    double m_lastAutosaveTime;
    double m_playerDeathTime = -1;
    int2 m_rocketPos;

    public static CGameMode Mode
    { get { return Inst.m_mode; } }

    public static bool Playing
    { get { return Inst.m_playing; } }

    public static double GameStartTime
    { get { return Inst.m_gameStartTime; } }

    //----------------------------------------------------------------------------
    // Cinematics

    static bool IsIntro()
    {
        return GVars.m_cinematicIntroTime >= 0;
    }

    static bool IsInRocket()
    {
        return GVars.m_cinematicRocketEnterTime > 0 || GVars.m_cinematicRocketLaunchTime > 0;
    }

    /// <summary>
    /// The intro fades in from black; the end fades to black as the rocket nears the top.
    /// </summary>
    public static float CinematicBlackAlpha
    {
        get
        {
            if (IsIntro())
                return Mathf.Clamp01(1f - (GVars.SimuTime - GVars.m_cinematicIntroTime) / IntroDuration);
            if (GVars.m_cinematicRocketLaunchTime > 0)
                return Mathf.Clamp01((GVars.m_cinematicRocketPos.y - (G.m_gs.y - 80)) / 60f);
            return 0;
        }
    }

    public static bool CinematicNoUINorSave
    { get { return IsIntro() || IsInRocket(); } }

    public static bool CinematicPlayerNoControl
    { get { return IsIntro() || IsInRocket(); } }

    public static bool CinematicPlayerHidden
    { get { return IsInRocket(); } }

    public static bool CinematicPeacefulMonsters
    { get { return IsIntro() || IsInRocket(); } }

    public static bool IsRocketPrep()
    {
        return GVars.m_cinematicRocketActivationTime > 0;
    }

    public static bool IsRocketPrepOrLaunch()
    {
        return IsRocketPrep() || IsInRocket();
    }

    //----------------------------------------------------------------------------
    // Day, night and rain

    public static bool IsNight()
    {
        return Mathf.Min(GVars.m_clock, 1f - GVars.m_clock) < NightHalfLength;
    }

    public static float GetNightDurationLeft()
    {
        if (!IsNight())
            return 0;
        return ((GVars.m_clock < 0.5f ? 0f : 1f) + NightHalfLength - GVars.m_clock) * DayDuration;
    }

    /// <summary>
    /// The x of the rain cloud: it crosses the world during the first half of each rain period
    /// and is beyond its right side the rest of the time.
    /// </summary>
    public static float GetCloudCenter()
    {
        float phase = (float)(GVars.m_simuTimeD % RainPeriod) / RainPeriod;
        return -RainHalfWidth + phase * 2f * (G.m_gs.x + 2f * RainHalfWidth);
    }

    /// <summary>
    /// How hard it rains on the player: 1 under the cloud centre, 0 beyond its half width.
    /// </summary>
    public static float RainRate
    {
        get
        {
            if (!Playing)
                return 0;
            return Mathf.Clamp01(1f - Mathf.Abs(G.m_player.PosCenter.x - GetCloudCenter()) / RainHalfWidth);
        }
    }

    //----------------------------------------------------------------------------
    // New game, play, quit

    public void StartNewGame(int difficulty)
    {
        Debug.Log("- Start new game (difficulty " + difficulty + ")\n");
        CleanGame();
        BytesToGVars(GVarsDefault);
        GVars.m_difficulty = difficulty;
        GVars.m_seed = UnityEngine.Random.Range(0, int.MaxValue);
        GVars.m_clock = NewGameClock;
        GVars.m_achievNoElectricity = GVars.m_achievNoShoot = GVars.m_achievNoCraft = GVars.m_achievNoMK2 = true;

        SWorld.Inst.OnStartGameFirstStep();
        SWorld.Inst.GenerateEmptyWorld();
        DeactivateScreens(MenuScreens());
        SSingletonScreen<SScreenLoading>.Inst.Activate(false);
        SMain.Inst.StartCoroutine(GenerateAndStart());
    }

    IEnumerator GenerateAndStart()
    {
        IEnumerator generation = SWorld_WG.Inst.GenerateWorld();
        while (generation.MoveNext())
            yield return generation.Current;

        SWorld.Inst.OnStartGame_FinalStep();
        SUnits.Inst.SpawnUnit(GUnits.player, GetPlayerStartPos());
        SUnits.Inst.SpawnBosses();
        // The starting kit: the digging tool, in hand, an auto builder and scrap of the crashed ship.
        SItems.AddToInventory(GItems.miniaturizorMK1, 1, true);
        SItems.AddToInventory(GItems.autoBuilderMK1);
        SItems.AddToInventory(GItems.metalScrap, 10, false, false);
        GVars.m_cinematicIntroTime = GVars.SimuTime;
        StartPlaying();
    }

    // Beside the ship, on the ground.
    static Vector2 GetPlayerStartPos()
    {
        return new Vector2(GVars.m_shipPos.x + 4.5f, GVars.m_shipPos.y);
    }

    void StartPlaying()
    {
        m_gameStartTime = GVars.m_simuTimeD;
        m_lastAutosaveTime = GVars.m_simuTimeD;
        SSingleton<SMinimap>.Inst.ReloadMinimapWorld();
        DeactivateScreens(MenuScreens());
        G.m_isPaused = false;
        foreach (SScreen screen in PlayScreens())
            if (!screen.IsActive())
                screen.Activate(false);
        m_playing = true;
        Debug.Log("- Game started (seed " + GVars.m_seed + ")\n");
    }

    public void QuitGame()
    {
        CleanGame();
        DeactivateScreens(PlayScreens());
        Debug.Log("- Game quit\n");
    }

    void CleanGame()
    {
        m_playing = false;
        SSingleton<SItems>.Inst.CleanAll();
        SSingleton<SUnits>.Inst.CleanAll();
        SSingleton<SBullets>.Inst.CleanAll();
        SSingleton<SShipAI>.Inst.Clean();
        SSingletonScreen<SScreenMessages>.Inst.Clean();
    }

    static SScreen[] PlayScreens()
    {
        return new SScreen[] { SScreenHudWorld.Inst, SScreenHud.Inst, SScreenInventory.Inst, SScreenCrafting.Inst, SScreenMessages.Inst };
    }

    static SScreen[] MenuScreens()
    {
        return new SScreen[] { SScreenLauncher.Inst, SScreenHome.Inst, SScreenChooseDifficulty.Inst, SScreenSave.Inst, SScreenPause.Inst, SScreenLoading.Inst };
    }

    static void DeactivateScreens(SScreen[] screens)
    {
        foreach (SScreen screen in screens)
            if (screen.IsActive())
                screen.Deactivate();
    }

    protected override void OnUpdate()
    {
        SSingletonMono<SAudio>.Inst.SetMusicType(IsNight() ? SAudio.Type.Night : SAudio.Type.Day);
    }

    protected override void OnUpdateSimu()
    {
        bool wasNight = IsNight();
        GVars.m_clock = (GVars.m_clock + G.m_simuDeltaTime / DayDuration) % 1f;
        if (wasNight && !IsNight())
            GVars.m_nbNightsSurvived++;

        if (IsIntro() && GVars.SimuTime > GVars.m_cinematicIntroTime + IntroDuration)
            GVars.m_cinematicIntroTime = float.MinValue;
        UpdateRocket();

        // A dead player comes back beside the ship after a while.
        if (G.m_player.IsAlive())
            m_playerDeathTime = -1;
        else if (m_playerDeathTime < 0)
            m_playerDeathTime = GVars.m_simuTimeD;
        else if (GVars.m_simuTimeD > m_playerDeathTime + RespawnDelay)
        {
            G.m_player.Pos = GetPlayerStartPos();
            G.m_player.SetHp(G.m_player.GetHpMax());
            G.m_player.SetAir(1f);
        }

        float autosavePeriod = AutosavePeriods[Mathf.Clamp(SDataOptions.AutosaveFrequency.Value, 0, AutosavePeriods.Length - 1)];
        if (autosavePeriod > 0 && GVars.m_simuTimeD > m_lastAutosaveTime + autosavePeriod && CheckSave(false))
            SaveGame(SDataSave.SaveType.Named, AutoSaveName);
    }

    //----------------------------------------------------------------------------
    // Rocket end: preparation (monsters come), then the player gets in for the countdown, then
    // the launch; once the rocket has left the world the game goes on after its end.

    /// <summary>
    /// The rocket is its top (pos), 5 tanks under it and the engine at the bottom.
    /// </summary>
    public bool CheckRocketIntegrity(int2 pos)
    {
        m_rocketPos = pos;
        for (int k = 1; k <= 5; k++)
            if (SWorld.Grid[pos.x, pos.y - k].GetContent() != GItems.rocketTank)
                return false;
        return SWorld.Grid[pos.x, pos.y - 6].GetContent() == GItems.rocketEngine;
    }

    public void LaunchEndCinematic()
    {
        if (IsRocketPrep())
        {
            if (GVars.SimuTime < GVars.m_cinematicRocketActivationTime + RocketPhaseDuration)
                return;
            GVars.m_cinematicRocketActivationTime = float.MinValue;
            GVars.m_cinematicRocketEnterTime = GVars.SimuTime;
        }
        else if (!IsInRocket())
        {
            GVars.m_cinematicRocketActivationTime = GVars.SimuTime;
            GVars.m_cinematicRocketPos = new Vector2(m_rocketPos.x + 0.5f, m_rocketPos.y + 0.5f);
        }
    }

    void UpdateRocket()
    {
        if (GVars.m_cinematicRocketEnterTime > 0 && GVars.SimuTime > GVars.m_cinematicRocketEnterTime + RocketPhaseDuration)
        {
            // Lift-off: the rocket leaves the ground and flies as a whole.
            GVars.m_cinematicRocketEnterTime = float.MinValue;
            GVars.m_cinematicRocketLaunchTime = GVars.SimuTime;
            int2 top = new int2(GVars.m_cinematicRocketPos);
            for (int k = 0; k <= 6; k++)
                SWorld.Inst.SetContent(top.x, top.y - k, null);
        }
        else if (GVars.m_cinematicRocketLaunchTime > 0)
        {
            GVars.m_cinematicRocketPos.y += (GVars.SimuTime - GVars.m_cinematicRocketLaunchTime) * G.m_simuDeltaTime;
            if (GVars.m_cinematicRocketPos.y >= G.m_gs.y - 1)
            {
                GVars.m_cinematicRocketLaunchTime = float.MinValue;
                GVars.m_postGame = true;
                G.m_player.Pos = GetPlayerStartPos();
                SSingletonScreen<SScreenCredits>.Inst.Activate(false);
            }
        }
    }

    //----------------------------------------------------------------------------
    // Save and load: one gzip file a save in the save folder (SDataSave), holding the build version, GVars,
    // the items (their table, inventory and pickups), the world grid (whose item ids go through
    // the saved item table) and the units.

    public bool CheckSave(bool raiseError = true)
    {
        if (m_playing && !CinematicNoUINorSave)
            return true;
        if (raiseError)
            SSingletonScreen<SScreenMessages>.Inst.AddMessage(SLoc.GetText("MESSAGE_CANT_SAVE"), SScreenMessages.MessageType.Red, Vector2.up * 300);
        return false;
    }

    public void SaveGame(SDataSave.SaveType type, string name = null)
    {
        if (type == SDataSave.SaveType.QuickSave)
            name = QuickSaveName;
        GVars.m_lastSaveDate = DateTime.Now.ToString();
        m_lastAutosaveTime = GVars.m_simuTimeD;

        // Written to memory first: SUnits.Save seeks, which a gzip stream can't.
        MemoryStream data = new MemoryStream();
        BinaryWriter w = new BinaryWriter(data);
        w.Write(G.m_versionBuild);
        WriteGVars(w);
        SSingleton<SItems>.Inst.Save(w);
        CCell[,] grid = SWorld.Grid;
        for (int i = 0; i < G.m_gs.x; i++)
            for (int j = 0; j < G.m_gs.y; j++)
            {
                w.Write(grid[i, j].m_contentId);
                w.Write(grid[i, j].m_contentHP);
                w.Write(grid[i, j].m_flags);
                w.Write(grid[i, j].m_bgSurfaceId);
                w.Write(grid[i, j].m_water);
                w.Write(grid[i, j].m_light.r);
                w.Write(grid[i, j].m_light.g);
                w.Write(grid[i, j].m_light.b);
            }
        SSingleton<SUnits>.Inst.Save(w);
        w.Flush();

        using (GZipStream file = new GZipStream(File.Create(SDataSave.Inst.GetSavePath(name)), CompressionLevel.Fastest))
            data.WriteTo(file);
        Debug.Log("- Game saved: " + name + "\n");
    }

    public void LoadGame(string name = null)
    {
        if (name == null)
            name = QuickSaveName;
        string path = SDataSave.Inst.GetSavePath(name);
        if (!File.Exists(path))
        {
            Debug.Log("- No save to load: " + path + "\n");
            return;
        }
        CleanGame();

        MemoryStream data = new MemoryStream();
        using (GZipStream file = new GZipStream(File.OpenRead(path), CompressionMode.Decompress))
            file.CopyTo(data);
        data.Position = 0;
        BinaryReader r = new BinaryReader(data);
        int build = r.ReadInt32();
        ReadGVars(r);
        SSingleton<SItems>.Inst.Load(r, build);
        List<ushort> itemsIdInSave = SSingleton<SItems>.Inst.SaveItemsId;
        SWorld.Inst.OnStartGameFirstStep();
        SWorld.Inst.GenerateEmptyWorld();
        CCell[,] grid = SWorld.Grid;
        for (int i = 0; i < G.m_gs.x; i++)
            for (int j = 0; j < G.m_gs.y; j++)
            {
                grid[i, j].m_contentId = itemsIdInSave[r.ReadUInt16()];
                grid[i, j].m_contentHP = r.ReadUInt16();
                grid[i, j].m_flags = r.ReadUInt32();
                grid[i, j].m_bgSurfaceId = r.ReadByte();
                grid[i, j].m_water = r.ReadSingle();
                grid[i, j].m_light = new Color24(r.ReadByte(), r.ReadByte(), r.ReadByte());
            }
        SSingleton<SUnits>.Inst.Load(r);

        SWorld.Inst.OnStartGame_FinalStep();
        StartPlaying();
        Debug.Log("- Game loaded: " + path + " (build " + build + ")\n");
    }

    //----------------------------------------------------------------------------
    // GVars: its public static fields, in declaration order.

    static FieldInfo[] GVarsFields()
    {
        return typeof(GVars).GetFields(BindingFlags.Public | BindingFlags.Static);
    }

    static void WriteGVars(BinaryWriter w)
    {
        foreach (FieldInfo field in GVarsFields())
        {
            object v = field.GetValue(null);
            if (v is int) w.Write((int)v);
            else if (v is float) w.Write((float)v);
            else if (v is double) w.Write((double)v);
            else if (v is bool) w.Write((bool)v);
            else if (v is string) w.Write((string)v);
            else if (v is int2) { w.Write(((int2)v).x); w.Write(((int2)v).y); }
            else if (v is Vector2) { w.Write(((Vector2)v).x); w.Write(((Vector2)v).y); }
            else if (v is List<string>)
            {
                List<string> list = (List<string>)v;
                w.Write(list.Count);
                foreach (string s in list)
                    w.Write(s);
            }
        }
    }

    static void ReadGVars(BinaryReader r)
    {
        foreach (FieldInfo field in GVarsFields())
        {
            Type t = field.FieldType;
            if (t == typeof(int)) field.SetValue(null, r.ReadInt32());
            else if (t == typeof(float)) field.SetValue(null, r.ReadSingle());
            else if (t == typeof(double)) field.SetValue(null, r.ReadDouble());
            else if (t == typeof(bool)) field.SetValue(null, r.ReadBoolean());
            else if (t == typeof(string)) field.SetValue(null, r.ReadString());
            else if (t == typeof(int2)) field.SetValue(null, new int2(r.ReadInt32(), r.ReadInt32()));
            else if (t == typeof(Vector2)) field.SetValue(null, new Vector2(r.ReadSingle(), r.ReadSingle()));
            else if (t == typeof(List<string>))
            {
                List<string> list = new List<string>();
                for (int n = r.ReadInt32(); n > 0; n--)
                    list.Add(r.ReadString());
                field.SetValue(null, list);
            }
        }
    }

    static byte[] GVarsToBytes()
    {
        MemoryStream data = new MemoryStream();
        WriteGVars(new BinaryWriter(data));
        return data.ToArray();
    }

    static void BytesToGVars(byte[] bytes)
    {
        ReadGVars(new BinaryReader(new MemoryStream(bytes)));
    }
}
