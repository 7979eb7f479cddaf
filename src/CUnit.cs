// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CUnit
{
    public CUnit(CUnit.CDesc uDesc, Vector2 pos) { }
    public int m_id;
    protected CUnit.CDesc m_uDesc;
    protected Vector2 m_pos;
    protected Vector2 m_speed;
    protected Vector2 m_forces;
    protected Vector2 m_forcesPush;
    protected Vector2 m_lookingDirection;
    protected float m_lookingAngleRad;
    protected float m_hp;
    protected float m_rand;
    protected bool m_onGround;
    protected bool m_isInWater;
    protected bool m_isUnderWater;
    protected bool m_isFootInWater;
    protected float m_lastTimeOnGroundOnWater;
    protected float m_lastFireTime;
    protected int2 m_lastCollisionBlock;
    protected float m_lastTimeMoved;
    public CUnit.CDesc UDesc { get; }
    public Vector2 Pos { get; set; }
    public Vector2 PosCenter { get; }
    public int2 PosCell { get; }
    public virtual Vector2 PosFire { get; }
    public Rect RectCol { get; }
    public bool IsAlive() => default;
    internal virtual bool Update() => default;
    public virtual bool CanMove() => default;
    public float GetHp() => default;
    public virtual float GetHpMax() => default;
    public void SetHp(float hp) { }
    public void AddHp(ushort hp) { }
    public float GetAir() => default;
    public void SetAir(float air) { }
    public virtual void Damage(float damage, CUnit attacker = null, bool showDamage = false) { }
    public virtual void Push(Vector2 force) { }
    public virtual float GetArmor() => default;
    public void SetBurning() { }
    public void OnActivate() { }
    public void OnDisplayHud(SScreen screen) { }
    public void OnDisplayWorld() { }
    public float GetLastFireTime() => default;
    public Vector2 GetSpeed() => default;
    public bool IsInWater() => default;
    public bool IsOnGround() => default;
    public float GetRand() => default;
    public Vector2 GetLookingDirection() => default;
    public float GetLookingAngleRelative() => default;
    protected virtual void OnHit(CUnit attacker) { }
    protected virtual void OnDeath(CUnit attacker) { }
    public class CDesc
    {
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, string texture = null, CTile animStand = null, CTile animRun = null, CTile animJump = null, CTile animFight = null, CTile animDead = null) { }
        public string m_codeName;
        public string m_locTextId;
        public byte m_id;
        public float m_speedMax;
        public Vector2 m_size;
        public int m_hpMax;
        public int m_armor;
        public float m_regenSpeed;
        public bool m_skipColsOnPlatforms;
        public Color24 m_emitLight;
        public CTile m_animStand;
        public CTile m_animRun;
        public CTile m_animJump;
        public CTile m_animFight;
        public CTile m_animDead;
        public Type GetUnitClass() => default;
        protected virtual void LoadSprites(string texture) { }
        protected void LoadTileSprites(CTile tile, string texture) { }
    }
}
