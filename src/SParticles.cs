using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the particle groups (each wraps a scene object whose child particle systems emit together),
/// hides them once done, gives them their sorting orders by layer, and moves the small colored
/// particles of the miniaturizor and the repairer.
/// </summary>
public class SParticles : SSingleton<SParticles>
{
    public enum Type
    {
        Miniturizor,    // Fly from the cell to the player's gun.
        Reparator,      // Fly from the player's gun to the cell.
    }

    class CMovingParticle
    {
        public Vector2 m_pos;
        public Vector2 m_target;
        public float m_speed;
        public Color m_color;
        public Type m_type;
    }

    const float MovingParticleSize = 0.1f;

    public static List<CParticleGroup> m_particlesGroups = new List<CParticleGroup>();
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

    List<CMovingParticle> m_movingParticles = new List<CMovingParticle>();

    protected override void OnInit()
    {
        m_particlesGroups.Clear();
        common_Smoke = CreateGroup("common_Smoke", CParticleGroup.Layer.InObjects);
        common_Explosion = CreateGroup("common_Explosion", CParticleGroup.Layer.Front);
        common_Fireball = CreateGroup("common_Fireball", CParticleGroup.Layer.Front);
        common_Fire = CreateGroup("common_Fire", CParticleGroup.Layer.InObjects);
        weapons_Impact = CreateGroup("weapons_Impact", CParticleGroup.Layer.Front);
        gui_line = CreateGroup("gui_line", CParticleGroup.Layer.Front, true);
        item_Jetpack = CreateGroup("item_Jetpack", CParticleGroup.Layer.InObjects);
        monster_ExplosiveFireflies = CreateGroup("monster_ExplosiveFireflies", CParticleGroup.Layer.InObjects);
        monster_FireBalrog = CreateGroup("monster_FireBalrog", CParticleGroup.Layer.InObjects);
        particlesFlamethrower = CreateGroup("particlesFlamethrower", CParticleGroup.Layer.ManualDisplay);
        particlesRain = CreateGroup("particlesRain", CParticleGroup.Layer.ManualDisplay);
        terrain_CrashedShip = CreateGroup("terrain_CrashedShip", CParticleGroup.Layer.InObjects);
        terrain_Clouds = CreateGroup("terrain_Clouds", CParticleGroup.Layer.InBackOfWater);
        terrain_WaterSmoke = CreateGroup("terrain_WaterSmoke", CParticleGroup.Layer.InFrontOfWater);
        terrain_LavaWaterBurn = CreateGroup("terrain_LavaWaterBurn", CParticleGroup.Layer.InFrontOfWater);
        terrain_LavaSmoke = CreateGroup("terrain_LavaSmoke", CParticleGroup.Layer.InFrontOfWater);
        terrain_LavaBurst = CreateGroup("terrain_LavaBurst", CParticleGroup.Layer.InFrontOfWater);

        m_trailPrefab = new GameObject("trail");
        m_trailPrefab.AddComponent<TrailRenderer>();
    }

    /// <summary>
    /// Makes the group's scene object (a child particle system with its renderer, plus a line for
    /// lines) so that the group finds it by name, then builds the group.
    /// </summary>
    static CParticleGroup CreateGroup(string name, CParticleGroup.Layer layer, bool hasLine = false)
    {
        GameObject go = new GameObject(name);
        GameObject goSystem = new GameObject(name + "_system");
        goSystem.transform.SetParent(go.transform);
        goSystem.AddComponent<ParticleSystem>();
        goSystem.AddComponent<Renderer>();
        if (hasLine)
            go.AddComponent<LineRenderer>();
        return new CParticleGroup(name, layer);
    }

    /// <summary>
    /// Gives their sorting orders to the groups of the layer shown this frame; the moving
    /// particles go in front.
    /// </summary>
    public void DrawParticles(CParticleGroup.Layer layer)
    {
        for (int i = 0; i < m_particlesGroups.Count; i++)
        {
            if (m_particlesGroups[i].m_displayLayer == layer && m_particlesGroups[i].m_transform.gameObject.activeInHierarchy)
                m_particlesGroups[i].Draw();
        }

        if (layer == CParticleGroup.Layer.Front)
        {
            for (int i = 0; i < m_movingParticles.Count; i++)
                CMesh<CMeshSprite>.Get("Particles").Draw(m_movingParticles[i].m_pos, Vector2.one * MovingParticleSize, SSingletonMono<SMain>.Inst.m_spriteWhite, m_movingParticles[i].m_color);
        }
    }

    /// <summary>
    /// Emits nb particles from random points of rect, which fly at speed to the player's gun
    /// (Miniturizor) or to random points of targetRect (Reparator).
    /// </summary>
    public void EmitMultiple(int nb, Rect rect, float speed, Color color, SParticles.Type type, Rect targetRect = default(Rect))
    {
        for (int i = 0; i < nb; i++)
        {
            m_movingParticles.Add(new CMovingParticle()
            {
                m_pos = new Vector2(rect.x + Random.value * rect.width, rect.y + Random.value * rect.height),
                m_target = new Vector2(targetRect.x + Random.value * targetRect.width, targetRect.y + Random.value * targetRect.height),
                m_speed = speed,
                m_color = color,
                m_type = type
            });
        }
    }

    protected override void OnUpdate()
    {
        for (int i = 0; i < m_particlesGroups.Count; i++)
            m_particlesGroups[i].OnUpdate();

        // Moving particles die when they reach their target.
        for (int i = m_movingParticles.Count - 1; i >= 0; i--)
        {
            CMovingParticle p = m_movingParticles[i];
            Vector2 target = p.m_type == Type.Miniturizor ? G.m_player.PosFire : p.m_target;
            Vector2 toTarget = target - p.m_pos;
            float step = p.m_speed * G.m_simuDeltaTime;
            if (toTarget.magnitude <= step)
                m_movingParticles.RemoveAt(i);
            else
                p.m_pos += toTarget.normalized * step;
        }
    }
}
