// Stand-in for UnityEngine.Resources: reads the game's Resources folder copied beside the assemblies.
// A text file (.txt, .json, .bytes or no extension) comes back as a TextAsset (null if missing). Art and
// sound are not shipped: any other asked type comes back as a blank placeholder; the untyped Load gives
// one by folder (Textures/ a Texture2D, Materials/ a Material, Sounds/ an AudioClip).
// The same path and type give the same object, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", "" };
        static Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path)
        {
            Type type = path.StartsWith("Textures/") ? typeof(Texture2D)
                : path.StartsWith("Materials/") ? typeof(Material)
                : path.StartsWith("Sounds/") ? typeof(AudioClip)
                : typeof(TextAsset);
            return LoadAsset(type, path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return LoadAsset(typeof(T), path) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return LoadAsset(systemTypeInstance, path);
        }

        /// <summary>The text files of a folder as TextAssets (art and sound placeholders can't be listed).
        /// MoonSharp's script loader calls it by reflection when it finds itself inside the engine.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir))
                    if (Array.IndexOf(s_textExtensions, Path.GetExtension(file)) >= 0)
                        list.Add(LoadAsset(typeof(TextAsset), Path.Combine(path, Path.GetFileNameWithoutExtension(file))));
            return list.ToArray();
        }

        static Object LoadAsset(Type type, string path)
        {
            Object o;
            if (s_loaded.TryGetValue((path, type), out o))
                return o;
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                foreach (string ext in s_textExtensions)
                    if (File.Exists(file + ext))
                        o = new TextAsset(File.ReadAllText(file + ext));
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture))
                o = new Texture2D(64, 64, TextureFormat.ARGB32, false);
            else if (type == typeof(Sprite))
                o = Sprite.Create(new Texture2D(64, 64, TextureFormat.ARGB32, false) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Material))
                o = new Material();
            else if (type == typeof(AudioClip))
                o = new AudioClip();
            else if (type == typeof(Font))
                o = new Font();
            if (o != null)
                o.name = name;
            s_loaded[(path, type)] = o;
            return o;
        }

        internal static void Reset()
        {
            s_loaded.Clear();
        }
    }
}
