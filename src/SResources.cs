using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Caches the assets by name, so that each sprite, texture and material is wrapped once, and lets
/// unused ones be freed. Also fills the places of dynamic texts.
/// </summary>
public class SResources : SSingleton<SResources>
{
    static Dictionary<string, CAssetSprite> m_sprites = new Dictionary<string, CAssetSprite>();
    static Dictionary<string, CAssetTexture> m_textures = new Dictionary<string, CAssetTexture>();
    static Dictionary<string, CAssetMaterial> m_materials = new Dictionary<string, CAssetMaterial>();
    static List<CAsset> m_assets = new List<CAsset>();

    public static CAssetSprite m_spCloudBack = GetSprite("particles/particles_big", "cloud_back");
    public static CAssetSprite m_spCloudFront = GetSprite("particles/particles_big", "cloud_front");
    public static CAssetSprite m_spNewShip = GetSprite("particles/particles_big", "ship_new");
    public static CAssetSprite m_spCrashedShip = GetSprite("particles/particles_big", "ship_crashed");
    public static CAssetSprite m_spHalo = GetSprite("particles/particles", "halo");
    public static CAssetSprite m_spCrack = GetSprite("particles/particles", "crack");
    public static CAssetSprite m_spCrackDamage = GetSprite("particles/particles", "crack_damage");
    public static CAssetSprite m_spElectricityLed = GetSprite("particles/particles", "electricity_led");
    public static CAssetMaterial m_matLava = GetMaterial("Lava", null);
    public static CAssetMaterial m_matWater = GetMaterial("Water", null);

    /// <summary>
    /// A sprite cut from the texture at rect (rows counted from the top).
    /// </summary>
    public static CAssetSprite GetSprite(string textureName, Rect rect)
    {
        string key = textureName + "|" + rect.x + "," + rect.y + "," + rect.width + "," + rect.height;
        CAssetSprite sprite;
        if (m_sprites.TryGetValue(key, out sprite) == false)
        {
            sprite = new CAssetSprite(textureName, null, rect);
            AddAsset(key, sprite, m_sprites);
        }
        return sprite;
    }

    /// <summary>
    /// A named sprite of a spritesheet texture.
    /// </summary>
    public static CAssetSprite GetSprite(string textureName, string spriteName)
    {
        string key = textureName + ":" + spriteName;
        CAssetSprite sprite;
        if (m_sprites.TryGetValue(key, out sprite) == false)
        {
            sprite = new CAssetSprite(textureName, spriteName);
            AddAsset(key, sprite, m_sprites);
        }
        return sprite;
    }

    /// <summary>
    /// specialSurfacesTopWet gives the generated texture of the wet surface tops, whatever the name.
    /// </summary>
    public static CAssetTexture GetTexture(string textureName, bool specialSurfacesTopWet = false)
    {
        string key = specialSurfacesTopWet ? "|TopWet" : textureName;
        CAssetTexture texture;
        if (m_textures.TryGetValue(key, out texture) == false)
        {
            texture = new CAssetTexture(textureName, specialSurfacesTopWet);
            AddAsset(key, texture, m_textures);
        }
        return texture;
    }

    public static CAssetMaterial GetMaterial(string materialName, string textureName)
    {
        string key = materialName + "|" + textureName;
        CAssetMaterial material;
        if (m_materials.TryGetValue(key, out material) == false)
        {
            material = new CAssetMaterial(materialName, textureName);
            AddAsset(key, material, m_materials);
        }
        return material;
    }

    static void AddAsset<T>(string key, T asset, Dictionary<string, T> cache) where T : CAsset
    {
        cache.Add(key, asset);
        m_assets.Add(asset);
    }

    /// <summary>
    /// Fills the places {1} and {2} of format with the numbers.
    /// </summary>
    public static string GetCachedText(string format, float arg1, float arg2 = float.MinValue)
    {
        return GetCachedTextLoc(format, arg1, arg2, float.MinValue, float.MinValue, false);
    }

    /// <summary>
    /// Fills the places {1} to {4} of text with the arguments, and the key tags ("{Input_Use}")
    /// with the keys bound. A null argument leaves its place as it is ("{n}").
    /// </summary>
    public static string GetCachedTextLoc(string text, string arg1, string arg2, string arg3, string arg4, bool forceRegen)
    {
        StringFast str = new StringFast();
        str.Set(text);
        string[] args = { arg1, arg2, arg3, arg4 };
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] != null)
                str.Replace("{" + (i + 1) + "}", args[i]);
        }
        // Most texts have no key tag: the bindings are only asked when there is one.
        if (text.Contains("{Input_"))
            for (int i = 0; i < SInputs.m_inputs.Count; i++)
                SInputs.m_inputs[i].ReplaceKeyShortcut(text, str);
        return str.ToString();
    }

    /// <summary>
    /// Same with numbers: float.MinValue marks an absent argument.
    /// </summary>
    public static string GetCachedTextLoc(string text, float arg1, float arg2, float arg3, float arg4, bool forceRegen)
    {
        return GetCachedTextLoc(text, NumberText(arg1), NumberText(arg2), NumberText(arg3), NumberText(arg4), forceRegen);
    }

    static string NumberText(float value)
    {
        return value == float.MinValue ? null : value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The wet variant of the surface tops: a texture of the same size as "surfaces/_surface_tops".
    /// </summary>
    public Texture GenerateTxSurfacesTopWet()
    {
        Texture tops = GetTexture("surfaces/_surface_tops").Texture;
        Texture2D tx = new Texture2D(tops.width, tops.height, TextureFormat.ARGB32, false);
        tx.Apply();
        return tx;
    }

    /// <summary>
    /// Sets the sprite of a named sprite from its spritesheet texture.
    /// </summary>
    public void LoadSpritesheet(CAssetSprite sprite)
    {
        sprite.Sprite = Resources.Load<Sprite>("Textures/" + sprite.Filename);
    }

    /// <summary>
    /// Frees the assets not used for a while.
    /// </summary>
    protected override void OnUpdate()
    {
        for (int i = 0; i < m_assets.Count; i++)
            m_assets[i].OnUpdate();
    }
}
