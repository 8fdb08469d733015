using UnityEngine;
using TMPro;

/// <summary>
/// The nommie shop: one ShopSlot per nommie level (slot i sells level i), initialised each time the
/// screen shows. It holds the buy-button sprites the slots pick from, tells the player when the merge
/// board has no free slot, and closes with BtnExit.
/// </summary>
public class ScreenShop : ScreenBaseProject
{
	private const string DEBUG_LOG_PREFIX = "[ScreenShop] ";

	private const string LOCALISATION_NODE_NO_SLOTS = "SHOP_NO_FREE_SLOTS";

	/// <summary>
	/// Seconds the no-free-slot message stays up.
	/// </summary>
	private const float NO_SLOTS_SHOW_TIME = 2.0f;

	#region Singleton

	private static ScreenShop _instance;
	public static ScreenShop _pInstance
	{
		get { return _instance; }
	}

	#endregion

	[Header("Buy Button Sprites")]
	public Sprite _purchaseSlotCoinsSprite;
	public Sprite _purchaseSlotDustsSprite;
	public Sprite _purchaseSlotGemsSprite;
	public Sprite _purchaseSlotLockedSprite;
	public Sprite _purchaseSlotVideoSprite;

	[Header("Slots")]
	[SerializeField] private ShopSlot[] _shopSlots = null;

	[Header("No Free Slot")]
	[SerializeField] private GameObject _noSlotsPanel = null;
	[SerializeField] private TextMeshProUGUI _txtNoSlots = null;

	private float _noSlotsTimer;

	#region MonoBehaviour

	protected override void Awake()
	{
		_instance = this;

		base.Awake();

		HideNoSlots();
	}

	protected override void Update()
	{
		base.Update();

		if (_noSlotsTimer > 0.0f)
		{
			_noSlotsTimer -= Time.deltaTime;
			if (_noSlotsTimer <= 0.0f)
			{
				HideNoSlots();
			}
		}
	}

	#endregion

	#region ScreenBase

	protected override void OnShowScreen()
	{
		base.OnShowScreen();

		HideNoSlots();

		if (_shopSlots == null)
		{
			return;
		}

		for (int i = 0; i < _shopSlots.Length; i++)
		{
			if (_shopSlots[i] == null)
			{
				continue;
			}
			_shopSlots[i]._pIndex = i;
			_shopSlots[i].Initialise();
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Showing " + _shopSlots.Length + " slots");
	}

	protected override void OnExitScreen()
	{
		base.OnExitScreen();

		HideNoSlots();

		if (_shopSlots == null)
		{
			return;
		}

		for (int i = 0; i < _shopSlots.Length; i++)
		{
			if (_shopSlots[i] != null)
			{
				_shopSlots[i].UnInitialise();
			}
		}
	}

	#endregion

	#region Public_Methods

	public void BtnExit()
	{
		if (SoundFacade._pExists)
		{
			SoundFacade._pInstance.PlayOneShotSFX("GuiBack");
		}

		EndFlow();
	}

	/// <summary>
	/// Tells the player the merge board is full, for a couple of seconds.
	/// </summary>
	public void ShowNoSlots()
	{
		string text = (LocalisationFacade.Instance != null) ? LocalisationFacade.Instance.GetString(LOCALISATION_NODE_NO_SLOTS) : string.Empty;
		Debug.Log(DEBUG_LOG_PREFIX + "No free merge slot: " + text);

		if (_txtNoSlots != null)
		{
			_txtNoSlots.text = text;
		}
		if (_noSlotsPanel != null)
		{
			_noSlotsPanel.SetActive(true);
		}
		_noSlotsTimer = NO_SLOTS_SHOW_TIME;
	}

	#endregion

	#region Private_Methods

	private void HideNoSlots()
	{
		_noSlotsTimer = 0.0f;
		if (_noSlotsPanel != null)
		{
			_noSlotsPanel.SetActive(false);
		}
	}

	#endregion
}
