// Stand-in for the maker's InitialisationObject: the scene's start-up steps, which this stand-in runs one after another in the order they woke.
using System.Collections.Generic;
using UnityEngine;

public class InitialisationObject : MonoBehaviour
{
    const string DEBUG_LOG_PREFIX = "[InitialisationObject] ";

    // Every step that woke, in wake order (creation order in the scene).
    static readonly List<InitialisationObject> _steps = new List<InitialisationObject>();
    // True once every step has finished; a step that wakes later clears it, so the steps run again.
    static bool _allFinishedLogged;

    protected InitialisationState _currentState = InitialisationState.NOT_STARTED;

    bool _started;
    bool _finishLogged;

    #region Public_Methods

    /// <summary>
    /// A step with no work of its own finishes at once; steps override this and set
    /// _currentState to FINISHED when their work is done.
    /// </summary>
    public virtual void startInitialising()
    {
        _currentState = InitialisationState.FINISHED;
    }

    #endregion

    #region Private_Methods

    /// <summary>
    /// Starts the first step that has not started once every step before it has finished;
    /// a step still initialising holds the ones after it.
    /// </summary>
    static void RunSteps()
    {
        _steps.RemoveAll(delegate (InitialisationObject s) { return s == null; });

        for (int i = 0; i < _steps.Count; i++)
        {
            InitialisationObject step = _steps[i];

            if (!step._started && step._currentState == InitialisationState.NOT_STARTED)
            {
                step._started = true;
                Debug.Log(DEBUG_LOG_PREFIX + "Step " + (i + 1) + "/" + _steps.Count + " started: " + step.GetType().Name + " (" + step.name + ")");
                step.startInitialising();
            }

            if (step._currentState != InitialisationState.FINISHED)
                return;

            if (!step._finishLogged)
            {
                step._finishLogged = true;
                Debug.Log(DEBUG_LOG_PREFIX + "Step " + (i + 1) + "/" + _steps.Count + " finished: " + step.GetType().Name + " (" + step.name + ")");
            }
        }

        if (!_allFinishedLogged && _steps.Count > 0)
        {
            _allFinishedLogged = true;
            Debug.Log(DEBUG_LOG_PREFIX + "All " + _steps.Count + " steps finished");
        }
    }

    #endregion

    #region MonoBehaviour

    protected virtual void Awake()
    {
        if (!_steps.Contains(this))
        {
            _steps.Add(this);
            _allFinishedLogged = false;
        }
    }

    protected virtual void Update()
    {
        if (!_allFinishedLogged)
            RunSteps();
    }

    #endregion
}
