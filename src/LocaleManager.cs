using System.Collections.Generic;
using System;
using fastJSON;
using Object = UnityEngine.Object;

public class LocaleManager {

    /// <summary>
    /// Shared by all callers. It stays null until a locale file parses, and once it is set
    /// loadCurrentLocale returns without reloading.
    /// </summary>
    private static Dictionary<string, object> locale = null;

    public LocaleManager () { }

    /// <summary>
    /// If the localization dictionary hasn't been initialized, reads the current system language to load the appropriate locale file.
    /// </summary> 
    public static void loadCurrentLocale()
    {
        if (locale != null) return;

        // Get users language, and apply.
        if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.English)
        {
            loadLocale("en");
        }
        else
        {
            loadLocale("en");
        }
    }

    /// <summary>
    /// Loads the specified locale directory from Resources folder
    /// </summary> 
    public static void loadLocale(string locale_name)
    {
        bool success = false;
        UnityEngine.TextAsset file = (UnityEngine.TextAsset)UnityEngine.Resources.Load("locales/" + locale_name);

        // A missing resource for any other name retries with "en". The recursion stops there
        // because "en" never falls back again.
        if (file == null && locale_name != "en") { loadLocale("en"); return; }

        Dictionary<string, object> loadlocale = (Dictionary<string, object>)fastJSON.JsonParser.JsonDecode(file.text, ref success);

        // If parsing fails for "en", the previously loaded table is left in place.
        if (success == true)
            locale = loadlocale;
        else if (locale_name != "en")
        {
            loadLocale("en");
            return;
        }
    }

    //================================================	 
    // Get Literal 
    //================================================
    public static string getLiteral(string key, string lab1, string val1)
    {
        Dictionary<string, string> l = new Dictionary<string, string>();
        l.Add(lab1, val1);
        return getLiteral(key, l);
    }
    public static string getLiteral(string key, string lab1, string val1, string lab2, string val2)
    {
        Dictionary<string, string> l = new Dictionary<string, string>();
        l.Add(lab1, val1);
        l.Add(lab2, val2);
        return getLiteral(key, l);
    }
    /// <summary>
    /// Labels must differ, because Dictionary.Add throws on a repeated label.
    /// </summary>
    public static string getLiteral(string key, string lab1, string val1, string lab2, string val2, string lab3, string val3)
    {
        Dictionary<string, string> l = new Dictionary<string, string>();
        l.Add(lab1, val1);
        l.Add(lab2, val2);
        l.Add(lab3, val3);
        return getLiteral(key, l);
    }
    public static string getLiteral(string key)
    {
        return getLiteral(key, null);
    }

    /// <summary>
    ///  Returns the specificied key from the currently stored locale. 
    /// </summary>
    /// <param name="key"> The key for the localized string.</param>
    /// <param name="labels"> Key value pairs of tags to swap localized string.</param>
    /// <returns> The localized string</returns>
    public static string getLiteral(string key, Dictionary<string, string> labels)
    {
        // A locale must be loaded before this runs. Unknown keys come back as the key itself, so
        // untranslated text shows its key.
        if (!locale.ContainsKey(key)) return key;
        string literal = locale[key].ToString();

        if (literal == null) literal = key;

        if (labels != null)
        {
            // Each label replaces every "[label]" tag. For example, "Hi [name]" with name=Ann
            // gives "Hi Ann".
            foreach (string label in labels.Keys)
            {
                literal = literal.Replace("[" + label + "]", labels[label]);
            }
        }

        return literal;
    }
}
