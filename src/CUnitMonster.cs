// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CUnitMonster : CUnitPF
{
    public CUnitMonster(CUnit.CDesc uDesc, Vector2 pos) : base(uDesc, pos) { }
    protected bool m_isAggressive;
    protected bool m_isNightSpawn;
    protected bool m_isWalkingOnWalls;
    protected float m_lastJumpTime;
    public CUnitMonster.CDesc UDesc { get; }
    public bool IsAggressive() => default;
    public bool IsNightSpawn() => default;
    public void SetNightSpawn(bool nightSpawn) { }
    public void SetAggressiveAndPropagate(bool aggressive) { }
    public void SetTarget(CUnit target) { }
    public void Draw(Vector2 pos, CTile anim, float time) { }
    protected float GetAltitude() => default;
    protected virtual void DrawMonster(Vector2 pos, CTile defaultAnim, float frame, float alpha) { }
    protected virtual void UpdateMoveForces() { }
    protected virtual void OnFire() { }
    protected virtual void AttackIFP(bool isNearPlayer) { }
    public class CDesc : CUnitPF.CDesc
    {
        public CDesc(int tier, float speed, Vector2 size, int hpMax, int armor, CAttackDesc attackDesc, CTilesUnit tiles, CStack[] loot) : base(tier, speed, size, hpMax, armor, null, null, null, null, null, null) { }
        public CAttackDesc m_attackDesc;
        public bool m_canDive;
        public bool m_goAwayIfNoPf;
        public float m_pfPeriod;
    }
}
