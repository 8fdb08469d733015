using UnityEngine;

/// <summary>
/// The game's own rules around interstitial adverts: after an offer screen closes the next
/// interstitial is held back for a while; a bought no-ads item is reported here.
/// </summary>
public class ProjectAdFacade : MonoBehaviour
{
    #region Constants

    private const string DEBUG_LOG_PREFIX = "[ProjectAdFacade] ";

    #endregion

    #region Fields

    private static ProjectAdFacade _instance;

    [SerializeField] private float _interstitialDelaySeconds = 60f;

    private float _interstitialAllowedTime;

    #endregion

    #region Properties

    public static ProjectAdFacade _pInstance { get { return _instance; } }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
        _interstitialAllowedTime = 0f;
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
    /// Holds the next interstitial back for the delay from now.
    /// </summary>
    public void DelayNextInterstitial()
    {
        _interstitialAllowedTime = Time.time + _interstitialDelaySeconds;
        Debug.Log(DEBUG_LOG_PREFIX + "Next interstitial held back until " + _interstitialAllowedTime.ToString("0.0"));
    }

    /// <summary>
    /// A bought no-ads item.
    /// </summary>
    public void RemoveAds()
    {
        Debug.Log(DEBUG_LOG_PREFIX + "Ads removed");
    }

    #endregion
}
