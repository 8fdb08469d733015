/*
 * Drives a first-time-user guidance overlay with three parts: a darkened focus layer (the target),
 * a pointing hand (the click) and a text box. Static calls act on the single registered instance.
 * Each call either places the target or hand at once or, when waitForNextMsgPopup is set, holds it
 * until the next message appears. SetMessageData stores text, sound, position and a delay. Update
 * counts that delay down, shows the message only while the HUD is on top, and hides it when the
 * HUD stops being on top. Each frame Update also moves the target and hand toward any followed
 * transform and fades the dark layer toward its wanted alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScreenLayerFtue2 : ScreenBase {
	private const string DEBUG_LOG_PREFIX = "ScreenLayerFtue2 - ";
	private const float SPEED_MOVE_ELEMENTS = 10.0f;
	private const float SPEED_FADE = 1.5f;

	private const string ANIM_NAME_MSG_OPEN = "FTUEShowTextBox";
	private const string ANIM_NAME_MSG_CLOSE = "FTUEHideTextBox";

	/// <summary>
	/// Indexed by MsgData._pos in SetMessageData, so every _pos passed in must be below the array
	/// length.
	/// </summary>
	[SerializeField] private RectTransform[] _messagePositions = new RectTransform[6];
	[SerializeField] private RectTransform _transDarkenFocus = null;
	[SerializeField] private RectTransform _transHand1Point = null;
	[SerializeField] private RectTransform _transMsgBox = null;
	[SerializeField] private Button _btnTextDismiss = null;
	[SerializeField] private GameObject _imgCloseCross = null;
	[SerializeField] private TextMeshProUGUI _txtDisplay = null;
	[SerializeField] private Animation _animTextBox = null;
	[SerializeField] private CanvasGroup _canvasGroupDarken = null;
	[SerializeField] private Image[] _imgTargetTapBlockers = null;

	/// <summary>
	/// Seconds until the pending message shows; any negative value means no message is pending.
	/// </summary>
	private float _timerMsgDisplayDelay = -1;
	private bool _manualMessageClose = false;
	private bool _showTargetOnMsg = false;
	private bool _showClickOnMsg = false;
	private bool _msgBeingShown = false;
	/// <summary>
	/// Alpha the darken canvas group fades toward in UpdateAlpha: 1 shows it, and 0 fades it out
	/// and then deactivates it.
	/// </summary>
	private float _alphaDesired;
	/// <summary>
	/// Units per second at which the target and hand slide toward a followed RectTransform; set
	/// once in Awake.
	/// </summary>
	private float _speedMoveElements;

	private string _soundGroupOnMsgShow;
	private string _textOnMsgShow;
	/// <summary>
	/// Where the message box goes, and where a deferred target goes, when the next message shows.
	/// </summary>
	private Vector3 _posMessageOnShow;
	private Vector3 _posTargetOnShow;

	/// <summary>
	/// For each element, a RectTransform follow takes priority over a world Transform follow.
	/// </summary>
	private Transform _followTransformTarget = null;
	private Transform _followTransformClick = null;

	private RectTransform _followRecTransformTarget;
	private RectTransform _followRecTransformClick;

	private ScreenBase.ScreenTweenType _tweenState;

	/// <summary>
	/// Invoked when a shown message is hidden, after its close animation starts.
	/// </summary>
	public static System.Action _OnMsgClose;

	public static ScreenLayerFtue2 _pInstance { get; private set; }
	public bool _pMsgBeingShown { get { return _msgBeingShown; } }

	// API
	public static void TargetCentreAndShow(RectTransform centrePos, bool waitForNextMsgPopup) {
		if (centrePos == null) {
			return;
		}

		TargetCentreAndShow(centrePos.position, waitForNextMsgPopup);
	}
	/// <summary>
	/// Immediate mode moves the focus and asks for full alpha now, and cancels any earlier deferred
	/// request. Deferred mode only stores the position, which ShowMessage(true) then applies and
	/// fades in.
	/// </summary>
	public static void TargetCentreAndShow(Vector3 canvasPos, bool waitForNextMsgPopup) {
		if (_pInstance == null) {
			return;
		}
		if (_pInstance._transDarkenFocus == null) {
			return;
		}

		if (!waitForNextMsgPopup) {
			_pInstance._transDarkenFocus.position = canvasPos;
			_pInstance._showTargetOnMsg = false;
			_pInstance._alphaDesired = 1;
		} else {
			_pInstance._posTargetOnShow = canvasPos;
			_pInstance._showTargetOnMsg = true;
		}
	}
	public static void TargetCentreAndShowWorldSpace(Vector3 worldPos, bool waitForNextMsgPopup) {
		if (_pInstance == null) {
			return;
		}

		// Projects the world point to screen space through Camera.main, then into the canvas
		// rectangle and back out as a canvas world position. This makes the focus land over the
		// object whatever camera the canvas uses. Camera.main must exist.
		Vector3 wantedPos = Camera.main.WorldToScreenPoint(worldPos);
		Vector2 desiredPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(_pInstance._pCanvas.transform as RectTransform, wantedPos, _pInstance._pCanvas.worldCamera, out desiredPos);
		TargetCentreAndShow(_pInstance._pCanvas.transform.TransformPoint(desiredPos), waitForNextMsgPopup);
	}
	public static void TargetFollowRectTransform(RectTransform recTrans) {
		if (_pInstance == null) {
			return;
		}
		if (_pInstance._transDarkenFocus == null) {
			return;
		}

		_pInstance._followRecTransformTarget = recTrans;
		// Null stops the follow and fades the focus out; the world-space follow below changes no
		// alpha on null.
		if (recTrans == null) {
			_pInstance._alphaDesired = 0;
		}
	}
	public static void TargetFollowWorldSpaceTransform(Transform trans) {
		if (_pInstance == null) {
			return;
		}
		if (_pInstance._transDarkenFocus == null) {
			return;
		}

		_pInstance._followTransformTarget = trans;
	}
	public static void TargetBlocksUnfocusedTaps(bool block) {
		if (_pInstance == null) {
			return;
		}
		if (_pInstance._imgTargetTapBlockers == null) {
			return;
		}

		// When block is true the blocker images take raycasts and so catch taps that land on them;
		// false lets those taps pass through. Null entries are skipped.
		for (int i = 0; i < _pInstance._imgTargetTapBlockers.Length; ++i) {
			if (_pInstance._imgTargetTapBlockers[i] == null) {
				continue;
			}
			_pInstance._imgTargetTapBlockers[i].raycastTarget = block;
		}
	}
	public static void TargetHide() {
		if (_pInstance == null) {
			return;
		}

		// Both follows are cleared too, since UpdateTargetFollow would otherwise force alpha back
		// to 1 on the next frame.
		_pInstance._followTransformTarget = null;
		_pInstance._followRecTransformTarget = null;
		_pInstance._alphaDesired = 0;
		_pInstance._showTargetOnMsg = false;
	}

	public static void ClickCentreAndShow(RectTransform centrePos, bool waitForNextMsgPopup, float rotation = 0.0f) {
		if (centrePos == null) {
			return;
		}

		if (_pInstance == null) {
			return;
		}
		if (_pInstance._transHand1Point == null) {
			return;
		}

		// Rotation is the hand's z angle in degrees, set absolutely rather than added.
		Vector3 eulerAngles = _pInstance._transHand1Point.eulerAngles;
		eulerAngles.z = rotation;
		_pInstance._transHand1Point.eulerAngles = eulerAngles;

		// Unlike the target, the hand is positioned at once even when deferred; only its
		// activation waits for the next message.
		_pInstance._transHand1Point.position = centrePos.position;
		if (!waitForNextMsgPopup) {
			_pInstance._showClickOnMsg = false;
			_pInstance._transHand1Point.gameObject.SetActive(true);
		} else {
			_pInstance._showClickOnMsg = true;
		}
	}
	public static void ClickCentreAndShow(Vector3 worldPos, bool waitForNextMsgPopup, float rotation = 0.0f) {
		if (_pInstance == null) {
			return;
		}
		if (_pInstance._transDarkenFocus == null) {
			return;
		}

		Vector3 eulerAngles = _pInstance._transHand1Point.eulerAngles;
		eulerAngles.z = rotation;
		_pInstance._transHand1Point.eulerAngles = eulerAngles;

		Vector3 wantedPos = Camera.main.WorldToScreenPoint(worldPos);
		Vector2 desiredPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(_pInstance._pCanvas.transform as RectTransform, wantedPos, _pInstance._pCanvas.worldCamera, out desiredPos);
		_pInstance._pCanvas.transform.TransformPoint(desiredPos);
		_pInstance._transHand1Point.position = _pInstance._pCanvas.transform.TransformPoint(desiredPos);
		if (!waitForNextMsgPopup) {
			_pInstance._showClickOnMsg = false;
			_pInstance._transHand1Point.gameObject.SetActive(true);
		} else {
			_pInstance._showClickOnMsg = true;
		}
	}
	public static void ClickFollowWorldSpaceTransform(Transform trans, float rotation = 0.0f) {
		if (_pInstance == null) {
			return;
		}
		if (_pInstance._transDarkenFocus == null) {
			return;
		}

		Vector3 eulerAngles = _pInstance._transHand1Point.eulerAngles;
		eulerAngles.z = rotation;
		_pInstance._transHand1Point.eulerAngles = eulerAngles;

		_pInstance._followTransformClick = trans;
	}
	public static void ClickFollowRectTransform(RectTransform recTrans, float rotation = 0.0f) {
		if (_pInstance == null) {
			return;
		}
		if (_pInstance._transDarkenFocus == null) {
			return;
		}

		Vector3 eulerAngles = _pInstance._transHand1Point.eulerAngles;
		eulerAngles.z = rotation;
		_pInstance._transHand1Point.eulerAngles = eulerAngles;

		_pInstance._followRecTransformClick = recTrans;
		// Null stops the follow and hides the hand; a null world-space follow leaves the hand as
		// it is.
		if (recTrans == null) {
			_pInstance._transHand1Point.gameObject.SetActive(false);
		}
	}
	public static void ClickHide() {
		if (_pInstance == null) {
			return;
		}
		if (_pInstance._transHand1Point == null) {
			return;
		}

		// Follows are cleared as well, because UpdateClickFollow reactivates the hand every frame
		// while one is set.
		_pInstance._followTransformClick = null;
		_pInstance._followRecTransformClick = null;
		_pInstance._transHand1Point.gameObject.SetActive(false);
		_pInstance._showClickOnMsg = false;
	}

	public static void MessageHide() {
		if (_pInstance == null) {
			return;
		}

		if (_pInstance != null) {
			_pInstance.ShowMessage(false);
		}
	}

	protected override void Awake() {
		base.Awake();

		_speedMoveElements = SPEED_MOVE_ELEMENTS;
	}
	/// <summary>
	/// Follow updates run before UpdateAlpha, so a follow that forces alpha to 1 takes effect in
	/// the same frame.
	/// </summary>
	protected override void Update() {
		base.Update();
		UpdateTargetFollow();
		UpdateClickFollow();
		UpdateAlpha();

		// Example: a delay of 2 counts down for about 2 seconds. Once it drops below 0 the message
		// shows if the HUD is on top; otherwise the timer is set to 0, so the next frame drops
		// below 0 again and retries. A delay of 0 shows on the next frame, and a negative delay
		// never starts the countdown.
		if (_timerMsgDisplayDelay >= 0) {
			_timerMsgDisplayDelay -= Time.deltaTime;
			if (_timerMsgDisplayDelay < 0) {
				if (ScreenHelper._pHudOnTop) {
					ShowMessage(true);
				} else {
					_timerMsgDisplayDelay = 0;
				}
			}
		} else if (_msgBeingShown && !ScreenHelper._pHudOnTop) {
			ShowMessage(false);
		}
		
	}

	public void OnBtnTextPopUpDismiss() {
		ShowMessage(false);
	}

	/// <summary>
	/// Loads what the next message needs without showing it; the countdown started here decides
	/// when Update shows it. Without a localisation facade the text is empty, and ShowMessage then
	/// does nothing beyond its sound.
	/// </summary>
	public void SetMessageData(ControllerFtue.MsgData data) {
		if (LocalisationFacade.Instance != null) {
			_textOnMsgShow = LocalisationFacade.Instance.GetString(data._localisationId);
		} else {
			_textOnMsgShow = "";
		}
		_timerMsgDisplayDelay = data._delayTime;
		_soundGroupOnMsgShow = data._soundGroup;

		_manualMessageClose = data._manualClose;
		// A null slot keeps the message position from the previous message.
		if (_messagePositions[data._pos] != null) {
			_posMessageOnShow = _messagePositions[data._pos].position;
		}
	}

	protected override void OnRegisterScreen() {
		base.OnRegisterScreen();

		// Only the first registered instance becomes _pInstance; later ones are not reached by the
		// static API.
		if (_pInstance == null) {
			_pInstance = this;
		}
	}

	private void ShowMessage(bool show) {
		// The sound plays before the text check, so it plays even when the message itself is
		// skipped: the message's group on show, GuiConfirm on hide.
		if (SoundFacade._pExists) {
			SoundFacade._pInstance.PlayOneShotSFX(show ? _soundGroupOnMsgShow : "GuiConfirm");
		}

		// Empty text, or text that begins with this fixed prefix after leading whitespace, stops
		// here. In that case there is no box, no deferred target or hand, no animation, no timer
		// reset and no close callback.
		if (string.IsNullOrEmpty(_textOnMsgShow) || _textOnMsgShow.TrimStart().StartsWith("sdfasdfa")) {
			return;
		}

		if (show) {
			if (_txtDisplay != null) {
				_txtDisplay.text = _textOnMsgShow;
			}
			if (_btnTextDismiss != null) {
				// The dismiss button and cross appear only for messages marked for manual close.
				_btnTextDismiss.gameObject.SetActive(_manualMessageClose);
			}
			if (_imgCloseCross != null) {
				_imgCloseCross.SetActive(_manualMessageClose);
			}
			if (_transMsgBox != null) {
				_transMsgBox.position = _posMessageOnShow;
			}
			// Deferred target and hand requests are applied now and then cleared, so each deferral
			// covers only one message.
			if (_showTargetOnMsg) {
				if (_transDarkenFocus != null) {
					_transDarkenFocus.position = _posTargetOnShow;
				}
				_alphaDesired = 1;
				_showTargetOnMsg = false;
			}
			if (_showClickOnMsg) {
				if (_transHand1Point != null) {
					_transHand1Point.gameObject.SetActive(true);
				}
				_showClickOnMsg = false;
			}
		}
		if (_animTextBox != null) {
			_animTextBox.Play(show ? ANIM_NAME_MSG_OPEN : ANIM_NAME_MSG_CLOSE);
		}

		if (!show) {
			// Resetting to -1 stops Update from reopening the message. _OnMsgClose fires on every
			// hide that passes the text check, including hides from MessageHide and from the HUD
			// losing top place.
			_timerMsgDisplayDelay = -1;
			if (_OnMsgClose != null) {
				_OnMsgClose();
			}
		}

		_msgBeingShown = show;
	}
	private void UpdateTargetFollow() {
		if (_transDarkenFocus == null) {
			return;
		}

		// A followed RectTransform is approached at the move speed, about 0.17 units per frame at
		// 60 fps. A world Transform is snapped to each frame through the camera. Both keep the
		// wanted alpha at 1.
		if (_followRecTransformTarget != null) {
			if (_alphaDesired != 1) {
				_alphaDesired = 1;
			}
			_transDarkenFocus.position = Vector3.MoveTowards(_transDarkenFocus.position, _followRecTransformTarget.position, _speedMoveElements * Time.deltaTime);
		} else if (_followTransformTarget != null) {
			if (_alphaDesired != 1) {
				_alphaDesired = 1;
			}
			Vector3 wantedPos = Camera.main.WorldToScreenPoint(_followTransformTarget.position);
			Vector2 desiredPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(_pCanvas.transform as RectTransform, wantedPos, _pCanvas.worldCamera, out desiredPos);
			_transDarkenFocus.position = _pCanvas.transform.TransformPoint(desiredPos);
		}
	}
	private void UpdateClickFollow() {
		if (_transHand1Point == null) {
			return;
		}

		if (_followRecTransformClick != null) {
			// The hand is reactivated each frame it is hidden, so keeping it hidden needs
			// ClickHide or a null follow.
			if (!_transHand1Point.gameObject.activeInHierarchy) {
				_transHand1Point.gameObject.SetActive(true);
			}
			_transHand1Point.position = Vector3.MoveTowards(_transHand1Point.position, _followRecTransformClick.position, _speedMoveElements * Time.deltaTime);
		} else if (_followTransformClick != null) {
			if (!_transHand1Point.gameObject.activeInHierarchy) {
				_transHand1Point.gameObject.SetActive(true);
			}
			Vector3 wantedPos = Camera.main.WorldToScreenPoint(_followTransformClick.position);
			Vector2 desiredPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(_pCanvas.transform as RectTransform, wantedPos, _pCanvas.worldCamera, out desiredPos);
			_transHand1Point.position = _pCanvas.transform.TransformPoint(desiredPos);
		}
	}

	private void UpdateAlpha() {
		if (_canvasGroupDarken == null) {
			return;
		}
		// Example: fading from 0 to 1 at 1.5 per second takes about 0.67 seconds. The group is
		// switched on before a fade-in, and switched off only once alpha has reached exactly 0,
		// which MoveTowards lands on.
		if (_alphaDesired != _canvasGroupDarken.alpha) {
			if (_alphaDesired > 0 && !_canvasGroupDarken.gameObject.activeInHierarchy) {
				_canvasGroupDarken.gameObject.SetActive(true);
			}
			_canvasGroupDarken.alpha = Mathf.MoveTowards(_canvasGroupDarken.alpha, _alphaDesired, SPEED_FADE * Time.deltaTime);
		} else if (_alphaDesired == 0 && _canvasGroupDarken.gameObject.activeInHierarchy) {
			_canvasGroupDarken.gameObject.SetActive(false);
		}
	}
}
