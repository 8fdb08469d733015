using System;
using System.Globalization;
using GameDefines;
using PaperPlaneTools;
using UnityEngine;

/// <summary>
/// The board's running totals (fruit eaten, bosses killed; saved), the time the shop's free video
/// was last used (saved), the payout of an opened treasure chest, and what a boss kill leads to: the
/// hat-unlocked popup, with the level transition held until the popup lets it go.
/// </summary>
public class GameBoard : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[GameBoard] ";

    private const string PREFS_KEY_FRUITS_EATEN = "GameBoard_FruitsEaten";
    private const string PREFS_KEY_BOSSES_KILLED = "GameBoard_BossesKilled";
    private const string PREFS_KEY_SHOP_VIDEO_TIME = "GameBoard_ShopVideoTime";

    /// <summary>
    /// Kind-less, so that Convert.ToDateTime in ShopSlot reads back the same clock value.
    /// </summary>
    private const string SHOP_VIDEO_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// The chest popup shows coins and dust at a third and diamonds at a fifth of the data value,
    /// and its advert multiplies them back by 3 and 5; one unit of n is that shown part.
    /// </summary>
    private const double CHEST_SHARES_COINS_DUST = 3.0;
    private const double CHEST_SHARES_DIAMOND = 5.0;

    private static GameBoard _instance = null;

    private int _fruitsEaten;
    private int _bossesKilled;

    #region Properties
    public static GameBoard _pInstance { get { return _instance; } }

    public int _pFruitsEaten
    {
        get { return _fruitsEaten; }
        set
        {
            _fruitsEaten = value;
            PlayerPrefs.SetInt(PREFS_KEY_FRUITS_EATEN, _fruitsEaten);
        }
    }

    /// <summary>
    /// ControllerBoss raises this once for each boss kill it accepts; a rise shows the boss reward.
    /// </summary>
    public int _pBossesKilled
    {
        get { return _bossesKilled; }
        set
        {
            bool bossKilled = value > _bossesKilled;
            _bossesKilled = value;
            PlayerPrefs.SetInt(PREFS_KEY_BOSSES_KILLED, _bossesKilled);
            PlayerPrefs.Save();

            if (bossKilled)
            {
                OnBossKilled();
            }
        }
    }
    #endregion Properties

    #region MonoBehaviour
    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "instance already exists, there should only ever be one....");
            Destroy(gameObject);
            return;
        }

        _instance = this;
        _fruitsEaten = PlayerPrefs.GetInt(PREFS_KEY_FRUITS_EATEN, 0);
        _bossesKilled = PlayerPrefs.GetInt(PREFS_KEY_BOSSES_KILLED, 0);
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
    #endregion MonoBehaviour

    #region Public_Methods
    /// <summary>
    /// When the shop's free video was last used, or empty if never.
    /// </summary>
    public string GetShopVideoTime()
    {
        return PlayerPrefs.GetString(PREFS_KEY_SHOP_VIDEO_TIME, string.Empty);
    }

    public void UpdateShopVideoTime()
    {
        PlayerPrefs.SetString(PREFS_KEY_SHOP_VIDEO_TIME, InternetTime._pFallbackNow.ToString(SHOP_VIDEO_TIME_FORMAT, CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Pays an opened chest's reward n times: coins, dust or gems into ControllerCurrency, crates as
    /// free nommies on the merge board (of the level the shop sells for coins).
    /// </summary>
    public void OnTreasureChestOpened(eChestRewards reward, bool largeReward, eEventReasonNomCreate reason, eEventCurrencyType currencyType, int n)
    {
        if (GameData._pInstance == null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "No GameData, chest reward " + reward + " not paid");
            return;
        }

        double value = GameData._pInstance.GetChestRewardValue(reward, largeReward);
        Debug.Log(DEBUG_LOG_PREFIX + "Chest opened: " + reward + " value " + value + " x" + n + " (" + reason + ", " + currencyType + ")");

        switch (reward)
        {
            case eChestRewards.COINS:
                ControllerCurrency.CoinsAdd(Math.Floor(value / CHEST_SHARES_COINS_DUST * n), eEventReasonCurrencySoftGain.TREASURE_CHEST, currencyType);
                break;
            case eChestRewards.DUST:
                ControllerCurrency.DustsAdd((ulong)Math.Floor(value / CHEST_SHARES_COINS_DUST * n), eEventReasonCurrencySoftGain.TREASURE_CHEST, currencyType);
                break;
            case eChestRewards.DIAMOND:
                ControllerCurrency.GemsAdd((ulong)Math.Floor(value / CHEST_SHARES_DIAMOND * n), currencyType);
                break;
            case eChestRewards.GEMS:
                ControllerCurrency.GemsAdd((ulong)(Math.Floor(value) * n), currencyType);
                break;
            case eChestRewards.CRATES:
                GiveCrates((int)Math.Floor(value) * n);
                break;
        }
    }
    #endregion Public_Methods

    #region Private_Methods
    private void GiveCrates(int count)
    {
        if (MergeManager._pInstance == null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "No merge board, " + count + " crates not given");
            return;
        }

        int level = Mathf.Max(0, ControllerLevel._pHighestMonsterIndexSeen + GameData._pInstance._storeLevelFromHighestDiscoveredForGold);
        int placed = MergeManager._pInstance.RewardNoms(level, count);
        if (placed < count)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "No free merge slot, " + (count - placed) + " crates not given");
        }
    }

    /// <summary>
    /// A boss kill ends no level by itself (ControllerWaves.EndLevel does nothing after a kill): the
    /// hat-unlocked popup shows the boss and its reward, the level transition waits, and the popup's
    /// buttons let the transition go and start the next level.
    /// </summary>
    private void OnBossKilled()
    {
        if (Screen_HatUnlocked._pInstance == null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "No hat-unlocked screen, next level starts at once");
            if (ControllerWaves._pInstance != null)
            {
                ControllerWaves._pInstance.StartNextLevel();
            }
            return;
        }

        ControllerEnviroMill._pIsPausingLevelTransition = true;

        if (OmNomController._pInstance != null)
        {
            OmNomController._pInstance.UnlockRandomHat();
        }

        Screen_HatUnlocked._pInstance.SetBossName(ControllerBoss._pBossName);
        Screen_HatUnlocked._pInstance.SetBossIndex(ControllerBoss._pInstance.FindBossTypeForLevel());
        Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_HatUnlocked._pInstance);
    }
    #endregion Private_Methods
}
