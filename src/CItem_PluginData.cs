/*
 * Plain data with no behavior: one item's weight, electric settings, anchor, emitted light color
 * and category flags. Being a struct, it is copied whole on assignment or when passed, so changing
 * a copy leaves the source untouched.
 */
using SpaceCraft;
/// <summary>
/// The flags are ints rather than bools: 1 for true, 0 for false.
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
