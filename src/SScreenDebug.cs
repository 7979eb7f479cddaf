// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SScreenDebug : SSingletonScreen<SScreenDebug>
{
    public void AddDebugMessage(string message) { }
    public void DebugOnGui() { }
    public void BeginFPS(string id) { }
    public void EndFPS(string id) { }
    public void EndFPS(string id, float value) { }
    public void UpdateFPS() { }
}
