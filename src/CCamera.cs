/// <summary>
/// World camera constants.
/// </summary>
public class CCamera
{
    /// <summary>
    /// Cells added on each side of the camera view for the area kept updated around it.
    /// </summary>
    public const int AddBorder = 4;
}
