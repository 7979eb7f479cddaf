/// <summary>
/// Plain container: a rect that other controls are placed in.
/// </summary>
public class CGuiBasic : CGui
{
    public CGuiBasic(SScreen screen, CGui parent, EAnchor anchor, int x, int y, EAnchor pivot) : base(screen, parent, anchor, x, y, pivot)
    {
    }
}
