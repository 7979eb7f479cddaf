using UnityEngine;
using SpaceCraft;

/// <summary>
/// What a projectile is: its flight (speed from start to end of range, dispersion, grenade arc),
/// its size for collisions, its explosion and its effects on what it hits.
/// </summary>
public class CBulletDesc
{
    public float m_dispertionAngleRad;
    public float m_speedStart;
    public float m_speedEnd;
    public float m_radius;
    public float m_explosionRadius;
    public bool m_hasTrail;
    public bool m_hasSmoke;
    public bool m_isGrenade;
    public bool m_inflame;
    public bool m_pierceArmor;
    public bool m_isPhysical = true;
    public bool m_goThroughEnnemies;
    public Color24 m_light;
    public CAssetSprite m_sprite;

    /// <summary>
    /// The sprite is named in the particles sheet; the dispersion is given in degrees.
    /// </summary>
    public CBulletDesc(string sprite, float speedStart, float speedEnd, float radius = 0.1f, float dispersionDeg = 0, float explosionRadius = 0)
    {
        m_sprite = SResources.GetSprite("particles/particles", sprite);
        m_speedStart = speedStart;
        m_speedEnd = speedEnd;
        m_radius = radius;
        m_dispertionAngleRad = dispersionDeg * Mathf.Deg2Rad;
        m_explosionRadius = explosionRadius;
    }
}
