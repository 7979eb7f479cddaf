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
        foreach (SInputs.KeyBinding b in SInputs.m_inputs) // the key bindings are statics too
            b.m_defaultValues.CopyTo(b.m_keyCodes, 0);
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
        ClickAt(control.GetCenter());
    }

    /// <summary>A click at a GUI position: the mouse there a frame, button 0 down a frame, then up.</summary>
    public static void ClickAt(Vector2 guiPos)
    {
        Input.mousePosition = guiPos * G.m_guiToScreen;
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

    /// <summary>Launcher Play, Home New, difficulty Start, then frames until the game plays and the intro is over.</summary>
    public static void StartNewGame()
    {
        Start();
        Click(SScreenLauncher.Inst.m_btPlay);
        Click(SScreenHome.Inst.m_btNew);
        Click(SScreenChooseDifficulty.Inst.m_btStart);
        for (int i = 0; i < 100 && !SGame.Playing; i++)
            Frames(5);
        Assert.True(SGame.Playing);
        for (int i = 0; i < 100 && SGame.CinematicPlayerNoControl; i++)
            Frames(5);
        Assert.False(SGame.CinematicPlayerNoControl);
    }

    public static void MouseAtWorld(Vector2 world)
    {
        Input.mousePosition = SMisc.WorldToGuiPoint(world) * G.m_guiToScreen;
    }

    /// <summary>Holds button 0 at the world position for some frames, lets go, then runs some frames.</summary>
    public static void ClickWorld(Vector2 world, int framesHeld = 3, int framesAfter = 2)
    {
        MouseAtWorld(world);
        Input.SetMouseButton(0, true);
        Frames(framesHeld);
        Input.SetMouseButton(0, false);
        Frames(framesAfter);
    }

    /// <summary>Holds button 1 (dig) on the cell until its content is gone, lets go, then runs some frames.</summary>
    public static void DigWorld(int2 cell, int framesAfter)
    {
        MouseAtWorld(new Vector2(cell.x + 0.5f, cell.y + 0.5f));
        Input.SetMouseButton(1, true);
        for (int i = 0; i < 200 && SWorld.Grid[cell.x, cell.y].GetContent() != null; i++)
            Frames(1);
        Input.SetMouseButton(1, false);
        Frames(framesAfter);
    }

    /// <summary>Puts the item's stack in bar slot 3 and selects it with its key.</summary>
    public static void Select(CItem item)
    {
        SItems.SetItemToBar(SItems.GetStack(item), 2);
        Press(KeyCode.Alpha3);
    }

    /// <summary>A left click in the open beside the player: uses the selected device.</summary>
    public static void ClickBesidePlayer()
    {
        MouseAtWorld(G.m_player.PosCenter + new Vector2(1.5f, 2.5f));
        Frames(1);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    /// <summary>A cell next to the player (within reach) whose content is the item.</summary>
    public static int2 CellNearPlayer(System.Func<CCell, bool> test)
    {
        int2 p = G.m_player.PosCell;
        for (int d = 1; d < 3; d++)
            for (int i = -d; i <= d; i++)
                for (int j = -d; j <= d; j++)
                {
                    int2 c = new int2(p.x + i, p.y + j);
                    if ((c + new Vector2(0.5f, 0.5f) - G.m_player.PosCenter).magnitude < 2.5f && test(SWorld.Grid[c.x, c.y]))
                        return c;
                }
        return int2.negative;
    }

    /// <summary>Selects the item in the bar and clicks it into an empty cell on solid ground beside the player.</summary>
    public static int2 PlaceNearPlayer(CItem item)
    {
        Select(item);
        int2 p = G.m_player.PosCell;
        foreach (int dx in new[] { 1, -1, 2, -2 })
        {
            int2 c = new int2(p.x + dx, p.y);
            if (SWorld.Grid[c.x, c.y].GetContent() != null || !SWorld.Grid[c.x, c.y - 1].IsContentBlock())
                continue;
            ClickWorld(new Vector2(c.x + 0.5f, c.y + 0.5f));
            Assert.Equal(item, SWorld.Grid[c.x, c.y].GetContent());
            return c;
        }
        throw new Xunit.Sdk.XunitException("no cell to place on beside the player");
    }
}
