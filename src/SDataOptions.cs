// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SpaceCraft;

public class SDataOptions : SSingleton<SDataOptions>
{
    public static SDataOptions.OptionInt ResX;
    public static SDataOptions.OptionInt ResY;
    public static SDataOptions.OptionInt AutosaveFrequency;
    public static SDataOptions.OptionBool Fullscreen;
    public static SDataOptions.OptionBool AntiAliasing;
    public static SDataOptions.OptionBool VSync;
    public static SDataOptions.OptionBool MouseLock;
    public static SDataOptions.OptionBool Music;
    public static SDataOptions.OptionBool Sound;
    public static SDataOptions.OptionBool DirectShortcut;
    public static SDataOptions.OptionFloat MusicVolume;
    public static SDataOptions.OptionFloat SoundVolume;
    public static string LanguageSelectedInGame { get; set; }
    public static string LanguageSelectedInSteam { get; set; }
    public static void SaveKeyBinding(SInputs.KeyBinding binding) { }
    public static void LoadKeyBinding(SInputs.KeyBinding binding) { }
    public bool HelpViewed { get; set; }
    public class OptionBool
    {
        public bool Value { get; set; }
    }
    public class OptionFloat
    {
        public float Value { get; set; }
    }
    public class OptionInt
    {
        public int Value { get; set; }
    }
}
