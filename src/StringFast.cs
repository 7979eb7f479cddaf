// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class StringFast
{
    public void Set(params object[] values) { }
    public bool IsModified(int value) => default;
    public bool IsModified(string value) => default;
    public void Replace(string oldValue, string newValue) { }
}
