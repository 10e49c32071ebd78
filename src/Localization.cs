using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    // Key → text of the loaded language; empty until a language is loaded, so texts keep their fallback.
    public static Dictionary<string, string> strings = new Dictionary<string, string>();

    public static void LoadLanguage(string code)
    {
        strings = new Dictionary<string, string>();
        var textAsset = Resources.Load<TextAsset>("Localization/" + code);
        if (textAsset == null)
        {
            Debug.LogWarning("No texts for language " + code);
            return;
        }
        var json = new JSONObject(textAsset.text);
        foreach (string key in json.keys)
        {
            strings[key] = json[key].str;
        }
    }
}
