// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public struct int2
{
    public int x;
    public int y;
    public int2(int x, int y) { }
    public int2(Vector2 v) { }
    public static readonly int2 zero;
    public static readonly int2 one;
    public static readonly int2 up;
    public static readonly int2 right;
    public static readonly int2 negative;
    public float magnitude { get; }
    public int sqrMagnitude { get; }
    public Vector2 ToVector2() => default;
    public static int2 operator +(int2 a, int2 b) => default;
    public static int2 operator -(int2 a, int2 b) => default;
    public static int2 operator -(int2 a) => default;
    public static int2 operator *(int2 a, int b) => default;
    public static Vector2 operator *(int2 a, float b) => default;
    public static Vector2 operator /(int2 a, float b) => default;
    public static bool operator ==(int2 a, int2 b) => default;
    public static bool operator !=(int2 a, int2 b) => default;
    public static implicit operator Vector2(int2 v) => default;
    public static implicit operator Vector3(int2 v) => default;
}
