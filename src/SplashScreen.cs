using UnityEngine;

/// <summary>
/// The splash picture shown while the app starts; the first loading screen hides it.
/// </summary>
public static class SplashScreen
{
	private const string DEBUG_LOG_PREFIX = "[SplashScreen] ";

	private static bool _isShowing;

	#region Public_Methods

	/// <summary>
	/// The app's start shows the splash.
	/// </summary>
	public static void Show()
	{
		_isShowing = true;
		Debug.Log(DEBUG_LOG_PREFIX + "Shown");
	}

	public static void Hide()
	{
		if (!_isShowing)
		{
			return;
		}

		_isShowing = false;
		Debug.Log(DEBUG_LOG_PREFIX + "Hidden");
	}

	#endregion
}
