// Stand-in for the maker's Facades<T> registry: holds the one registered facade of each type.
using UnityEngine;

public static class Facades<T> where T : class
{
    const string DEBUG_LOG_PREFIX = "[Facades] ";

    static T _instance;

    public static T Instance { get { return _instance; } }

    #region Public_Methods

    public static void Register(T facade)
    {
        _instance = facade;
        Debug.Log(DEBUG_LOG_PREFIX + "Registered " + typeof(T).Name);
    }

    #endregion
}
