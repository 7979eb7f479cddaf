// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SGame : SSingleton<SGame>
{
    public static CGameMode Mode { get; }
    public static bool Playing { get; }
    public static float CinematicBlackAlpha { get; }
    public static bool CinematicNoUINorSave { get; }
    public static bool CinematicPlayerNoControl { get; }
    public static bool CinematicPlayerHidden { get; }
    public static bool CinematicPeacefulMonsters { get; }
    public static float RainRate { get; }
    public static double GameStartTime { get; }
    public static bool IsNight() => default;
    public static bool IsRocketPrep() => default;
    public static bool IsRocketPrepOrLaunch() => default;
    public static float GetNightDurationLeft() => default;
    public static float GetCloudCenter() => default;
    public bool CheckSave(bool raiseError = true) => default;
    public void SaveGame(SDataSave.SaveType type, string name = null) { }
    public void LoadGame(string name = null) { }
    public void QuitGame() { }
    public void StartNewGame(int difficulty) { }
    public bool CheckRocketIntegrity(int2 pos) => default;
    public void LaunchEndCinematic() { }
}
