using UnityEngine;

/// <summary>
/// Where the player is in the game. Going to a location shows its screen through the ScreenFacade;
/// the location becomes current once that screen has shown.
/// </summary>
public class ControllerLocation : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[ControllerLocation] ";

	private const string SCREEN_NAME_HOME = "ScreenInRoom";

	public enum eLocation
	{
		/// <summary>
		/// Before the game has shown (start-up, intro video).
		/// </summary>
		NONE,
		/// <summary>
		/// The merge game under the HUD (ScreenInRoom).
		/// </summary>
		HOME,
		/// <summary>
		/// The same place as HOME, by the name the intro video asks for.
		/// </summary>
		MERGE_GAME = HOME
	}

	private static ControllerLocation _instance;
	private static eLocation _locationCurrent = eLocation.NONE;

	public static ControllerLocation _pInstance
	{
		get { return _instance; }
	}

	public static eLocation _pLocationCurrent
	{
		get { return _locationCurrent; }
	}

	#region Public_Methods

	/// <summary>
	/// Shows the screen of location in the main flow with a cleared history.
	/// </summary>
	public void RequestChangeToLocation(eLocation location)
	{
		string screenName = GetScreenName(location);
		if (string.IsNullOrEmpty(screenName))
		{
			Debug.LogError(DEBUG_LOG_PREFIX + "No screen for location " + location);
			return;
		}

		ScreenFacade screenFacade = Facades<ScreenFacade>.Instance;
		if (screenFacade == null)
		{
			Debug.LogError(DEBUG_LOG_PREFIX + "No ScreenFacade");
			return;
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Change to location " + location + " requested (" + screenName + ")");

		screenFacade.ShowScreen(screenName, true, false, delegate ()
		{
			OnLocationShown(location);
		});
	}

	#endregion

	#region Private_Methods

	private static string GetScreenName(eLocation location)
	{
		switch (location)
		{
			case eLocation.HOME:
				return SCREEN_NAME_HOME;
			default:
				return null;
		}
	}

	private void OnLocationShown(eLocation location)
	{
		if (_locationCurrent != location)
		{
			Debug.Log(DEBUG_LOG_PREFIX + "Location " + _locationCurrent + " -> " + location);
		}

		_locationCurrent = location;
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		_instance = this;
		_locationCurrent = eLocation.NONE;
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
