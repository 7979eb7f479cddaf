using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global state shared by the whole game (scene objects, sizes, mouse, time, flags, tables).
/// </summary>
public class G
{
    public static SMain m_main;
    public static CUnitPlayer m_player;
    public static List<CUnit> m_units = new List<CUnit>();
    public static List<CUnit.CDesc> m_unitsAlreadyKilled = new List<CUnit.CDesc>();
    public static List<CBullet> m_bullets = new List<CBullet>();

    public static Camera m_cameraUI;
    public static Camera m_cameraWorld;

    // World grid size (cells): current and for a new game.
    public static int2 m_gs;
    public static int2 m_gsDefault = new int2(1024, 1024);

    // GUI resolution (GUI units); SMain scales it to the screen with m_guiToScreen.
    public static int2 m_guiRes = new int2(624, 384);
    public static float m_guiToScreen = 1;
    public static Vector2 m_screenGuiSize;

    // World rect seen by the camera.
    public static Vector2 m_camMin;
    public static Vector2 m_camMax;

    public static Vector2 m_mouseWorldPos;
    public static Vector2 m_mouseGuiPos;
    public static int2 m_mouseWorldPosInt;
    public static CCell m_mouseCell;

    public static float m_zoom = 1;

    public static float m_timeReal;
    public static float m_deltaTimeReal;
    public static float m_simuDeltaTime;
    public static double m_simuDeltaTimeD;
    public static double m_worldDeltaTimeD;
    public static float m_sunLight;
    public static int m_versionBuild;
    public static bool m_isPaused;

    // Debug and bypass flags: all off, nothing sets them.
    public static bool m_skipSteam = false;
    public static bool m_autoCreateGame = false;
    public static bool m_fastGeneration = false;
    public static string m_languageForced = null;
    public static bool m_debug = false;
    public static bool m_debugPF = false;
    public static bool m_debugPFDetails = false;
    public static bool m_debugBullets = false;
    public static bool m_debugWater = false;

    // Random values in [0, 1), filled by SMain.InitApp.
    public static float[] m_randomList = new float[1024];

    // Per difficulty (GVars.m_difficulty 0 = easy, 1 = normal, 2 = hard; a negative difficulty
    // uses entry 0 for hp and has no night spawns).
    public static float[] m_playerHpMult = new float[] { 1.5f, 1f, 0.75f };
    // Night monsters spawned per second.
    public static float[] m_nightSpawnFrequency = new float[] { 0.1f, 0.2f, 0.3f };

    // Monsters spawn at most this far (cells) outside the camera view.
    public static Vector2 m_distMonstersSpawn = new Vector2(15, 10);

    // Head height offset (1/96 unit) for each frame of the player's run animation.
    public static float[] m_tilePlayerHeadYOffsetRun = new float[] { 0, 2, 3, 2, 0, 2, 3, 2 };
}
