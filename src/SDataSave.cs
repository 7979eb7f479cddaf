// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SDataSave : SSingleton<SDataSave>
{
    public FileInfo[] GetFilesByDate(string pattern) => default;
    public void DeleteSave(FileInfo file) { }
    public enum SaveType
    {
        QuickSave,
        Named,
    }
}
