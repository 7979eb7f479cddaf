using UnityEngine;

/// <summary>
/// A gun. While selected in the bar, holding the left button fires its attack at the mouse, once
/// per attack cooldown. Each shot heats the gun; heat falls with time. Reaching SItems.HeatingMax
/// puts the gun in cooldown until it has cooled down completely.
/// </summary>
public class CItem_Weapon : CItem
{
    public const float CoolingSpeed = 0.6f; // heat lost per second

    public CAttackDesc m_attack;
    public float m_heatingPerShot;

    public CItem_Weapon(CTile tile, CTile tileIcon, CAttackDesc attack, float heatingPerShot) : base(tile, tileIcon)
    {
        m_attack = attack;
        m_heatingPerShot = heatingPerShot;
        m_categoryId = "CITEM_WEAPON";
        m_tileTextureName = "items_weapons";
    }

    public bool IsInCooldown()
    {
        return m_vars.GetVar("Overheated", 0) != 0;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        m_vars.Heating = Mathf.Max(0, m_vars.Heating - CoolingSpeed * G.m_simuDeltaTime);
        if (m_vars.Heating == 0)
            m_vars.SetVar("Overheated", 0);

        if (this == SItems.GetItemSelected() && Input.GetMouseButton(0) && SSingleton<SDisplay>.Inst.GetFocus() == null && !IsInCooldown()
            && GVars.m_simuTimeD > m_vars.TimeLastUse + m_attack.m_cooldown)
        {
            Fire();
        }
    }

    void Fire()
    {
        CUnitPlayer player = G.m_player;
        m_vars.TimeLastUse = GVars.SimuTime;
        m_vars.Heating += m_heatingPerShot;
        if (m_vars.Heating >= SItems.HeatingMax)
            m_vars.SetVar("Overheated", 1);

        // Several bullets for the shotguns, each with its own dispersion.
        for (int i = 0; i < Mathf.Max(1, m_attack.m_nbAttacks); i++)
            SSingleton<SBullets>.Inst.FireBullet(m_attack, player, player.PosFire, G.m_mouseWorldPos);

        player.Push((player.PosFire - G.m_mouseWorldPos).normalized * m_attack.m_knockbackOwn);
        player.SetItemUsed(this);
        player.MakeSound();
        SMisc.PlaySound(m_attack.Sound, player.PosFire);
        GVars.m_achievNoShoot = false;
    }
}
