/*
 * Runs one shop slot for the monster at _index. Every frame, Update reads the highest monster
 * index seen and the store offsets in GameData to choose a purchase state (coin, free video, dust,
 * gem, non-purchasable or locked). It then restyles the icon, name, level badge, cost text and buy
 * button to match that state. OnBtnPurchase acts on the state Update last chose: it spends
 * currency through MergeManager or shows a rewarded video, and it fires the static purchase
 * actions. A successful press starts the reward effect, which UpdateBuyAnimations advances through
 * the shared _plusOneTime and _plusOneEnabled fields.
 */
using MirevexEngine;
using GameDefines;
using PaperPlaneTools;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopSlot : MonoBehaviour
{
	// pIndex
	private int _index;
	/// <summary>
	/// Zero-based monster index this slot sells. Update and every purchase path read it. Initialise
	/// compares it with 1, so it must be set before Initialise runs.
	/// </summary>
	public int _pIndex
	{
		get
		{
			return _index;
		}
		set
		{
			_index = value;
		}
	}
	// pIndex

	//------------------Custom Data------------------
	public Material _textFreeMaterial;
	/// <summary>
	/// Cost-text font material for LOCKED and NON_PURCHASABLE. _textFreeMaterial is the one for
	/// FREE_VIDEO. The coin, dust and gem states change only the text and its colour, so the last
	/// material applied stays on.
	/// </summary>
	public Material _textLockedMaterial;
	/// <summary>
	/// Level-number font material used only while LOCKED. Every other state takes the per-monster
	/// material from GameData.
	/// </summary>
	public Material _textNommieLevelLockedMaterial;
	//------------------Custom Data------------------

	public enum eShopSlotState
	{
		/// <summary>
		/// Update picks one value each frame. NON_PURCHASABLE is given only to the slot at the
		/// highest seen index, and LOCKED covers every index past all the purchase ranges.
		/// </summary>
		COIN_PURCHASE,
		FREE_VIDEO,
		GEM_PURCHASE,
		NON_PURCHASABLE,
		LOCKED,
		DUST_PURCHASE
	}

	/// <summary>
	/// Assigned by Initialise to the slot whose index is 1. Because the field is static, the last
	/// such slot initialised replaces any earlier one.
	/// </summary>
	public static ShopSlot _slotUsedInFtue;
	private static int _numPurchasesSinceAd;

	[SerializeField]
	private GameObject _adIcon;
	[SerializeField]
	private GameObject _goldPerSecond;
	[SerializeField]
	private TMP_Text _goldPerSecondText;
	/// <summary>
	/// Shown when a coin purchase is affordable and always in the dust and gem states. Hidden in
	/// the video, locked and non-purchasable states.
	/// </summary>
	[SerializeField]
	private GameObject _buyTag;

	[SerializeField]
	private RectTransform _buyButtonFtueHook;
	/// <summary>
	/// Read-only access to the serialized buy-button hook transform.
	/// </summary>
	public RectTransform _pBuyBtnFtueHook
	{
		get
		{
			return _buyButtonFtueHook;
		}
	}

	/// <summary>
	/// Info panel that Update fades toward _showInfo each frame. Its alpha also drives the panel's
	/// scale through _animationCurveScale.
	/// </summary>
	[SerializeField]
	private CanvasGroup _canvasGroupInfo;
	[SerializeField]
	private TextMeshProUGUI _txtInfo;
	[SerializeField]
	private AnimationCurve _animationCurveScale;
	[SerializeField]
	private Transform _transformInfo;

	//Locked Animation
	public Animation _btnPurchaseAnim;
	/// <summary>
	/// Moving parts of the reward effect. Their anchored positions at Start are the origins that
	/// UpdateBuyAnimations offsets from.
	/// </summary>
	public RectTransform _plusOneTransform;
	public Image _plusOneImage;

	public RectTransform _coin1Transform;
	public RectTransform _coin2Transform;
	public Image _coin1Image;
	public Image _coin2Image;

	/// <summary>
	/// Evaluated at _plusOneTime, which runs from 0 to 1, to give one shared alpha for the plus-one
	/// image and both coin images.
	/// </summary>
	public AnimationCurve _plusOneAlphaCurve;

	/// <summary>
	/// Progress of the reward effect from 0 to 1. It returns to 0 when a run finishes or a new
	/// purchase succeeds.
	/// </summary>
	private float _plusOneTime;
	private bool _plusOneEnabled;

	public Sprite _coinSprite;
	public Sprite _gemSprite;
	public Sprite _dustSprite;
	public Sprite _videoSprite;
	/// <summary>
	/// Sprite on the two flying coins. It is not updated while _transitioningBtn is set, so the
	/// effect keeps the sprite chosen before the press even if the state changes during that
	/// window.
	/// </summary>
	private Sprite _currentCoinSprite;

	private Camera _uiCamera;

	//Slot Specific References
	private Transform _iconTransform;
	private Image _iconImage;
	private Transform _nameTransform;
	private TextMeshProUGUI _nameText;
	private Transform _monsterLevelTransform;
	private Transform _monsterLevelFgTransform;
	private Image _monsterLevelImage;
	private Image _monsterLevelFgImage;
	private Canvas _monsterLevelCanvas;
	private GameObject _monsterLevelGameObject;
	private TextMeshProUGUI _monsterLevelText;
	private Transform _costTransform;
	private TextMeshProUGUI _costText;
	private Transform _buyButtonTransform;
	private CanvasGroup _buyButtonCanvasGroup;
	private Image _buyButtonImage;
	private Button _buyButtonButton;
	/// <summary>
	/// Recomputed on every Update. OnBtnPurchase trusts the value from the last frame rather than
	/// deciding again.
	/// </summary>
	private ShopSlot.eShopSlotState _shopSlotState;


	//Other
	private Transform _monsterLevelTextTransform;
	private Vector2 _plusOneOrigin;
	private Vector2 _coin1Origin;
	private Vector2 _coin2Origin;

	private Color _colourPriceTextFree = new Color(1.0f, 0.94f, 0.63f, 1.0f);
	private Color _colourPriceTextGems = new Color(1.0f, 0.88f, 1.0f, 1.0f);
	private Color _colourPriceTextDusts = new Color(1.0f, 0.88f, 1.0f, 1.0f);

	/// <summary>
	/// Level-badge colours used only while LOCKED. Other states take per-monster colours from
	/// GameData.
	/// </summary>
	private Color _colourLevelFgLocked = new Color(0.57f, 0.55f, 0.84f, 1.0f);
	private Color _colourLevelBgLocked = new Color(0.37f, 0.34f, 0.59f, 1.0f);
	private Color _colourLevelTextLocked = new Color(0.85f, 9f, 1f, 1f);

	/// <summary>
	/// True from the call to ShowAdVideo until its callback runs. During that time OnBtnPurchase
	/// stops before scheduling anything, though the button animation has already played.
	/// </summary>
	private bool _videoInProgress;
	/// <summary>
	/// Set on each permitted press and cleared by TransitionToNext three seconds later. A press
	/// that returns before the Invoke leaves it set until a later press schedules the reset.
	/// </summary>
	private bool _transitioningBtn;
	/// <summary>
	/// Refreshed in Update only while the reachability verifier instance exists. Otherwise it keeps
	/// its last value, which starts as false.
	/// </summary>
	private bool _hasInternet;
	/// <summary>
	/// Records that a FREE_VIDEO slot was switched to coins for lack of a network. This lets Update
	/// restore video once the connection is verified again.
	/// </summary>
	private bool _previousStateWasFreeVideo;
	/// <summary>
	/// While true, the video branch in Update falls back to COIN_PURCHASE even after the ad
	/// cooldown has expired.
	/// </summary>
	private bool _forceCoinPurchase;

	//slot Specific

	private const string DEBUG_LOG_PREFIX = "ShopSlot - ";
	/// <summary>
	/// Keys looked up through LocalisationFacade for the cost text. If the facade is missing, the
	/// cost text is left empty.
	/// </summary>
	private const string LOCALISATION_NODE_LOCKED = "LOCKED_TEXT";
	private const string LOCALISATION_NODE_WATCH = "WATCH_TEXT";
	private const int NUM_PURCHASES_BEFORE_AD = 10;

	private MergeManager _mergeManager;
	private GameBoard _gameBoard;
	private GameData _gameData;
	private ScreenInRoom _screenInRoom;
	private ScreenShop _screenShop;

	private ulong _maxNommieGoldPerSecond;
	/// <summary>
	/// Per-slot copy of the icon material, so writing _Mask on one slot does not change other users
	/// of the original. Unity does not free materials created at runtime along with the object,
	/// hence the Destroy in OnDestroy.
	/// </summary>
	private Material _newMaterial;

	//--(Interface)--
	#region Unity Calls
	// Use this for initialization
	void Start()
	{
		// Set up references to internal game objects
		_iconTransform = transform.Find("ImgSlot");
		// Children are found by fixed names. A missing child leaves its fields null, and Update
		// skips the blocks guarded by them.
		if (_iconTransform != null)
		{
			_iconImage = _iconTransform.GetComponent<Image>();
			if (_iconImage != null)
			{
				_newMaterial = new Material(_iconImage.material);
				_iconImage.material = _newMaterial;
			}
		}

		_buyButtonTransform = transform.Find("ImgBuyButton");
		if (_buyButtonTransform != null)
		{
			_buyButtonImage = _buyButtonTransform.GetComponent<Image>();
			_buyButtonCanvasGroup = _buyButtonTransform.GetComponent<CanvasGroup>();
			_buyButtonButton = _buyButtonTransform.GetComponent<Button>();
		}

		_nameTransform = transform.Find("TextMonsterName");
		if (_nameTransform != null)
		{
			_nameText = _nameTransform.GetComponent<TextMeshProUGUI>();
		}

		_monsterLevelFgTransform = transform.Find("ImgMonsterLevel/ImgMonsterLevelFg");
		if (_monsterLevelFgTransform != null)
		{
			_monsterLevelFgImage = _monsterLevelFgTransform.GetComponent<Image>();
		}

		_monsterLevelTransform = transform.Find("ImgMonsterLevel");
		if (_monsterLevelTransform != null)
		{
			_monsterLevelImage = _monsterLevelTransform.GetComponent<Image>();
			_monsterLevelCanvas = _monsterLevelTransform.GetComponent<Canvas>();
			_monsterLevelGameObject = _monsterLevelTransform.gameObject;

			_monsterLevelTextTransform = _monsterLevelTransform.Find("TextMonsterLevel");
			if (_monsterLevelTextTransform != null)
			{
				_monsterLevelText = _monsterLevelTextTransform.GetComponent<TextMeshProUGUI>();
			}
		}

		_costTransform = transform.Find("ImgBuyButton/TextCost");
		if (_costTransform != null)
		{
			_costText = _costTransform.GetComponent<TextMeshProUGUI>();
		}

		// Captured once. UpdateBuyAnimations adds offsets to these origins and writes absolute
		// positions, so the motion does not accumulate across frames.
		if (_plusOneTransform != null)
		{
			_plusOneOrigin = _plusOneTransform.anchoredPosition;
		}

		if (_coin1Transform != null)
		{
			_coin1Origin = _coin1Transform.anchoredPosition;
		}

		if (_coin2Transform != null)
		{
			_coin2Origin = _coin2Transform.anchoredPosition;
		}

		//Default
		_shopSlotState = eShopSlotState.LOCKED;
		_videoInProgress = false;

		// Singletons are cached only here. If any of the five is still null when Start runs,
		// Update returns early on every frame for the life of this slot.
		_mergeManager = MergeManager._pInstance;
		_gameBoard = GameBoard._pInstance;
		_gameData = GameData._pInstance;
		_screenInRoom = ScreenInRoom._pInstance;
		_screenShop = ScreenShop._pInstance;

		_showInfo = false;
	}

	void Awake()
	{
	}

	void OnDestroy()
	{
		if (_newMaterial != null)
		{
			Destroy(_newMaterial);
			_newMaterial = null;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (_mergeManager == null)
		{
			return;
		}
		if (_gameBoard == null)
		{
			return;
		}
		if (_gameData == null)
		{
			return;
		}
		if (_screenInRoom == null)
		{
			return;
		}

		if (_screenShop == null)
		{
			return;
		}

		if (InternetReachabilityVerifier.Instance != null)
		{
			_hasInternet = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
		}

		// The state checked here is last frame's. A FREE_VIDEO slot with no verified network is
		// downgraded once, and the recorded flag stops this from running again. The state written
		// here is replaced by the selection below; the lasting effect is _forceCoinPurchase, which
		// makes the video branch pick coins.
		if (_shopSlotState == eShopSlotState.FREE_VIDEO && !_previousStateWasFreeVideo)
		{
			if (!_hasInternet)
			{
				_previousStateWasFreeVideo = true;
				_shopSlotState = eShopSlotState.COIN_PURCHASE;
				_forceCoinPurchase = true;
			}
		}

		// Once the network is verified again, the flags clear so the video branch can offer
		// FREE_VIDEO on this same frame, still subject to the ad cooldown.
		if (_hasInternet && _previousStateWasFreeVideo)
		{
			_previousStateWasFreeVideo = false;
			_shopSlotState = eShopSlotState.FREE_VIDEO;
			_forceCoinPurchase = false;
		}

		// Each threshold is the highest seen index plus a GameData offset, and the ranges are
		// tested in the order coin, video, dust, gem, so the first one that fits wins. Example:
		// highest seen 5 with offsets -2, 1, 2, 3 gives coin up to 3, video up to 6, dust up to 7
		// and gem up to 8. Index 4 becomes video, index 5 non-purchasable, and index 9 locked.
		int highestLevelSeenIndex = ControllerLevel._pHighestMonsterIndexSeen;

		int coinPurchaseMax = highestLevelSeenIndex + _gameData._storeLevelFromHighestDiscoveredForGold; //If level is/below this number show coin purchase
		int videoPurchaseMax = highestLevelSeenIndex + _gameData._storeLevelFromHighestDiscoveredForAds; //If level is/below this number show video purchase
		int dustPurchaseMax = highestLevelSeenIndex + _gameData._storeLevelFromHighestDiscoveredForDust;
		int gemPurchaseMax = highestLevelSeenIndex + _gameData._storeLevelFromHighestDiscoveredForGems; //If level is/below this number show gem purchase

		// Raised to at least 1 so slots 0 and 1 stay coin-purchasable even with a negative offset,
		// unless one of them is the highest seen index.
		if (coinPurchaseMax < 1)
		{
			coinPurchaseMax = 1;
		}

		// A limit of -1 removes the range for any non-negative index, so those slots fall through
		// to the next check.
		if (!_gameData._storeVideoPurchase)
		{
			videoPurchaseMax = -1;
		}

		if (!GameData._pInstance._pUseDustCurrency)
		{
			dustPurchaseMax = -1;
		}

		//Decide the slot state
		Sprite buttonSprite = null;

		//-- Locked --
		if (_index == highestLevelSeenIndex)
		{
			// The highest seen monster cannot be bought here. It shows the locked button sprite,
			// but unlike LOCKED it keeps an unmasked icon and its real name.
			buttonSprite = _screenShop._purchaseSlotLockedSprite;
			_shopSlotState = eShopSlotState.NON_PURCHASABLE;
		}

		//-- Coin Purchase --
		else if (_index <= coinPurchaseMax)
		{
			buttonSprite = _screenShop._purchaseSlotCoinsSprite;
			_shopSlotState = eShopSlotState.COIN_PURCHASE;
		}

		//-- Video Purchase --
		else if (_index <= videoPurchaseMax)
		{
			bool readyIfTimerComplete = true;
			string timeDateRecord = _gameBoard.GetShopVideoTime();
			if (timeDateRecord == string.Empty)
			{
				readyIfTimerComplete = true;
			}
			else
			{
				// The stored time string is parsed with Convert.ToDateTime under the current
				// culture and compared against InternetTime's fallback clock. Example: a video
				// watched 90 seconds ago against a 120-second limit is not ready, so the slot
				// sells for coins.
				DateTime lastVideoTime = Convert.ToDateTime(timeDateRecord);
				TimeSpan diffTime = InternetTime._pFallbackNow - lastVideoTime;
				int timeSpent = (int)diffTime.TotalSeconds;
				int timeLimit = ((_gameData != null) ? _gameData._minimumShopVideoTime : 120);
				if (timeSpent < timeLimit)
				{
					readyIfTimerComplete = false;
				}
			}

			// The else branch is also taken while the ad cooldown runs. Until the timer expires,
			// the slot charges the usual MergeManager coin cost.
			if (readyIfTimerComplete && !_forceCoinPurchase)
			{
				buttonSprite = _screenShop._purchaseSlotVideoSprite;
				_shopSlotState = eShopSlotState.FREE_VIDEO;
			}
			//Show coin purchase instead for the time being
			else
			{
				buttonSprite = _screenShop._purchaseSlotCoinsSprite;
				_shopSlotState = eShopSlotState.COIN_PURCHASE;
			}
		}

		//-- Dust Purchase --
		else if (_index <= dustPurchaseMax)
		{
			buttonSprite = _screenShop._purchaseSlotDustsSprite;
			_shopSlotState = eShopSlotState.DUST_PURCHASE;
		}

		//Gem Purchase
		else if (_index <= gemPurchaseMax && _index != highestLevelSeenIndex)
		{
			buttonSprite = _screenShop._purchaseSlotGemsSprite;
			_shopSlotState = eShopSlotState.GEM_PURCHASE;
		}

		//Locked
		else
		{
			buttonSprite = _screenShop._purchaseSlotLockedSprite;
			_shopSlotState = eShopSlotState.LOCKED;
		}

		// Values are assigned only when they differ, here and throughout Update, so unchanged UI
		// is not re-assigned every frame.
		if (_buyButtonImage != null && _buyButtonImage.sprite != buttonSprite)
		{
			_buyButtonImage.sprite = buttonSprite;
		}

		//Icon Sprite
		if (_iconImage != null)
		{
			Sprite monsterIconSprite = _gameData.GetMonsterIconSprite(_index);
			Material iconMat = _iconImage.material;
			if (_iconImage.sprite != monsterIconSprite)
			{
				_iconImage.sprite = monsterIconSprite;
			}

			// Sets a float property on this slot's own material copy: 1 while LOCKED and 0
			// otherwise, including NON_PURCHASABLE.
			if (_shopSlotState == eShopSlotState.LOCKED)
			{
				if (iconMat != null)
					iconMat.SetFloat("_Mask", 1f);
			}
			else
			{
				if (iconMat != null)
					iconMat.SetFloat("_Mask", 0f);
			}
		}

		//Monster Name
		if (_nameText != null)
		{
			if (_shopSlotState == eShopSlotState.LOCKED)
			{
				if (_nameText.text != "?????")
					_nameText.text = "?????";
			}
			else
			{
				// Prefers the localised name node and falls back to the plain display name when
				// the node is null or empty.
				string name = _gameData.GetMonsterDisplayNameNode(_index);
				if (string.IsNullOrEmpty(name))
				{
					name = _gameData.GetMonsterDisplayName(_index);
				}
				if (_nameText.text != name)
					_nameText.text = name;
			}
		}

		//MonsterDescription
		if (_txtInfo != null)
		{
			// The description is filled in every state, including LOCKED. OnBtnInfo, however, only
			// lets the panel open for indices 1 through the highest seen.
			string description = _gameData.GetMonsterDescriptionNode(_index);
			if (string.IsNullOrEmpty(description))
			{
				description = _gameData.GetMonsterDescription(_index);
			}
			if (_txtInfo.text != description)
				_txtInfo.text = description;
		}

		//Level FG text and BG
		if (_monsterLevelText != null)
		{
			int monsterLevelNumber = _index + 1; //technically an adjustment between 0-based indexes to 1-based for UI
			if (_monsterLevelText.text != monsterLevelNumber.ToString())
				_monsterLevelText.text = monsterLevelNumber.ToString();

			if (_shopSlotState == eShopSlotState.LOCKED)
			{
				if (_monsterLevelText.color != _colourLevelTextLocked)
					_monsterLevelText.color = _colourLevelTextLocked;
				if (_monsterLevelText.fontMaterial != _textNommieLevelLockedMaterial)
					_monsterLevelText.fontMaterial = _textNommieLevelLockedMaterial;
			}
			else
			{
				if (_monsterLevelText.color != Color.white)
					_monsterLevelText.color = Color.white;
				// Runs only when the material reference differs, for example when the slot leaves
				// LOCKED. The underlay colour is then set to the monster's background colour and
				// the mesh padding recalculated.
				if (_monsterLevelText.fontMaterial != _gameData.GetMonsterTextMaterial(_index))
				{
					_monsterLevelText.fontMaterial = _gameData.GetMonsterTextMaterial(_index);
					_monsterLevelText.fontMaterial.SetColor(ShaderUtilities.ID_UnderlayColor, _gameData.GetMonsterColourBG(_index));
					_monsterLevelText.UpdateMeshPadding();
				}
			}
		}

		if (_monsterLevelFgImage != null && _monsterLevelImage != null)
		{
			if (_shopSlotState == eShopSlotState.LOCKED)
			{
				if (_monsterLevelFgImage.color != _colourLevelFgLocked)
					_monsterLevelFgImage.color = _colourLevelFgLocked;
				if (_monsterLevelImage.color != _colourLevelBgLocked)
					_monsterLevelImage.color = _colourLevelBgLocked;
			}
			else
			{
				if (_monsterLevelFgImage.color != _gameData.GetMonsterColour(_index))
					_monsterLevelFgImage.color = _gameData.GetMonsterColour(_index);

				if (_monsterLevelImage.color != _gameData.GetMonsterColourBG(_index))
					_monsterLevelImage.color = _gameData.GetMonsterColourBG(_index);
			}
		}

		//Button Purchase State
		if (_costText != null && _buyButtonCanvasGroup != null)
		{
			// Starts as true, and only the coin, dust and gem branches recompute it. For
			// FREE_VIDEO, LOCKED and NON_PURCHASABLE it stays true.
			bool isPurchasable = true;

			if (_shopSlotState == eShopSlotState.COIN_PURCHASE)
			{
				// Coin cost is a double, formatted by GlobalDefines with the currency colour, or
				// with red if GameData is missing.
				double cost = _mergeManager.GetPurchaseCost(_index);
				double remainingCoins = ControllerCurrency._pCoins;
				isPurchasable = cost <= remainingCoins;

				Color costTextColour = Color.red;
				if (GameData._pInstance != null)
				{
					costTextColour = GameData._pInstance._pCurrencyColour;
				}
				string costSummary = GlobalDefines.DoubleToFormattedString(cost, costTextColour);

				if (_costText.text != costSummary)
					_costText.text = costSummary;
				if (_costText.color != Color.white)
					_costText.color = Color.white;
				if (_buyTag != null && _buyTag.activeInHierarchy != isPurchasable)
				{
					_buyTag.SetActive(isPurchasable);
				}
			}
			else if (_shopSlotState == eShopSlotState.DUST_PURCHASE)
			{
				// Dust and gem costs come from GameData as signed values and are cast to ulong
				// before comparison with the balance.
				ulong cost = (ulong)_gameData.GetMonsterDustCost(_index);
				ulong remainingDusts = ControllerCurrency._pDusts;
				isPurchasable = cost <= remainingDusts;

				if (_costText.text != cost.ToString())
					_costText.text = cost.ToString();
				if (_costText.color != Color.white)
					_costText.color = Color.white;
				if (!_buyTag.activeInHierarchy)
					_buyTag.SetActive(true);
			}
			else if (_shopSlotState == eShopSlotState.GEM_PURCHASE)
			{
				ulong gemCost = (ulong)_gameData.GetMonsterGemCost(_index);
				ulong remainingGems = ControllerCurrency._pGems;
				isPurchasable = gemCost <= remainingGems;

				if (_costText.text != gemCost.ToString())
					_costText.text = gemCost.ToString();
				if (_costText.color != Color.white)
					_costText.color = Color.white;
				if (!_buyTag.activeInHierarchy)
					_buyTag.SetActive(true);
			}
			else if (_shopSlotState == eShopSlotState.FREE_VIDEO)
			{
				string watchString = string.Empty;
				if (LocalisationFacade.Instance != null)
				{
					watchString = LocalisationFacade.Instance.GetString(LOCALISATION_NODE_WATCH);
				}
				if (_costText.text != watchString)
					_costText.text = watchString;
				if (_costText.fontMaterial != _textFreeMaterial)
					_costText.fontMaterial = _textFreeMaterial;
				if (_buyTag != null && _buyTag.activeInHierarchy)
					_buyTag.SetActive(false);
			}
			else if (_shopSlotState == eShopSlotState.LOCKED || _shopSlotState == eShopSlotState.NON_PURCHASABLE)
			{
				string lockedString = string.Empty;
				if (LocalisationFacade.Instance != null)
				{
					lockedString = LocalisationFacade.Instance.GetString(LOCALISATION_NODE_LOCKED);
				}
				if (_costText.text != lockedString)
					_costText.text = lockedString;
				if (_costText.fontMaterial != _textLockedMaterial)
					_costText.fontMaterial = _textLockedMaterial;
				if (_buyTag != null && _buyTag.activeInHierarchy)
					_buyTag.SetActive(false);
			}
			else
			{
				if (_costText.text != string.Empty)
					_costText.text = string.Empty;
				if (_buyTag != null && _buyTag.activeInHierarchy)
					_buyTag.SetActive(false);
			}

			if (_shopSlotState == eShopSlotState.COIN_PURCHASE)
			{
				// Unaffordable coin buttons are only dimmed to 0.35 alpha and stay interactable. A
				// press therefore still reaches OnBtnPurchase, which reports the shortfall to
				// analytics.
				float targetAlpha = (isPurchasable) ? 1f : 0.35f;
				if (_buyButtonCanvasGroup.alpha != targetAlpha)
					_buyButtonCanvasGroup.alpha = targetAlpha;
				if (!_buyButtonButton.interactable)
					_buyButtonButton.interactable = true;
			}
			else if (_shopSlotState == eShopSlotState.DUST_PURCHASE)
			{
				// Dust and gem buttons are never dimmed, even when the balance is short.
				// OnBtnPurchase handles the shortfall.
				float targetAlpha = 1f;
				if (_buyButtonCanvasGroup.alpha != targetAlpha)
					_buyButtonCanvasGroup.alpha = targetAlpha;
				if (!_buyButtonButton.interactable)
					_buyButtonButton.interactable = true;
			}
			else if (_shopSlotState == eShopSlotState.GEM_PURCHASE)
			{
				float targetAlpha = 1f;
				if (_buyButtonCanvasGroup.alpha != targetAlpha)
					_buyButtonCanvasGroup.alpha = targetAlpha;
				if (!_buyButtonButton.interactable)
					_buyButtonButton.interactable = true;
			}
			else
			{
				// isPurchasable is still true in this branch, so video, locked and non-purchasable
				// buttons stay fully visible and clickable. A press in a locked state matches no
				// purchase branch and only plays the fail sound.
				float targetAlpha = (isPurchasable) ? 1f : 0.35f;
				if (_buyButtonCanvasGroup.alpha != targetAlpha)
					_buyButtonCanvasGroup.alpha = targetAlpha;
				if (_buyButtonButton.interactable != isPurchasable)
					_buyButtonButton.interactable = isPurchasable;
			}
		}

		// Reads GameData._pInstance directly rather than the cached reference. The label is
		// rebuilt every frame while shown, followed by the localised per-second suffix.
		bool showGoldPerSecond = GameData._pInstance._useGoldPerSecond;
		if (_goldPerSecond != null)
		{
			_goldPerSecond.SetActive(showGoldPerSecond);
		}
		if (showGoldPerSecond && _goldPerSecondText != null)
		{
			Color goldPerSecondTextColour = Color.red;
			if (GameData._pInstance != null)
			{
				goldPerSecondTextColour = GameData._pInstance._pCurrencyColour;
			}
			_goldPerSecondText.text = GlobalDefines.DoubleToFormattedString(GameData._pInstance.GetMonsterGoldPerSecond(_index), GameData._pInstance._pCurrencyColour) + LocalisationFacade.Instance.GetString("TOURNAMENT_SEC");
		}

		// Called after the state is chosen, so the coin sprite follows this frame's state.
		UpdateBuyAnimations();

		if (_forceCoinPurchase)
		{
			Debug.Log("_forceCoinPurchase");
		}

		// The ad icon is shown only in FREE_VIDEO.
		_adIcon?.SetActive((_shopSlotState == eShopSlotState.FREE_VIDEO));

		if (_canvasGroupInfo != null)
		{
			// Fades at 4 alpha units per second, so a full open or close takes 0.25 seconds. The
			// scale follows the curve at the current alpha: at alpha 0.5, x and y both become
			// curve(0.5) while z stays 1.
			_canvasGroupInfo.alpha = Mathf.MoveTowards(_canvasGroupInfo.alpha, _showInfo ? 1f : 0f, Time.deltaTime * 4f);
			if (_transformInfo != null && _animationCurveScale != null)
			{
				float evaluatedAnimationAmount = _animationCurveScale.Evaluate(_canvasGroupInfo.alpha);
				Vector3 scale = new Vector3(evaluatedAnimationAmount, evaluatedAnimationAmount, 1f);
				if (_transformInfo.localScale != scale)
					_transformInfo.localScale = scale;
			}
		}
	}
	#endregion
	// Unity Calls

	public void Initialise()
	{
		// Resets the reward effect and the network-fallback flag, and hides the info panel at
		// once, skipping the fade.
		_plusOneTime = 0;
		_plusOneEnabled = false;
		_previousStateWasFreeVideo = false;

		if (_pIndex == 1)
		{
			_slotUsedInFtue = this;
		}

		_showInfo = false;
		if (_canvasGroupInfo != null)
			_canvasGroupInfo.alpha = 0f;
	}
	public void UnInitialise()
	{

	}

	/// <summary>
	/// Grants the slot's monster without a video. It closes the no-advert screen if it is showing,
	/// rewards through ShopRewardNom unless ControllerLevel treats this index as a free upgrade,
	/// then exits the shop.
	/// </summary>
	void OnNoAdClaimedPressed()
	{
		if(Screen_NoAdvert._pInstance != null && Screen_NoAdvert._pInstance._pIsShowing)
		{
			Screen_NoAdvert._pInstance.EndFlow(null);
		}
		if (!ControllerLevel.IsFreeUpgrade(_index, eShopSlotState.FREE_VIDEO))
		{
			MergeManager._pInstance.ShopRewardNom(_index);
		}
		ScreenShop._pInstance.BtnExit();
	}

	/// <summary>
	/// Acts on the state Update chose last frame. After the permission check, the button animation
	/// plays on every press, including presses that then stop because a singleton is missing or a
	/// video is playing. Each currency branch needs enough balance and a free merge slot. The
	/// currency action fires before the spend, and the spend is skipped for a free upgrade, yet the
	/// purchase still counts as successful.
	/// </summary>
	public void OnBtnPurchase()
	{
		if (!GameFeaturePermissions.CheckPermission(eFeature.SHOP_PURCHASE)) {
			return; //turned off
		}

		_transitioningBtn = true;
		_btnPurchaseAnim.Play();

		if (MergeManager._pInstance == null || ScreenShop._pInstance == null || GameBoard._pInstance == null || GameData._pInstance == null)
		{
			return;
		}

		if (_videoInProgress)
		{
			return;
		}

		// Scheduled on every path that gets this far, whether the purchase succeeds or not.
		Invoke("TransitionToNext", 3f);

		bool isPurchaseSuccessful = false;
		// Affordability is checked again at press time because dimmed coin buttons stay clickable.
		// A short balance is reported to analytics and then falls through to the shared fail
		// sound.
		if (_shopSlotState == eShopSlotState.COIN_PURCHASE)
		{
			double cost = MergeManager._pInstance.GetPurchaseCost(_index);
			double remainingCoins = ControllerCurrency._pCoins;
			bool isPurchasable = cost <= remainingCoins;
			if (isPurchasable)
			{
				if (MergeManager._pInstance.IsThereFreeMergeSlot())
				{
					isPurchaseSuccessful = true;

					if (_OnNomShopPurchaseCoins != null)
					{
						_OnNomShopPurchaseCoins(_index);
					}

					if (!ControllerLevel.IsFreeUpgrade(_index, eShopSlotState.COIN_PURCHASE))
					{
						MergeManager._pInstance.ShopPurchaseWithCoins(_index);
					}
				}
				else
				{
					ScreenShop._pInstance.ShowNoSlots();
				}
			}
			else
			{
				AnalyticsManager.OnCoinsLacking(cost, eEventReasonCurrencySoftSpend.NOMMIES);
			}
		}
		else if (_shopSlotState == eShopSlotState.DUST_PURCHASE)
		{
			// A short dust balance has no branch of its own. Nothing opens, and only the shared
			// fail sound plays.
			long cost = GameData._pInstance.GetMonsterDustCost(_index);
			ulong remainingDusts = ControllerCurrency._pDusts;
			if (((ulong)cost) <= remainingDusts)
			{
				if (MergeManager._pInstance.IsThereFreeMergeSlot())
				{
					isPurchaseSuccessful = true;

					if (_OnNomShopPurchaseDusts != null)
					{
						_OnNomShopPurchaseDusts(_index);
					}

					if (!ControllerLevel.IsFreeUpgrade(_index, eShopSlotState.DUST_PURCHASE))
					{
						MergeManager._pInstance.ShopPurchaseWithDust(_index);
						SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseSuccess");
					}
				}
				else
				{
					ScreenShop._pInstance.ShowNoSlots();
				}
			}
		}
		else if (_shopSlotState == eShopSlotState.GEM_PURCHASE)
		{
			ulong gemCost = (ulong)GameData._pInstance.GetMonsterGemCost(_index);
			ulong remainingGems = ControllerCurrency._pGems;
			if (gemCost <= remainingGems)
			{
				if (MergeManager._pInstance.IsThereFreeMergeSlot())
				{
					isPurchaseSuccessful = true;

					if (_OnNomShopPurchaseGems != null)
					{
						_OnNomShopPurchaseGems(_index);
					}

					if (!ControllerLevel.IsFreeUpgrade(_index, eShopSlotState.GEM_PURCHASE))
					{
						MergeManager._pInstance.ShopPurchaseWithGems(_index);
						SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseSuccess");
					}
				}
				else
				{
					ScreenShop._pInstance.ShowNoSlots();
				}
			}
			else
			{
				// When gems are short, the premium shop opens instead. This path returns early,
				// after playing the fail sound here, so the shared sound and the reward animation
				// are skipped.
				AnalyticsManager.OnGemsLacking(((int)gemCost), eEventReasonCurrencyHardSpend.NOMMIES);
				SoundFacade._pInstance.PlayOneShotSFX("GuiPurchaseFail");

				if (GameFeaturePermissions.CheckPermission(eFeature.SHOP_PREMIUM) && Screen_PremiumShop._pInstance != null) {
					if (Screen_PremiumShop._OnSnapToElementIndex != null) {
						Screen_PremiumShop._OnSnapToElementIndex(1); //start on coins
					}
					Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_PremiumShop._pInstance);
				}

				return;
			}
		}
		else if (_shopSlotState == eShopSlotState.FREE_VIDEO)
		{
			// The video action fires before ad readiness is known. If the SDK manager instance is
			// missing, nothing further happens and the press counts as a failure.
			if (MergeManager._pInstance.IsThereFreeMergeSlot())
			{
				if (_OnNomShopPurchaseVideo != null)
				{
					_OnNomShopPurchaseVideo(_index);
				}

				if (Yodo1SdkManager.instance != null)
				{
					// _forceNoAdFoundProcedure sends the press down the no-advert path even when a
					// video is loaded.
					bool isVideoReady = Yodo1SdkManager.instance.VideoIsReady() && !GameData._pInstance._forceNoAdFoundProcedure;
					if (!isVideoReady)
					{
						if(Screen_NoAdvert._pInstance != null && !Screen_NoAdvert._pInstance._pIsShowing)
						{
							Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_NoAdvert._pInstance);
						}
						// With no video ready, the method returns before the shared sound.
						return;
					}
				}

				if (Yodo1SdkManager.instance != null)
				{
					// Success is counted when the ad starts, not when it finishes. The ad time is
					// stamped now, which starts the cooldown that Update's video branch checks.
					isPurchaseSuccessful = true;
					_videoInProgress = true;
					GameBoard._pInstance.UpdateShopVideoTime();
					Yodo1SdkManager.instance.ShowAdVideo(
						(Yodo1AdvertState AdvertState) =>
						{
							// Cleared for every outcome, so a failed ad no longer blocks the
							// button. Only SUCCESSFUL grants the monster and opens the collect
							// popup at this index.
							_videoInProgress = false;
							if ((AdvertState == Yodo1AdvertState.SUCCESSFUL) && !ControllerLevel.IsFreeUpgrade(_index, eShopSlotState.FREE_VIDEO))
							{
								MergeManager._pInstance.ShopRewardNom(_index);
								if(Screen_NommieCollect._pInstance != null)
								{
									Screen_NommieCollect._cameFromTimedGift = false;
									Screen_NommieCollect._pInstance.SetLevel(_index);
									Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_NommieCollect._pInstance);
								}
							}
						}
					);
				}
			}
			else
			{
				ScreenShop._pInstance.ShowNoSlots();
			}
		}

		if (SoundFacade._pExists)
		{
			SoundFacade._pInstance.PlayOneShotSFX(isPurchaseSuccessful ? "GuiPurchaseSuccess" : "GuiPurchaseFail");
		}

		// On success the reward effect restarts from 0, the catch-all action fires after the
		// currency-specific one, and a light haptic plays.
		if (isPurchaseSuccessful)
		{
			_plusOneEnabled = true;
			_plusOneTime = 0f;

			if (_OnNomShopPurchaseAny != null)
			{
				_OnNomShopPurchaseAny(_index);
			}

			HapticManager.DoHaptic(eHapticType.LIGHT_IMPACT);
		}
	}

	/// <summary>
	/// Each press schedules its own call, so with rapid presses the flag clears three seconds after
	/// the earliest one.
	/// </summary>
	private void TransitionToNext()
	{
		_transitioningBtn = false;
	}

	/// <summary>
	/// Poses the reward effect from _plusOneTime alone, so at time 0 the pieces sit at their
	/// origins with alpha curve(0). Example at 0.5: the plus-one rises 50 units and scales to 1.15,
	/// coin 1 moves by (-20, 75), and coin 2 moves by (15, 100).
	/// </summary>
	private void UpdateBuyAnimations()
	{
		//Alpha
		float alphaMultiplier = _plusOneAlphaCurve.Evaluate(_plusOneTime);

		if (_plusOneImage != null)
		{
			Color plusOneImageCol = _plusOneImage.color;
			plusOneImageCol.a = alphaMultiplier;
			if (_plusOneImage.color != plusOneImageCol)
				_plusOneImage.color = plusOneImageCol;
		}

		// LOCKED and NON_PURCHASABLE have no branch here, so the coins keep whichever sprite was
		// chosen last.
		if (!_transitioningBtn)
		{
			if (_shopSlotState == eShopSlotState.COIN_PURCHASE)
			{
				_currentCoinSprite = _coinSprite;
			}
			else if (_shopSlotState == eShopSlotState.GEM_PURCHASE)
			{
				_currentCoinSprite = _gemSprite;
			}
			else if (_shopSlotState == eShopSlotState.DUST_PURCHASE)
			{
				_currentCoinSprite = _dustSprite;
			}
			else if (_shopSlotState == eShopSlotState.FREE_VIDEO)
			{
				_currentCoinSprite = _videoSprite;
			}
		}

		if (_coin1Image != null)
		{
			Color coin1ImageCol = _coin1Image.color;
			coin1ImageCol.a = alphaMultiplier;
			if (_coin1Image.color != coin1ImageCol)
				_coin1Image.color = coin1ImageCol;
			if (_coin1Image.sprite != _currentCoinSprite)
				_coin1Image.sprite = _currentCoinSprite;
		}

		if (_coin2Image != null)
		{
			Color coin2ImageCol = _coin2Image.color;
			coin2ImageCol.a = alphaMultiplier;
			if (_coin2Image.color != coin2ImageCol)
				_coin2Image.color = coin2ImageCol;
			if (_coin2Image.sprite != _currentCoinSprite)
				_coin2Image.sprite = _currentCoinSprite;
		}


		//Position
		if (_plusOneTransform != null)
		{
			Vector2 plusOnePosTo = _plusOneOrigin + new Vector2(0f, _plusOneTime * 100);
			if (_plusOneTransform.anchoredPosition != plusOnePosTo)
				_plusOneTransform.anchoredPosition = plusOnePosTo;
			float increaseScale = 1f + (_plusOneTime * 0.3f);
			Vector3 plusOneScale = new Vector3(increaseScale, increaseScale, increaseScale);
			if (_plusOneTransform.localScale != plusOneScale)
				_plusOneTransform.localScale = plusOneScale;
		}

		if (_coin1Transform != null)
		{
			Vector2 coin1PosTo = _coin1Origin + new Vector2(_plusOneTime * -40, _plusOneTime * 150);
			if (_coin1Transform.anchoredPosition != coin1PosTo)
				_coin1Transform.anchoredPosition = coin1PosTo;
		}

		if (_coin2Transform != null)
		{
			Vector2 coin2PosTo = _coin2Origin + new Vector2(_plusOneTime * 30, _plusOneTime * 200);
			if (_coin2Transform.anchoredPosition != coin2PosTo)
				_coin2Transform.anchoredPosition = coin2PosTo;
		}

		//Time
		if (_plusOneEnabled)
		{
			// Advances at 2 per second, so a run lasts about half a second. When the clamp reaches
			// exactly 1, time resets and the run stops, and the pieces snap back on the next call.
			_plusOneTime = MathProject.Clamp01(_plusOneTime + Time.deltaTime * 2);
			if (_plusOneTime == 1f)
			{
				_plusOneTime = 0f;
				_plusOneEnabled = false;
			}
		}
	}

	//info display
	public void OnBtnInfo()
	{
		// Only indices 1 through the highest seen toggle the panel. Index 0 and unseen monsters
		// ignore the press, and Update performs the fade.
		int highestSeenIndex = ControllerLevel._pHighestMonsterIndexSeen;
		if (_index <= 0 || _index > highestSeenIndex)
		{
			return;
		}

		_showInfo = !_showInfo;
	}

	/// <summary>
	/// Target visibility of the info panel. Start and Initialise both reset it to hidden.
	/// </summary>
	private bool _showInfo;

	//External accessed actions
	public static Action<int> _OnNomShopPurchaseAny;
	/// <summary>
	/// These actions are static, so handlers are shared by every slot and receive the slot's index.
	/// The currency-specific action fires before the spend, or for video before the ad check.
	/// _OnNomShopPurchaseAny fires only after a successful press.
	/// </summary>
	public static Action<int> _OnNomShopPurchaseGems;
	public static Action<int> _OnNomShopPurchaseDusts;
	public static Action<int> _OnNomShopPurchaseCoins;
	public static Action<int> _OnNomShopPurchaseVideo;

}
