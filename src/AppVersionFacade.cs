using System;
using UnityEngine;

public static class AppVersionFacade 
{
	private const string LOG_TAG = "[AppVersionFacade] ";

	/// <summary>
	/// Whole version string.
	/// </summary>
	/// <value>App version string.</value>
	public static string _pAppVersionString
	{
		get { return AnvilBuildInfo._pBundleVersion; }
	}

	/// <summary>
	/// App version object.
	/// </summary>
	/// <returns>The app version.</returns>
	public static System.Version _pAppVersion
	{
		// Builds a new Version on every read and throws if the bundle version is not a parseable
		// version string.
		get { return new System.Version( _pAppVersionString ); }
	}

}
