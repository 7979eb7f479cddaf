/*
 * Global game state lives in static fields on a singleton class, so any code can read or write it
 * directly without going through the instance. The fields hold the run settings (difficulty, seed,
 * ship position), the time counters, world event and cinematic timestamps, achievement and boss
 * flags, the AI sentences already spoken and the drone combo counters.
 */
using UnityEngine;
using System.Collections.Generic;
using SpaceCraft;

public class GVars : SSingleton<GVars>
{
	public static int m_difficulty = 0;
	public static int m_seed = -1;
	public static int2 m_shipPos = int2.negative;

	public static string m_lastSaveDate = string.Empty;
	
	public static double m_simuTimeD = 0.0f;
	public static double m_worldTimeD = 0.0f;
	public static float m_clock = 0.0f;
	
	// world event
	public static float SimuTime {
		get {
			// The double is cast to float on each read, so precision drops as the total grows;
			// read m_simuTimeD when full precision matters.
			return (float)m_simuTimeD;
		}
	}

	public static bool monsterT2AlreadyHit = false;
	
	public static float m_eruptionTime = 0.0f;
	public static float m_eruptionStartPressure = 0.0f;
	
	public static bool m_brokenHeart = false;

	/// <summary>
	/// float.MinValue marks these timestamps as not yet set, and subtracting one from a current
	/// time gives a very large elapsed value.
	/// </summary>
	public static float m_cinematicIntroTime = float.MinValue;
	public static float m_cinematicRocketActivationTime = float.MinValue;
	public static float m_cinematicRocketEnterTime = float.MinValue;
	public static float m_cinematicRocketLaunchTime = float.MinValue;
	public static Vector2 m_cinematicRocketPos = Vector2.zero;

	public static bool m_postGame = false;
	
	public static float m_autoBuilderLastTimeFound = 0;
	
	// all achievs
	public static bool m_achievNoElectricity = false;
	public static bool m_achievNoShoot = false;
	public static bool m_achievNoCraft = false;
	public static bool m_achievNoMK2 = false;
	public static bool m_achievWentToSea = false;
	public static bool m_achievEarlyDive = false;

	/// <summary>
	/// One list is shared by every reader and writer for the whole process.
	/// </summary>
	public static List<string> m_aiSentencesTold = new List<string>();

	public static int m_autoBuilderLevelBuilt = 0;

	public static int m_nbNightsSurvived = 0;
	
	public static bool m_bossKilled_Madcrab = false;
	public static bool m_bossKilled_FireflyQueen = false;
	public static bool m_bossKilled_DwellerLord = false;
	public static bool m_bossKilled_Balrog = false;

	public static float m_droneLastTimeEnters = float.MinValue;
	public static float m_droneLastTimeDontEnter = float.MinValue;
	public static int m_droneComboNb = 1;
}
