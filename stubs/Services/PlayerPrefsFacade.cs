// Stand-in for the maker's PlayerPrefsFacade: passes the calls on to UnityEngine.PlayerPrefs (which the engine stand-in saves to a file).
using UnityEngine;

public class PlayerPrefsFacade
{
    static PlayerPrefsFacade _instance;

    public static PlayerPrefsFacade _pInstance
    {
        get
        {
            if (_instance == null)
                _instance = new PlayerPrefsFacade();
            return _instance;
        }
    }

    #region Public_Methods

    public int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public void Save()
    {
        PlayerPrefs.Save();
    }

    #endregion
}
