/// <summary>
/// Nine anchor and pivot points of a GUI rect, upper row first.
/// </summary>
public enum EAnchor
{
    UpperLeft,
    UpperCenter,
    UpperRight,
    MiddleLeft,
    Center,
    MiddleRight,
    LowerLeft,
    LowerCenter,
    LowerRight,
}
