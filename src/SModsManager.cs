/*
 * Loads game descriptors from Lua mods with MoonSharp. OnInit registers every CDesc subclass as
 * Lua userdata, exposes Create, Clone and Debug to scripts, and runs each mod's main module. The
 * userdata globals each mod defines are moved into a table named after that mod. Each object then
 * gets its id from its key and its mod name, is initialized, and is stored in a static per-type
 * list that GetDesc and GetDescs read.
 */
using MoonSharp.Interpreter;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of all descriptors. The loader sets m_mod and m_id from the mod name and the Lua global's
/// key.
/// </summary>
public class CDesc
{
    public string m_mod;
    public string m_id;
    public virtual void Init()
    {

    }
    /// <summary>
    /// MemberwiseClone is shallow, so reference fields stay shared with the prototype.
    /// </summary>
    internal CDesc Clone()
    {
        return MemberwiseClone() as CDesc;
    }
}

public class SModsManager : SSingleton<SModsManager>
{
    /// <summary>
    /// The types whose lists ClearAllDescs empties; RegisterDesc does not consult this array.
    /// </summary>
    static readonly Type[] DescTypes = new Type[]
    {
        typeof(CSound),
        typeof(CBullet),
    };

    string[] m_modNames = new string[]
    {
        "Solo",
        "Multi",
    };
    /// <summary>
    /// Linear scan that returns null when no entry matches both id and mod. The same id can exist
    /// once per mod.
    /// </summary>
    internal T GetDesc<T>(string id, string mod = "Solo") where T : CDesc
    {
        var list = CDescList<T>.m_list;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_id == id && list[i].m_mod == mod)
                return list[i];
        }
        return null;
    }
    internal List<T> GetDescs<T>() where T : CDesc
    {
        return CDescList<T>.m_list;
    }

    protected override void OnInit()
    {
        Script script = new Script();
        
        Type[] calling_types = System.Reflection.Assembly.GetCallingAssembly().GetTypes();
        foreach (Type registeredType in calling_types)
        {
            if (registeredType.IsSubclassOf(typeof(CDesc)))
                UserData.RegisterType(registeredType, InteropAccessMode.Default);
        }

        script.Globals["Create"] = (Func<string, object>)Create;
        script.Globals["Clone"] = (Func<CDesc, CDesc>)Clone;
        script.Globals["Debug"] = (Action<object>)DebugLog;

        script.Options.ScriptLoader = new MoonSharp.Interpreter.REPL.ReplInterpreterScriptLoader();

        // All mods share one Script, and each mod's main module resolves through that mod's own
        // Lua folder.
        for (int i = 0; i < m_modNames.Length; ++i)
        {
            UnityEngine.Debug.Log("- Loading lua descriptors for mod '" + m_modNames[i] + "'...");
            try
            {
                ((MoonSharp.Interpreter.Loaders.ScriptLoaderBase)script.Options.ScriptLoader).ModulePaths = new[]
                {
                     UnityEngine.Application.streamingAssetsPath + "/Mods/" + m_modNames[i] + "/Lua/?.lua",
                 };
                DynValue mod = script.RequireModule("main");
                script.Call(mod);
            }
            catch (ScriptRuntimeException ex)
            {
                // Only ScriptRuntimeException is caught and logged; other exception types leave
                // OnInit.
                UnityEngine.Debug.LogError("- Lua error: " + ex.DecoratedMessage + "\n" + ex.StackTrace + "\n"  + ex.Message + "\n" + ex.Source);
            }

            // Moves the userdata globals the mod created into a table named after the mod, so the
            // next mod starts without them and ids can repeat between mods.
            Table modTable = new Table(script);
            foreach (var pair in script.Globals.Pairs)
            {
                if (pair.Value.Type == DataType.UserData)
                    modTable[pair.Key] = pair.Value;
            }
            foreach (var key in modTable.Keys)
            {
                script.Globals.Remove(key);
            }
            script.Globals[m_modNames[i]] = modTable;
        }

        ClearAllDescs();

        for (int j = 0; j < m_modNames.Length; j++)
        {
            Table table = script.Globals[m_modNames[j]] as Table;
            foreach (var pair in table.Pairs)
            {
                // Every userdata global a mod leaves behind is treated as a CDesc.
                CDesc desc = pair.Value.ToObject() as CDesc;
                desc.m_id = pair.Key.String;
                desc.m_mod = m_modNames[j];
                desc.Init();
                RegisterDesc(desc);
            }
        }
    }
    static private object Create(string className)
    {
        // A null assembly name makes Activator search the executing assembly, so className has to
        // be a full type name from it. Unwrap returns the created object.
        return Activator.CreateInstance(null, className).Unwrap();
    }
    static private CDesc Clone(CDesc prototype)
    {
        return prototype.Clone();
    }
    static private void DebugLog(object value)
    {
        UnityEngine.Debug.Log(value + " (" + (value != null ? value.GetType().ToString() : "-") + ")");
    }

    private void ClearAllDescs()
    {
        foreach (var type in DescTypes)
        {
            Type listType = typeof(CDescList<>).MakeGenericType(new Type[] { type });
            listType.GetMethod("Clear").Invoke(null, null);
        }
    }

    private void RegisterDesc(CDesc desc)
    {
        // Registration uses the exact runtime type, so an object of a CSound subclass goes into
        // that subclass's list, not into CSound's.
        Type listType = typeof(CDescList<>).MakeGenericType(new Type[] { desc.GetType() });
        listType.GetMethod("Add").Invoke(null, new object[] { desc });
    }
    /// <summary>
    /// Each closed generic type has its own static list, one per descriptor type.
    /// </summary>
    static private class CDescList<T> where T : CDesc
    {
        public static List<T> m_list = new List<T>();
        static public void Add(CDesc desc)
        {
            m_list.Add(desc as T);
        }
        static public void Clear()
        {
            m_list.Clear();
        }
    }
}
