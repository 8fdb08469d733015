using System;
using UnityEngine;

/// <summary>
/// Runs the tutorial (FTUE) modules of the scene, one at a time. At start each module loads its
/// saved progress; every frame the waiting modules are asked whether they should start, the first
/// that should is started, the running one is updated and, once it reports finished, finished and
/// its stage marked completed (saved). The first shop purchase completes the SHOP stage, which has
/// no module of its own. DisplayFtueMessage hands a message's data to the tutorial overlay.
/// </summary>
public class ControllerFtue : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[ControllerFtue] ";

	private const string PREFS_KEY_STAGE_COMPLETED = "ControllerFtue_StageCompleted_";

	#region Types

	public enum eFtueStage
	{
		NONE,
		SHOP,
		TIMED_GIFT,
		FLOATING_CHEST,
		FRUIT_BOSS,
		DAILY_PRESENT,
		DUST,
		CUSTOMISATION,
	}

	public enum eMessageInstance
	{
		SHOW_SHOP_BUTTON,
		DUST_SHOW,
		FLOATING_CHEST_ARRIVE,
		FLOATING_CHEST_ADVICE,
		M_FRUIT_BOSS,
	}

	public enum eScreenHook
	{
		SHOP_BUTTON,
		DUST,
		CENTER_PLAY_AREA,
	}

	/// <summary>
	/// One tutorial message: its text (a string table key), the delay before it opens, the sound
	/// group played when it opens, whether the player closes it, and which of the overlay's message
	/// positions it takes.
	/// </summary>
	[Serializable]
	public class MsgData
	{
		public eMessageInstance _instance;
		public string _localisationId;
		public float _delayTime;
		public string _soundGroup;
		public bool _manualClose;
		public int _pos;
	}

	#endregion

	#region Singleton

	private static ControllerFtue _instance;
	public static ControllerFtue _pInstance
	{
		get { return _instance; }
	}

	#endregion

	[SerializeField] private FtueModBase[] _modules = null;
	[SerializeField] private MsgData[] _messages = null;
	[SerializeField] private bool _showFinalNotes = false;

	[Header("Screen Hooks")]
	[SerializeField] private RectTransform _hookShopButton = null;
	[SerializeField] private RectTransform _hookDust = null;
	[SerializeField] private RectTransform _hookCenterPlayArea = null;

	private FtueModBase _modRunning;

	#region Static_Properties

	/// <summary>
	/// True while a module runs.
	/// </summary>
	public static bool _pFtueActive
	{
		get { return _instance != null && _instance._modRunning != null; }
	}

	/// <summary>
	/// The stage of the running module, NONE when none runs.
	/// </summary>
	public static eFtueStage _pFtueStage
	{
		get { return _pFtueActive ? _instance._modRunning._pStage : eFtueStage.NONE; }
	}

	public static bool _pShowFinalNotes
	{
		get { return _instance != null && _instance._showFinalNotes; }
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		_instance = this;
	}

	private void OnEnable()
	{
		ShopSlot._OnNomShopPurchaseAny += OnNomShopPurchaseAny;
	}

	private void OnDisable()
	{
		ShopSlot._OnNomShopPurchaseAny -= OnNomShopPurchaseAny;
	}

	private void Start()
	{
		InitialiseModules();
	}

	private void Update()
	{
		if (_modules == null || GameData._pInstance == null)
		{
			return;
		}

		if (_modRunning != null)
		{
			_modRunning.Update();
			if (_modRunning._pModFinished)
			{
				FinishRunningMod();
			}
		}

		for (int i = 0; i < _modules.Length; i++)
		{
			if (IsWaiting(_modules[i]))
			{
				_modules[i].UpdateShouldStart();
			}
		}

		if (_modRunning != null)
		{
			return;
		}

		for (int i = 0; i < _modules.Length; i++)
		{
			if (IsWaiting(_modules[i]) && _modules[i]._pShouldStart)
			{
				StartMod(_modules[i]);
				break;
			}
		}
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

	public static bool HasStageCompleted(eFtueStage stage)
	{
		return PlayerPrefs.GetInt(PREFS_KEY_STAGE_COMPLETED + stage.ToString(), 0) == 1;
	}

	/// <summary>
	/// Hands the message's data to the tutorial overlay, which opens it after its delay once the HUD
	/// is on top.
	/// </summary>
	public void DisplayFtueMessage(eMessageInstance messageInstance)
	{
		MsgData data = FindMessage(messageInstance);
		if (data == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "No message data for " + messageInstance);
			return;
		}

		string text = (LocalisationFacade.Instance != null) ? LocalisationFacade.Instance.GetString(data._localisationId) : data._localisationId;
		Debug.Log(DEBUG_LOG_PREFIX + "Message " + messageInstance + ": " + text);

		if (ScreenLayerFtue2._pInstance == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "No tutorial overlay to show " + messageInstance);
			return;
		}

		ScreenLayerFtue2._pInstance.SetMessageData(data);
	}

	/// <summary>
	/// The HUD element a module points at for a hook.
	/// </summary>
	public RectTransform LookUpScreenHook(eScreenHook hook)
	{
		switch (hook)
		{
			case eScreenHook.SHOP_BUTTON:
				return _hookShopButton;
			case eScreenHook.DUST:
				return _hookDust;
			case eScreenHook.CENTER_PLAY_AREA:
				return _hookCenterPlayArea;
		}
		return null;
	}

	#endregion

	#region Private_Methods

	private void InitialiseModules()
	{
		if (_modules == null)
		{
			return;
		}

		for (int i = 0; i < _modules.Length; i++)
		{
			if (_modules[i] == null)
			{
				continue;
			}

			_modules[i].Initialise();

			// A module saved as done has completed its stage, even if that was not recorded.
			if (_modules[i]._pModFinished)
			{
				CompleteStage(_modules[i]._pStage);
			}
		}
	}

	/// <summary>
	/// A module waits while it is neither running nor finished.
	/// </summary>
	private bool IsWaiting(FtueModBase mod)
	{
		return mod != null && mod != _modRunning && !mod._pModFinished;
	}

	private void StartMod(FtueModBase mod)
	{
		Debug.Log(DEBUG_LOG_PREFIX + "Starting " + mod.GetType().Name + " (stage " + mod._pStage + ")");

		_modRunning = mod;
		mod.OnStartMod();
	}

	private void FinishRunningMod()
	{
		FtueModBase mod = _modRunning;
		mod.OnFinishMod();
		_modRunning = null;

		CompleteStage(mod._pStage);

		Debug.Log(DEBUG_LOG_PREFIX + "Finished " + mod.GetType().Name + " (stage " + mod._pStage + ")");
	}

	private void CompleteStage(eFtueStage stage)
	{
		if (stage == eFtueStage.NONE || HasStageCompleted(stage))
		{
			return;
		}

		PlayerPrefs.SetInt(PREFS_KEY_STAGE_COMPLETED + stage.ToString(), 1);
		PlayerPrefs.Save();

		Debug.Log(DEBUG_LOG_PREFIX + "Stage completed: " + stage);
	}

	private MsgData FindMessage(eMessageInstance messageInstance)
	{
		if (_messages == null)
		{
			return null;
		}

		for (int i = 0; i < _messages.Length; i++)
		{
			if (_messages[i] != null && _messages[i]._instance == messageInstance)
			{
				return _messages[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The shop has no module of its own: its stage completes with the first purchase.
	/// </summary>
	private void OnNomShopPurchaseAny(int level)
	{
		CompleteStage(eFtueStage.SHOP);
	}

	#endregion
}
