/*
 * A value-type grid coordinate. Arithmetic with another int2 or with an int stays integral, while
 * multiplying or dividing by a float yields a Vector2, so (3, 4) / 2f is (1.5, 2) rather than an
 * integer division. Equality compares both components, and the hash depends only on x and y, so
 * equal values hash alike.
 */
using System;
using UnityEngine;

/// <summary>
/// Integer 2D coordinates (grid cells, GUI sizes). Compared by value; converts implicitly to
/// Vector2 and Vector3.
/// </summary>
public struct int2
{
    public int x;
    public int y;

    public int2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    /// <summary>
    /// Floors each component, so (-0.5, 1.7) gives the cell (-1, 1).
    /// </summary>
    public int2(Vector2 v)
    {
        x = Mathf.FloorToInt(v.x);
        y = Mathf.FloorToInt(v.y);
    }

    public static readonly int2 zero = new int2(0, 0);
    public static readonly int2 one = new int2(1, 1);
    public static readonly int2 up = new int2(0, 1);
    public static readonly int2 right = new int2(1, 0);
    public static readonly int2 negative = new int2(-1, -1);

    public float magnitude
    { get { return (float)Math.Sqrt(x * x + y * y); } }

    public int sqrMagnitude
    { get { return x * x + y * y; } }

    public Vector2 ToVector2()
    {
        return new Vector2(x, y);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
    public override bool Equals(object other)
    {
        // A boxed value of any other type gives false.
        return other is int2 && this == (int2)other;
    }
    public override int GetHashCode()
    {
        return x * 73856093 ^ y;
    }

    public static int2 operator +(int2 a, int2 b) { return new int2(a.x + b.x, a.y + b.y); }
    public static int2 operator -(int2 a, int2 b) { return new int2(a.x - b.x, a.y - b.y); }
    public static int2 operator -(int2 a) { return new int2(-a.x, -a.y); }
    public static int2 operator *(int2 a, int b) { return new int2(a.x * b, a.y * b); }
    public static Vector2 operator *(int2 a, float b) { return new Vector2(a.x * b, a.y * b); }
    public static Vector2 operator /(int2 a, float b) { return new Vector2(a.x / b, a.y / b); }
    public static bool operator ==(int2 a, int2 b) { return a.x == b.x && a.y == b.y; }
    public static bool operator !=(int2 a, int2 b) { return a.x != b.x || a.y != b.y; }
    public static implicit operator Vector2(int2 v) { return new Vector2(v.x, v.y); }
    public static implicit operator Vector3(int2 v) { return new Vector3(v.x, v.y, 0); }
}
