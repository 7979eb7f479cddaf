// The start: stands in for the engine's player. Builds the scene the game expects, then runs the frame loop
// (Awake, Start, Update, coroutines, OnGUI, OnApplicationFocus/OnApplicationQuit) until Application.Quit.
//
// Test hooks:
//   Player.SetUpScene()   builds the scene exactly as the program does (then Awake runs)
//   Player.RunFrames(n)   steps n frames without sleeping (stops early once the game has quit)
//   Player.HasQuit        true once Application.Quit has ended the loop
//   Player.ResetEngine()  a fresh engine: destroys every object and clears the stand-in's state (time, input,
//                         screen, prefs in memory, loaded resources, logs, store gate closed); keeps
//                         Application.persistentDataPath.
// Other hooks: SteamManager.SetInitialized(bool), Application.persistentDataPath (settable), Input.SetKey/
// SetMouseButton/SetAxis, Input.mousePosition and Input.inputString (settable), Debug.Logs/Warnings/Errors.
// An exception in a script's message or coroutine is logged as an error (Debug.Errors) and the loop goes on.
// The engine's state is static: tests must run one after another, not in parallel.
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Player
{
    static bool s_quit;

    public static bool HasQuit { get { return s_quit; } }

    public static void Main()
    {
        SetUpScene();
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double next = 0;
        while (!s_quit)
        {
            RunFrames(1);
            next += 1.0 / FrameRate;
            int wait = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
            if (wait > 0)
                Thread.Sleep(wait);
        }
    }

    /// <summary>The scene: the cameras, and one object with the audio source, SMain and SAudio, their public
    /// art and sound fields filled with blank placeholders. Awake runs once everything is in place.</summary>
    public static void SetUpScene()
    {
        new GameObject("_CameraUI").AddComponent<Camera>();
        new GameObject("_CameraWorld").AddComponent<Camera>().gameObject.AddComponent<CCamera>();
        new GameObject("_CameraMinimap").AddComponent<Camera>();

        GameObject main = new GameObject("_Main");
        main.AddComponent<AudioSource>();
        SMain sMain = main.AddComponent<SMain>();
        foreach (FieldInfo f in typeof(SMain).GetFields())
        {
            if (f.FieldType == typeof(Sprite) || f.FieldType == typeof(Font))
                f.SetValue(sMain, Resources.Load(f.Name, f.FieldType));
        }
        // Frames 0-25 are the weapon heat cursors, the last one the default cursor.
        sMain.m_txCursors = new Texture2D[27];
        for (int i = 0; i < sMain.m_txCursors.Length; i++)
            sMain.m_txCursors[i] = Resources.Load<Texture2D>("cursor" + i);

        SAudio sAudio = main.AddComponent<SAudio>();
        sAudio.m_musicMenu = Resources.Load<AudioClip>("music_menu");
        sAudio.m_musicsDay = new AudioClip[] { Resources.Load<AudioClip>("music_day0"), Resources.Load<AudioClip>("music_day1") };
        sAudio.m_musicsNight = new AudioClip[] { Resources.Load<AudioClip>("music_night0"), Resources.Load<AudioClip>("music_night1") };

        foreach (MonoBehaviour b in Behaviours(false))
            Awake(b);
    }

    /// <summary>Steps n frames without waiting: input edges, time, then Awake/Start of new scripts, Update,
    /// coroutines and OnGUI. The frame where Application.Quit was called is the last one.</summary>
    public static void RunFrames(int n)
    {
        for (int i = 0; i < n && !s_quit; i++)
        {
            Input.NextFrame();
            Time.NextFrame(1f / FrameRate);
            foreach (MonoBehaviour b in Behaviours(false))
                Awake(b);
            foreach (MonoBehaviour b in Behaviours(true))
            {
                if (!b.m_started && b.isActiveAndEnabled)
                {
                    b.m_started = true;
                    b.SendMessageIfDefined("Start");
                    b.SendMessageIfDefined("OnApplicationFocus", true);
                }
            }
            foreach (MonoBehaviour b in Behaviours(true))
                if (b.m_started && b.isActiveAndEnabled)
                    b.SendMessageIfDefined("Update");
            foreach (Coroutine c in Coroutine.s_running.ToArray())
            {
                if (c.m_owner == null)
                    c.m_done = true;
                else if (c.m_owner.isActiveAndEnabled && c.m_frame < Time.frameCount && c.m_waitFor == null)
                    c.Step();
            }
            Coroutine.s_running.RemoveAll(c => c.m_done);
            foreach (MonoBehaviour b in Behaviours(true))
                if (b.m_started && b.isActiveAndEnabled)
                    b.SendMessageIfDefined("OnGUI");
            Input.EndFrame();
            if (Application.s_quitRequested)
            {
                s_quit = true;
                foreach (MonoBehaviour b in Behaviours(false))
                    b.SendMessageIfDefined("OnApplicationQuit");
                PlayerPrefs.Save();
            }
        }
    }

    public static void ResetEngine()
    {
        foreach (GameObject go in GameObject.s_all.ToArray())
            Object.Destroy(go);
        Coroutine.s_running.Clear();
        Time.Reset();
        Input.Reset();
        Application.Reset();
        Screen.Reset();
        Cursor.Reset();
        QualitySettings.Reset();
        PlayerPrefs.Reset();
        Resources.Reset();
        AudioListener.volume = 1;
        Debug.Logs.Clear();
        Debug.Warnings.Clear();
        Debug.Errors.Clear();
        SteamManager.SetInitialized(false);
        s_quit = false;
    }

    static float FrameRate { get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60; } }

    static void Awake(MonoBehaviour b)
    {
        if (!b.m_awoken)
        {
            b.m_awoken = true;
            b.SendMessageIfDefined("Awake");
        }
    }

    // The scripts on active objects (only the enabled ones if asked), taken at the start of a pass.
    static List<MonoBehaviour> Behaviours(bool enabledOnly)
    {
        List<MonoBehaviour> list = new List<MonoBehaviour>();
        foreach (GameObject go in GameObject.s_all.ToArray())
            if (go.activeInHierarchy)
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                    if (!enabledOnly || b.enabled)
                        list.Add(b);
        return list;
    }
}
