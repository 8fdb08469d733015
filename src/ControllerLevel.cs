using UnityEngine;

/// <summary>
/// The player's progress through the levels: the current level (saved), the zone and set it falls
/// in (a zone is a run of levels, a set a run of zones, both as long as the data says), and the
/// highest nommie level the player has seen (saved).
/// </summary>
public class ControllerLevel : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[ControllerLevel] ";

    private const string PREFS_KEY_LEVEL_CURRENT = "ControllerLevel_LevelCurrent";
    private const string PREFS_KEY_HIGHEST_MONSTER_INDEX_SEEN = "ControllerLevel_HighestMonsterIndexSeen";

    /// <summary>
    /// Levels, zones and sets count from 1: the first level is level 1 of zone 1 of set 1.
    /// </summary>
    private const int FIRST_LEVEL = 1;

    private static ControllerLevel _instance = null;

    [SerializeField]
    private int _levelsPerZone = 1;
    [SerializeField]
    private int _zonesPerSet = 1;

    #region Properties
    public static ControllerLevel _pInstance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Read from the saved progress, so every reader sees the same level, even before Awake.
    /// </summary>
    public static int _pLevelCurrent
    {
        get { return Mathf.Max(FIRST_LEVEL, PlayerPrefs.GetInt(PREFS_KEY_LEVEL_CURRENT, FIRST_LEVEL)); }
    }

    /// <summary>
    /// With levels per zone 5: levels 1-5 are zone 1, levels 6-10 zone 2.
    /// </summary>
    public static int _pZoneCurrent
    {
        get { return ((_pLevelCurrent - FIRST_LEVEL) / _pLevelsPerZone) + 1; }
    }

    /// <summary>
    /// With zones per set 3: zones 1-3 are set 1, zones 4-6 set 2.
    /// </summary>
    public static int _pSetCurrent
    {
        get { return ((_pZoneCurrent - 1) / _pZonesPerSet) + 1; }
    }

    /// <summary>
    /// The index of the highest nommie level placed so far (saved); -1 before the first nommie is placed.
    /// </summary>
    public static int _pHighestMonsterIndexSeen
    {
        get { return PlayerPrefs.GetInt(PREFS_KEY_HIGHEST_MONSTER_INDEX_SEEN, -1); }
    }

    private static int _pLevelsPerZone
    {
        get { return (_instance != null) ? Mathf.Max(1, _instance._levelsPerZone) : 1; }
    }

    private static int _pZonesPerSet
    {
        get { return (_instance != null) ? Mathf.Max(1, _instance._zonesPerSet) : 1; }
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

        Debug.Log(DEBUG_LOG_PREFIX + "Level " + _pLevelCurrent + " (zone " + _pZoneCurrent + ", set " + _pSetCurrent + "), highest nommie index seen " + _pHighestMonsterIndexSeen);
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
    public void IncrementLevel()
    {
        PlayerPrefs.SetInt(PREFS_KEY_LEVEL_CURRENT, _pLevelCurrent + 1);
        PlayerPrefs.Save();

        Debug.Log(DEBUG_LOG_PREFIX + "Level up to " + _pLevelCurrent + " (zone " + _pZoneCurrent + ", set " + _pSetCurrent + ")");
    }

    /// <summary>
    /// Raises the highest nommie index seen when index is above it (the merge board calls this for
    /// each nommie level it places); a lower index changes nothing.
    /// </summary>
    public static void SetHighestMonsterIndexSeen(int index)
    {
        if (index <= _pHighestMonsterIndexSeen)
        {
            return;
        }

        PlayerPrefs.SetInt(PREFS_KEY_HIGHEST_MONSTER_INDEX_SEEN, index);
        PlayerPrefs.Save();

        Debug.Log(DEBUG_LOG_PREFIX + "Highest nommie index seen is now " + index);
    }

    /// <summary>
    /// A free upgrade is a shop purchase that costs nothing and that the shop slot therefore does
    /// not carry out itself. Only a slot that cannot be bought (locked or not purchasable) or a level
    /// below the first has no price; the buying states (coins, dust, gems, video) are always paid.
    /// </summary>
    public static bool IsFreeUpgrade(int level, ShopSlot.eShopSlotState state)
    {
        if (level < 0)
        {
            return true;
        }

        return state == ShopSlot.eShopSlotState.LOCKED || state == ShopSlot.eShopSlotState.NON_PURCHASABLE;
    }
    #endregion Public_Methods
}
