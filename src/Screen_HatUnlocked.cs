/*
 * Shows the reward popup after a boss is defeated: either an unlocked hat or a coin reward, plus a
 * defeated-boss line and image. OnShowScreen chooses the panel from two GameData flags and whether
 * OmNomController holds a last random hat type. Each button handler is guarded by _showScreen,
 * clears it and lets level transitions continue. Update then waits out _fadeDelay, fades the
 * canvas group to zero, ends the flow, asks for an interstitial ad and starts the next level. The
 * banner curves and the rotating rays are driven every frame.
 */
using UnityEngine;
using GameDefines;
using TMPro;
using System;

public class Screen_HatUnlocked : ScreenBaseProject
{
    private const string DEBUG_LOG_PREFIX = "[Screen_HatUnlocked] ";
    private const string CONGRATS_NODE = "CONGRATULATIONS_TEXT";
    private const string UNLOCKED_NODE = "HAT_UNLOCKED_TEXT";
    /// <summary>
    /// Degrees per second for the first ray image; the second turns the other way at 25.
    /// </summary>
    private const float SPEED_ROTATE = 50f;
    [SerializeField]
    private TMP_Text _bannerText;
    [SerializeField]
	private GameObject _hatUnlockedObj;
	[SerializeField]
	private GameObject _coinsAwardedObj;
	[SerializeField]
	private UnityEngine.UI.Image _hatImage;
	[SerializeField]
	private RectTransform _claimButtonRect;
	[SerializeField]
	private RectTransform _equipButtonRect;
	[SerializeField]
	private TMP_Text _coinAmountText;
	[SerializeField]
	private CanvasGroup _screenCanvasGroup;
	[SerializeField]
	private RectTransform _bannerTrans;
	[SerializeField]
	private UnityEngine.UI.Image _bannerImage;
	[SerializeField]
	private TMP_Text _hatNameText;
	[SerializeField]
	private RectTransform _bannerTextTrans;
	[SerializeField]
	private AnimationCurve _bannerScaleAnim;
	[SerializeField]
	private AnimationCurve _bannerAlphaAnim;
	[SerializeField]
	private AnimationCurve _bannerTextScaleAnim;
	[SerializeField]
	private AnimationCurve _bannerTextAlphaAnim;
	[SerializeField]
	private RectTransform _raysGold1Rect;
	[SerializeField]
	private RectTransform _raysGold2Rect;
	[SerializeField]
	private Animation _equipButtonAnim;
	[SerializeField]
	private Animation _closeButtonAnim;
	[SerializeField]
    private Animation _claimButtonAnim;
    [SerializeField]
    private UnityEngine.UI.Image _bossImage;
    [SerializeField]
    private TextMeshProUGUI _defeatedText;
    [SerializeField]
    private RectTransform _rewardTransform;

    private Camera _uiCamera;
    /// <summary>
    /// Coins paid by OnClaimBtn; set to 0 for the hat panel and to the boss reward value for the
    /// coin panel.
    /// </summary>
    private double _coinAmount;
    /// <summary>
    /// True while the popup accepts input and fades in; each button handler clears it to start the
    /// fade-out.
    /// </summary>
    private bool _showScreen = false;
    /// <summary>
    /// Length of the banner intro in seconds; _screenAnimTime is clamped to it.
    /// </summary>
    private float _screenAnimLength = 1.0f;
    private float _screenAnimTime = 0;
    private float _fadeDelay = 0.0f;
    private string _bossName;
    private int _bossIndex;

    private static Screen_HatUnlocked _instance;
    public static Screen_HatUnlocked _pInstance
    {
        get { return _instance; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Only the first instance registers itself; a later one does not replace it.
        if (_instance == null)
        {
            _instance = this;
        }

        _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        // Defaults used until SetBossName and SetBossIndex are called; they must be set before the
        // screen is shown, because OnShowScreen reads them.
        _bossName = "Boss Name";
        _bossIndex = 1;
    }

    protected override void Update()
	{
		base.Update ();

        if (_screenCanvasGroup != null)
        {
            // Alpha moves toward 1 at 4 per second, so a full fade takes 0.25 seconds each way.
            if (_showScreen)
            {
                _screenCanvasGroup.alpha = Mathf.MoveTowards(_screenCanvasGroup.alpha, 1.0f, 4.0f * Time.deltaTime);
            }
            else
            {
                _fadeDelay = Mathf.Max(_fadeDelay - Time.deltaTime, 0.0f);

                if (_fadeDelay == 0.0f)
                {
                    _screenCanvasGroup.alpha = Mathf.MoveTowards(_screenCanvasGroup.alpha, 0.0f, 4.0f * Time.deltaTime);

                    // Transition off screen
                    if (_screenCanvasGroup.alpha.Approximately(0.0f))
                    {
                        EndFlow();

                        Yodo1SdkManager.instance.ShowAdInterstitial((AdvertState) => {
                            if(AdvertState == Yodo1AdvertState.SUCCESSFUL)
                            {
                                AnalyticsManager.OnInterstitialWatched("popup_closed", "hat_unlocked");
                            }
                        });

                        if (ControllerWaves._pInstance != null)
						{
							ControllerWaves._pInstance.StartNextLevel();
						}
					}
                }
            }
        }
        
        		// Update animations
		UpdateAnimations();

		if (_raysGold1Rect != null)
		{
			_raysGold1Rect.Rotate(0.0f, 0.0f, SPEED_ROTATE * Time.deltaTime);
		}
		if (_raysGold2Rect != null)
		{
			_raysGold2Rect.Rotate(0.0f, 0.0f, -25.0f * Time.deltaTime);
		}
	}

	/// <summary>
	/// The progress is read before the timer advances, so the first frame evaluates the curves at
	/// 0. The timer is clamped, so progress stops at 1 and each curve holds its last value. With
	/// the 1 second length, 0.5 seconds in gives progress 0.5.
	/// </summary>
	private void UpdateAnimations()
	{
		// Progress in 0 -> 1 range
		float animProgress = _screenAnimTime / _screenAnimLength;

		// Update animation timer
		_screenAnimTime = Mathf.Clamp(_screenAnimTime + Time.deltaTime, 0.0f, _screenAnimLength);

		if (_bannerTrans != null)
		{	
			float scale = _bannerScaleAnim.Evaluate (animProgress);
			_bannerTrans.localScale = new Vector3 (scale, scale, scale);
		}
			 
		if (_bannerImage != null)
		{
			Color col = _bannerImage.color;
			col.a = _bannerAlphaAnim.Evaluate(animProgress);
			_bannerImage.color = col;
		}

		if (_bannerTextTrans != null)
		{	
			float scale = _bannerTextScaleAnim.Evaluate (animProgress);
			_bannerTextTrans.localScale = new Vector3 (scale, scale, scale);
		}

		if (_bannerText != null)
		{
			Color col = _bannerText.color;
			col.a = _bannerTextAlphaAnim.Evaluate(animProgress);
			_bannerText.color = col;
		}
	}

	protected override void OnShowScreen()
	{
		base.OnShowScreen ();

		_showScreen = true;
		// Restarting the timer replays the banner intro on every show.
		_screenAnimTime = 0.0f;
        
        if (_screenCanvasGroup != null)
		{
            _screenCanvasGroup.alpha = 0;
        }

        // These early returns come after the alpha reset, so the screen still fades in but its
        // panels and texts keep their earlier contents.
        if (GameData._pInstance == null)
        {
            return;
        }

        if (OmNomController._pInstance == null)
        {
            return;
        }
		
        if (_claimButtonRect != null)
        {
            _claimButtonRect.localScale = Vector3.one;
        }

        if (_rewardTransform != null)
		{
			_rewardTransform.gameObject.SetActive(true);
		}

		if (_hatUnlockedObj != null && _coinsAwardedObj != null)
		{
			// The hat panel needs both flags true; the two SetActive calls always pick opposite
			// panels.
			_hatUnlockedObj.SetActive (GameData._pInstance._omNomActive && GameData._pInstance._pCustomisationActive);
			_coinsAwardedObj.SetActive (!GameData._pInstance._omNomActive || !GameData._pInstance._pCustomisationActive);
		}

		if (GameData._pInstance._omNomActive && GameData._pInstance._pCustomisationActive)
		{
			if (OmNomController._pLastRandomUnlockedHatType != Hat.eHatType.INVALID)
			{
				// The hat panel pays no coins.
				_coinAmount = 0;
				Hat hat = OmNomController._pInstance.GetHatByType(OmNomController._pLastRandomUnlockedHatType);

				if(hat != null && _hatImage != null)
				{
					_hatImage.sprite = hat._pSprite;
				}

				if(_hatNameText != null)
				{
					// If the localisation facade is missing, the null string concatenates as empty
					// and only the quotes show.
					_hatNameText.text = "'" + LocalisationFacade.Instance?.GetString(hat._pNameNode) + "'";
				}
			}
			else
			{
				// With both flags on but no hat recorded, this switches to the coin panel instead.
				_coinsAwardedObj.SetActive(true);
				_hatUnlockedObj.SetActive(false);
				ShowCoinsPanel();
			}
		}
		
		if(!GameData._pInstance._omNomActive || !GameData._pInstance._pCustomisationActive)
		{
			ShowCoinsPanel();
		}

        if (_bossImage != null && _defeatedText != null)
        {
            string defeatedString = LocalisationFacade.Instance?.GetString("BOSSDEFEATED_WIN");
            if (!String.IsNullOrEmpty(defeatedString))
            {
                // The "(A)" marker in the localised text is replaced with the boss name; an empty
                // or missing string leaves the previous text in place.
                defeatedString = defeatedString.Replace("(A)", _bossName);
                _defeatedText.text = defeatedString;
            }
            _bossImage.sprite = GameData._pInstance.GetEnemySprite(_bossIndex, true);
        }
    }

	/// <summary>
	/// Returns before reading the reward when ScreenInRoom is missing, so _coinAmount keeps
	/// whatever value it had.
	/// </summary>
	private void ShowCoinsPanel()
	{
		if(ScreenInRoom._pInstance == null)
		{
			return;
		}

        // Currency from GameData
		if (GameData._pInstance != null)
		{
            _coinAmount = GameData._pInstance.GetBossRewardValue();
        }
		
		if (_coinAmountText != null)
		{
            // ScreenInRoom's value colour is needed to format the amount, which is why its absence
            // stops the method.
            _coinAmountText.text = GlobalDefines.DoubleToFormattedString(_coinAmount, ScreenInRoom._pInstance._valueColour);
        }
    }

	/// <summary>
	/// Sets no fade delay itself, so the fade-out starts as soon as any leftover delay runs out.
	/// </summary>
	public void OnEquipNowBtn()
	{
        if (!_showScreen)
		{
			return;
		}

		if (_equipButtonAnim != null)
		{
			_equipButtonAnim.Rewind ();
			_equipButtonAnim.Play ();
				}

        if (OmNomController._pInstance == null)
        {
            return;
        }

		if (OmNomController._pLastRandomUnlockedHatType == Hat.eHatType.INVALID)
		{
			return;
		}
				
        OmNomController._pInstance.SetHat(OmNomController._pLastRandomUnlockedHatType);
        // Clearing the stored type keeps the same hat from being offered again on a later show.
        OmNomController._pLastRandomUnlockedHatType = Hat.eHatType.INVALID;
        _showScreen = false;
		ControllerEnviroMill._pIsPausingLevelTransition = false;
                }

	public void OnCustomiseBtn()
	{
		if (!_showScreen)
		{
			return;
		}
		_showScreen = false;

		// Opens the customise screen as an overlay unless it is already showing, while this popup
		// fades out.
		if(Screen_Customise._pInstance != null)
		{
			if(!Screen_Customise._pInstance._pIsShowing)
			{
				Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_Customise._pInstance);
			}
		}

		ControllerEnviroMill._pIsPausingLevelTransition = false;
    }

    /// <summary>
    /// Does nothing if another handler already took the back press; otherwise it takes the press
    /// and claims the reward.
    /// </summary>
    protected override void OnDeviceBackButtonPressed(ref bool isHandled)
    {
        if (isHandled)
        {
            return;
        }
        isHandled = true;
        OnClaimBtn();
    }


    public void OnClaimBtn()
	{
        if (!_showScreen)
		{
			return;
		}

        // Waits for the claim button animation to finish before the fade-out starts.
        _fadeDelay = PlayButtonAnimation(_claimButtonAnim);

        // Coins are added even when the hat panel was shown; _coinAmount is then zero.
        ControllerCurrency.CoinsAdd(_coinAmount, eEventReasonCurrencySoftGain.GAMEPLAY, eEventCurrencyType.FREE);

		// Spawn Coin reward FX
		CreateUIRewards();

		_showScreen = false;
		ControllerEnviroMill._pIsPausingLevelTransition = false;
    }

	public void OnCloseBtn()
	{
        if (!_showScreen)
		{
			return;
		}

        _fadeDelay = PlayButtonAnimation(_closeButtonAnim);
		_showScreen = false;
		ControllerEnviroMill._pIsPausingLevelTransition = false;
    }

	void OnDestroy()
	{
		// Clears the static reference, so _pInstance returns null after the screen is destroyed.
		if (_instance != null)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// Every nested check must pass or no rewards spawn. The reward graphic is hidden and 20 coin
	/// icons burst from its screen position, followed by one effect with a 1 second delay.
	/// OnShowScreen shows the graphic again.
	/// </summary>
	void CreateUIRewards()
	{
		if(ScreenInRoom._pInstance != null)
		{
			if(GameData._pInstance != null)
			{
				if(_uiCamera != null)
				{
					if(_rewardTransform != null)
					{
						Vector2 rewardPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _rewardTransform.position);
						_rewardTransform.gameObject.SetActive(false);

						ScreenInRoom.eUIRewardType rewardType = ScreenInRoom.eUIRewardType.COINS;
						ScreenInRoom.eUIRewardMovement rewardMovement = ScreenInRoom.eUIRewardMovement.EXPLODE;
						int rewardCount = 20;
						float sfxDelay = 1.0f;

						for (int i = 0; i < rewardCount; i++)
						{
							ScreenInRoom._pInstance.CreateUIReward(rewardPos, rewardType, rewardMovement);
						}
						
						ScreenInRoom._pInstance.CreateUIRewardFX(rewardPos, rewardType, sfxDelay);
                    }
                }
            }
        }
    }

    public void SetBossName(string name)
    {
        _bossName = name;
    }

    public void SetBossIndex(int index)
    {
        _bossIndex = index;
    }
}
