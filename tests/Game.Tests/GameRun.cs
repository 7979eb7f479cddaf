using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the program does (Player.SetUpScene, then frames), behind the store gate opened by the
/// test's own call, in a temporary persistentDataPath; and drives it with frames, clicks and keys.
/// </summary>
static class GameRun
{
    public static string Start(string dataPath = null, bool storeClient = true)
    {
        Player.ResetEngine();
        ForgetSingletons();
        dataPath = dataPath ?? Directory.CreateTempSubdirectory("game-test-").FullName;
        Application.persistentDataPath = dataPath;
        if (storeClient)
            SteamManager.SetInitialized(true);
        Player.SetUpScene();
        Player.RunFrames(12);
        return dataPath;
    }

    // The game's singletons are statics: a new start in the same process gets fresh ones, as a new process would.
    static void ForgetSingletons()
    {
        foreach (Type t in typeof(SMain).Assembly.GetTypes())
        {
            for (Type b = t.BaseType; b != null; b = b.BaseType)
            {
                if (!b.IsGenericType || b.GetGenericArguments()[0] != t)
                    continue;
                foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == t)
                        f.SetValue(null, null);
            }
        }
    }

    public static void Frames(int n)
    {
        Player.RunFrames(n);
    }

    public static void Click(CGui control)
    {
        Frames(1);
        Input.mousePosition = control.GetCenter() * G.m_guiToScreen;
        Frames(1);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Frames(1);
        Input.SetKey(key, false);
        Frames(1);
    }
}
