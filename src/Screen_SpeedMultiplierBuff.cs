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

    private eEventCurrencyType _currentPaymentMethod = eEventCurrencyType.FREE;

    public static Screen_SpeedMultiplierBuff _pInstance { get { return _instance; } }

    /// <summary>
    /// How the current speed boost was paid for (free unless the boost was bought another way).
    /// </summary>
    public eEventCurrencyType _pCurrentPaymentMethod
    {
        get { return _currentPaymentMethod; }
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
