using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Popup that shows the nommie just collected for free (from a shop video or a timed gift): its icon,
/// name and level. The level is set with SetLevel before the popup opens; BtnContinue closes it.
/// </summary>
public class Screen_NommieCollect : ScreenBase
{
	private const string DEBUG_LOG_PREFIX = "[Screen_NommieCollect] ";

	private const string LOCALISATION_NODE_TITLE = "NOMMIE_COLLECT_TITLE";
	private const string LOCALISATION_NODE_TITLE_GIFT = "NOMMIE_COLLECT_TITLE_GIFT";

	#region Singleton

	private static Screen_NommieCollect _instance;
	public static Screen_NommieCollect _pInstance
	{
		get { return _instance; }
	}

	#endregion

	/// <summary>
	/// True when the nommie came out of a timed gift rather than the shop; it picks the title.
	/// </summary>
	public static bool _cameFromTimedGift;

	[SerializeField] private TextMeshProUGUI _txtTitle = null;
	[SerializeField] private TextMeshProUGUI _txtName = null;
	[SerializeField] private TextMeshProUGUI _txtLevel = null;
	[SerializeField] private Image _imgIcon = null;

	private int _level;

	#region MonoBehaviour

	protected override void Awake()
	{
		_instance = this;

		base.Awake();
	}

	#endregion

	#region ScreenBase

	protected override void OnShowScreen()
	{
		base.OnShowScreen();

		Refresh();

		Debug.Log(DEBUG_LOG_PREFIX + "Nommie collected: " + ((_txtName != null) ? _txtName.text : string.Empty) + " (level " + (_level + 1) + (_cameFromTimedGift ? ", timed gift)" : ")"));
	}

	#endregion

	#region Public_Methods

	public void SetLevel(int level)
	{
		_level = level;
	}

	public void BtnContinue()
	{
		if (SoundFacade._pExists)
		{
			SoundFacade._pInstance.PlayOneShotSFX("GuiSelect");
		}

		EndFlow();
	}

	#endregion

	#region Private_Methods

	private void Refresh()
	{
		if (GameData._pInstance == null)
		{
			return;
		}

		string displayName = GameData._pInstance.GetMonsterDisplayNameNode(_level);
		if (string.IsNullOrEmpty(displayName))
		{
			displayName = GameData._pInstance.GetMonsterDisplayName(_level);
		}

		if (_txtTitle != null && LocalisationFacade.Instance != null)
		{
			_txtTitle.text = LocalisationFacade.Instance.GetString(_cameFromTimedGift ? LOCALISATION_NODE_TITLE_GIFT : LOCALISATION_NODE_TITLE);
		}
		if (_txtName != null)
		{
			_txtName.text = displayName;
		}
		if (_txtLevel != null)
		{
			// Levels count from 0 and show from 1.
			_txtLevel.text = (_level + 1).ToString();
		}
		if (_imgIcon != null)
		{
			_imgIcon.sprite = GameData._pInstance.GetMonsterIconSprite(_level);
		}
	}

	#endregion
}
