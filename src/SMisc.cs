// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SMisc
{
    public static int2[] Dirs0to3;
    public static Color GetColor(uint color) => default;
    public static Transform CreateGameObject(string name, Transform parent) => default;
    public static void DrawArrow(Vector2 from, Vector2 to, Color color) { }
    public static void DrawCell(Vector2 pos, Color color, float duration = 0) { }
    public static void DrawRect(Rect rect, Color color) { }
    public static Vector2 Clamp(Vector2 v, Vector2 min, Vector2 max) => default;
    public static Vector2 GetVector(float angleRad, float length) => default;
    public static float Round(float value, int digits) => default;
    public static void PlaySound(CSound sound, Vector2 pos) { }
    public static Vector2 WorldToGuiPoint(Vector2 worldPos) => default;
    public static float WorldToGuiDist(float worldDist) => default;
    public static Vector2 GuiToWorldPoint(Vector2 guiPos) => default;
    public static void Assert(bool condition) { }
    public static float DistancePointSegment_Sqr(float px, float py, float ax, float ay, float bx, float by) => default;
    public static bool IsRectInCircleArc(Rect rect, Vector2 center, float angleMin, float angleMax) => default;
    public static void GetIterators(int size, double time, double dt, float period, out int iterator, out int iteratorSize) { throw new System.NotImplementedException(); }
    public static int Modulo(int a, int b) => default;
    public static bool GetRandomBool(int i, int j) => default;
}
