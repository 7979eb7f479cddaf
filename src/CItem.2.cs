using SpaceCraft;
/// <summary>
/// Flags are ints rather than bools; the shown code does not say what values they take.
/// </summary>
public struct CItem_PluginData
{
    public float m_weight;
    public int m_electricValue;
    public int m_electricOutletFlags;
    public int m_elecSwitchType;
    public int m_elecVariablePower;
    public int m_anchor;
    public Color24 m_light;
    public int m_isBlock;
    public int m_isBlockDoor;
    public int m_isReceivingForces;
    public int m_isMineral;
    public int m_isDirt;
    public int m_isPlant;
    public int m_isLavaPlant;
    public int m_isWaterGenerator;
    public int m_isWaterPump;
    public int m_isLightGenerator;
    public int m_isBasalt;
    public int m_isLightonium;
    public int m_isOrganicHeart;
    public int m_isSunLamp;
}

/// <summary>
/// Nine anchor points, row by row from top left to bottom right.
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
