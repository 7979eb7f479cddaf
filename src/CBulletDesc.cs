// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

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
    public bool m_isPhysical;
    public bool m_goThroughEnnemies;
    public Color24 m_light;
    public CAssetSprite m_sprite;
}
