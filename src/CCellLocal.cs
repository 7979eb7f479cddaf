/// <summary>
/// Holds plain public per-cell fields, with an empty constructor and no behaviour of its own.
/// </summary>
public class CCellLocal
{
    public int m_pfCount;
    public float m_pfG;
    public int2 m_pfParentCellPos;
    public bool m_pfClosed;
    public float m_waterSlowed;

    public CCellLocal()
    {
    }
}
