using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which game features are switched on. CheckPermission and SetPermission work on the values in
/// memory; SavePermissions writes them to PlayerPrefs (also done when the app pauses or quits).
/// When the scene's GameFeaturePermissions wakes it loads the saved values; a feature never saved
/// starts as its data says (_featuresAllowedAtStart); only features that were set (now or in an
/// earlier run) are saved, the others keep following the data.
/// </summary>
public class GameFeaturePermissions : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[GameFeaturePermissions] ";
	private const string PREFS_PREFIX = "GameFeaturePermissions_";

	#region Inspector
	[SerializeField] private eFeature[] _featuresAllowedAtStart;
	#endregion

	#region Private_Variables
	private static Dictionary<eFeature, bool> _permissions = new Dictionary<eFeature, bool>();
	// Features set by the game (now or in an earlier run): the ones SavePermissions writes.
	private static HashSet<eFeature> _setFeatures = new HashSet<eFeature>();
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		LoadPermissions();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			SavePermissions();
		}
	}

	private void OnApplicationQuit()
	{
		SavePermissions();
	}
	#endregion

	#region Public_Methods
	/// <summary>
	/// True when the feature is switched on (false for a feature nothing has loaded or set).
	/// </summary>
	public static bool CheckPermission(eFeature feature)
	{
		bool allowed;
		return _permissions.TryGetValue(feature, out allowed) && allowed;
	}

	public static void SetPermission(eFeature feature, bool allowed)
	{
		bool previous = CheckPermission(feature);
		_permissions[feature] = allowed;
		_setFeatures.Add(feature);

		if (previous != allowed)
		{
			Debug.Log(DEBUG_LOG_PREFIX + feature + " -> " + (allowed ? "allowed" : "not allowed"));
		}
	}

	/// <summary>
	/// Writes the value of every feature that was set to PlayerPrefs and saves them.
	/// </summary>
	public static void SavePermissions()
	{
		foreach (eFeature feature in _setFeatures)
		{
			PlayerPrefs.SetInt(PREFS_PREFIX + feature, CheckPermission(feature) ? 1 : 0);
		}
		PlayerPrefs.Save();
		Debug.Log(DEBUG_LOG_PREFIX + "saved " + _setFeatures.Count + " permissions");
	}
	#endregion

	#region Private_Methods
	private void LoadPermissions()
	{
		_permissions = new Dictionary<eFeature, bool>();
		_setFeatures = new HashSet<eFeature>();

		foreach (eFeature feature in Enum.GetValues(typeof(eFeature)))
		{
			string key = PREFS_PREFIX + feature;
			bool allowed;
			if (PlayerPrefs.HasKey(key))
			{
				allowed = PlayerPrefs.GetInt(key, 0) != 0;
				_setFeatures.Add(feature);
			}
			else
			{
				allowed = _featuresAllowedAtStart != null && Array.IndexOf(_featuresAllowedAtStart, feature) >= 0;
			}
			_permissions[feature] = allowed;
		}

		List<string> allowedNames = new List<string>();
		foreach (KeyValuePair<eFeature, bool> permission in _permissions)
		{
			if (permission.Value)
			{
				allowedNames.Add(permission.Key.ToString());
			}
		}
		Debug.Log(DEBUG_LOG_PREFIX + "loaded; allowed: " + string.Join(", ", allowedNames));
	}
	#endregion
}
