using System;
using System.Globalization;
using PaperPlaneTools;
using UnityEngine;

/// <summary>
/// The daily missions: one per mission type, counted from the game's events (enemies defeated,
/// nommies bought), claimed for coins once complete, and started afresh each UTC day.
/// Counts, claims and the day are kept in PlayerPrefs.
/// </summary>
public class ControllerDailyMissions : MonoBehaviour
{
    public enum eDmType
    {
        KILL_ENEMIES,
        BUY_NOMMIES,
    }

    #region Constants

    private const string DEBUG_LOG_PREFIX = "[ControllerDailyMissions] ";

    private const string PREFS_KEY_DAY = "CDM_DAY";             // yyyyMMdd of the missions' day
    private const string PREFS_KEY_COUNT = "CDM_COUNT_";        // + mission type
    private const string PREFS_KEY_CLAIMED = "CDM_CLAIMED_";    // + mission type

    #endregion

    #region Fields

    private static ControllerDailyMissions _instance;

    [SerializeField] private DailyMission[] _missions;

    #endregion

    #region Properties

    public static ControllerDailyMissions _pInstance { get { return _instance; } }

    /// <summary>
    /// How many missions run each day (one per type that has data).
    /// </summary>
    public static int _pNumDailyMissionsActive
    {
        get
        {
            if (_instance == null || _instance._missions == null)
            {
                return 0;
            }

            return Mathf.Min(_instance._missions.Length, Enum.GetValues(typeof(eDmType)).Length);
        }
    }

    private static string Today { get { return InternetTime._pFallbackNow.ToString("yyyyMMdd", CultureInfo.InvariantCulture); } }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
        CheckNewDay();
    }

    private void OnEnable()
    {
        ActorLogicEnemy._OnEnemyKilled += OnEnemyKilled;
        ShopSlot._OnNomShopPurchaseAny += OnNomPurchased;
    }

    private void OnDisable()
    {
        ActorLogicEnemy._OnEnemyKilled -= OnEnemyKilled;
        ShopSlot._OnNomShopPurchaseAny -= OnNomPurchased;
    }

    private void Update()
    {
        CheckNewDay();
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

    public DailyMission GetMission(eDmType type)
    {
        int index = (int)type;
        if (_missions == null || index < 0 || index >= _pNumDailyMissionsActive)
        {
            return null;
        }

        return _missions[index];
    }

    public int GetMissionCount(eDmType type)
    {
        return PlayerPrefs.GetInt(PREFS_KEY_COUNT + type, 0);
    }

    public bool GetMissionComplete(eDmType type)
    {
        DailyMission mission = GetMission(type);
        return mission != null && GetMissionCount(type) >= mission._pTarget;
    }

    public bool GetMissionClaimed(eDmType type)
    {
        return PlayerPrefs.GetInt(PREFS_KEY_CLAIMED + type, 0) == 1;
    }

    /// <summary>
    /// Pays a complete, unclaimed mission's coins and marks it claimed; false when it cannot be claimed.
    /// </summary>
    public bool ClaimMission(eDmType type)
    {
        DailyMission mission = GetMission(type);
        if (mission == null || !GetMissionComplete(type) || GetMissionClaimed(type))
        {
            return false;
        }

        PlayerPrefs.SetInt(PREFS_KEY_CLAIMED + type, 1);
        PlayerPrefs.Save();

        ControllerCurrency.CoinsAdd(mission._pRewardCoins, eEventReasonCurrencySoftGain.GAMEPLAY, eEventCurrencyType.FREE);

        Debug.Log(DEBUG_LOG_PREFIX + "Mission claimed: " + type + " for " + mission._pRewardCoins + " coins");
        return true;
    }

    /// <summary>
    /// Adds to a mission's count for today (stops at its target).
    /// </summary>
    public void AddProgress(eDmType type, int amount)
    {
        DailyMission mission = GetMission(type);
        if (mission == null || amount <= 0)
        {
            return;
        }

        CheckNewDay();

        int target = mission._pTarget;
        int before = GetMissionCount(type);
        if (before >= target)
        {
            return;
        }

        int after = Mathf.Min(before + amount, target);
        PlayerPrefs.SetInt(PREFS_KEY_COUNT + type, after);

        if (after >= target)
        {
            PlayerPrefs.Save();
            Debug.Log(DEBUG_LOG_PREFIX + "Mission complete: " + type);
        }
    }

    #endregion

    #region Private_Methods

    /// <summary>
    /// On a new day every mission starts again from nothing.
    /// </summary>
    private void CheckNewDay()
    {
        string today = Today;
        if (PlayerPrefs.GetString(PREFS_KEY_DAY, string.Empty) == today)
        {
            return;
        }

        foreach (eDmType type in Enum.GetValues(typeof(eDmType)))
        {
            PlayerPrefs.DeleteKey(PREFS_KEY_COUNT + type);
            PlayerPrefs.DeleteKey(PREFS_KEY_CLAIMED + type);
        }

        PlayerPrefs.SetString(PREFS_KEY_DAY, today);
        PlayerPrefs.Save();

        Debug.Log(DEBUG_LOG_PREFIX + "New day of missions: " + today);
    }

    /// <summary>
    /// Kills with no killer (-1: enemies swept away when a level ends) are not the player's.
    /// </summary>
    private void OnEnemyKilled(int killerId)
    {
        if (killerId < 0)
        {
            return;
        }

        AddProgress(eDmType.KILL_ENEMIES, 1);
    }

    private void OnNomPurchased(int index)
    {
        AddProgress(eDmType.BUY_NOMMIES, 1);
    }

    #endregion
}
