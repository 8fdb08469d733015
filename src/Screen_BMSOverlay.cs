/*
 * Hosts a BMS banner on this screen's canvas. Showing the screen asks ControllerBMS to draw the
 * banner type held in _pBMSBannerType. The banner's close callback starts the screen's exit, and
 * _isClosing reports a tween-out from that point until the exit completes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Screen_BMSOverlay : ScreenBase<Screen_BMSOverlay>, IScreenTweener
{
	private const string LOG_TAG = "[Screen_BMSOverlay] ";

	/// <summary>
	/// Static and read when the screen is shown, so it must be set before showing.
	/// </summary>
	public static ZBMS.Banner.Type _pBMSBannerType { get; set; }

	private bool _isClosing;

	protected override void OnShowScreen()
	{
		base.OnShowScreen();

		_isClosing = false;

		BMSShow();
	}

	protected override void OnScreenExitComplete()
	{
		base.OnScreenExitComplete();

		_isClosing = false;
	}

	private void BMSShow()
	{
		Debug.Log(LOG_TAG + "BMSShow: " + _pBMSBannerType);

		if (ControllerBMS._pInstance == null)
		{
			Debug.LogError(LOG_TAG + "BMSShow: No ControllerBMS");
			return;
		}

		if (_pCanvas == null)
		{
			Debug.LogError(LOG_TAG + "BMSShow: No Canvas");
			return;
		}

		ControllerBMS._pInstance.ShowBannerOnCanvas(_pBMSBannerType, _pCanvas, OnBMSClosed);
	}

	private void OnBMSClosed()
	{
		Debug.Log(LOG_TAG + "OnBMSClosed");
		_isClosing = true;
		// _isClosing is set before EndFlow, so _pIsTweeningOut already reports true while the exit
		// runs.
		EndFlow(null);
	}

	#region IScreenTweener

	bool IScreenTweener._pIsAutoTweenIn
	{
		get { return false; }
	}

	bool IScreenTweener._pIsAutoTweenOut
	{
		get { return true; }
	}

	float IScreenTweener._pAutoTweenInDuration
	{
		get { return 0.0f; }
	}

	float IScreenTweener._pAutoTweenOutDuration
	{
		// The exit tween lasts 1 second and blocks.
		get { return 1.0f; }
	}

	bool IScreenTweener._pIsAutoTweenOutBlocking
	{
		get { return true; }
	}

	bool IScreenTweener._pIsTweeningIn
	{
		get { return false; }
	}

	bool IScreenTweener._pIsTweeningOut
	{
		get { return _isClosing; }
	}

	void IScreenTweener.BeginAutoTweenIn()
	{
	}

	void IScreenTweener.BeginAutoTweenOut()
	{
	}

	void IScreenTweener.ForceEndTween()
	{
	}

	#endregion
}
