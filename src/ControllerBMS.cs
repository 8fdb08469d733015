using System;
using UnityEngine;

/// <summary>
/// Shows the banners of the banner service (ZBMS) on a screen's canvas.
/// </summary>
public class ControllerBMS : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[ControllerBMS] ";

	/// <summary>
	/// Seconds a banner stays up before it closes.
	/// </summary>
	[SerializeField] private float _bannerDisplaySeconds = 3.0f;

	private static ControllerBMS _instance;

	public static ControllerBMS _pInstance
	{
		get { return _instance; }
	}

	#region Public_Methods

	/// <summary>
	/// Shows the banner of bannerType on canvas; onClosed runs when the banner has closed.
	/// </summary>
	public void ShowBannerOnCanvas(ZBMS.Banner.Type bannerType, Canvas canvas, Action onClosed)
	{
		Debug.Log(DEBUG_LOG_PREFIX + "ShowBannerOnCanvas: " + bannerType + " on " + (canvas != null ? canvas.name : "(no canvas)"));

		ZBMS.Banner.Show(bannerType, canvas, onClosed, _bannerDisplaySeconds);
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		_instance = this;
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
