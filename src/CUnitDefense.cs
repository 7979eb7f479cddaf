// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CUnitDefense : CUnit
{
    protected CUnitDefense(CUnit.CDesc d, Vector2 p) : base(d, p) { }
    public static Rect LavaExplosiveTriggerArea;
    public CItem_Defense m_item;
    public float GetAngleRad() => default;
}
