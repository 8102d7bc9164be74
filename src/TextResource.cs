using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's texts by key, read once from the English texts file in Resources (a JSON object of
/// key to text).
/// </summary>
public static class TextResource
{
    const string TEXTS_LOCATION = "texts/english";

    private static Dictionary<string, string> texts;

    /// <summary>
    /// The static constructor runs on first use, so the texts are loaded before any read.
    /// </summary>
    static TextResource()
    {
        texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>(TEXTS_LOCATION).text);
    }

    /// <summary>
    /// Returns the text for key, or the key itself when there is no text for it.
    /// </summary>
    public static string GetString(string key)
    {
        string text;
        if (texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>
    /// Fills the key's text with args as string.Format does. Numbers are written the English way
    /// (1.5, not 1,5) to match the texts.
    /// </summary>
    public static string GetStringFormat(string key, params object[] args)
    {
        return string.Format(CultureInfo.InvariantCulture, GetString(key), args);
    }
}
