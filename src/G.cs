// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class G
{
    public static SMain m_main;
    public static CUnitPlayer m_player;
    public static List<CUnit> m_units;
    public static List<CUnit.CDesc> m_unitsAlreadyKilled;
    public static List<CBullet> m_bullets;
    public static Camera m_cameraUI;
    public static Camera m_cameraWorld;
    public static int2 m_gs;
    public static int2 m_gsDefault;
    public static int2 m_guiRes;
    public static float m_guiToScreen;
    public static Vector2 m_screenGuiSize;
    public static Vector2 m_camMin;
    public static Vector2 m_camMax;
    public static Vector2 m_mouseWorldPos;
    public static Vector2 m_mouseGuiPos;
    public static int2 m_mouseWorldPosInt;
    public static CCell m_mouseCell;
    public static float m_zoom;
    public static float m_timeReal;
    public static float m_deltaTimeReal;
    public static float m_simuDeltaTime;
    public static double m_simuDeltaTimeD;
    public static double m_worldDeltaTimeD;
    public static float m_sunLight;
    public static int m_versionBuild;
    public static bool m_isPaused;
    public static bool m_skipSteam;
    public static bool m_autoCreateGame;
    public static bool m_fastGeneration;
    public static string m_languageForced;
    public static bool m_debug;
    public static bool m_debugPF;
    public static bool m_debugPFDetails;
    public static bool m_debugBullets;
    public static bool m_debugWater;
    public static float[] m_randomList;
    public static float[] m_playerHpMult;
    public static float[] m_nightSpawnFrequency;
    public static Vector2 m_distMonstersSpawn;
    public static float[] m_tilePlayerHeadYOffsetRun;
}
