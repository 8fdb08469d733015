using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu screen that a ScreenFlow shows and exits. A screen can bring layer screens with it
/// (_pLayers): they show and exit together with it in the same flow. A screen that implements
/// IScreenTweener gets its automatic tween-in when shown and its tween-out when exiting; a blocking
/// tween-out holds the next screen of the flow back (through the flow's IScreenTransitionManager)
/// until it ends. Screens are registered by the ScreenFacade, which hides every screen that is not
/// showing.
/// </summary>
public class ScreenBase : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[ScreenBase] ";

	public enum ScreenTweenType
	{
		Idle,
		TweenIn,
		TweenOut
	}

	/// <summary>
	/// The name of the screen in the location; the GameObject name when left empty.
	/// </summary>
	[SerializeField] private string _screenName = null;
	/// <summary>
	/// Screens and flows are ordered by depth, deeper ones drawn on top.
	/// </summary>
	[SerializeField] private int _depth = 0;
	/// <summary>
	/// A layer never counts as the current screen.
	/// </summary>
	[SerializeField] private bool _isLayer = false;
	/// <summary>
	/// Layer screens shown and exited together with this screen.
	/// </summary>
	[SerializeField] private ScreenBase[] _layers = null;
	[SerializeField] private bool _useSecondaryRootCanvas = false;

	private static readonly ScreenBase[] _sNoLayers = new ScreenBase[0];

	private ScreenFlow _screenFlow;
	private Canvas _canvas;
	private bool _isShowing;

	// Each show or exit gets a new number, so a show that was cancelled or exited while it ran
	// drops its completion.
	private int _showNumber;

	private ScreenTweenType _autoTween = ScreenTweenType.Idle;
	private float _autoTweenTimer;
	private float _autoTweenDuration;
	private Action _onAutoTweenInComplete;
	private IScreenTransitionManager _exitTransitionManager;
	private bool _isExitBlocking;

	public static event Action<ScreenBase> _pOnScreenDepthChanged;

	#region Properties

	public string _pScreenName
	{
		get { return string.IsNullOrEmpty(_screenName) ? gameObject.name : _screenName; }
	}

	public int _pDepth
	{
		get { return _depth; }
		set
		{
			if (_depth == value)
			{
				return;
			}

			_depth = value;

			if (_pOnScreenDepthChanged != null)
			{
				_pOnScreenDepthChanged(this);
			}
		}
	}

	public bool _pIsLayer
	{
		get { return _isLayer; }
	}

	public IList<ScreenBase> _pLayers
	{
		get { return _layers != null ? _layers : _sNoLayers; }
	}

	public bool _pIsUseSecondaryRootCanvas
	{
		get { return _useSecondaryRootCanvas; }
	}

	/// <summary>
	/// The flow that showed this screen last.
	/// </summary>
	public ScreenFlow _pScreenFlow
	{
		get { return _screenFlow; }
	}

	/// <summary>
	/// The root canvas this screen lives under.
	/// </summary>
	public Canvas _pCanvas
	{
		get
		{
			if (_canvas == null)
			{
				_canvas = FindRootCanvas();
			}
			return _canvas;
		}
	}

	/// <summary>
	/// True from ShowScreen until the exit (with its tween-out) has completed.
	/// </summary>
	public bool _pIsShowing
	{
		get { return _isShowing; }
	}

	#endregion

	#region Public_Methods

	/// <summary>
	/// Called by the ScreenFacade once per screen. A screen that is not showing is hidden.
	/// </summary>
	public void RegisterScreen()
	{
		_canvas = FindRootCanvas();

		OnRegisterScreen();

		if (!_isShowing && gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Registered " + _pScreenName + " (depth " + _depth + (_isLayer ? ", layer" : "") + ")");
	}

	/// <summary>
	/// Called by the ScreenFacade when a batch of registrations has ended.
	/// </summary>
	public virtual void OnNewScreensRegistered()
	{
	}

	/// <summary>
	/// Shows the screen in screenFlow: activates it, calls OnShowScreen, runs the automatic tween-in
	/// of an IScreenTweener when doTween is set, then calls onComplete. A show that is cancelled or
	/// exited during OnShowScreen or the tween-in never calls onComplete.
	/// </summary>
	public void ShowScreen(ScreenFlow screenFlow, bool doTween, Action onComplete)
	{
		if (_autoTween == ScreenTweenType.TweenOut)
		{
			// Shown again while its exit was still tweening: that exit ends now.
			FinishExit();
		}
		else if (_autoTween == ScreenTweenType.TweenIn)
		{
			// Shown again (from another flow) while tweening in: the earlier show completes first.
			EndAutoTweenIn(true);
		}

		_showNumber++;
		int showNumber = _showNumber;

		_screenFlow = screenFlow;
		_isShowing = true;

		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Show " + _pScreenName);

		OnShowScreen();

		if (showNumber != _showNumber || !_isShowing)
		{
			return;
		}

		IScreenTweener tweener = this as IScreenTweener;
		if (doTween && tweener != null && tweener._pIsAutoTweenIn)
		{
			_autoTween = ScreenTweenType.TweenIn;
			_autoTweenTimer = 0.0f;
			_autoTweenDuration = Mathf.Max(0.0f, tweener._pAutoTweenInDuration);
			_onAutoTweenInComplete = onComplete;

			tweener.BeginAutoTweenIn();

			if (_autoTween == ScreenTweenType.TweenIn && _autoTweenDuration <= 0.0f)
			{
				EndAutoTweenIn(true);
			}
			return;
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Exits the screen: OnExitScreen, then the automatic tween-out of an IScreenTweener for its
	/// duration when doTween is set (a blocking one holds the flow's next screen until it ends),
	/// then the screen is deactivated and OnScreenExitComplete runs.
	/// </summary>
	public void ExitScreen(bool doTween)
	{
		if (!_isShowing || _autoTween == ScreenTweenType.TweenOut)
		{
			return;
		}

		if (_autoTween == ScreenTweenType.TweenIn)
		{
			// The show being tweened in completes before the exit begins, so whoever waits on it
			// is not left waiting.
			EndAutoTweenIn(true);
			if (!_isShowing || _autoTween == ScreenTweenType.TweenOut)
			{
				return;
			}
		}

		_showNumber++;

		Debug.Log(DEBUG_LOG_PREFIX + "Exit " + _pScreenName);

		OnExitScreen();

		IScreenTweener tweener = this as IScreenTweener;
		if (doTween && tweener != null && tweener._pIsAutoTweenOut)
		{
			_autoTween = ScreenTweenType.TweenOut;
			_autoTweenTimer = 0.0f;
			_autoTweenDuration = Mathf.Max(0.0f, tweener._pAutoTweenOutDuration);
			_exitTransitionManager = _screenFlow != null ? _screenFlow._pTransitionManager : null;
			_isExitBlocking = _exitTransitionManager != null && tweener._pIsAutoTweenOutBlocking;

			if (_exitTransitionManager != null)
			{
				_exitTransitionManager.BeginExitScreenJob();
				if (_isExitBlocking)
				{
					_exitTransitionManager.BeginBlockNextScreenJob();
				}
			}

			tweener.BeginAutoTweenOut();

			if (_autoTween == ScreenTweenType.TweenOut && _autoTweenDuration <= 0.0f)
			{
				FinishExit();
			}
			return;
		}

		FinishExit();
	}

	/// <summary>
	/// Stops a show that a cancelled transition had begun: the screen leaves at once, without a
	/// tween, and its show never completes.
	/// </summary>
	public void CancelShowScreen()
	{
		if (!_isShowing || _autoTween == ScreenTweenType.TweenOut)
		{
			return;
		}

		if (_autoTween == ScreenTweenType.TweenIn)
		{
			EndAutoTweenIn(false);
		}

		_showNumber++;

		Debug.Log(DEBUG_LOG_PREFIX + "Show cancelled " + _pScreenName);

		OnExitScreen();
		FinishExit();
	}

	/// <summary>
	/// Ends the flow this screen is showing in; its screens exit and a popup flow is given back.
	/// Ignored when the screen is not showing or is already exiting.
	/// </summary>
	public void EndFlow(Action onComplete = null)
	{
		if (!_isShowing || _autoTween == ScreenTweenType.TweenOut || _screenFlow == null)
		{
			Debug.Log(DEBUG_LOG_PREFIX + "EndFlow ignored, not showing: " + _pScreenName);
			return;
		}

		Debug.Log(DEBUG_LOG_PREFIX + "EndFlow " + _pScreenName);

		_screenFlow.End(onComplete);
	}

	/// <summary>
	/// Runs action on the layers of this screen, then on the screen itself when includeSelf is
	/// set; filter (may be null) picks which of them.
	/// </summary>
	public void ForEachLayer(bool includeSelf, Action<ScreenBase> action, Predicate<ScreenBase> filter = null)
	{
		if (action == null)
		{
			return;
		}

		if (_layers != null)
		{
			for (int i = 0; i < _layers.Length; i++)
			{
				ScreenBase layer = _layers[i];
				if (layer == null || layer == this)
				{
					continue;
				}
				if (filter == null || filter(layer))
				{
					action(layer);
				}
			}
		}

		if (includeSelf && (filter == null || filter(this)))
		{
			action(this);
		}
	}

	/// <summary>
	/// As ForEachLayer, for actions that complete later: each gets a callback to call when it is
	/// done, and onAllComplete runs once all of them are (at once if they all complete at once).
	/// </summary>
	public MirevexEngine.JobCounter ForEachLayerAsync(bool includeSelf, Action<ScreenBase, Action> action, Action onAllComplete, Predicate<ScreenBase> filter = null)
	{
		MirevexEngine.JobCounter jobs = new MirevexEngine.JobCounter(onAllComplete);

		jobs.BeginJob();

		if (action != null)
		{
			ForEachLayer(includeSelf, delegate (ScreenBase s)
			{
				bool isDone = false;
				jobs.BeginJob();
				action(s, delegate ()
				{
					if (isDone)
					{
						return;
					}
					isDone = true;
					jobs.EndJob();
				});
			}, filter);
		}

		jobs.EndJob();

		return jobs;
	}

	/// <summary>
	/// The first of this screen (when includeSelf is set) and its layers that matches pred.
	/// </summary>
	public ScreenBase FindLayer(bool includeSelf, Predicate<ScreenBase> pred)
	{
		if (pred == null)
		{
			return null;
		}

		if (includeSelf && pred(this))
		{
			return this;
		}

		if (_layers != null)
		{
			for (int i = 0; i < _layers.Length; i++)
			{
				if (_layers[i] != null && _layers[i] != this && pred(_layers[i]))
				{
					return _layers[i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Called by the ScreenFacade when this is the current screen and the device back button was
	/// pressed.
	/// </summary>
	public void NotifyDeviceBackButtonPressed(ref bool isHandled)
	{
		OnDeviceBackButtonPressed(ref isHandled);

		Debug.Log(DEBUG_LOG_PREFIX + "Back button on " + _pScreenName + ": " + (isHandled ? "handled" : "not handled"));
	}

	#endregion

	#region Overridables

	protected virtual void OnRegisterScreen()
	{
	}

	protected virtual void OnShowScreen()
	{
	}

	protected virtual void OnExitScreen()
	{
	}

	protected virtual void OnScreenExitComplete()
	{
	}

	protected virtual void OnDeviceBackButtonPressed(ref bool isHandled)
	{
	}

	#endregion

	#region Private_Methods

	private Canvas FindRootCanvas()
	{
		Canvas rootCanvas = null;
		Transform t = transform;
		while (t != null)
		{
			Canvas canvas = t.GetComponent<Canvas>();
			if (canvas != null)
			{
				rootCanvas = canvas;
			}
			t = t.parent;
		}
		return rootCanvas;
	}

	/// <summary>
	/// Ends the automatic tween-in; with doComplete the waiting show completes, else it is dropped.
	/// </summary>
	private void EndAutoTweenIn(bool doComplete)
	{
		IScreenTweener tweener = this as IScreenTweener;
		if (tweener != null && tweener._pIsTweeningIn)
		{
			tweener.ForceEndTween();
		}

		_autoTween = ScreenTweenType.Idle;

		Action onComplete = _onAutoTweenInComplete;
		_onAutoTweenInComplete = null;

		if (doComplete && onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// The end of every exit: the screen is deactivated, OnScreenExitComplete runs, and a blocking
	/// tween-out lets the flow's next screen go on.
	/// </summary>
	private void FinishExit()
	{
		IScreenTweener tweener = this as IScreenTweener;
		if (_autoTween == ScreenTweenType.TweenOut && tweener != null && tweener._pIsTweeningOut)
		{
			tweener.ForceEndTween();
		}

		IScreenTransitionManager transitionManager = _exitTransitionManager;
		bool wasBlocking = _isExitBlocking;

		_autoTween = ScreenTweenType.Idle;
		_exitTransitionManager = null;
		_isExitBlocking = false;
		_isShowing = false;

		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Exit complete " + _pScreenName);

		OnScreenExitComplete();

		if (transitionManager != null)
		{
			transitionManager.EndExitScreenJob();
			if (wasBlocking)
			{
				transitionManager.EndBlockNextScreenJob();
			}
		}
	}

	#endregion

	#region MonoBehaviour

	protected virtual void Awake()
	{
		_canvas = FindRootCanvas();
	}

	/// <summary>
	/// Runs the automatic tweens: each ends when its duration has passed or when the tweener
	/// reports it finished.
	/// </summary>
	protected virtual void Update()
	{
		if (_autoTween == ScreenTweenType.Idle)
		{
			return;
		}

		_autoTweenTimer += Time.unscaledDeltaTime;

		IScreenTweener tweener = this as IScreenTweener;
		if (_autoTween == ScreenTweenType.TweenIn)
		{
			if (_autoTweenTimer >= _autoTweenDuration || tweener == null || !tweener._pIsTweeningIn)
			{
				EndAutoTweenIn(true);
			}
		}
		else if (_autoTween == ScreenTweenType.TweenOut)
		{
			if (_autoTweenTimer >= _autoTweenDuration || tweener == null || !tweener._pIsTweeningOut)
			{
				FinishExit();
			}
		}
	}

	#endregion
}
