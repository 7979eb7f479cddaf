// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SResources : SSingleton<SResources>
{
    public static CAssetSprite m_spCloudBack;
    public static CAssetSprite m_spCloudFront;
    public static CAssetSprite m_spNewShip;
    public static CAssetSprite m_spCrashedShip;
    public static CAssetSprite m_spHalo;
    public static CAssetSprite m_spCrack;
    public static CAssetSprite m_spCrackDamage;
    public static CAssetSprite m_spElectricityLed;
    public static CAssetMaterial m_matLava;
    public static CAssetMaterial m_matWater;
    public static CAssetSprite GetSprite(string textureName, Rect rect) => default;
    public static CAssetSprite GetSprite(string textureName, string spriteName) => default;
    public static CAssetTexture GetTexture(string textureName, bool specialSurfacesTopWet = false) => default;
    public static CAssetMaterial GetMaterial(string materialName, string textureName) => default;
    public static string GetCachedText(string format, float arg1, float arg2 = 0) => default;
    public static string GetCachedTextLoc(string text, string arg1, string arg2, string arg3, string arg4, bool forceRegen) => default;
    public static string GetCachedTextLoc(string text, float arg1, float arg2, float arg3, float arg4, bool forceRegen) => default;
    public Texture GenerateTxSurfacesTopWet() => default;
    public void LoadSpritesheet(CAssetSprite sprite) { }
}
