using UnityEngine;

/// <summary>
/// Reports each speed-boost prize claimed, by size.
/// </summary>
public static class SpeedBoostController
{
    private const string DEBUG_LOG_PREFIX = "[SpeedBoostController] ";

    #region Public_Methods

    public static void SetPrizeClaimed(Screen_SpeedMultiplierBuff.eRewardType rewardType)
    {
        Debug.Log(DEBUG_LOG_PREFIX + "Prize claimed: " + rewardType);
    }

    #endregion
}
