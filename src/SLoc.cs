/*
 * Loads tab-separated localization files into one id-to-sentence dictionary and serves translated
 * text by id. ReloadLanguage picks the language from the in-game option, the Steam client language
 * and a forced override. It loads English first as a fallback, then the chosen language over it.
 * Each entry is a CSentence that keeps the raw text and, when the text has '{' placeholders, a
 * generated string formatted through SResources. ReprocessTexts regenerates every dynamic sentence
 * and refreshes item names.
 */
using UnityEngine;
using System.Collections.Generic;

public class SLoc : SSingleton<SLoc>
{
    string m_language = "english";
    /// <summary>
    /// Keyed by the first column of each file line. Later lines and later files overwrite earlier
    /// entries with the same id, and nothing here clears it, so ids from a previously loaded
    /// language stay until they are overwritten.
    /// </summary>
    Dictionary<string, CSentence> m_dico = new Dictionary<string, CSentence>();

    /// <summary>
    /// Flat pairs: each even index holds the language key used as the file name, and the following
    /// odd index holds its display name.
    /// </summary>
    public static string[] m_supportedLanguageNames =
    {
        "english", "English",
        "german", "German",
        "french", "French",
        "italian", "Italian",
        "spanish", "Spanish",
        "schinese", "Simplified Chinese",
        "russian", "Russian",
        "japanese", "Japanese",
        "finnish", "Finnish",
        "brazilian", "Portuguese-Brazil",
        "turkish", "Turkish",
        "dutch", "Dutch",
        "polish", "Polish",
    };

    /// <summary>
    /// A missing id logs a warning and yields "-" instead of throwing, so an unknown id shows on
    /// screen rather than failing.
    /// </summary>
    public static string GetText(string id, bool forceRegenDynamic = false, string arg1 = null, string arg2 = null, string arg3 = null, string arg4 = null)
    {
        CSentence sentence;
        Inst.m_dico.TryGetValue(id, out sentence);

        if (sentence != null)
            return sentence.GetText(forceRegenDynamic, arg1, arg2, arg3, arg4);
        else
        {
            Debug.LogWarning("Text '" + id + "' not found\n");
            return "-";
        }
    }
    /// <summary>
    /// Unused float arguments default to float.MinValue and are passed through to the sentence
    /// unchanged.
    /// </summary>
    public static string GetText(string id, bool forceRegenDynamic, float arg1, float arg2 = float.MinValue, float arg3 = float.MinValue, float arg4 = float.MinValue)
    {
        CSentence sentence;
        Inst.m_dico.TryGetValue(id, out sentence);

        if (sentence != null)
            return sentence.GetText(forceRegenDynamic, arg1, arg2, arg3, arg4);
        else
        {
            Debug.LogWarning("Text '" + id + "' not found\n");
            return "-";
        }
    }

    public static void ReloadLanguage()
    {
        Inst.ReloadLanguage_();
    }
    public static string GetLanguage()
    {
        return Inst.m_language;
    }
    public static void ReprocessTexts()
    {
        Inst.ReprocessTexts_();
    }
    internal Dictionary<string, CSentence> GetDico()
    {
        return m_dico;
    }
    protected override void OnInit()
    {
        ReloadLanguage();
    }

    /// <summary>
    /// Forcing regeneration without arguments rebuilds the cached text of every dynamic sentence.
    /// Items from index 1 then refresh their name and description from the current texts; index 0
    /// is skipped.
    /// </summary>
    void ReprocessTexts_()
    {

        var e = m_dico.GetEnumerator();
        while (e.MoveNext())
        {
            e.Current.Value.GetText(true);
        }

        for (int i = 1; i < GItems.Items.Count; i++)
        {
            GItems.Items[i].RefreshNameDesc();
        }
    }

    /// <summary>
    /// Each step can override the previous one, so a forced language wins over Steam, and Steam
    /// wins over the in-game option.
    /// </summary>
    void ReloadLanguage_()
    {
        m_language = SDataOptions.LanguageSelectedInGame;

        string steamLanguage = G.m_skipSteam ? null : Steamworks.SteamApps.GetCurrentGameLanguage();

        // Steam overrides only when its language differs from the one recorded last time. Storing
        // it in both options keeps the player's in-game choice on later launches until Steam's
        // language changes again.
        if (steamLanguage != null && steamLanguage != SDataOptions.LanguageSelectedInSteam)
        {
            Debug.Log("Steam language modified to " + steamLanguage);
            m_language = SDataOptions.LanguageSelectedInGame = SDataOptions.LanguageSelectedInSteam = steamLanguage;
        }

        if (G.m_languageForced != null)
            m_language = G.m_languageForced;

        // English loads first so that any id missing from the target file still resolves, and the
        // target file then overwrites the ids it has. A null language also takes this branch and
        // ends with English only.
        if (m_language != "english")
            LoadLanguage("english", true);

        if (m_language != null && m_language != string.Empty)
            LoadLanguage(m_language, false);

        Debug.Log("- Language loaded: " + m_language);
    }

    /// <summary>
    /// Column 0 is the id, column 2 the text and column 3 a status; column 1 is not read. For
    /// example "id1\tx\tHello\tOK" stores "Hello" under "id1" with no report. A missing file logs
    /// an error and leaves the dictionary unchanged.
    /// </summary>
    private void LoadLanguage(string language, bool isDefault)
    {
        string path = Application.streamingAssetsPath + "/localization/" + language + ".txt";

        if (!System.IO.File.Exists(path))
        {
            Debug.LogError("- Localization file " + path + " not found.\n");
            return;
        }

        string[] sentences = System.IO.File.ReadAllLines(path);

        SMisc.Assert(sentences.Length > 2);
        string error = string.Empty;
        for (int i = 0; i < sentences.Length; i++)
        {
            string sentence = sentences[i].Trim();
            if (sentence == string.Empty || sentence.StartsWith("//"))
                continue;

            string[] tokens = sentence.Split('\t');
            for (int j = 0; j < tokens.Length; j++)
            {
                tokens[j] = tokens[j].Trim();
            }

            // The line is reported and skipped, so an id keeps its English fallback text.
            if (tokens.Length < 4 || tokens[2].Length == 0)
            {
                // Laisse bosser quand pas encore traduit
                error += language + " localization missing on l" + (i + 1) + " : [" + sentence + "]\n";
                continue;
            }
            // A status other than OK is reported only for non-default languages, and the text is
            // still stored.
            if (tokens[3] != "OK" && !isDefault)
            {
                error += language + " localization has to be reworked on l" + (i + 1) + " : [" + sentence + "]\n";
            }

            m_dico[tokens[0]] = new CSentence(tokens[0], tokens[2]);
        }

        if (error != string.Empty)
        {
            Debug.LogWarning(error);
        }
    }

    /// <summary>
    /// m_textGenerated stays null for plain text and is non-null for text with placeholders, which
    /// is how GetText tells the two apart.
    /// </summary>
    internal class CSentence
    {
        public string m_id;
        public string m_textStatic;
        public string m_textGenerated;

        public CSentence(string id, string text)
        {
            m_id = id;
            // Turns the two-character sequence backslash-n from the file into a real line break.
            m_textStatic = text.Replace("\\n", "\n");

            // Precompute dynamic strings
            if (m_textStatic.IndexOf('{') >= 0)
            {
                m_textGenerated = string.Empty;
                // Precomputes with forced regeneration, so a cached string exists before the first
                // call with arguments.
                GetText(true);
            }
        }
        public string GetText(bool forceRegenDynamic, string arg1 = null, string arg2 = null, string arg3 = null, string arg4 = null)
        {
            if (m_textGenerated == null)
                return m_textStatic;

            m_textGenerated = SResources.GetCachedTextLoc(m_textStatic, arg1, arg2, arg3, arg4, forceRegenDynamic);
            // A '{' left in the result means a placeholder was not filled. Forced regeneration is
            // exempt because it passes no arguments.
            if (m_textGenerated.Contains("{") == true && forceRegenDynamic == false)
                Debug.LogWarning("Translation invalid for id " + m_id + " [" + m_textStatic + "] arg1=" + arg1 + " arg2=" + arg2 + " arg3=" + arg3 + " (" + m_textGenerated + ")\n");
            return m_textGenerated;
        }
        /// <summary>
        /// This overload has no plain-text shortcut and always goes through
        /// SResources.GetCachedTextLoc.
        /// </summary>
        public string GetText(bool forceRegenDynamic, float arg1, float arg2 = 0, float arg3 = 0, float arg4 = 0)
        {
            m_textGenerated = SResources.GetCachedTextLoc(m_textStatic, arg1, arg2, arg3, arg4, forceRegenDynamic);
            if (m_textGenerated.Contains("{") == true && forceRegenDynamic == false)
                Debug.LogWarning("Translation invalid for id " + m_id + " [" + m_textStatic + "] arg1=" + arg1 + " arg2=" + arg2 + " arg3=" + arg3 + " (" + m_textGenerated + ")\n");
            return m_textGenerated;
        }

    }
}
