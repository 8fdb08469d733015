using System;
using UnityEngine;

/// <summary>
/// Achievement progress: counts of what the achievements measure (enemies and bosses defeated,
/// nommies bought, kept in PlayerPrefs) and, read live, the level reached and the hats unlocked.
/// An achievement is complete once its type's count reaches its own count (1 for a one-off), and
/// its claim pays its coins once.
/// </summary>
public class ControllerAchievements : MonoBehaviour
{
    public enum eAchievementType
    {
        KILL_ENEMIES,
        KILL_BOSSES,
        BUY_NOMMIES,
        REACH_LEVEL,
        UNLOCK_HATS,
    }

    #region Constants

    private const string DEBUG_LOG_PREFIX = "[ControllerAchievements] ";

    private const string PREFS_KEY_STAT = "CACH_STAT_";         // + achievement type -> count so far
    private const string PREFS_KEY_CLAIMED = "CACH_CLAIMED_";   // + achievement index -> 1

    #endregion

    #region Fields

    private static ControllerAchievements _instance;

    #endregion

    #region Properties

    public static ControllerAchievements _pInstance { get { return _instance; } }

    public int _pNumAchievements
    {
        get
        {
            if (GameData._pInstance == null || GameData._pInstance._achievements == null)
            {
                return 0;
            }

            return GameData._pInstance._achievements.Length;
        }
    }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
    }

    private void OnEnable()
    {
        ActorLogicEnemy._OnEnemyKilled += OnEnemyKilled;
        ActorLogicEnemy._OnBossKilled += OnBossKilled;
        ShopSlot._OnNomShopPurchaseAny += OnNomPurchased;
    }

    private void OnDisable()
    {
        ActorLogicEnemy._OnEnemyKilled -= OnEnemyKilled;
        ActorLogicEnemy._OnBossKilled -= OnBossKilled;
        ShopSlot._OnNomShopPurchaseAny -= OnNomPurchased;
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
    /// The achievement at index, or null when there is none.
    /// </summary>
    public Achievement GetAchievement(int index)
    {
        return GameData._pInstance != null ? GameData._pInstance.GetAchievement(index) : null;
    }

    /// <summary>
    /// Progress towards achievement index, capped at its count (at 1 for a one-off).
    /// </summary>
    public int GetAchievementCount(int index)
    {
        Achievement achievement = GetAchievement(index);
        if (achievement == null)
        {
            return 0;
        }

        return Mathf.Min(GetStat(achievement._pAchievementType), achievement._pTarget);
    }

    public bool GetAchievementComplete(int index)
    {
        Achievement achievement = GetAchievement(index);
        return achievement != null && GetStat(achievement._pAchievementType) >= achievement._pTarget;
    }

    public bool GetAchievementClaimed(int index)
    {
        return PlayerPrefs.GetInt(PREFS_KEY_CLAIMED + index, 0) == 1;
    }

    /// <summary>
    /// Pays a complete, unclaimed achievement's coins and marks it claimed; false when it cannot be
    /// claimed.
    /// </summary>
    public bool ClaimAchievement(int index)
    {
        Achievement achievement = GetAchievement(index);
        if (achievement == null || !GetAchievementComplete(index) || GetAchievementClaimed(index))
        {
            return false;
        }

        PlayerPrefs.SetInt(PREFS_KEY_CLAIMED + index, 1);
        PlayerPrefs.Save();

        ControllerCurrency.CoinsAdd(achievement._pRewardCoins, eEventReasonCurrencySoftGain.GAMEPLAY, eEventCurrencyType.FREE);

        Debug.Log(DEBUG_LOG_PREFIX + "Achievement " + index + " claimed for " + achievement._pRewardCoins + " coins");
        return true;
    }

    /// <summary>
    /// The count of what the type measures, so far.
    /// </summary>
    public int GetStat(eAchievementType type)
    {
        switch (type)
        {
            case eAchievementType.REACH_LEVEL:
                return ControllerLevel._pLevelCurrent;

            case eAchievementType.UNLOCK_HATS:
                return OmNomController._pInstance != null ? OmNomController._pInstance.GetUnlockedHatCount() : 0;

            default:
                return PlayerPrefs.GetInt(PREFS_KEY_STAT + type, 0);
        }
    }

    #endregion

    #region Private_Methods

    private void AddStat(eAchievementType type, int amount)
    {
        int count = PlayerPrefs.GetInt(PREFS_KEY_STAT + type, 0) + amount;
        PlayerPrefs.SetInt(PREFS_KEY_STAT + type, count);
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

        AddStat(eAchievementType.KILL_ENEMIES, 1);
    }

    private void OnBossKilled(int killerId)
    {
        AddStat(eAchievementType.KILL_BOSSES, 1);
        PlayerPrefs.Save();
    }

    private void OnNomPurchased(int index)
    {
        AddStat(eAchievementType.BUY_NOMMIES, 1);
        PlayerPrefs.Save();
    }

    #endregion
}
