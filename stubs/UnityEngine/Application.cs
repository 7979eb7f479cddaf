// Stand-in for UnityEngine.Application: paths and settings of the running player.
//
// Test hook (stand-in only): Application.persistentDataPath is settable (PlayerPrefs and the game's
// files then use that folder).
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        static string s_persistentDataPath;
        static string s_createdPath;
        internal static bool s_quitRequested;

        public static bool isEditor { get { return false; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                    s_persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GamePlayer");
                if (s_createdPath != s_persistentDataPath)
                {
                    Directory.CreateDirectory(s_persistentDataPath);
                    s_createdPath = s_persistentDataPath;
                }
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Ends the player loop after the current frame.</summary>
        public static void Quit()
        {
            s_quitRequested = true;
        }

        /// <summary>Logs the address; opens nothing.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("- OpenURL: " + url + "\n");
        }

        internal static void Reset()
        {
            s_quitRequested = false;
            runInBackground = false;
            targetFrameRate = -1;
        }
    }
}
