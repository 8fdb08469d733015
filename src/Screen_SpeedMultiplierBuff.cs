using UnityEngine;

/// <summary>
/// Holder of the speed-boost reward panel (ClaimRewardSpeedBuff sits under it): the prize sizes and
/// how the current boost was paid for, which the coin payout reports as its currency type.
/// </summary>
public class Screen_SpeedMultiplierBuff : MonoBehaviour
{
    public enum eRewardType
    {
        SMALL,
        MEDIUM,
        LARGE,
    }


    private static Screen_SpeedMultiplierBuff _instance;

    public static Screen_SpeedMultiplierBuff _pInstance { get { return _instance; } }

    /// <summary>
    /// How the current speed boost was paid for: nothing here sells it, so it is always free.
    /// </summary>
    public eEventCurrencyType _pCurrentPaymentMethod
    {
        get { return eEventCurrencyType.FREE; }
    }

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
}
