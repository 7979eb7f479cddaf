/*
 * Declares one shared static descriptor per kind of projectile, so every weapon, turret or attack
 * that names a field uses the same instance. Changing a field here changes all of its users.
 */
using SpaceCraft;

/// <summary>
/// Projectile descriptors of the weapons, turrets and monsters. Lasers and particles are not
/// physical (shields stop them), nor is the monsters' fire; fire sets plants and units burning.
/// </summary>
public class GBullets
{
    /// <summary>
    /// gun and turret use the same sprite and differ only in numeric arguments. The machine gun
    /// fires gun, while the 360 and gatling turrets fire turret.
    /// </summary>
    public static CBulletDesc gun = new CBulletDesc("bullet", 40, 30, 0.1f, 4);
    public static CBulletDesc shotgun = new CBulletDesc("bullet", 35, 20, 0.1f, 30);
    /// <summary>
    /// snipe and megaSnipe share a sprite and trail. megaSnipe adds m_goThroughEnnemies.
    /// </summary>
    public static CBulletDesc snipe = new CBulletDesc("bullet_snipe", 80, 70, 0.1f) { m_hasTrail = true, m_pierceArmor = true };
    public static CBulletDesc megaSnipe = new CBulletDesc("bullet_snipe", 100, 90, 0.15f) { m_hasTrail = true, m_pierceArmor = true, m_goThroughEnnemies = true };
    /// <summary>
    /// laser and turretLaser have identical arguments and flags. laserGatling differs only in its
    /// last argument, 8 instead of 2.
    /// </summary>
    public static CBulletDesc laser = new CBulletDesc("bullet_laser", 50, 50, 0.1f, 2) { m_isPhysical = false, m_light = new Color24(255, 40, 40) };
    public static CBulletDesc laserGatling = new CBulletDesc("bullet_laser", 50, 50, 0.1f, 8) { m_isPhysical = false, m_light = new Color24(255, 40, 40) };
    public static CBulletDesc storm = new CBulletDesc("bullet_storm", 30, 30, 0.2f, 10) { m_isPhysical = false, m_goThroughEnnemies = true, m_light = new Color24(80, 120, 255) };
    public static CBulletDesc zf0bullet = new CBulletDesc("bullet_zf0", 25, 25, 0.15f, 6) { m_isPhysical = false, m_light = new Color24(160, 60, 255) };
    public static CBulletDesc particlesShotgun = new CBulletDesc("bullet_particles", 40, 25, 0.15f, 25) { m_isPhysical = false, m_pierceArmor = true, m_light = new Color24(120, 255, 200) };
    public static CBulletDesc particlesSniper = new CBulletDesc("bullet_particles", 90, 90, 0.15f) { m_isPhysical = false, m_pierceArmor = true, m_goThroughEnnemies = true, m_hasTrail = true, m_light = new Color24(120, 255, 200) };
    /// <summary>
    /// rocket and grenade are the only descriptors built with a sixth constructor argument.
    /// </summary>
    public static CBulletDesc rocket = new CBulletDesc("bullet_rocket", 10, 30, 0.2f, 2, 3) { m_hasSmoke = true, m_light = new Color24(255, 160, 60) };
    public static CBulletDesc grenade = new CBulletDesc("bullet_grenade", 20, 12, 0.2f, 4, 3) { m_isGrenade = true };
    /// <summary>
    /// The flamethrower gun and the flame turret share this instance. Unlike monsterFire, it does
    /// not set m_isPhysical to false.
    /// </summary>
    public static CBulletDesc flamethrower = new CBulletDesc("bullet_fire", 12, 4, 0.4f, 12) { m_inflame = true, m_goThroughEnnemies = true, m_light = new Color24(255, 120, 0) };
    public static CBulletDesc turret = new CBulletDesc("bullet", 35, 30, 0.1f, 3);
    public static CBulletDesc turretLaser = new CBulletDesc("bullet_laser", 50, 50, 0.1f, 2) { m_isPhysical = false, m_light = new Color24(255, 40, 40) };
    public static CBulletDesc turretParticles = new CBulletDesc("bullet_particles", 60, 60, 0.15f, 2) { m_isPhysical = false, m_pierceArmor = true, m_light = new Color24(120, 255, 200) };
    /// <summary>
    /// Unlike monsterFire, monster sets no flags and keeps the descriptor defaults.
    /// </summary>
    public static CBulletDesc monster = new CBulletDesc("bullet_monster", 12, 10, 0.2f, 4);
    public static CBulletDesc monsterFire = new CBulletDesc("bullet_fire", 15, 8, 0.3f, 8) { m_isPhysical = false, m_inflame = true, m_light = new Color24(255, 120, 0) };
}
