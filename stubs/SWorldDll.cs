// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SWorldDll : SSingleton<SWorldDll>
{
    public void CloseSimu() { }
    public void ProcessWater(double time, double dt, int rainMode, int n, float cloudCenter) { }
    public void ProcessSimu(double time, double dt, bool b) { }
    public void ProcessLightingSquare(int2 min, int2 max, RectInt camRect = default(RectInt)) { }
    public void ProcessForces() { }
    public void ProcessElectricity(double time, double dt) { }
}
