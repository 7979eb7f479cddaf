using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Save files: "<name>.save" in the folder "Saves" under Application.persistentDataPath.
/// </summary>
public class SDataSave : SSingleton<SDataSave>
{
    public enum SaveType
    {
        QuickSave,
        Named,
    }

    /// <summary>
    /// The save folder (created if missing).
    /// </summary>
    public string GetSaveFolder()
    {
        string folder = Path.Combine(Application.persistentDataPath, "Saves");
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Full path of the save file of this name.
    /// </summary>
    public string GetSavePath(string name)
    {
        return Path.Combine(GetSaveFolder(), name + ".save");
    }

    /// <summary>
    /// The save files matching the pattern (e.g. "*.save"), newest first.
    /// </summary>
    public FileInfo[] GetFilesByDate(string pattern)
    {
        return new DirectoryInfo(GetSaveFolder()).GetFiles(pattern).OrderByDescending(f => f.LastWriteTimeUtc).ToArray();
    }

    public void DeleteSave(FileInfo file)
    {
        Debug.Log("- Delete save " + file.Name + "\n");
        file.Delete();
    }

    protected override void OnInit()
    {
        Debug.Log("- Save folder: " + GetSaveFolder() + "\n");
    }
}
