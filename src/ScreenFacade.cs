/*
 * Keeps the registry of UI screens and the set of screen flows that decide what is shown. Screens
 * are registered from this object's children in Start or as prefabs are loaded. They are indexed
 * by game object name and by exact runtime type, and reordered as siblings by depth once no
 * registration job is open. Show requests go to the main ScreenFlow, while each popup overlay gets
 * its own pooled flow that goes back to the pool when it ends. On every screen change in any flow,
 * active flows are re-sorted by depth and the current screen and dotted location are recomputed,
 * raising static events when they change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;

public class ScreenFacade : MonoBehaviour
{
    const bool DO_DEBUG = false;
    
    /// <summary>
    /// Every registered screen, without duplicates; searched by game object name and put into
    /// sibling order by depth.
    /// </summary>
    List<ScreenBase>            _screens;
    /// <summary>
    /// Used as the flow pool's size and as the active flow list's initial capacity; it is read once
    /// in Awake, so later changes have no effect.
    /// </summary>
    [SerializeField]
    int                         _screenFlowCountMax = 4;

    /// <summary>
    /// Maps each exact runtime type to the first screen instance registered with it; a different
    /// instance of the same type is reported and not stored.
    /// </summary>
    Dictionary<Type, ScreenBase> _screenSingletons;

    [SerializeField]
    [FormerlySerializedAs("_uguiCanvas")]
    Canvas                      _uguiMainCanvas;
    [SerializeField]
    Camera                      _uguiUICamera;

    [SerializeField]
    Canvas                      _secondaryCanvas;

    /// <summary>
    /// Counts open registration batches; while any is open, depth-driven sibling reordering is
    /// skipped, and OnEndScreenRegistrationJobs is its callback.
    /// </summary>
    MirevexEngine.JobCounter       _screenRegistrationJobs;

    MirevexEngine.ObjectPool<ScreenFlow>
                                _screenFlowPool;
    ScreenFlow                  _mainScreenFlow;
    /// <summary>
    /// Orders flows by their current screen's depth, ascending, and sorts flows that show no screen
    /// after all others; a flow with no screen against one at depth 5 compares as 1, so it moves
    /// behind it.
    /// </summary>
    static Comparison<ScreenFlow>
                                _sCompareScreenFlowDepth = delegate(ScreenFlow f1, ScreenFlow f2)
                                {
                                    ScreenBase s1 = f1._pCurrentScreen;
                                    ScreenBase s2 = f2._pCurrentScreen;
                                    if (s1 == null)
                                    {
                                        if (s2 == null)
                                            return 0;
                                        return 1;
                                    }
                                    else if (s2 == null)
                                        return -1;
                                    return s1._pDepth.CompareTo(s2._pDepth);
                                };
    
    /// <summary>
    /// Active flows, re-sorted with that comparison after each screen change, so the deepest
    /// screens and the empty flows end up at the back.
    /// </summary>
    List<ScreenFlow>            _activeScreenFlows;

    ScreenBase                  _currentScreen;
    StringBuilder               _currentLocationBuilder;
    string                      _currentLocation;
    string                      _previousLocation;

    static List<ScreenBase>     _sSortedScreens = new List<ScreenBase>();

    public static event Action<ScreenBase> _pOnRegisterScreen;

    //========================================
    //Public Methods
    //========================================
    #region Public_Methods

    public Camera _pMainUICamera { get { return _uguiUICamera; } }
    public ScreenBase _pCurrentScreen { get { return _currentScreen; } }
    public string _pCurrentLocation { get { return _currentLocation; } }
    public string _pPreviousLocation { get { return _previousLocation; } }
    public ScreenFlow _pMainScreenFlow { get { return _mainScreenFlow; } }
    public bool _pMoreThanOneFlowActive { get { return _activeScreenFlows != null && _activeScreenFlows.Count > 1; } }

    public bool _pIsAnyScreenTweening {
        get {
            if (_activeScreenFlows == null)
                return false;

            for (int i = 0; i < _activeScreenFlows.Count; i++)
            {
                ScreenFlow flow = _activeScreenFlows[i];
                if (flow == null)
                    continue;

                if (flow._pIsTransitioning)
                    return true;
            }

            return false;
        }
    }

    public static event Action _pOnCurrentScreenChanged;
    public static event Action _pOnCurrentLocationChanged;

    public void Awake()
    {
        Facades<ScreenFacade>.Register(this);
        
        ScreenBase._pOnScreenDepthChanged += OnScreenDepthChanged;

        BackButtonHandler._pOnDeviceBackButtonPressed += OnDeviceBackButtonPressed;

        _screens = new List<ScreenBase>();
        _screenSingletons = new Dictionary<Type, ScreenBase>();

        _currentLocationBuilder = new StringBuilder();

        _screenRegistrationJobs = new MirevexEngine.JobCounter(OnEndScreenRegistrationJobs);

        InitScreenFlows();

        DontDestroyOnLoad(gameObject);
    }

    public void Start()
    {
        // Includes inactive children, so screens that start hidden are registered too.
        ScreenBase[] screens = gameObject.GetComponentsInChildren<ScreenBase>(true);

        // The outer job keeps the counter open across the loop, so sibling order is refreshed and
        // OnNewScreensRegistered is sent once after all screens rather than after each one.
        BeginScreenRegistrationJob();
        
        foreach (ScreenBase screen in screens)
            RegisterScreen(screen);

        EndScreenRegistrationJob();
    }

    /// <summary>
    /// Lets other code open a registration batch around several LoadScreenPrefab calls; each call
    /// must be matched by EndRegisteringScreens or reordering stays suspended.
    /// </summary>
    public void BeginRegisteringScreens()
    {
        BeginScreenRegistrationJob();
    }

    public void EndRegisteringScreens()
    {
        EndScreenRegistrationJob();
    }

    void BeginScreenRegistrationJob()
    {
        _screenRegistrationJobs.BeginJob();
    }

    void EndScreenRegistrationJob()
    {
        _screenRegistrationJobs.EndJob();
    }

    void OnEndScreenRegistrationJobs()
    {
        CheckRefreshScreenOrder();

        for (int i = 0; i < _screens.Count; i++)
        {
            if (_screens[i] == null)
                continue;

            _screens[i].OnNewScreensRegistered();
        }
    }

    /// <summary>
    /// Instantiates a screen prefab under the main canvas, or under this object when no main canvas
    /// is set. When the prefab asks for the secondary canvas and one exists, that is used instead.
    /// The screen is then registered and left inactive until a flow shows it.
    /// </summary>
    public ScreenBase LoadScreenPrefab(ScreenBase prefab)
    {
        GameObject goRootCanvas = gameObject;
        
        if (_uguiMainCanvas != null)
            goRootCanvas = _uguiMainCanvas.gameObject;

        if (prefab._pIsUseSecondaryRootCanvas)
        {
            if (_secondaryCanvas != null)
                goRootCanvas = _secondaryCanvas.gameObject;
            else
                Debug.LogError("[ScreenFacade] No secondary canvas");
        }

        ScreenBase screen = Instantiate(prefab, goRootCanvas.transform);
        // Unity names clones with a suffix; renaming to the prefab name lets FindScreen and
        // ShowScreen(string) find the instance by the prefab's name.
        screen.gameObject.name = prefab.name;
        screen.transform.localScale = Vector3.one;

        RegisterScreen(screen);

        screen.gameObject.SetActive(false);

        return screen;
    }

    /// <summary>
    /// Wraps the work in its own registration job, so a standalone call reorders at once while
    /// calls inside an outer batch wait for it. Registering the same instance twice leaves both
    /// registries unchanged but repeats the screen's RegisterScreen call and the event.
    /// </summary>
    void RegisterScreen(ScreenBase screen)
    {
        BeginScreenRegistrationJob();
        if (!_screens.Contains(screen))
            _screens.Add(screen);

        Type type = screen.GetType();
        if (!_screenSingletons.ContainsKey(type))
            _screenSingletons.Add(type, screen);
        else if (_screenSingletons[type] != screen)
            Debug.LogError("[ScreenFacade] Different " + type + " singleton already registered!");

        screen.RegisterScreen();

        if (_pOnRegisterScreen != null)
            _pOnRegisterScreen(screen);

        EndScreenRegistrationJob();

        Log("Screen Registered [" + type + "]");
    }

    /// <summary>
    /// Null or empty names are ignored silently and an unknown name logs an error; the first
    /// registered screen whose game object has this name is used.
    /// </summary>
    public void ShowScreen(string screenName, bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = null)
    {
        if (string.IsNullOrEmpty(screenName))
            return;

        ScreenBase newScreen = FindScreen(screenName);
        if (newScreen == null)
        {
            Debug.LogError("ScreenFacade: Failed to find screen: " + screenName);
            return;
        }

        ShowScreen(newScreen, doClearHistory, doAddCurrentScreenToHistory, onComplete);
    }

    public void ShowScreen(ScreenBase screen, bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = null)
    {
        if (_mainScreenFlow == null)
        { 
            Debug.LogError("ScreenFacade: ShowScreen: Null _mainScreenFlow");
            return;
        }

        _mainScreenFlow.ShowScreen(screen, doClearHistory, doAddCurrentScreenToHistory, onComplete);
    }

    public void ShowPreviousScreen(Action onComplete = null)
    {
        if (_mainScreenFlow == null)
        {
            Debug.LogError("ScreenFacade: ShowPreviousScreen: Null _mainScreenFlow");
            return;
        }

        _mainScreenFlow.ShowPreviousScreen(onComplete);
    }

    public void ShowNoScreen(bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = null)
    {
        if (_mainScreenFlow == null)
        {
            Debug.LogError("ScreenFacade: ShowNoScreen: Null _mainScreenFlow");
            return;
        }

        _mainScreenFlow.ShowNoScreen(doClearHistory, doAddCurrentScreenToHistory, onComplete);
    }

    /// <summary>
    /// Allocates a separate pooled flow, shows the screen in it, and when that flow ends runs
    /// onFlowEnd and returns the flow to the pool.
    /// </summary>
    public void ShowPopupOverlay(ScreenBase screen, Action onShowComplete = null, Action onFlowEnd = null)
    {
        ScreenFlow newFlow = null;
        // The end handler captures newFlow as a variable, so it sees the allocated flow even
        // though the assignment happens after the delegate is created.
        newFlow = CreateScreenFlow(delegate ()
        {
            if (onFlowEnd != null)
                onFlowEnd();

            DestroyScreenFlow(newFlow);
        });

        if (newFlow == null)
        {
            Debug.LogError("ScreenFacade: ShowScreenInNewFlow: Failed to create new flow");
            return;
        }

        // Overlay flows start empty, so only the screen's IN stage plays; the end handler runs
        // only when something calls End on this flow.
        newFlow.ShowScreen(screen, false, true, onShowComplete);
    }

    /// <summary>
    /// Compares the screen's flow with the last entry of the depth-sorted active flow list.
    /// </summary>
    public bool IsScreenOnTop(ScreenBase screen)
    {
        return screen._pScreenFlow == _activeScreenFlows[_activeScreenFlows.Count - 1];
    }

    /// <summary>
    /// Visits the current screen of each active flow in depth order, lowest first, handing each to
    /// its ForEachLayer with the action.
    /// </summary>
    public void ForEachActiveScreen(Action<ScreenBase> action)
    {
        if (_activeScreenFlows == null)
            return;
        if (action == null)
            return;

        for (int i = 0; i < _activeScreenFlows.Count; i++)
        {
            ScreenFlow flow = _activeScreenFlows[i];
            if (flow == null)
                continue;

            ScreenBase screen = flow._pCurrentScreen;
            if (screen == null)
                continue;

            screen.ForEachLayer(true, action);
        }
    }

    public ScreenBase FindActiveScreen(Predicate<ScreenBase> pred)
    {
        if (_activeScreenFlows == null)
            return null;
        if (pred == null)
            return null;

        ScreenBase result = null;
        for (int i = 0; i < _activeScreenFlows.Count; i++)
        {
            ScreenFlow flow = _activeScreenFlows[i];
            if (flow == null)
                continue;

            ScreenBase screen = flow._pCurrentScreen;
            if (screen == null)
                continue;

            result = screen.FindLayer(true, pred);
            if (result != null)
                break;
        }

        return result;
    }

    public T FindActiveScreenOfType<T>() where T : class
    {
        // Unlike GetScreenInstance, this also matches subclasses and interface implementations of
        // T, since it tests with is.
        return FindActiveScreen(delegate (ScreenBase s) { return s is T; }) as T;
    }

    public ScreenBase FindScreen(string screenName)
    {
        if (_screens == null)
            return null;

        return _screens.Find(delegate (ScreenBase s) { return s.gameObject.name == screenName; });
    }

    /// <summary>
    /// Looks up by exact type only: a screen of a subclass of T was registered under its own type
    /// and yields null here.
    /// </summary>
    public T GetScreenInstance<T>() where T : ScreenBase
    {
        if (_screenSingletons == null)
            return null;

        Type type = typeof(T);
        if (!_screenSingletons.ContainsKey(type))
        {
            return null;
        }

        return _screenSingletons[type] as T;
    }

    public bool ScreenToCanvasWorldPoint(Vector2 screenPoint, out Vector3 worldPoint)
    {
        return ScreenToCanvasWorldPoint(screenPoint, _uguiMainCanvas, out worldPoint);
    }

    /// <summary>
    /// Projects a screen-space point onto the canvas plane through the UI camera; returns false,
    /// with worldPoint at zero, when the canvas or the camera is missing.
    /// </summary>
    public bool ScreenToCanvasWorldPoint(Vector2 screenPoint, Canvas screenCanvas, out Vector3 worldPoint)
    {
        worldPoint = Vector3.zero;
        if (screenCanvas == null)
            return false;
        if (_uguiUICamera == null)
            return false;

        return RectTransformUtility.ScreenPointToWorldPointInRectangle(screenCanvas.transform as RectTransform, screenPoint, _uguiUICamera, out worldPoint);
    }

    #endregion
    
    //========================================
    //Commands
    //========================================
    #region Commands

    void InitScreenFlows()
    {
        // Each flow the pool creates subscribes its screen-changed event here once;
        // ScreenFlow.Reset clears only the end event, so this subscription survives reuse from the
        // pool.
        _screenFlowPool = new MirevexEngine.ObjectPool<ScreenFlow>(_screenFlowCountMax, delegate()
        {
            ScreenFlow newFlow = new ScreenFlow();
            newFlow._pOnScreenChanged += delegate() { OnScreenChanged(newFlow); };
            return newFlow;
        }, null);

        _mainScreenFlow = _screenFlowPool.Allocate();

        _activeScreenFlows = new List<ScreenFlow>(_screenFlowCountMax);
        _activeScreenFlows.Add(_mainScreenFlow);
    }

    /// <summary>
    /// Takes a flow from the pool, clears leftover state and end handlers from any earlier use,
    /// attaches onFlowEnd and makes the flow active. Returns null when there is no pool or the pool
    /// yields nothing.
    /// </summary>
    ScreenFlow CreateScreenFlow(Action onFlowEnd)
    {
        if (_screenFlowPool == null)
            return null;

        ScreenFlow newFlow = _screenFlowPool.Allocate();

        if (newFlow == null)
            return null;

        newFlow.Reset();
        newFlow._pOnEnd += onFlowEnd;

        if (_activeScreenFlows != null)
        {
            if (!_activeScreenFlows.Contains(newFlow))
                _activeScreenFlows.Add(newFlow);
        }

        return newFlow;
    }

    /// <summary>
    /// When End's handler calls this, the flow's screen is already null and the refresh it
    /// triggered has already run. Removing the flow therefore changes neither the current screen
    /// nor the location.
    /// </summary>
    void DestroyScreenFlow(ScreenFlow flow)
    {
        if (flow == null)
            return;

        if (_activeScreenFlows != null)
        {
            if (_activeScreenFlows.Contains(flow))
                _activeScreenFlows.Remove(flow);
        }

        if (_screenFlowPool != null)
            _screenFlowPool.Free(flow);
    }

    /// <summary>
    /// The order matters because both later refreshes read the freshly sorted list: the current
    /// screen is taken from its end and the location is built from its start.
    /// </summary>
    void OnScreenChanged(ScreenFlow screenFlow)
    {
        RefreshActiveScreenOrder();
        RefreshCurrentScreen();
        RefreshCurrentLocation();
    }

    void RefreshActiveScreenOrder()
    {
        //Sort active ScreenFlow objects by screen depth.
        _activeScreenFlows.Sort(_sCompareScreenFlowDepth);
    }

    void RefreshCurrentScreen()
    {
        //Take current screen from topmost level ScreenFlow
        ScreenBase newCurrentScreen = null;
        // Walks from the deepest flow downward and stops at the first screen that is not a layer;
        // flows showing Main at depth 0 and a layer screen at depth 5 give Main.
        for (int i = _activeScreenFlows.Count-1; i >= 0 && newCurrentScreen == null; i--)
        {
            newCurrentScreen = _activeScreenFlows[i]._pCurrentScreen;
            if (newCurrentScreen != null && newCurrentScreen._pIsLayer)
                newCurrentScreen = null;
        }

        if (_currentScreen != newCurrentScreen)
        {
            _currentScreen = newCurrentScreen;
            OnCurrentScreenChanged();
        }
    }

    void RefreshCurrentLocation()
    {
        // Joins the current screen names of the active flows in depth order with dots, so Main and
        // Popup give Main.Popup; the previous location is updated only when the string changes.
        _currentLocationBuilder.Length = 0;
        for (int i = 0; i < _activeScreenFlows.Count; i++)
        {
            if (_activeScreenFlows[i]._pCurrentScreen == null)
                continue;

            if (i > 0)
                _currentLocationBuilder.Append('.');
            _currentLocationBuilder.Append(_activeScreenFlows[i]._pCurrentScreen._pScreenName);
        }

        string newLocation = _currentLocationBuilder.ToString();
        if (_currentLocation != newLocation)
        {
            _previousLocation = _currentLocation;
            _currentLocation = newLocation;
            OnCurrentLocationChanged();
        }
    }

    /// <summary>
    /// Sorts by ascending depth and sets each screen's sibling index to its sorted position, so
    /// UGUI draws deeper screens later, on top; depths 10, 0, 5 end at indices 2, 0, 1.
    /// </summary>
    public static void RefreshScreenOrder(IEnumerable<ScreenBase> screens)
    {
        _sSortedScreens.Clear();
        _sSortedScreens.AddRange(screens);
        _sSortedScreens.Sort(delegate (ScreenBase s1, ScreenBase s2) { return s1._pDepth - s2._pDepth; });

        // A destroyed screen stays registered; it has no game object to order.
        for (int i = 0; i < _sSortedScreens.Count; i++)
            if (_sSortedScreens[i] != null)
                _sSortedScreens[i].gameObject.transform.SetSiblingIndex(i);
    }

    void OnScreenDepthChanged(ScreenBase s)
    {
        CheckRefreshScreenOrder();
    }

    void CheckRefreshScreenOrder()
    {
        if (_screenRegistrationJobs._pHasJobs)
            return;

        RefreshScreenOrder(_screens);
    }
    
    void OnCurrentScreenChanged()
    {
        if (_pOnCurrentScreenChanged != null)
            _pOnCurrentScreenChanged();
    }

    void OnCurrentLocationChanged()
    {
        if (_pOnCurrentLocationChanged != null)
            _pOnCurrentLocationChanged();
    }

    /// <summary>
    /// Does nothing when another handler already consumed the press; otherwise the current screen
    /// decides and may set isHandled.
    /// </summary>
    void OnDeviceBackButtonPressed(ref bool isHandled)
    {
        if (isHandled)
            return;

        if (_currentScreen != null)
            _currentScreen.NotifyDeviceBackButtonPressed(ref isHandled);
    }

    /// <summary>
    /// Draws one column per non-null active flow, starting at x 25 and moving 180 to the right each
    /// time (25, 205, 385).
    /// </summary>
    public void DebugRender()
    {
        int x = 25;
        int y = 25;
        int columnWidth = 180;
        int rowHeight = 25;

        if (_activeScreenFlows != null)
        {
            for (int i = 0; i < _activeScreenFlows.Count; i++)
            {
                if (_activeScreenFlows[i] != null)
                {
                    _activeScreenFlows[i].DebugRender(x, y, columnWidth, rowHeight);
                    x += columnWidth;
                }
            }
        }
    }

    #endregion

    //========================================
    //MonoBehaviour
    //========================================
    #region MonoBehaviour

    void OnDestroy()
    {
        // The events are static, so unsubscribing here stops them from calling into a destroyed
        // facade.
        ScreenBase._pOnScreenDepthChanged -= OnScreenDepthChanged;
        BackButtonHandler._pOnDeviceBackButtonPressed -= OnDeviceBackButtonPressed;
    }

    #endregion

    //========================================
    //Helper Methods
    //========================================
    #region Helper_Methods

    public static void Log(string message, UnityEngine.Object o = null)
    {
    }

    #endregion
}
