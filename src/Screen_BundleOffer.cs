/*
 * Shows one of four paid bundle offers (level, welcome, super or golden statue), fills in its
 * prices and reward items, runs its intro and idle animations, and starts the in-app purchase when
 * the buy button is pressed. A caller first sets _pBundleToShow. OnShowScreen then picks the
 * bundle data and hands off to DisplayBundle, which toggles the matching layout and calls the
 * cost, header, position and reward setters. Update fades the container in while _showScreen is
 * true. Once _showScreen turns false (close button, back button, purchase or welcome expiry), it
 * waits out _fadeDelay, fades to zero and ends the flow.
 */
using System;
using System.Collections.Generic;
using TMPro;
using MirevexEngine;
using MirevexEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI;
using GameDefines;

public class Screen_BundleOffer : ScreenBaseProject
{
	/// <summary>
	/// The value is read on every show and on every purchase to choose the layout, the bundle data
	/// source and the purchase path.
	/// </summary>
	public enum eBundleTypeToShow
	{
		LEVEL_BUNDLE,
		WELCOME_BUNDLE,
		SUPER_BUNDLE,
		GOLDEN_STATUE_BUNDLE,
	}

	/// <summary>
	/// Prepended to every log line written by this screen.
	/// </summary>
	private const string DEBUG_LOG_PREFIX = "[Screen_BundleOffer] ";

	private const string LEVEL_BUNDLE_TITLE_NODE = "LEVEL_BUNDLE_TITLE";
	private const string LEVEL_BUNDLE_EARNINGS_NODE = "LEVEL_BUNDLE_EARNINGS";

	/// <summary>
	/// When a bundle has exactly four rewards, its contents row is shrunk to this scale and shifted
	/// by the four-reward offset. Any other count uses the three-reward pair.
	/// </summary>
	private const float BUNDLE_SCALE_FOR_FOUR = 0.78f;
	private const float BUNDLE_SCALE_FOR_THREE = 0.90f;

	private const float BUNDLE_X_OFFSET_FOR_FOUR = -145f;
	private const float BUNDLE_X_OFFSET_FOR_THREE = -47f;

	/// <summary>
	/// Holds the first instance created, set in Awake and cleared in OnDestroy.
	/// </summary>
	private static Screen_BundleOffer _instance;
	public static Screen_BundleOffer _pInstance;

	[SerializeField] private CanvasGroup _containerCanvasGroup;

	[SerializeField] private GameObject _levelBundle;

	[SerializeField] private Transform _transformSwirl;

	[SerializeField] private RectTransform _bannerTrans;
	[SerializeField] private Image _bannerImage;
	[SerializeField] private RectTransform _bannerTextTrans;
	[SerializeField] private TMP_Text _bannerTextText;
	[SerializeField] private Animation _purchaseButtonAnim;

	/// <summary>
	/// The banner curves are sampled over this many seconds. Progress runs from 0 to 1 over that
	/// time.
	/// </summary>
	private float _screenAnimLength = 1f;
	[SerializeField] private AnimationCurve _bannerScaleAnim;
	[SerializeField] private AnimationCurve _bannerAlphaAnim;
	[SerializeField] private AnimationCurve _bannerTextScaleAnim;
	[SerializeField] private AnimationCurve _bannerTextAlphaAnim;

	[Header("Level Bundle")]
	[SerializeField] private LevelBundleUIElement[] _levelBundleUIElements;
	[SerializeField] private TMP_Text _levelBundleTimer;
	[SerializeField] private TMP_Text _levelBundleTitle;
	[SerializeField] private TMP_Text _levelBundleCost;
	[SerializeField] private TMP_Text _levelBundlePrevCost;
	[SerializeField] private TMP_Text _levelBundleValue;
	[SerializeField] private RectTransform _levelBundleContents;
	[SerializeField] private GameObject _levelBundleObj;

	[Header("Welcome Offer Bundle")]
	[SerializeField] private TMP_Text _welcomeBundleTimer;
	[SerializeField] private TMP_Text _welcomeBundleCost;
	[SerializeField] private TMP_Text _welcomeBundlePrevCost;
	[SerializeField] private Animation _welcomeCloseButtonAnim;
	[SerializeField] private LevelBundleUIElement[] _welcomeBundleUIElements;
	[SerializeField] private GameObject _evenBetterTextObj;
	[SerializeField] private RectTransform _welcomeBundleContents;
	[SerializeField] private GameObject _welcomeTimerObj;
	[SerializeField] private TMP_Text _welcomeBannerText;
	[SerializeField] private GameObject _welcomeBundleObj;

	[Header("Super Bundle")]
	[SerializeField] private TMP_Text _superBundleCost;
	[SerializeField] private TMP_Text _superBundlePrevCost;
	[SerializeField] private Animation _superCloseButtonAnim;
	[SerializeField] private LevelBundleUIElement[] _superBundleUIElements;
	[SerializeField] private RectTransform _superBundleContents;
	[SerializeField] private GameObject _superBundleObj;

	[Header("Golden Statue")]
	[SerializeField] private GameObject _goldenStatueBundle;
	[SerializeField] private TMP_Text _goldenStatueBannerText;
	[SerializeField] private TMP_Text _goldenStatueBundleCost;
	[SerializeField] private TMP_Text _goldenStatueBundlePrevCost;

	/// <summary>
	/// While true, the container fades toward full alpha. Once false, the close sequence runs:
	/// delay, fade out, end flow.
	/// </summary>
	private bool _showScreen;

	/// <summary>
	/// Seconds left to wait after a close before the fade-out starts, normally the length of the
	/// pressed button's animation.
	/// </summary>
	private float _fadeDelay;

	/// <summary>
	/// The bundle data for the level, welcome or super offer. It stays null for the golden statue
	/// offer and is cleared after a successful rewarded purchase, which also stops the timer texts
	/// updating.
	/// </summary>
	private Bundle _currentBundle;

	private float _screenAnimTime;

	private Camera _uiCamera;

	/// <summary>
	/// Time in seconds since the screen was shown. The per-element replay times in
	/// _elementAnimations are measured against this clock.
	/// </summary>
	private float _animationTimer;
	/// <summary>
	/// Each entry pairs a reward element's Animation with the _animationTimer value at which it is
	/// next due to play.
	/// </summary>
	private List<KeyValuePair<Animation, float>> _elementAnimations = new List<KeyValuePair<Animation, float>>();
	/// <summary>
	/// The previous result of UniqueRandomFloat, so that two schedules in a row never get the same
	/// delay.
	/// </summary>
	private float _lastRandomValue;

	private eBundleTypeToShow _bundleToShow;
	/// <summary>
	/// Write-only. It must be set before the screen is shown, because OnShowScreen reads it to
	/// choose which bundle to display.
	/// </summary>
	public eBundleTypeToShow _pBundleToShow
	{
		set
		{
			_bundleToShow = value;
		}
	}

	//------------------------------------------------------------------------/

	protected override void Awake()
	{
		base.Awake();

		//Set singleton values
		if (_instance == null)
		{
			_instance = this;
		}

		// Looks up the scene object named "UICamera". The purchase callbacks use this camera to
		// turn bundle element positions into screen points for reward effects.
		_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
	}

	/// <summary>
	/// Sets up one showing of the offer. It subscribes to welcome expiry (undone in OnExitScreen),
	/// stops and rewinds any element animations left from the last showing, and picks the bundle
	/// data for the chosen type. It then lays out the bundle, makes the container fully transparent
	/// so Update can fade it in, resets the animation clocks and reports the offer to analytics.
	/// </summary>
	protected override void OnShowScreen()
	{
		base.OnShowScreen();

		if (ControllerBundles._pInstance != null)
		{
			ControllerBundles._pInstance._OnWelcomeBundleExpired += OnWelcomeBundleExpired;
		}

		if (_elementAnimations != null)
		{
			//Man, unity is a pain in the ass with the Animation stuff, so this is needed as some buttons can still be on rewind
			for (int i = 0; i < _elementAnimations.Count; i++)
			{
				_elementAnimations[i].Key.Stop();
				_elementAnimations[i].Key.Rewind();
			}
		}

		// A fresh list is required because the entries from the last showing refer to animations
		// that should no longer be scheduled.
		_elementAnimations = new List<KeyValuePair<Animation, float>>();

		_currentBundle = null;

		switch (_bundleToShow)
		{
			case eBundleTypeToShow.LEVEL_BUNDLE:
				if (ControllerBundles._pInstance != null)
				{
					_currentBundle = ControllerBundles._pInstance._pCurrentLevelBundle;
				}
				break;

			case eBundleTypeToShow.WELCOME_BUNDLE:
				if (ControllerBundles._pInstance != null)
				{
					_currentBundle = ControllerBundles._pInstance._pCurrentWelcomeBundle;
				}
				break;

			case eBundleTypeToShow.SUPER_BUNDLE:
				if (GameData._pInstance != null && GameData._pInstance._bundles != null && GameData._pInstance._bundles._pSuperBundleInGame != null)
				{
					_currentBundle = GameData._pInstance._bundles._pSuperBundleInGame;
				}
				break;

			case eBundleTypeToShow.GOLDEN_STATUE_BUNDLE:
				Debug.Log(DEBUG_LOG_PREFIX + "Showing Golden Statue Bundle.");
				// The golden statue offer has no Bundle object, so it is displayed here directly.
				// The _currentBundle check below stays false for it.
				DisplayBundle();
				break;

			default:
				Debug.LogError(DEBUG_LOG_PREFIX + "Bundle not set or invalid.");
				break;
		}

		// For the three bundle types this is skipped when their source gave no bundle, so the
		// layout from the previous showing stays on screen.
		if (_currentBundle != null)
		{
			DisplayBundle();
		}

		if (_containerCanvasGroup != null)
		{
			_containerCanvasGroup.alpha = 0f;
		}

		if (_purchaseButtonAnim != null)
		{
			// Resets the scale of the purchase button, which a previous purchase animation may
			// have left changed.
			_purchaseButtonAnim.GetComponent<RectTransform>().localScale = Vector3.one;
		}

		_animationTimer = 0f;
		_screenAnimTime = 0f;
		_showScreen = true;

		//Analytics
		if (_currentBundle != null)
		{
			AnalyticsManager.OnBundleOfferShown(_currentBundle);
		}
		else if (_bundleToShow == eBundleTypeToShow.GOLDEN_STATUE_BUNDLE)
		{
			// The golden statue offer is reported by product id because there is no Bundle to
			// pass.
			AnalyticsManager.OnOfferShown(GameData._pInstance._bundles._pGoldStatueBundleProductId);
		}
	}

	/// <summary>
	/// Starts the normal fade-out of the welcome bundle with whatever fade delay is left, without a
	/// button animation; another bundle stays open.
	/// </summary>
	private void OnWelcomeBundleExpired()
	{
		//Kill it
		if (_bundleToShow == eBundleTypeToShow.WELCOME_BUNDLE)
		{
			_showScreen = false;
		}
	}

	/// <summary>
	/// Fades in at 4 alpha per second, so a full fade takes 0.25 s. After a close, it first counts
	/// _fadeDelay down to zero, then fades out at the same rate. When alpha reaches about zero, it
	/// ends the flow and delays the next interstitial ad. Animations are updated every frame
	/// whether the screen is opening or closing.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if (_containerCanvasGroup != null)
		{
			//Only allow fade out/in when not transitioning to another screen
			if (_showScreen)
			{
				_containerCanvasGroup.alpha = Mathf.MoveTowards(_containerCanvasGroup.alpha, 1f, 4f * Time.deltaTime);
			}
			else
			{
				// Clamped at zero so that the exact equality test below becomes true once the
				// delay has passed.
				_fadeDelay = Mathf.Max(_fadeDelay - Time.deltaTime, 0f);

				if (_fadeDelay == 0f)
				{
					_containerCanvasGroup.alpha = Mathf.MoveTowards(_containerCanvasGroup.alpha, 0f, 4f * Time.deltaTime);

					if (MathProject.Approximately(_containerCanvasGroup.alpha, 0f))
					{
						EndFlow();
						ProjectAdFacade._pInstance?.DelayNextInterstitial();
					}
				}
			}
		}

		UpdateAnimations();
	}

	/// <summary>
	/// Drives the banner intro from four curves and refreshes the countdown text for level and
	/// welcome offers. It spins the swirl at 20 degrees per second and replays each reward
	/// element's Animation on its own randomised schedule.
	/// </summary>
	private void UpdateAnimations()
	{
		//Screen Animation
		float progress = _screenAnimTime / _screenAnimLength;
		_screenAnimTime = Mathf.Clamp(_screenAnimTime + Time.deltaTime, 0f, _screenAnimLength);

		if (_bannerTrans != null)
		{
			float scaleValue = _bannerScaleAnim.Evaluate(progress);
			_bannerTrans.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
		}
		if (_bannerImage != null)
		{
			Color currentColour = _bannerImage.color;
			currentColour.a = _bannerAlphaAnim.Evaluate(progress);
			_bannerImage.color = currentColour;
		}
		if (_bannerTextTrans != null)
		{
			float scaleValue = _bannerTextScaleAnim.Evaluate(progress);
			_bannerTextTrans.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
		}
		if (_bannerTextText != null)
		{
			Color currentColour = _bannerTextText.color;
			currentColour.a = _bannerTextAlphaAnim.Evaluate(progress);
			_bannerTextText.color = currentColour;
		}

		//Timer is always running, otherwise there is different behaviour between the bundle types
		if (_levelBundleTimer != null && _currentBundle != null && _bundleToShow == eBundleTypeToShow.LEVEL_BUNDLE)
		{
			_levelBundleTimer.text = ControllerBundles.GetLevelBundleExpiryTime(_currentBundle);
		}

		//Timer is always running, otherwise there is different behaviour between the bundle types
		if (_welcomeBundleTimer != null && _currentBundle != null && _bundleToShow == eBundleTypeToShow.WELCOME_BUNDLE)
		{
			_welcomeBundleTimer.text = ControllerBundles._pTimeTillWelcomeExpire;
		}

		if (_transformSwirl != null)
		{
			_transformSwirl.Rotate(0f, 0f, -20f * Time.deltaTime);
		}

		//Bundle Element Animations, for some reason this just stops working, so i do it manually
		if (_elementAnimations != null && _elementAnimations.Count > 0)
		{
			_animationTimer += Time.deltaTime;

			// Runs backward because entries are removed during the loop. The rescheduled entry is
			// appended at the end, above i, so it is not visited again in this pass.
			for (int i = _elementAnimations.Count - 1; i >= 0; i--)
			{
				if (_animationTimer > _elementAnimations[i].Value)
				{
					if (!_elementAnimations[i].Key.isPlaying)
					{
						_elementAnimations[i].Key.Play();
					}

					Animation currentAnim = _elementAnimations[i].Key;

					_elementAnimations.RemoveAt(i);

					// Reschedules the element 1 s plus a random 0.75–2.0 s from now. For example,
					// an element that plays at timer 1.2 is next due somewhere between 2.95 and
					// 4.2.
					CreateAnimation(currentAnim, _animationTimer + 1);
				}
			}
		}
	}

	/// <summary>
	/// Stops and rewinds the Animation on every welcome and level bundle element before the base
	/// exit runs, then removes the welcome expiry handler added in OnShowScreen.
	/// </summary>
	protected override void OnExitScreen()
	{
		//Double make sure they are reset (this is a big requirement so if something was off, at least it is reset now)
		for (int i = 0; i < _welcomeBundleUIElements.Length; i++)
		{
			_welcomeBundleUIElements[i]._pElementObj.GetComponent<Animation>().Stop();
			_welcomeBundleUIElements[i]._pElementObj.GetComponent<Animation>().Rewind();
		}
		for (int i = 0; i < _levelBundleUIElements.Length; i++)
		{
			_levelBundleUIElements[i]._pElementObj.GetComponent<Animation>().Stop();
			_levelBundleUIElements[i]._pElementObj.GetComponent<Animation>().Rewind();
		}

		base.OnExitScreen();

		if (ControllerBundles._pInstance != null)
		{
			ControllerBundles._pInstance._OnWelcomeBundleExpired -= OnWelcomeBundleExpired;
		}
	}

	private void OnDestroy()
	{
		if (_instance != null)
		{
			_instance = null;
		}
	}

	//------------------------------------------------------------------------/
	//- Private                                                               -/
	//------------------------------------------------------------------------/

	private void CreateAnimation(Animation animation, float timeOffset = 0f)
	{
		if (animation != null)
		{
			// Due time is a random 0.75–2.0 s plus timeOffset. SetBundleRewards passes no offset,
			// so first plays fall between 0.75 and 2.0 s after showing.
			_elementAnimations.Add(new KeyValuePair<Animation, float>(animation, UniqueRandomFloat(0.75f, 2.0f) + timeOffset));
		}
	}

	/// <summary>
	/// Draws from UnityEngine.Random.Range(min, max) and redraws until the result differs from the
	/// previous one. This keeps two elements scheduled in a row from animating in lockstep.
	/// </summary>
	private float UniqueRandomFloat(float min, float max)
	{
		float result = UnityEngine.Random.Range(min, max);

		while (_lastRandomValue == result)
		{
			result = UnityEngine.Random.Range(min, max);
		}

		_lastRandomValue = result;
		return result;
	}

	/// <summary>
	/// Resets all the different offer types (level bundle, welcome offer)
	/// </summary>
	private void ResetAllBundles()
	{
		if (_welcomeBundleObj != null)
		{
			_welcomeBundleObj.SetActive(false);
		}
		if (_levelBundleObj != null)
		{
			_levelBundleObj.SetActive(false);
		}
		if (_superBundleObj != null)
		{
			_superBundleObj.SetActive(false);
		}
		if (_goldenStatueBundle != null)
		{
			_goldenStatueBundle.SetActive(false);
		}
	}

	/// <summary>
	/// Returns without changes when GameData is missing. Otherwise it hides all four layouts and
	/// shows the chosen one, then fills its cost texts, contents position, header and reward items.
	/// It also fills the value multiplier text (for example "3x" when _pTimesValue is 3) and shows
	/// the welcome timer only for the welcome offer.
	/// </summary>
	private void DisplayBundle()
	{
		if (GameData._pInstance == null)
		{
			return;
		}

		//Set up welcome bundle texts and hide all the other objects (and displaying the correct ones)
		if (_bundleToShow == eBundleTypeToShow.WELCOME_BUNDLE)
		{
			ResetAllBundles();

			if (_welcomeBundleObj != null)
			{
				_welcomeBundleObj.SetActive(true);
			}

			SetButtonCostText(_welcomeBundleCost, _welcomeBundlePrevCost);
		}
		//Set up super bundle texts and hide all the other objects (and displaying the correct ones)
		else if (_bundleToShow == eBundleTypeToShow.SUPER_BUNDLE)
		{
			ResetAllBundles();

			if (_superBundleObj != null)
			{
				_superBundleObj.SetActive(true);
			}

			SetButtonCostText(_superBundleCost, _superBundlePrevCost);
		}
		//Set up level bundle texts and hide all the other objects (and displaying the correct ones)
		else if (_bundleToShow == eBundleTypeToShow.LEVEL_BUNDLE)
		{
			ResetAllBundles();

			if (_levelBundleObj != null)
			{
				_levelBundleObj.SetActive(true);
			}

			SetButtonCostText(_levelBundleCost, _levelBundlePrevCost);
		}
		else if(_bundleToShow == eBundleTypeToShow.GOLDEN_STATUE_BUNDLE)
		{
			ResetAllBundles();

			if(_goldenStatueBundle != null)
			{
				_goldenStatueBundle.SetActive(true);
			}

			SetButtonCostText(_goldenStatueBundleCost, _goldenStatueBundlePrevCost);
		}

		SetContentPosition();

		SetHeaderText();

		SetBundleRewards();

		if (_goldenStatueBannerText != null)
		{
			// Upper-cases whatever text the golden statue banner already holds.
			_goldenStatueBannerText.text = _goldenStatueBannerText.text.ToUpper();
		}

		if (_levelBundleValue != null && _currentBundle != null)
		{
			string text = _currentBundle._pTimesValue.ToString() + "x";

			// Only assigns when the text changed, so TMP does not rebuild the same text again.
			if (_levelBundleValue.text != text)
			{
				_levelBundleValue.text = text;
			}
		}

		if (_welcomeTimerObj != null)
		{
			_welcomeTimerObj.SetActive(_bundleToShow == eBundleTypeToShow.WELCOME_BUNDLE);
		}
	}

	/// <summary>
	/// Only the super and level layouts are adjusted, and both dereference _currentBundle. A bundle
	/// with four rewards gets x = -145 and scale 0.78. Any other count, such as three, gets x = -47
	/// and scale 0.90.
	/// </summary>
	private void SetContentPosition()
	{
		if (_bundleToShow == eBundleTypeToShow.SUPER_BUNDLE)
		{
			if (_currentBundle._pRewards.Length == 4)
			{
				_superBundleContents.anchoredPosition = new Vector2(BUNDLE_X_OFFSET_FOR_FOUR, _superBundleContents.anchoredPosition.y);
				_superBundleContents.localScale = Vector3.one * BUNDLE_SCALE_FOR_FOUR;
			}
			else
			{
				_superBundleContents.anchoredPosition = new Vector2(BUNDLE_X_OFFSET_FOR_THREE, _superBundleContents.anchoredPosition.y);
				_superBundleContents.localScale = Vector3.one * BUNDLE_SCALE_FOR_THREE;
			}
		}
		else if (_bundleToShow == eBundleTypeToShow.LEVEL_BUNDLE)
		{
			if (_currentBundle._pRewards.Length == 4)
			{
				_levelBundleContents.anchoredPosition = new Vector2(BUNDLE_X_OFFSET_FOR_FOUR, _levelBundleContents.anchoredPosition.y);
				_levelBundleContents.localScale = Vector3.one * BUNDLE_SCALE_FOR_FOUR;
			}
			else
			{
				_levelBundleContents.anchoredPosition = new Vector2(BUNDLE_X_OFFSET_FOR_THREE, _levelBundleContents.anchoredPosition.y);
				_levelBundleContents.localScale = Vector3.one * BUNDLE_SCALE_FOR_THREE;
			}
		}
	}

	/// <summary>
	/// For the level bundle, loads the localised title and replaces the "(X)" token with the
	/// bundle's forest level. For example, a level of 7 turns "(X)" into "7".
	/// </summary>
	private void SetHeaderText()
	{
		if (_bundleToShow == eBundleTypeToShow.LEVEL_BUNDLE && _levelBundleTitle != null)
		{
			string text = LocalisationFacade.Instance.GetString(LEVEL_BUNDLE_TITLE_NODE).Replace("(X)", _currentBundle._pForestLevel.ToString());

			if (_levelBundleTitle.text != text)
			{
				_levelBundleTitle.text = text;
			}
		}
	}

	/// <summary>
	/// Picks the product id, either from _currentBundle or, for the golden statue, from GameData's
	/// variant number. Then it writes the store price and a higher previous price. If
	/// PurchaseFacade is missing or the id is empty, both texts are left unchanged. If the store
	/// has no info for the id, both show the currency symbol followed by "INVALID".
	/// </summary>
	private void SetButtonCostText(TMP_Text costTextAsset, TMP_Text prevCostTextAsset)
	{
		string currencySymbol = "£";
		string cost = currencySymbol + "INVALID";
		string prevCost = currencySymbol + "INVALID";

		if (PurchaseFacade._pInstance != null)
		{
			string productId = string.Empty;

			if (_currentBundle != null)
			{
				//Level/Welcome/Super bundle product Id
				productId = _currentBundle._pProductId;
			}

			if (_bundleToShow == eBundleTypeToShow.GOLDEN_STATUE_BUNDLE)
			{
				// Variant 1 and 2 map to their own products. Any other value, such as 0 or 4,
				// falls through to the third product.
				if (GameData._pInstance._pGoldStatueBundleToUse == 1)
				{
					productId = GameData._pInstance._bundles._pGoldStatueBundle1ProductId;
				}
				else if (GameData._pInstance._pGoldStatueBundleToUse == 2) 
				{
					productId = GameData._pInstance._bundles._pGoldStatueBundle2ProductId;
				}
				else
				{
					productId = GameData._pInstance._bundles._pGoldStatueBundle3ProductId;
				}
			}

			if(!string.IsNullOrEmpty(productId))
			{
				if (_currentBundle != null)
				{
					// The "even better" label is shown only when the current bundle is the second
					// welcome bundle.
					_evenBetterTextObj?.SetActive(_currentBundle == GameData._pInstance._bundles._pWelcomeBundle2InGame);
				}
				else
				{
					_evenBetterTextObj?.SetActive(false);
				}

				ProductInfo bundleProdInfo = PurchaseFacade._pInstance.GetProductInfo(productId);

				if (bundleProdInfo != null)
				{
					cost = bundleProdInfo._pPriceString;

					if (_currentBundle != null)
					{
						// Previous price = price × (1 + multiplier), formatted with two decimals.
						// For example, 4.99 with _pTimesValue 2 gives 4.99 + 9.98 = 14.97. This
						// string has no currency symbol, unlike the store's price string.
						prevCost = (bundleProdInfo._pPrice + (bundleProdInfo._pPrice * (decimal)_currentBundle._pTimesValue)).ToString("N2");
					}
					else if(_bundleToShow == eBundleTypeToShow.GOLDEN_STATUE_BUNDLE)
					{
						prevCost = (bundleProdInfo._pPrice + (bundleProdInfo._pPrice * (decimal)GameData._pInstance._pGoldStatueBundleTimesValue)).ToString("N2");
					}
				}

				//Set the text of the price on the screen
				costTextAsset.text = cost;
				prevCostTextAsset.text = prevCost;
			}
		}
	}

	/// <summary>
	/// Returns early for the golden statue offer, which has no Bundle. It hides every element of
	/// the chosen layout, then shows and labels one element per reward whose item type matches an
	/// element, and queues that element's idle animation. A reward with no matching element is
	/// skipped.
	/// </summary>
	private void SetBundleRewards()
	{
		if(_currentBundle == null)
		{
			return;
		}

		LevelBundleUIElement[] bundleUIElements = null;

		if (_bundleToShow == eBundleTypeToShow.WELCOME_BUNDLE)
		{
			bundleUIElements = _welcomeBundleUIElements;
		}
		else if (_bundleToShow == eBundleTypeToShow.SUPER_BUNDLE)
		{
			bundleUIElements = _superBundleUIElements;
		}
		else if(_bundleToShow == eBundleTypeToShow.LEVEL_BUNDLE)
		{
			bundleUIElements = _levelBundleUIElements;
		}

		if (_currentBundle._pRewards != null && bundleUIElements != null)
		{
			//Reset all the elements
			for (int i = 0; i < bundleUIElements.Length; i++)
			{
				bundleUIElements[i]._pElementObj.SetActive(false);
			}

			//Loop through the rewards
			for(int i = 0; i < _currentBundle._pRewards.Length; i++)
			{
				LevelBundleUIElement currBundleElement = null;

				// There is no break, so if two elements share an item type, the last one in the
				// array is used.
				for (int x = 0; x < bundleUIElements.Length; x++)
				{
					//Get the matching UI element for the reward
					if (bundleUIElements[x]._pBundleItem == _currentBundle._pRewards[i]._pBundleItem)
					{
						currBundleElement = bundleUIElements[x];
					}
				}

				if (currBundleElement != null)
				{
					//Set the element to active
					currBundleElement._pElementObj.SetActive(true);

					//Set the value on the reward
					switch (_currentBundle._pRewards[i]._pBundleItem)
					{
						case ControllerBundles.eBundleItem.GEMS:
						case ControllerBundles.eBundleItem.REGULAR_GIFT:
						case ControllerBundles.eBundleItem.PREMIUM_GIFT:
						case ControllerBundles.eBundleItem.DAILY_GIFT:
							// Count-style rewards show their raw value as a number.
							currBundleElement._pElementText.text = _currentBundle._pRewards[i]._pValue.ToString();
							break;
						case ControllerBundles.eBundleItem.EARNINGS:
							string hoursText = LocalisationFacade.Instance.GetString(LEVEL_BUNDLE_EARNINGS_NODE);
							// The earnings value is formatted as hours by the global helper,
							// followed by the localised earnings suffix.
							currBundleElement._pElementText.text = GameDefines.GlobalDefines.HoursToFormattedString(_currentBundle._pRewards[i]._pValue) + " " + hoursText;
							break;
						case ControllerBundles.eBundleItem.NO_ADS:
							//Hack alert, this is to stop translations on the "no ads" text on the bundles, this is only really here because it would need 99.99% translations
							//rather than 100%, and the native font is not in the smallfont, this way it won't show at all
							currBundleElement._pElementText.text = "No Ads";
							break;
					}

					CreateAnimation(currBundleElement._pElementObj.GetComponent<Animation>());
				}
			}
		}
	}

	/// <summary>
	/// If another handler has already taken the back press, it does nothing. Otherwise it claims
	/// the press and closes with no button animation.
	/// </summary>
	protected override void OnDeviceBackButtonPressed(ref bool isHandled)
	{
		if (isHandled)
		{
			return;
		}

		isHandled = true;

		BtnOnClose(null);
	}

	/// <summary>
	/// Closes the bundle screen.
	/// </summary>
	public void BtnOnClose(Animation animation)
	{
		// The guard keeps repeated presses from restarting the fade delay once closing has begun.
		if (_showScreen)
		{
			// Whatever PlayButtonAnimation returns for the pressed button becomes the wait before
			// the fade-out.
			_fadeDelay = PlayButtonAnimation(animation);
			_showScreen = false;
		}
	}

	/// <summary>
	/// Requires the IAP controller and that purchases are allowed, which may show a popup. Bundles
	/// with rewards go through the rewarded path and the golden statue goes through the plain one.
	/// In every case where a purchase is started, the screen then begins closing without waiting
	/// for the result.
	/// </summary>
	public void BtnOnLevelBundlePurchase()
	{
		if (ControllerIAP._pInstance == null)
		{
			return;
		}

		if (!ControllerIAP._pInstance.CheckCanMakePurchasesAndShowPopUp())
		{
			return;
		}

		if (_bundleToShow == eBundleTypeToShow.LEVEL_BUNDLE)
		{
			ProcessPurchaseWithRewards();
		}
		else if (_bundleToShow == eBundleTypeToShow.WELCOME_BUNDLE)
		{
			ProcessPurchaseWithRewards();
		}
		else if (_bundleToShow == eBundleTypeToShow.SUPER_BUNDLE)
		{
			ProcessPurchaseWithRewards();
		}
		else if (_bundleToShow == eBundleTypeToShow.GOLDEN_STATUE_BUNDLE)
		{
			//Just buy, you know yourself what you need
			ProcessPurchaseWithoutRewards();
		}

		_showScreen = false;
	}

	/// <summary>
	/// Give the user IAP purchase and then the in-game perks, setting this bundle to toremove will remove it from the list so it never displays again
	/// </summary>
	private void ProcessPurchaseWithRewards()
	{
		// Bails out unless the bundle, a non-empty reward list and every controller the callback
		// needs are present.
		if(_currentBundle == null)
		{
			return;
		}

		if (_currentBundle._pRewards == null)
		{
			return;
		}

		if (_currentBundle._pRewards.Length == 0)
		{
			return;
		}
		if (ControllerUpgrades.instance == null)
		{
			return;
		}

		if (MergeManager._pInstance == null)
		{
			return;
		}

		if(ControllerIAP._pInstance == null)
		{
			return;
		}

		// Restarts the purchase button animation from its first frame.
		if (_purchaseButtonAnim != null)
		{
			_purchaseButtonAnim.Rewind();
			_purchaseButtonAnim.Play();
		}

		// Show the purchase screen spinner:
		if (Screen_PurchaseSpinner._pInstance != null)
		{
			// Shows the spinner overlay while the store purchase is pending. The callback closes
			// it.
			Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_PurchaseSpinner._pInstance, null, null);
		}

		//Process the IAP
		ControllerIAP._pInstance.MakePurchase(_currentBundle._pProductId,
			(bool success) => 
			{
				//Hide the purchase screen spinner:
				if (Screen_PurchaseSpinner._pInstance != null && Screen_PurchaseSpinner._pInstance._pIsShowing)
				{
					Screen_PurchaseSpinner._pInstance.EndFlow();
				}

				// Failure only plays a sound. The bundle stays in place and is not removed.
				if (success)
				{
					if (SoundFacade._pExists)
					{
						SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseSuccess");
					}

					//Give the rewards (a reward ine doesn't get to show in Angry Birds)
					if (ScreenInRoom._pInstance != null && _levelBundle != null)
					{
						// Reward effects start from screen positions of the level bundle and of
						// fixed entries in the level bundle element array (0 gems, 1 regular gift,
						// 2 premium gift, 5 earnings), converted through the UI camera.
						Vector2 startSpawnPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _levelBundle.transform.position);

						ScreenInRoom._pInstance.CreateUIRewardFX(startSpawnPos, ScreenInRoom.eUIRewardType.COINS);

						//Gimme them rewards
						for (int i = 0; i < _currentBundle._pRewards.Length; i++)
						{
							switch (_currentBundle._pRewards[i]._pBundleItem)
							{
								case ControllerBundles.eBundleItem.GEMS:

									startSpawnPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _levelBundleUIElements[0]._pElementObj.transform.position);
									// Gems and earnings always spawn 20 particles, while gifts
									// spawn one particle per gift in the reward value.
									for (int x = 0; x < 20; x++)
									{
										ScreenInRoom._pInstance.CreateUIReward(startSpawnPos, 
											ScreenInRoom.eUIRewardType.GEMS, 
											ScreenInRoom.eUIRewardMovement.EXPLODE);
									}
									break;

								case ControllerBundles.eBundleItem.REGULAR_GIFT:

									startSpawnPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _levelBundleUIElements[1]._pElementObj.transform.position);
									for (int x = 0; x < _currentBundle._pRewards[i]._pValue; x++)
									{
										ScreenInRoom._pInstance.CreateUIReward(startSpawnPos, 
											ScreenInRoom.eUIRewardType.REGULARGIFT, 
											ScreenInRoom.eUIRewardMovement.EXPLODE);
									}
									break;

								case ControllerBundles.eBundleItem.PREMIUM_GIFT:

									startSpawnPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _levelBundleUIElements[2]._pElementObj.transform.position);
									for (int x = 0; x < _currentBundle._pRewards[i]._pValue; x++)
									{
										ScreenInRoom._pInstance.CreateUIReward(startSpawnPos, 
											ScreenInRoom.eUIRewardType.GOLDGIFT, 
											ScreenInRoom.eUIRewardMovement.EXPLODE);
									}
									break;

								case ControllerBundles.eBundleItem.EARNINGS:

									startSpawnPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _levelBundleUIElements[5]._pElementObj.transform.position);
									for (int x = 0; x < 20; x++)
									{
										ScreenInRoom._pInstance.CreateUIReward(startSpawnPos, 
											ScreenInRoom.eUIRewardType.COINS, 
											ScreenInRoom.eUIRewardMovement.EXPLODE);
									}
									break;
							}
						}
					}

					AnalyticsManager.OnPremiumShopPurchaseAdded(_currentBundle._pProductId);

					//Remove bundle
					ControllerBundles._pInstance.RemoveBundle(_currentBundle._pProductId);

					_currentBundle = null;
				}
				else
				{
					if (SoundFacade._pExists)
					{
						SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseFail");
					}
				}
			});
	}

	/// <summary>
	/// Give the user IAP purchase but do not give rewards
	/// </summary>
	private void ProcessPurchaseWithoutRewards()
	{
		if (ControllerIAP._pInstance == null)
		{
			return;
		}

		// The product id stays empty for any type other than the golden statue. For the statue it
		// uses the same 1/2/other mapping as SetButtonCostText.
		string productId = string.Empty;

		if (_bundleToShow == eBundleTypeToShow.GOLDEN_STATUE_BUNDLE)
		{
			if (GameData._pInstance._pGoldStatueBundleToUse == 1)
			{
				productId = GameData._pInstance._bundles._pGoldStatueBundle1ProductId;
			}
			else if (GameData._pInstance._pGoldStatueBundleToUse == 2)
			{
				productId = GameData._pInstance._bundles._pGoldStatueBundle2ProductId;
			}
			else
			{
				productId = GameData._pInstance._bundles._pGoldStatueBundle3ProductId;
			}
		}

		if (_purchaseButtonAnim != null)
		{
			_purchaseButtonAnim.Rewind();
			_purchaseButtonAnim.Play();
		}

		// Show the purchase screen spinner:
		if (Screen_PurchaseSpinner._pInstance != null)
		{
			Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_PurchaseSpinner._pInstance, null, null);
		}

		// Process the IAP
		ControllerIAP._pInstance.MakePurchase(productId, 
			(bool success) => 
			{
				//Hide the purchase screen spinner:
				if (Screen_PurchaseSpinner._pInstance != null && Screen_PurchaseSpinner._pInstance._pIsShowing)
				{
					Screen_PurchaseSpinner._pInstance.EndFlow();
				}

				// On success it plays the coin effect and records the purchase, then removes the
				// bundle under the statue product id. No item rewards or sounds are handled here.
				if (success)
				{
					//Give the rewards (a reward ine doesn't get to show in Angry Birds)
					if (ScreenInRoom._pInstance != null && _levelBundle != null)
					{
						Vector2 startSpawnPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _levelBundle.transform.position);

						ScreenInRoom._pInstance.CreateUIRewardFX(startSpawnPos, ScreenInRoom.eUIRewardType.COINS);
					}

					AnalyticsManager.OnPremiumShopPurchaseAdded(productId);

					//Remove bundle
					ControllerBundles._pInstance.RemoveBundle(productId);
				}
			});
	}
}
