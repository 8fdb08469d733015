/*
 * Dims the screen with a full-screen image whose alpha fades between 0 and the alpha the image was
 * authored with. The fade is driven through its IScreenTweener methods and timed with unscaled
 * time, so it also runs when time scale is 0. IgnoreUIElement lifts chosen elements above the
 * dimming by giving them an override-sorting Canvas on the NoDarken sorting layer, plus a
 * GraphicRaycaster if they take input. It records what it changed in a static dictionary, which
 * UnignoreUIElement uses to restore or remove those components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScreenLayer_Darken : ScreenBase, IScreenTweener {
	private const string LOG_TAG = "[ScreenLayer_Darken] ";

	private const string NO_DARKEN_LAYER_NAME = "NoDarken";

	[SerializeField] private Image _darkenImage = null;
	[SerializeField] private float _fadeTime = 0;

	/// <summary>
	/// Target alpha for a tween in, read once in Awake from the image's own colour; the fade speed
	/// is also derived from it.
	/// </summary>
	private float _darkAlpha;
	private ScreenBase.ScreenTweenType _tweenState;

	[SerializeField] private FtueWatchAdsHand _ftueWatchAdsHand;

	/// <summary>
	/// What an element had before IgnoreUIElement changed it, so that UnignoreUIElement removes
	/// only components this class added.
	/// </summary>
	private class IgnoredElementState {
		public bool _hasCanvas = false;
		public bool _canvasOverrideSorting = false;
		public string _canvasSortingLayerName = null;

		public bool _isSelectable = false;
		public bool _hasRaycaster = false;

		/// <summary>
		/// All-false state used for elements that were never ignored.
		/// </summary>
		public static readonly IgnoredElementState _sDefaultState = new IgnoredElementState();
	}
	private static Dictionary<GameObject, IgnoredElementState> _sIgnoredElementStates = new Dictionary<GameObject, IgnoredElementState>();

	public static ScreenLayer_Darken _pInstance { get; private set; }

	public FtueWatchAdsHand _pFtueWatchAdsHand { get { return _ftueWatchAdsHand; } }

	protected override void Awake() {
		base.Awake();

		_darkAlpha = _darkenImage.color.a;
	}
	protected override void Update() {
		base.Update();
		UpdateAlpha(Time.unscaledDeltaTime);
	}

	public static void IgnoreUIElement(GameObject elem) {
		// A second ignore is refused, so the first record, holding the element's real prior
		// settings, is not overwritten with already-changed ones.
		if (_sIgnoredElementStates.ContainsKey(elem)) {
			Debug.LogWarning(LOG_TAG + "Already ignored");
			return;
		}

		IgnoredElementState state = new IgnoredElementState();

		Canvas canv = elem.GetComponent<Canvas>();
		if (canv != null) {
			state._hasCanvas = true;
			state._canvasOverrideSorting = canv.overrideSorting;
			state._canvasSortingLayerName = canv.sortingLayerName;
		} else {
			state._hasCanvas = false;
			canv = elem.AddComponent<Canvas>();
		}
		canv.overrideSorting = true;
		canv.sortingLayerName = NO_DARKEN_LAYER_NAME;

		// Only elements with a Selectable or EventTrigger get a raycaster, since a nested Canvas
		// needs its own GraphicRaycaster for its elements to receive clicks.
		MonoBehaviour selectable = elem.GetComponent<Selectable>();
		if (selectable == null) {
			selectable = elem.GetComponent<EventTrigger>();
		}
		if (selectable != null) {
			state._isSelectable = true;
			if (elem.GetComponent<GraphicRaycaster>() != null) {
				state._hasRaycaster = true;
			} else {
				state._hasRaycaster = false;
				elem.AddComponent<GraphicRaycaster>();
			}
		} else {
			state._isSelectable = false;
		}

		_sIgnoredElementStates.Add(elem, state);
	}
	public static void UnignoreUIElement(GameObject elem) {
		IgnoredElementState state = new IgnoredElementState();
		if (_sIgnoredElementStates.ContainsKey(elem)) {
			state = _sIgnoredElementStates[elem];
			_sIgnoredElementStates.Remove(elem);
		} else {
			// An element never ignored falls back to the all-false state: any Canvas on it is
			// destroyed and any raycaster is kept.
			state = IgnoredElementState._sDefaultState;
		}

		GraphicRaycaster raycaster = elem.GetComponent<GraphicRaycaster>();
		// The raycaster is destroyed only when this class added it.
		if (raycaster != null && state._isSelectable && !state._hasRaycaster) {
			Destroy(raycaster);
		}

		Canvas canv = elem.GetComponent<Canvas>();
		if (canv != null) {
			if (state._hasCanvas) {
				canv.overrideSorting = state._canvasOverrideSorting;
				canv.sortingLayerName = state._canvasSortingLayerName;
			} else {
				Destroy(canv);
			}
		}
	}

	protected override void OnRegisterScreen() {
		base.OnRegisterScreen();

		if (_pInstance == null) {
			_pInstance = this;
		}
	}

	private void SetAlpha(float newAlpha) {
		Color newColor = _darkenImage.color;
		newColor.a = newAlpha;
		_darkenImage.color = newColor;

		// The tween ends once alpha reaches its target, which the clamped step in UpdateAlpha
		// lands on exactly.
		if (_tweenState == ScreenBase.ScreenTweenType.TweenIn && newAlpha >= _darkAlpha) {
			_tweenState = ScreenBase.ScreenTweenType.Idle;
		} else if (_tweenState == ScreenBase.ScreenTweenType.TweenOut && newAlpha <= 0) {
			_tweenState = ScreenBase.ScreenTweenType.Idle;
		}
	}
	private void UpdateAlpha(float dt) {
		float currentAlpha = _darkenImage.color.a;
		float desiredAlpha = currentAlpha;

		if (_tweenState == ScreenBase.ScreenTweenType.TweenIn) {
			desiredAlpha = _darkAlpha;
		} else if (_tweenState == ScreenBase.ScreenTweenType.TweenOut) {
			desiredAlpha = 0;
		}

		// The step is capped at _darkAlpha/_fadeTime per second, so a full fade takes _fadeTime.
		// Example: _darkAlpha 0.6 and _fadeTime 0.3 give 2 per second, about 0.033 per frame at 60
		// fps. With _fadeTime 0 the alpha jumps straight to its target, and when idle the target
		// is the current alpha, so nothing moves.
		float d = desiredAlpha - currentAlpha;
		if (_fadeTime > 0) {
			float moveAmount = (_darkAlpha / _fadeTime) * dt;
			if (d > moveAmount) {
				d = moveAmount;
			} else if (d < -moveAmount) {
				d = -moveAmount;
			}
		}

		float newAlpha = currentAlpha + d;
		SetAlpha(newAlpha);
	}

	#region IScreenTweener
	#region Members
	bool IScreenTweener._pIsAutoTweenIn { get { return true; } }
	bool IScreenTweener._pIsAutoTweenOut { get { return true; } }
	float IScreenTweener._pAutoTweenInDuration { get { return _fadeTime; } }
	float IScreenTweener._pAutoTweenOutDuration { get { return _fadeTime; } }
	bool IScreenTweener._pIsAutoTweenOutBlocking { get { return true; } }
	bool IScreenTweener._pIsTweeningIn { get { return _tweenState == ScreenBase.ScreenTweenType.TweenIn; } }
	bool IScreenTweener._pIsTweeningOut { get { return _tweenState == ScreenBase.ScreenTweenType.TweenOut; } }
	#endregion

	#region Func
	void IScreenTweener.BeginAutoTweenIn() {
		_tweenState = ScreenBase.ScreenTweenType.TweenIn;
		// Starts fully clear; the zero-time update then moves nothing unless _fadeTime is 0, in
		// which case alpha jumps to the dark alpha.
		SetAlpha(0);
		UpdateAlpha(0);
	}
	void IScreenTweener.BeginAutoTweenOut() {
		_tweenState = ScreenBase.ScreenTweenType.TweenOut;
		// Fades out from whatever alpha is current.
		UpdateAlpha(0);
	}
	void IScreenTweener.ForceEndTween() {
		// A huge time step makes the capped step cover the whole distance, finishing any tween in
		// one call.
		UpdateAlpha(10000);
	}
	#endregion
	#endregion
}
