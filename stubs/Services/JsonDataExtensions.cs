// Stand-in for the maker's LitJson helpers: Contains, TryGet and TryGetString on JsonData (global namespace, as Nomball.cs calls them without importing any).
using LitJson;

public static class JsonDataExtensions
{
    #region Public_Methods

    /// <summary>
    /// True when data is an object that has key.
    /// </summary>
    public static bool Contains(this JsonData data, string key)
    {
        return data != null && data.IsObject && key != null && data.ContainsKey(key);
    }

    /// <summary>
    /// The value under key when it is of that JSON type, else null.
    /// </summary>
    public static JsonData TryGet(this JsonData data, string key, JsonType type)
    {
        if (!data.Contains(key))
            return null;

        JsonData value = data[key];
        return value != null && value.GetJsonType() == type ? value : null;
    }

    /// <summary>
    /// The string under key, or defaultValue when there is no string there.
    /// </summary>
    public static string TryGetString(this JsonData data, string key, string defaultValue)
    {
        JsonData value = data.TryGet(key, JsonType.String);
        return value != null ? (string)value : defaultValue;
    }

    #endregion
}
