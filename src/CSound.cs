// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class CSound : CDesc
{
    public void Play(Vector2 pos, float volume = 1) { }
    public void PlayLoop(Vector2 pos, float volume = 1) { }
    public void Update() { }
}
