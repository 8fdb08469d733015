using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character's hats: which are unlocked and which one it wears, kept in PlayerPrefs. A boss kill
/// unlocks a random locked hat when the character and customisation are active; that hat is remembered as
/// the last random unlock for the hat-unlocked screen.
/// </summary>
public class OmNomController : MonoBehaviour
{
    #region Constants

    private const string DEBUG_LOG_PREFIX = "[OmNomController] ";

    private const string PREFS_KEY_HAT_UNLOCKED = "OMNOM_HAT_UNLOCKED_";   // + hat type -> 1
    private const string PREFS_KEY_HAT_WORN = "OMNOM_HAT_WORN";            // hat type, INVALID for none

    #endregion

    #region Fields

    private static OmNomController _instance;
    private static Hat.eHatType _lastRandomUnlockedHatType = Hat.eHatType.INVALID;

    [SerializeField] private Hat[] _hats;

    #endregion

    #region Properties

    public static OmNomController _pInstance { get { return _instance; } }

    /// <summary>
    /// The hat the last boss kill unlocked, INVALID when none is waiting to be shown.
    /// </summary>
    public static Hat.eHatType _pLastRandomUnlockedHatType
    {
        get { return _lastRandomUnlockedHatType; }
        set { _lastRandomUnlockedHatType = value; }
    }

    public Hat[] _pHats { get { return _hats; } }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #endregion

    #region Public_Methods

    public Hat GetHatByType(Hat.eHatType hatType)
    {
        if (_hats == null || hatType == Hat.eHatType.INVALID)
        {
            return null;
        }

        for (int i = 0; i < _hats.Length; i++)
        {
            if (_hats[i] != null && _hats[i]._pHatType == hatType)
            {
                return _hats[i];
            }
        }

        return null;
    }

    public bool IsHatUnlocked(Hat.eHatType hatType)
    {
        return hatType != Hat.eHatType.INVALID && PlayerPrefs.GetInt(PREFS_KEY_HAT_UNLOCKED + hatType, 0) == 1;
    }

    public bool IsAnyHatUnlocked()
    {
        return GetUnlockedHatCount() > 0;
    }

    public int GetUnlockedHatCount()
    {
        int count = 0;
        if (_hats != null)
        {
            for (int i = 0; i < _hats.Length; i++)
            {
                if (_hats[i] != null && IsHatUnlocked(_hats[i]._pHatType))
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Puts an unlocked hat on the character (INVALID takes it off); a locked hat is refused.
    /// </summary>
    public void SetHat(Hat.eHatType hatType)
    {
        if (hatType != Hat.eHatType.INVALID && !IsHatUnlocked(hatType))
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "Cannot wear locked hat " + hatType);
            return;
        }

        PlayerPrefs.SetInt(PREFS_KEY_HAT_WORN, (int)hatType);
        PlayerPrefs.Save();

        Debug.Log(DEBUG_LOG_PREFIX + "Wearing hat " + hatType);
    }

    /// <summary>
    /// The boss-kill reward: when the character and customisation are active, unlocks a random locked hat,
    /// remembers it as the last random unlock and returns it. Returns INVALID (and leaves the boss
    /// reward to coins) when customisation is off or every hat is already unlocked.
    /// </summary>
    public Hat.eHatType UnlockRandomHat()
    {
        _lastRandomUnlockedHatType = Hat.eHatType.INVALID;

        if (GameData._pInstance == null || !GameData._pInstance._omNomActive || !GameData._pInstance._pCustomisationActive)
        {
            Debug.Log(DEBUG_LOG_PREFIX + "Customisation off: no hat unlocked");
            return Hat.eHatType.INVALID;
        }

        List<Hat.eHatType> locked = new List<Hat.eHatType>();
        if (_hats != null)
        {
            for (int i = 0; i < _hats.Length; i++)
            {
                if (_hats[i] != null && _hats[i]._pHatType != Hat.eHatType.INVALID && !IsHatUnlocked(_hats[i]._pHatType))
                {
                    locked.Add(_hats[i]._pHatType);
                }
            }
        }

        if (locked.Count == 0)
        {
            Debug.Log(DEBUG_LOG_PREFIX + "Every hat is unlocked already");
            return Hat.eHatType.INVALID;
        }

        Hat.eHatType hatType = locked[Random.Range(0, locked.Count)];

        PlayerPrefs.SetInt(PREFS_KEY_HAT_UNLOCKED + hatType, 1);
        PlayerPrefs.Save();

        _lastRandomUnlockedHatType = hatType;

        Debug.Log(DEBUG_LOG_PREFIX + "Hat unlocked: " + hatType);

        return hatType;
    }

    #endregion
}
