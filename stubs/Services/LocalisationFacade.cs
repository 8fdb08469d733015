// Stand-in for the maker's localisation service: looks keys up in the game's string table, Data/Strings.json beside the game.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class LocalisationFacade
{
    const string DEBUG_LOG_PREFIX = "[LocalisationFacade] ";

    static LocalisationFacade _instance;

    readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
    readonly HashSet<string> _missingKeysLogged = new HashSet<string>();

    public static LocalisationFacade Instance
    {
        get
        {
            if (_instance == null)
                _instance = new LocalisationFacade();
            return _instance;
        }
    }

    LocalisationFacade()
    {
        LoadStrings(Path.Combine(AppContext.BaseDirectory, "Data", "Strings.json"));
    }

    #region Public_Methods

    /// <summary>
    /// The text of key; a key the table lacks comes back as itself (with one warning per key).
    /// </summary>
    public string GetString(string key)
    {
        string text;
        if (key != null && _strings.TryGetValue(key, out text))
            return text;

        if (_missingKeysLogged.Add(key ?? string.Empty))
            Debug.LogWarning(DEBUG_LOG_PREFIX + "No string for key " + key);
        return key;
    }

    #endregion

    #region Private_Methods

    void LoadStrings(string path)
    {
        JsonData table = JsonFiles.ReadObject(path, DEBUG_LOG_PREFIX, "No string table at " + path);
        if (table == null)
            return;

        foreach (string key in table.Keys)
        {
            JsonData text = table[key];
            if (text != null && text.IsString)
                _strings[key] = (string)text;
        }
        Debug.Log(DEBUG_LOG_PREFIX + "Loaded " + _strings.Count + " strings from " + path);
    }

    #endregion
}
