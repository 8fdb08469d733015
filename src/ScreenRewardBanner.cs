/*
 * Shows a short reward banner for coins, a speed buff, fast gifts or an environment theme change,
 * then closes itself after a fixed delay. Callers reach it through the static `_pInstance`, show
 * the screen, then call `SetupRewardBanner` with the banner type. `OnShowScreen` resets every
 * slide-in animation and turns off every overlay, so only the overlay chosen in
 * `SetupRewardBanner` appears. Each banner schedules `HideScreen`, which turns the overlays off
 * again and ends the flow.
 */
using Zenmetor.DataManagement;
using UnityEngine;

public class ScreenRewardBanner : ScreenBaseProject
{

    private const string LOCALISATION_ID_SUMMER = "FOREST_THEME_SUMMER";
    private const string LOCALISATION_ID_WINTER = "FOREST_THEME_WINTER";
    private const string LOCALISATION_ID_AUTUMN = "FOREST_THEME_AUTUMN";

    /// <summary>
    /// Set in `Awake`, so the most recently awakened banner is the one `_pInstance` returns.
    /// </summary>
    private static ScreenRewardBanner _instance;
    public static ScreenRewardBanner _pInstance { get { return _instance; } }

    [SerializeField]
    private Animation _slideInBuffUI;
    [SerializeField]
    private Animation _slideInGoldUI;
    [SerializeField]
    private Animation _slideInFastGiftsUI;
    [SerializeField]
    private Animation _slideInEnviroUI;

    [SerializeField]
    private GameObject _transGoldOverlay;
    [SerializeField]
    private GameObject _transSpeedOverlay;
    [SerializeField]
    private GameObject _transFastGiftsOverlay;
    [SerializeField]
    private GameObject _transEnviroOverlay;

    [SerializeField]
    private MirevexNGUILocalize _txtEnviroThemeName;

    public enum eBannerType
    {
        COINS,
        SPEED_BUFF,
        ENVIRONMENT_CHANGE,
        FAST_GIFTS
    }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    protected override void OnShowScreen()
    {
        base.OnShowScreen();

        // Rewind, Play, Sample and Stop in this order applies the clip's first frame and halts it,
        // leaving each panel in its starting pose without animating until a banner plays it.
        _slideInGoldUI?.Rewind();
        _slideInGoldUI?.Play();
        _slideInGoldUI?.Sample();
        _slideInGoldUI?.Stop();

        _slideInBuffUI?.Rewind();
        _slideInBuffUI?.Play();
        _slideInBuffUI?.Sample();
        _slideInBuffUI?.Stop();

        _slideInFastGiftsUI?.Rewind();
        _slideInFastGiftsUI?.Play();
        _slideInFastGiftsUI?.Sample();
        _slideInFastGiftsUI?.Stop();

        _slideInEnviroUI?.Rewind();
        _slideInEnviroUI?.Play();
        _slideInEnviroUI?.Sample();
        _slideInEnviroUI?.Stop();

        // All overlays start hidden so that a banner left over from an earlier showing cannot stay
        // visible alongside the new one.
        if (_transGoldOverlay != null && _transGoldOverlay.activeInHierarchy)
        {
            _transGoldOverlay.SetActive(false);
        }

        if (_transSpeedOverlay != null && _transSpeedOverlay.activeInHierarchy)
        {
            _transSpeedOverlay.SetActive(false);
        }

        if (_transEnviroOverlay != null && _transEnviroOverlay.activeInHierarchy)
        {
            _transEnviroOverlay.SetActive(false);
        }

        if (_transFastGiftsOverlay != null && _transFastGiftsOverlay.activeInHierarchy)
        {
            _transFastGiftsOverlay.SetActive(false);
        }
    }

    /// <summary>
    /// Gets the data that was passed into this screen and turns it into something we can display
    /// </summary>
    /// <param name="bannerType">Banner type.</param>
    /// <param name="data">Data.</param>
    /// <param name="number">Number.</param>
    public void SetupRewardBanner(eBannerType bannerType, object[] data = null, string number = " 1-1")
    {
        // Each case activates its overlay, plays its slide-in and schedules `HideScreen` by name;
        // renaming `HideScreen` would break these `Invoke` calls without a compile error.
        switch (bannerType)
        {
            case eBannerType.COINS:

                _transGoldOverlay.SetActive(true);
                _slideInGoldUI.Play();
                // Coins close after 2.2 seconds; speed buff and fast gifts use 2.5, environment
                // change 3.
                Invoke("HideScreen", 2.2f);
                break;

            case eBannerType.SPEED_BUFF:

                _transSpeedOverlay.SetActive(true);
                _slideInBuffUI.Play();
                Invoke("HideScreen", 2.5f);
                break;

            case eBannerType.FAST_GIFTS:

                _transFastGiftsOverlay.SetActive(true);
                _slideInFastGiftsUI.Play();
                Invoke("HideScreen", 2.5f);
                break;

            case eBannerType.ENVIRONMENT_CHANGE:

                _transEnviroOverlay.SetActive(true);

                //pick the localisation key for the theme's season, then set the text on the _txtEnviroThemeName
                if (_txtEnviroThemeName != null && data != null && data.Length == 1 && data[0] != null)
                {
                    // Day and night variants of a season share one localisation key, so
                    // `AUTUMN_NIGHT` and `AUTUMN_DAY` both show the autumn title.
                    switch ((eEnviroTheme)data[0])
                    {
                        case eEnviroTheme.AUTUMN_DAY:
                        case eEnviroTheme.AUTUMN_NIGHT:
                            _txtEnviroThemeName.key = LOCALISATION_ID_AUTUMN;
                            break;

                        case eEnviroTheme.SUMMER_DAY:
                        case eEnviroTheme.SUMMER_NIGHT:
                            _txtEnviroThemeName.key = LOCALISATION_ID_SUMMER;
                            break;

                        case eEnviroTheme.WINTER_DAY:
                        case eEnviroTheme.WINTER_NIGHT:
                            _txtEnviroThemeName.key = LOCALISATION_ID_WINTER;
                            break;

                        // An unlisted theme closes the screen at once and returns, skipping the
                        // slide-in and the delayed hide.
                        default:
                            HideScreen();
                            return;
                    }

                    //assign the key to the label. the NGUIMirevexLocalise script will also apply the current level number to the end of the string for us
                    _txtEnviroThemeName.AssignTextFromKey(number);
                }

                // Also reached when the label is missing or `data` is not a single non-null item;
                // the label then keeps whatever key it last had.
                _slideInEnviroUI.Play();
                Invoke("HideScreen", 3f);

                break;

            default:
                // Unknown banner types show nothing and are closed through `Invoke` with zero
                // delay rather than a direct call.
                Invoke("HideScreen", 0f);
                break;
        }
    }

    public void HideScreen()
    {
        // Pending `Invoke` calls can still fire after the screen has closed; this check skips the
        // teardown and `EndFlow` when the screen isn't showing.
        if (_pIsShowing == true)
        {
            if (_transGoldOverlay != null && _transGoldOverlay.activeInHierarchy)
            {
                _transGoldOverlay.SetActive(false);
            }

            if (_transSpeedOverlay != null && _transSpeedOverlay.activeInHierarchy)
            {
                _transSpeedOverlay.SetActive(false);
            }

            if (_transFastGiftsOverlay != null && _transFastGiftsOverlay.activeInHierarchy)
            {
                _transFastGiftsOverlay.SetActive(false);
            }

            if (_transEnviroOverlay != null && _transEnviroOverlay.activeInHierarchy)
            {
                _transEnviroOverlay.SetActive(false);
            }

            EndFlow(null);
        }
    }
}
