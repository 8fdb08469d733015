using UnityEngine;

/// <summary>
/// The player's level, taken from their progress: the highest nommie level they have seen (shown
/// from 1; 0 before the first nommie is placed). A feature unlocks once the player level reaches
/// the level the data names for it; the tutorial modules read these when
/// GameData._pUsePlayerLevelFeature is on.
/// </summary>
public class ControllerPlayerLevel : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[ControllerPlayerLevel] ";

	#region Singleton

	private static ControllerPlayerLevel _instance;
	public static ControllerPlayerLevel _pInstance
	{
		get { return _instance; }
	}

	#endregion

	[SerializeField] private int _playerLevelToUnlockNursery = 1;
	[SerializeField] private int _playerLevelToUnlock24HourChest = 1;
	[SerializeField] private int _playerLevelToUnlockFloatingChest = 1;

	#region Properties

	/// <summary>
	/// The highest nommie level seen, counted from 1; 0 while none has been seen (index -1).
	/// </summary>
	public int _pPlayerLevel
	{
		get { return ControllerLevel._pHighestMonsterIndexSeen + 1; }
	}

	public bool _pIsFeatureUnlocked_Nursery
	{
		get { return _pPlayerLevel >= _playerLevelToUnlockNursery; }
	}

	public bool _pIsFeatureUnlocked_24HourChest
	{
		get { return _pPlayerLevel >= _playerLevelToUnlock24HourChest; }
	}

	public bool _pIsFeatureUnlocked_FloatingChest
	{
		get { return _pPlayerLevel >= _playerLevelToUnlockFloatingChest; }
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		_instance = this;

		Debug.Log(DEBUG_LOG_PREFIX + "Unlock levels: nursery " + _playerLevelToUnlockNursery + ", 24 hour chest " + _playerLevelToUnlock24HourChest + ", floating chest " + _playerLevelToUnlockFloatingChest);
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
