using System;
using UnityEngine;
using SpaceCraft;

/// <summary>
/// Global static helpers: colours, vectors, world/GUI conversions, small maths.
/// </summary>
public class SMisc
{
    /// <summary>
    /// The four neighbour steps: right, up, left, down (even indices on the x axis).
    /// </summary>
    public static int2[] Dirs0to3 = new int2[] { int2.right, int2.up, -int2.right, -int2.up };

    /// <summary>
    /// 0xRRGGBB to an opaque Color.
    /// </summary>
    public static Color GetColor(uint color)
    {
        return new Color(((color >> 16) & 0xFF) / 255f, ((color >> 8) & 0xFF) / 255f, (color & 0xFF) / 255f, 1f);
    }

    public static Transform CreateGameObject(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.transform;
    }

    //----------------------------------------------------------------------
    // Debug drawing: nothing is drawn (no renderer).
    public static void DrawArrow(Vector2 from, Vector2 to, Color color) { }
    public static void DrawCell(Vector2 pos, Color color, float duration = 0) { }
    public static void DrawRect(Rect rect, Color color) { }

    //----------------------------------------------------------------------
    public static Vector2 Clamp(Vector2 v, Vector2 min, Vector2 max)
    {
        return new Vector2(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y));
    }

    public static Vector2 GetVector(float angleRad, float length)
    {
        return new Vector2(Mathf.Cos(angleRad) * length, Mathf.Sin(angleRad) * length);
    }

    public static float Round(float value, int digits)
    {
        return (float)Math.Round(value, digits);
    }

    public static void PlaySound(CSound sound, Vector2 pos)
    {
        if (sound != null)
            sound.Play(pos, 1f);
    }

    //----------------------------------------------------------------------
    // World <-> GUI, through the world camera (orthographic) and G.m_guiToScreen.
    static float WorldToScreenScale()
    {
        return Screen.height / (2f * G.m_cameraWorld.orthographicSize);
    }

    public static Vector2 WorldToGuiPoint(Vector2 worldPos)
    {
        Vector2 camPos = G.m_cameraWorld.transform.position;
        Vector2 screenPos = (worldPos - camPos) * WorldToScreenScale() + new Vector2(Screen.width, Screen.height) / 2f;
        return screenPos / G.m_guiToScreen;
    }

    public static float WorldToGuiDist(float worldDist)
    {
        return worldDist * WorldToScreenScale() / G.m_guiToScreen;
    }

    public static Vector2 GuiToWorldPoint(Vector2 guiPos)
    {
        return G.m_cameraWorld.ScreenToWorldPoint(guiPos * G.m_guiToScreen);
    }

    //----------------------------------------------------------------------
    public static void Assert(bool condition)
    {
        if (!condition)
            throw new CAssertException("Assertion failed");
    }

    public static float DistancePointSegment_Sqr(float px, float py, float ax, float ay, float bx, float by)
    {
        float dx = bx - ax;
        float dy = by - ay;
        float len2 = dx * dx + dy * dy;
        float t = len2 > 0 ? Mathf.Clamp01(((px - ax) * dx + (py - ay) * dy) / len2) : 0;
        float ex = ax + t * dx - px;
        float ey = ay + t * dy - py;
        return ex * ex + ey * ey;
    }

    /// <summary>
    /// True when the rect's centre or a corner lies, seen from center, between angleMin and
    /// angleMax (radians, counter-clockwise from +x).
    /// </summary>
    public static bool IsRectInCircleArc(Rect rect, Vector2 center, float angleMin, float angleMax)
    {
        Vector2[] points = { rect.center, new Vector2(rect.x, rect.y), new Vector2(rect.xMax, rect.y), new Vector2(rect.x, rect.yMax), new Vector2(rect.xMax, rect.yMax) };
        for (int i = 0; i < points.Length; i++)
        {
            float angle = Mathf.Atan2(points[i].y - center.y, points[i].x - center.x);
            if (Mathf.Repeat(angle - angleMin, 2 * Mathf.PI) <= angleMax - angleMin)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Part of [0, size) to process this step so that the whole range is covered every period
    /// seconds: starts where the previous step (time - dt) stopped; may run past size (the
    /// caller wraps).
    /// </summary>
    public static void GetIterators(int size, double time, double dt, float period, out int iterator, out int iteratorSize)
    {
        double start = (time - dt) % period;
        if (start < 0)
            start += period;
        iterator = Math.Min(size - 1, (int)(start / period * size));
        iteratorSize = Math.Min(size, (int)Math.Ceiling(dt / period * size));
    }

    public static int Modulo(int a, int b)
    {
        return ((a % b) + b) % b;
    }

    /// <summary>
    /// A fixed random bool per cell (from G.m_randomList).
    /// </summary>
    public static bool GetRandomBool(int i, int j)
    {
        return G.m_randomList[Modulo(i * 7919 + j * 104729, G.m_randomList.Length)] < 0.5f;
    }
}
