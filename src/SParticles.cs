// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SParticles : SSingleton<SParticles>
{
    public static List<CParticleGroup> m_particlesGroups;
    public static CParticleGroup common_Smoke;
    public static CParticleGroup common_Explosion;
    public static CParticleGroup common_Fireball;
    public static CParticleGroup common_Fire;
    public static CParticleGroup weapons_Impact;
    public static CParticleGroup gui_line;
    public static CParticleGroup item_Jetpack;
    public static CParticleGroup monster_ExplosiveFireflies;
    public static CParticleGroup monster_FireBalrog;
    public static CParticleGroup particlesFlamethrower;
    public static CParticleGroup particlesRain;
    public static CParticleGroup terrain_CrashedShip;
    public static CParticleGroup terrain_Clouds;
    public static CParticleGroup terrain_WaterSmoke;
    public static CParticleGroup terrain_LavaWaterBurn;
    public static CParticleGroup terrain_LavaSmoke;
    public static CParticleGroup terrain_LavaBurst;
    public GameObject m_trailPrefab;
    public void DrawParticles(CParticleGroup.Layer layer) { }
    public void EmitMultiple(int nb, Rect rect, float speed, Color color, SParticles.Type type, Rect targetRect = default(Rect)) { }
    public enum Type
    {
        Miniturizor,
        Reparator,
    }
}
