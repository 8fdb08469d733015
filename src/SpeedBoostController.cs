using UnityEngine;

/// <summary>
/// Keeps the record of speed-boost prizes claimed, how many of each size, in PlayerPrefs.
/// </summary>
public static class SpeedBoostController
{
    private const string DEBUG_LOG_PREFIX = "[SpeedBoostController] ";

    private const string PREFS_KEY_PRIZES_CLAIMED = "SBC_PRIZES_CLAIMED_";   // + reward type -> count

    #region Public_Methods

    public static void SetPrizeClaimed(Screen_SpeedMultiplierBuff.eRewardType rewardType)
    {
        int count = GetPrizesClaimed(rewardType) + 1;

        PlayerPrefs.SetInt(PREFS_KEY_PRIZES_CLAIMED + rewardType, count);
        PlayerPrefs.Save();

        Debug.Log(DEBUG_LOG_PREFIX + "Prize claimed: " + rewardType + " (" + count + " so far)");
    }

    public static int GetPrizesClaimed(Screen_SpeedMultiplierBuff.eRewardType rewardType)
    {
        return PlayerPrefs.GetInt(PREFS_KEY_PRIZES_CLAIMED + rewardType, 0);
    }

    #endregion
}
