/// <summary>
/// Small offset (path steps relative to a start cell); each component must fit in an sbyte.
/// </summary>
public struct sbyte2
{
    public sbyte x;
    public sbyte y;

    public static explicit operator sbyte2(int2 v)
    {
        return new sbyte2 { x = (sbyte)v.x, y = (sbyte)v.y };
    }
    public static explicit operator int2(sbyte2 v)
    {
        return new int2(v.x, v.y);
    }
}
