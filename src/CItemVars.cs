// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CItemVars
{
    public CItemVars() { }
    public float TimeLastUse { get; set; }
    public float TimeActivation { get; set; }
    public float ShieldValue { get; set; }
    public float ShieldLastHitTime { get; set; }
    public float ShieldLastHitAngle { get; set; }
    public List<Vector2> ItemsDetectedPos { get; set; }
    public bool IsPassiveItemOn { get; set; }
    public float Heating { get; set; }
    public int ZF0TargetId { get; set; }
    public float ZF0TargetLastTimeHit { get; set; }
    public float GetVar(string name, float defaultValue) => default;
    public void SetVar(string name, float value) { }
    public void Reset() { }
    public void Save(BinaryWriter w) { }
    public void Load(BinaryReader r) { }
}
