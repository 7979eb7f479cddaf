// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CUnitDrone : CUnit
{
    protected CUnitDrone(CUnit.CDesc d, Vector2 p) : base(d, p) { }
    public CUnitDrone.CDesc UDesc { get; }
    public class CDesc : CUnit.CDesc
    {
        public CDesc() : base(0, 0, default, 0, 0, null, null, null, null, null, null) { }
        public CItem_Device m_itemDrone;
    }
}
