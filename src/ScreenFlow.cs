/*
 * Drives one stack of screens: a current screen, a history of earlier screens and a single
 * ScreenTransition that exits the old screen and shows the new one. Every show request funnels
 * into DoScreenTransition. Its completion closure sets the new current screen and raises the
 * screen-changed event before the caller's callback. While a transition runs, the current screen
 * field is null and the transition supplies the visible screen instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenFlow {

    const string LOG_TAG = "[ScreenFlow] ";

    ScreenBase          _currentScreen;
    List<ScreenBase>    _screenHistory;
    ScreenTransition    _screenTransition;

    public event Action _pOnScreenChanged;
    public event Action _pOnEnd;

    /// <summary>
    /// Falls back to the transition's outgoing or incoming screen, because DoScreenTransition
    /// clears the field as soon as a transition starts.
    /// </summary>
    public ScreenBase _pCurrentScreen { get { return _currentScreen ?? _screenTransition._pCurrentScreen; } }
    public bool _pIsTransitioning { get { return _screenTransition._pCurrentStage != ScreenTransition.EStage.NULL; } }
    public bool _pIsTransitioningIn { get { return _screenTransition._pCurrentStage == ScreenTransition.EStage.IN; } }
    public bool _pIsTransitioningOut { get { return _screenTransition._pCurrentStage == ScreenTransition.EStage.OUT; } }

    public IScreenTransitionManager _pTransitionManager { get { return _screenTransition; } }

    //========================================
    //Public Methods
    //========================================
    #region Public_Methods

    public ScreenFlow()
    {
        _screenHistory = new List<ScreenBase>();
        _screenTransition = new ScreenTransition();

        Reset();
    }

    /// <summary>
    /// Clears the end handlers but not the screen-changed handlers, so a pooled flow keeps its
    /// facade subscription.
    /// </summary>
    public void Reset()
    {
        _pOnEnd = null;
        _currentScreen = null;
        _screenHistory.Clear();
        _screenTransition.Reset();
    }

    public void ShowScreen(ScreenBase nextScreen, bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = null)
    {
        if (nextScreen == null)
        {
            Debug.LogError(LOG_TAG + "Null nextScreen");
            return;
        }

        // Clearing history also stops the outgoing screen being recorded: with history [A],
        // current B and doClearHistory set, the history ends empty, not [B].
        DoScreenTransition(doClearHistory, doAddCurrentScreenToHistory && !doClearHistory, nextScreen, onComplete);
    }

    public void ShowPreviousScreen(Action onComplete = null)
    {
        // This also holds mid-transition, when the current screen field is null; then onComplete
        // runs at once and nothing changes.
        if (_currentScreen == null || _screenHistory == null || _screenHistory.Count == 0)
        {
            if (onComplete != null)
                onComplete();
            return;
        }

        ScreenBase prevScreen = _screenHistory[_screenHistory.Count - 1];
        _screenHistory.RemoveAt(_screenHistory.Count - 1);

        if (prevScreen == null)
        {
            Debug.LogError(LOG_TAG + "Null prevScreen");
            return;
        }

        // Neither clears nor records history, so going back pops one entry without pushing the
        // screen being left.
        DoScreenTransition(false, false, prevScreen, onComplete);
    }

    public void ShowNoScreen(bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = null)
    {
        DoScreenTransition(doClearHistory, doAddCurrentScreenToHistory && !doClearHistory, null, onComplete);
    }

    /// <summary>
    /// Transitions to no screen, then runs the end handlers before onComplete; an overlay flow's
    /// end handler returns it to the pool.
    /// </summary>
    public void End(Action onComplete = null)
    {
        DoScreenTransition(false, true, null, delegate () {
            if (_pOnEnd != null)
                _pOnEnd();
            if (onComplete != null)
                onComplete();
        });
    }

    /// <summary>
    /// Rows sit at fixed multiples of lineHeight: with 25, the incoming and outgoing rows are at y
    /// 12 and 37, and history rows start at 75, newest first.
    /// </summary>
    public void DebugRender(int leftX, int topY, int columnWidth, int lineHeight)
    {
        Rect rect = new Rect(leftX, topY, columnWidth, lineHeight);

        if (_screenTransition != null && (_screenTransition._pCurrentStage != ScreenTransition.EStage.NULL))
        {
            rect.y = (lineHeight >> 1);
            if (_screenTransition._pScreenIn != null)
                UnityEngine.GUI.Box(rect, _screenTransition._pScreenIn.name);
            else
                UnityEngine.GUI.Box(rect, "");
            rect.y += lineHeight;

            if (_screenTransition._pScreenOut != null)
                UnityEngine.GUI.Box(rect, _screenTransition._pScreenOut.name);
            else
                UnityEngine.GUI.Box(rect, "");
            rect.y += lineHeight;
        }
        else
        {
            rect.y = lineHeight;
            if (_currentScreen != null)
                UnityEngine.GUI.Box(rect, _currentScreen.name);
            else
                UnityEngine.GUI.Box(rect, "");
            rect.y += lineHeight;
        }

        rect.y = (3 * lineHeight);
        if (_screenHistory != null)
        {
            for (int i = _screenHistory.Count - 1; i >= 0; i--)
            {
                if (_screenHistory[i] != null)
                    UnityEngine.GUI.Box(rect, _screenHistory[i].name);
                else
                    UnityEngine.GUI.Box(rect, "null");
                rect.y += lineHeight;
            }
        }
    }
    #endregion

    //========================================
    //Commands
    //========================================
    #region Commands

    void DoScreenTransition(bool doClearHistory, bool doAddCurrScreenToHistory, ScreenBase nextScreen, Action onComplete)
    {
        if (doClearHistory)
            _screenHistory.Clear();
        
        Action transitionOnComplete = delegate ()
        {
            _currentScreen = nextScreen;

            if (_pOnScreenChanged != null)
                _pOnScreenChanged();
            if (onComplete != null)
                onComplete();
        };

        // A request while the old screen is still exiting only retargets that transition. History
        // clearing above still applies, but the outgoing screen is not pushed again. During the IN
        // stage the incoming screen is cancelled and a fresh transition starts.
        if (_screenTransition._pCurrentStage != ScreenTransition.EStage.NULL)
        {
            if (_screenTransition._pCurrentStage == ScreenTransition.EStage.OUT)
            {
                _screenTransition.Modify(nextScreen, transitionOnComplete);
                return;
            }
            else if (_screenTransition._pCurrentStage == ScreenTransition.EStage.IN)
            {
                _screenTransition.Cancel();
                //Continue with new transition after cancel
            }
        }

        // After an IN-stage cancel this field is still null, so the new transition only shows
        // nextScreen without exiting anything.
        if (_currentScreen != null)
        {
            if (doAddCurrScreenToHistory)
                _screenHistory.Add(_currentScreen);
            
            ScreenBase tempCurrentScreen = _currentScreen;
            _currentScreen = null;

            _screenTransition.Init(tempCurrentScreen, nextScreen, transitionOnComplete);
            return;
        }

        // With no current screen there is nothing to exit, so the transition goes straight to its
        // IN stage for this flow.
        _screenTransition.Init(this, nextScreen, transitionOnComplete);
    }
    #endregion
    
    //========================================
    //MonoBehaviour
    //========================================
    #region MonoBehaviour



    #endregion
}
