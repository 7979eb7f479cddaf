/*
 * Each setting is a static wrapper object that pairs a PlayerPrefs key with a default, typed as
 * bool, float or int; a few string and bool properties repeat the same pattern by hand. Since
 * nothing is cached, two wrappers given one key would always agree, and the default comes back
 * until the first assignment. Key bindings are stored as one key per slot and are written or read
 * only when SaveKeyBinding or LoadKeyBinding is called. HelpViewed is the one instance property,
 * so it is reached through the singleton.
 */
using UnityEngine;

/// <summary>
/// Player options, each kept in PlayerPrefs under its own key (the option's name), read back at
/// every use and saved at every change.
/// </summary>
public class SDataOptions : SSingleton<SDataOptions>
{
    /// <summary>
    /// A bool kept as an int: true is written as 1, and reading treats any nonzero stored value as
    /// true.
    /// </summary>
    public class OptionBool
    {
        string m_key;
        bool m_default;

        public OptionBool(string key, bool defaultValue)
        {
            m_key = key;
            m_default = defaultValue;
        }

        public bool Value
        {
            get { return PlayerPrefs.GetInt(m_key, m_default ? 1 : 0) != 0; }
            // Every assignment calls PlayerPrefs.Save, so setting a value repeatedly, for example
            // each frame from a slider, writes to disk each time.
            set { PlayerPrefs.SetInt(m_key, value ? 1 : 0); PlayerPrefs.Save(); }
        }
    }

    public class OptionFloat
    {
        string m_key;
        float m_default;

        public OptionFloat(string key, float defaultValue)
        {
            m_key = key;
            m_default = defaultValue;
        }

        public float Value
        {
            // PlayerPrefs.GetFloat returns m_default only while the key has never been set; once a
            // value is written, the stored value wins even if the default here changes.
            get { return PlayerPrefs.GetFloat(m_key, m_default); }
            set { PlayerPrefs.SetFloat(m_key, value); PlayerPrefs.Save(); }
        }
    }

    public class OptionInt
    {
        string m_key;
        int m_default;

        public OptionInt(string key, int defaultValue)
        {
            m_key = key;
            m_default = defaultValue;
        }

        public int Value
        {
            get { return PlayerPrefs.GetInt(m_key, m_default); }
            set { PlayerPrefs.SetInt(m_key, value); PlayerPrefs.Save(); }
        }
    }

    // Display (a negative resolution means "not chosen yet": the launcher takes the monitor's).
    public static OptionInt ResX = new OptionInt("ResX", -1);
    public static OptionInt ResY = new OptionInt("ResY", -1);
    public static OptionBool Fullscreen = new OptionBool("Fullscreen", true);
    public static OptionBool AntiAliasing = new OptionBool("AntiAliasing", true);
    public static OptionBool VSync = new OptionBool("VSync", true);

    // Game.
    public static OptionBool MouseLock = new OptionBool("MouseLock", false);
    public static OptionBool DirectShortcut = new OptionBool("DirectShortcut", false);
    // Index in the options' list "0".."3".
    public static OptionInt AutosaveFrequency = new OptionInt("AutosaveFrequency", 1);

    // Audio.
    public static OptionBool Music = new OptionBool("Music", true);
    public static OptionFloat MusicVolume = new OptionFloat("MusicVolume", 1f);
    public static OptionBool Sound = new OptionBool("Sound", true);
    public static OptionFloat SoundVolume = new OptionFloat("SoundVolume", 1f);

    public static string LanguageSelectedInGame
    {
        get { return PlayerPrefs.GetString("LanguageSelectedInGame", "english"); }
        set { PlayerPrefs.SetString("LanguageSelectedInGame", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// The store client's language when it was last seen (empty before).
    /// </summary>
    public static string LanguageSelectedInSteam
    {
        get { return PlayerPrefs.GetString("LanguageSelectedInSteam", string.Empty); }
        set { PlayerPrefs.SetString("LanguageSelectedInSteam", value); PlayerPrefs.Save(); }
    }

    public bool HelpViewed
    {
        get { return PlayerPrefs.GetInt("HelpViewed", 0) != 0; }
        set { PlayerPrefs.SetInt("HelpViewed", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    //----------------------------------------------------------------------
    // Key bindings: "Input_<name>_<slot>" holds the KeyCode of each slot (e.g. "Input_Down_0").
    static string GetKeyBindingKey(SInputs.KeyBinding binding, int slot)
    {
        return "Input_" + binding.m_name + "_" + slot;
    }

    public static void SaveKeyBinding(SInputs.KeyBinding binding)
    {
        // Writes every slot, then saves once after the loop rather than once per slot.
        for (int i = 0; i < binding.m_keyCodes.Length; i++)
            PlayerPrefs.SetInt(GetKeyBindingKey(binding, i), (int)binding.m_keyCodes[i]);
        PlayerPrefs.Save();
    }

    public static void LoadKeyBinding(SInputs.KeyBinding binding)
    {
        // Each slot's current KeyCode is the fallback, so a slot never saved keeps what the
        // binding already holds. With two slots and only slot 0 stored, slot 1 is left unchanged.
        for (int i = 0; i < binding.m_keyCodes.Length; i++)
            binding.m_keyCodes[i] = (KeyCode)PlayerPrefs.GetInt(GetKeyBindingKey(binding, i), (int)binding.m_keyCodes[i]);
    }
}
