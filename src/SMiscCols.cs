using UnityEngine;

/// <summary>
/// Collision helpers. Both return the hit point, or Vector2.zero for no hit.
/// </summary>
public class SMiscCols
{
    /// <summary>
    /// Walks the cells crossed by the segment, in order, and returns the point where it enters
    /// the first non-passable cell of the grid (from itself if it starts in one).
    /// </summary>
    public static Vector2 CheckCol_SegmentGround(Vector2 from, Vector2 to)
    {
        Vector2 d = to - from;
        int x = Mathf.FloorToInt(from.x);
        int y = Mathf.FloorToInt(from.y);
        int xEnd = Mathf.FloorToInt(to.x);
        int yEnd = Mathf.FloorToInt(to.y);
        int stepX = d.x > 0 ? 1 : (d.x < 0 ? -1 : 0);
        int stepY = d.y > 0 ? 1 : (d.y < 0 ? -1 : 0);
        // Segment parameter (0..1) of the next vertical / horizontal cell border, and between two.
        float tMaxX = stepX > 0 ? (x + 1 - from.x) / d.x : (stepX < 0 ? (x - from.x) / d.x : float.MaxValue);
        float tMaxY = stepY > 0 ? (y + 1 - from.y) / d.y : (stepY < 0 ? (y - from.y) / d.y : float.MaxValue);
        float tDeltaX = stepX != 0 ? 1f / Mathf.Abs(d.x) : float.MaxValue;
        float tDeltaY = stepY != 0 ? 1f / Mathf.Abs(d.y) : float.MaxValue;
        float t = 0;
        while (t <= 1)
        {
            if (x >= 0 && y >= 0 && x < SWorld.Gs.x && y < SWorld.Gs.y && !SWorld.Grid[x, y].IsPassable())
                return from + d * t;
            if (x == xEnd && y == yEnd)
                break;
            if (tMaxX < tMaxY)
            {
                t = tMaxX;
                tMaxX += tDeltaX;
                x += stepX;
            }
            else
            {
                t = tMaxY;
                tMaxY += tDeltaY;
                y += stepY;
            }
        }
        return Vector2.zero;
    }

    /// <summary>
    /// A circle of the radius moving from -> to against the unit's collision rect: the centre of
    /// the circle at first contact.
    /// </summary>
    public static Vector2 CheckCol_UnitMovingCircle(CUnit unit, Vector2 from, Vector2 to, float radius)
    {
        Rect r = unit.RectCol;
        Vector2 d = to - from;
        float tMin = 0;
        float tMax = 1;
        if (!ClipAxis(from.x, d.x, r.x - radius, r.xMax + radius, ref tMin, ref tMax)
            || !ClipAxis(from.y, d.y, r.y - radius, r.yMax + radius, ref tMin, ref tMax))
            return Vector2.zero;
        return from + d * tMin;
    }

    static bool ClipAxis(float p, float d, float min, float max, ref float tMin, ref float tMax)
    {
        if (d == 0)
            return p >= min && p <= max;
        float t1 = (min - p) / d;
        float t2 = (max - p) / d;
        tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
        tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
        return tMin <= tMax;
    }
}
