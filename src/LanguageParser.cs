using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Get localized text per key.
/// </summary>

public static class LanguageParser
{
    /// <summary>
    /// Loaded lazily on first lookup and never reloaded, so a change of system language takes
    /// effect only on next launch.
    /// </summary>
    private static bool loaded = false;
    private static Dictionary<string, string> traductions = null;

    /// <summary>
    /// Get local text.
    /// </summary>
    /// <param name="baseText">English key to the localized text.</param>
    /// <returns>The localized text.</returns>
    public static string GetTraduction(string baseText)
    {
        Load();

        try
        {
            // Keys are lowercased on both sides, so lookup ignores case; a missing key throws and
            // falls through to the catch.
            return traductions[baseText.ToLower()];
        }
        catch
        {
            // Missing keys, or a null key, return the input unchanged, so untranslated text shows
            // as its English key.
            return baseText;
        }
    }

    private static void Load()
    {
        if (loaded)
            return;
        
        // read our traduction file
        TextAsset txt = (TextAsset)Resources.Load("language");
        XmlDocument document = new XmlDocument();
        document.LoadXml(txt.text);
        
        traductions = new Dictionary<string, string>();
        // Only the first node of the document is scanned; languages match the lowercased
        // SystemLanguage enum name, such as "french".
        LoadLanguage(document.FirstChild, Application.systemLanguage.ToString().ToLower());

        loaded = true;
    }

    private static void LoadLanguage(XmlNode document, string language)
    {
        foreach (XmlNode child in document.ChildNodes)
        {
            if (child.Name != "text")
                continue;

            foreach (XmlNode traduction in child.ChildNodes)
                // if parser contains the current system language
				if (traduction.Name == language)
                {
                    // Add throws on a duplicate value attribute, even one differing only in case,
                    // which aborts Load before loaded is set.
                    traductions.Add(child.Attributes["value"].Value.ToLower(), traduction.InnerText);
                    break;
                }
        }
    }
}
