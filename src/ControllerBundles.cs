using System;
using System.Globalization;
using PaperPlaneTools;
using UnityEngine;

/// <summary>
/// Decides which bundle offers are live. The level bundle is the one for the highest forest level
/// reached; it runs for a set number of hours from the moment it is first offered. The welcome
/// bundle runs from the first start; if it runs out unbought the "even better" second welcome bundle
/// follows for the same time. Bought bundles are removed for good. Start times and removals are kept
/// in PlayerPrefs.
/// </summary>
public class ControllerBundles : MonoBehaviour
{
    public enum eBundleItem
    {
        GEMS,
        REGULAR_GIFT,
        PREMIUM_GIFT,
        DAILY_GIFT,
        EARNINGS,
        NO_ADS,
    }

    #region Constants

    private const string DEBUG_LOG_PREFIX = "[ControllerBundles] ";

    private const string PREFS_KEY_REMOVED = "CBUN_REMOVED_";           // + product id -> 1 once bought
    private const string PREFS_KEY_LEVEL_START = "CBUN_LEVEL_START_";   // + product id -> UTC ticks first offered
    private const string PREFS_KEY_WELCOME1_START = "CBUN_WELCOME1_START";
    private const string PREFS_KEY_WELCOME2_START = "CBUN_WELCOME2_START";

    private const string NO_TIME_LEFT = "00:00:00";

    #endregion

    #region Fields

    private static ControllerBundles _instance;

    private Bundle _currentLevelBundle;
    private Bundle _currentWelcomeBundle;
    private DateTime _currentWelcomeBundleExpiry;

    public event Action _OnWelcomeBundleExpired;

    #endregion

    #region Properties

    public static ControllerBundles _pInstance { get { return _instance; } }

    public Bundle _pCurrentLevelBundle { get { return _currentLevelBundle; } }
    public Bundle _pCurrentWelcomeBundle { get { return _currentWelcomeBundle; } }

    /// <summary>
    /// Time left on the current welcome bundle as "hh:mm:ss" ("00:00:00" when there is none).
    /// </summary>
    public static string _pTimeTillWelcomeExpire
    {
        get
        {
            if (_instance == null || _instance._currentWelcomeBundle == null)
            {
                return NO_TIME_LEFT;
            }

            return FormatTimeLeft(_instance._currentWelcomeBundleExpiry - Now);
        }
    }

    private static DateTime Now { get { return InternetTime._pFallbackNow; } }

    private static BundleData Data
    {
        get { return GameData._pInstance != null ? GameData._pInstance._bundles : null; }
    }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        RefreshBundles();
    }

    private void Update()
    {
        RefreshBundles();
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

    /// <summary>
    /// Time left on a level bundle as "hh:mm:ss", counted from when it was first offered.
    /// </summary>
    public static string GetLevelBundleExpiryTime(Bundle bundle)
    {
        if (bundle == null || Data == null)
        {
            return NO_TIME_LEFT;
        }

        DateTime start;
        if (!TryGetTime(PREFS_KEY_LEVEL_START + bundle._pProductId, out start))
        {
            // not offered yet, so its whole time is still to come
            return FormatTimeLeft(TimeSpan.FromHours(Data._pLevelBundleDurationHours));
        }

        return FormatTimeLeft(start.AddHours(Data._pLevelBundleDurationHours) - Now);
    }

    /// <summary>
    /// Removes a bought bundle for good, so it is never offered again.
    /// </summary>
    public void RemoveBundle(string productId)
    {
        if (string.IsNullOrEmpty(productId))
        {
            return;
        }

        Debug.Log(DEBUG_LOG_PREFIX + "Removing bundle " + productId);

        PlayerPrefs.SetInt(PREFS_KEY_REMOVED + productId, 1);
        PlayerPrefs.Save();

        RefreshBundles();
    }

    public bool IsBundleRemoved(string productId)
    {
        return !string.IsNullOrEmpty(productId) && PlayerPrefs.GetInt(PREFS_KEY_REMOVED + productId, 0) == 1;
    }

    #endregion

    #region Private_Methods

    private void RefreshBundles()
    {
        BundleData data = Data;
        if (data == null)
        {
            _currentLevelBundle = null;
            _currentWelcomeBundle = null;
            return;
        }

        RefreshLevelBundle(data);
        RefreshWelcomeBundle(data);
    }

    /// <summary>
    /// The bundle of the highest forest level reached is the candidate; once bought or run out there
    /// is no level bundle until the next one is reached.
    /// </summary>
    private void RefreshLevelBundle(BundleData data)
    {
        Bundle candidate = null;
        Bundle[] bundles = data._pLevelBundlesInGame;
        int level = ControllerLevel._pLevelCurrent;

        if (bundles != null)
        {
            for (int i = 0; i < bundles.Length; i++)
            {
                if (bundles[i] == null || bundles[i]._pForestLevel > level)
                {
                    continue;
                }

                if (candidate == null || bundles[i]._pForestLevel > candidate._pForestLevel)
                {
                    candidate = bundles[i];
                }
            }
        }

        if (candidate != null && IsBundleRemoved(candidate._pProductId))
        {
            candidate = null;
        }

        if (candidate != null)
        {
            string key = PREFS_KEY_LEVEL_START + candidate._pProductId;
            DateTime start;
            if (!TryGetTime(key, out start))
            {
                start = Now;
                SetTime(key, start);
                Debug.Log(DEBUG_LOG_PREFIX + "Level bundle offered: " + candidate._pProductId);
            }

            DateTime expiry = start.AddHours(data._pLevelBundleDurationHours);
            if (Now >= expiry)
            {
                candidate = null;
            }
        }

        if (candidate != _currentLevelBundle && candidate == null && _currentLevelBundle != null)
        {
            Debug.Log(DEBUG_LOG_PREFIX + "Level bundle ended: " + _currentLevelBundle._pProductId);
        }

        _currentLevelBundle = candidate;
    }

    /// <summary>
    /// Welcome bundle 1 from the first start; when it runs out unbought, welcome bundle 2 from that
    /// moment; then none. Running out of the current one fires _OnWelcomeBundleExpired.
    /// </summary>
    private void RefreshWelcomeBundle(BundleData data)
    {
        Bundle previous = _currentWelcomeBundle;
        Bundle current = null;
        DateTime expiry = DateTime.MinValue;
        TimeSpan duration = TimeSpan.FromHours(data._pWelcomeBundleDurationHours);

        Bundle first = data._pWelcomeBundle1InGame;
        Bundle second = data._pWelcomeBundle2InGame;

        if (first != null && !IsBundleRemoved(first._pProductId))
        {
            DateTime start1;
            if (!TryGetTime(PREFS_KEY_WELCOME1_START, out start1))
            {
                start1 = Now;
                SetTime(PREFS_KEY_WELCOME1_START, start1);
                Debug.Log(DEBUG_LOG_PREFIX + "Welcome bundle offered: " + first._pProductId);
            }

            DateTime expiry1 = start1 + duration;
            if (Now < expiry1)
            {
                current = first;
                expiry = expiry1;
            }
            else if (second != null && !IsBundleRemoved(second._pProductId))
            {
                // the second offer starts when the first ran out
                DateTime start2;
                if (!TryGetTime(PREFS_KEY_WELCOME2_START, out start2))
                {
                    start2 = expiry1;
                    SetTime(PREFS_KEY_WELCOME2_START, start2);
                }

                DateTime expiry2 = start2 + duration;
                if (Now < expiry2)
                {
                    current = second;
                    expiry = expiry2;
                }
            }
        }

        _currentWelcomeBundle = current;
        _currentWelcomeBundleExpiry = expiry;

        // a bundle that was on offer and was not bought has run out
        if (previous != null && previous != current && !IsBundleRemoved(previous._pProductId))
        {
            Debug.Log(DEBUG_LOG_PREFIX + "Welcome bundle expired: " + previous._pProductId);

            if (_OnWelcomeBundleExpired != null)
            {
                _OnWelcomeBundleExpired();
            }
        }
    }

    private static bool TryGetTime(string key, out DateTime time)
    {
        time = DateTime.MinValue;
        string stored = PlayerPrefs.GetString(key, string.Empty);
        long ticks;
        if (string.IsNullOrEmpty(stored) || !long.TryParse(stored, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
        {
            return false;
        }

        time = new DateTime(ticks, DateTimeKind.Utc);
        return true;
    }

    private static void SetTime(string key, DateTime time)
    {
        PlayerPrefs.SetString(key, time.Ticks.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    private static string FormatTimeLeft(TimeSpan left)
    {
        if (left <= TimeSpan.Zero)
        {
            return NO_TIME_LEFT;
        }

        return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    #endregion
}
