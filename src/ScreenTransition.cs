/*
 * Runs one screen change as a two-stage state machine: OUT exits every layer of the outgoing
 * screen, then IN shows every layer of the incoming screen, and the stored completion fires after
 * IN. Layers present in both screens are kept and skipped by both passes, so they stay up across
 * the change. Screens can hold the OUT stage open through the transition-manager interface. The
 * owning flow can retarget an OUT stage with Modify or abandon an IN stage with Cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenTransition : IScreenTransitionManager
{

    const string LOG_TAG = "[ScreenTransition] ";

    public enum EStage
    {
        NULL,
        OUT,
        IN
    }

    public EStage       _pCurrentStage { get { return _currStage; } }
    /// <summary>
    /// Gives the screen the active stage works on, or null when idle.
    /// </summary>
    public ScreenBase   _pCurrentScreen { get { return _currStage == EStage.OUT ? _screenOut : _currStage == EStage.IN ? _screenIn : null; } }
    public ScreenBase   _pScreenOut { get { return _screenOut; } }
    public ScreenBase   _pScreenIn { get { return _screenIn; } }

    ScreenFlow                      _screenFlow;
    ScreenBase                      _screenOut;
    ScreenBase                      _screenIn;
    /// <summary>
    /// Layers shared by the outgoing and incoming screens; neither pass touches them.
    /// </summary>
    List<ScreenBase>                _keepLayers;
    Action                          _onComplete;
    EStage                          _currStage;
    MirevexEngine.JobCounter          _currJobs;

    //========================================
    //Public Methods
    //========================================
    #region Public_Methods

    public ScreenTransition()
    {
        _keepLayers = new List<ScreenBase>();
    }

    public void Reset()
    {
        _screenFlow = null;
        _screenOut = null;
        _screenIn = null;
        _keepLayers.Clear();
        _onComplete = null;
        _currStage = EStage.NULL;
        _currJobs = null;
    }

    /// <summary>
    /// Starts directly at IN, with no outgoing screen and no kept layers.
    /// </summary>
    public void Init(ScreenFlow screenFlow, ScreenBase screenIn, Action onComplete)
    {
        Reset();
        _screenFlow = screenFlow;
        _screenIn = screenIn;
        _onComplete = onComplete;

        BeginStageIn();
    }

    /// <summary>
    /// The flow is taken from the outgoing screen, and shared layers are found before OUT begins so
    /// the exit pass can skip them.
    /// </summary>
    public void Init(ScreenBase screenOut, ScreenBase screenIn, Action onComplete)
    {
        Reset();
        if (screenOut == null)
        {
            Debug.LogError(LOG_TAG + "Null screenOut");
            return;
        }

        _screenFlow = screenOut._pScreenFlow;
        _screenOut = screenOut;
        _screenIn = screenIn;
        FindPersistantLayers();
        _onComplete = onComplete;

        BeginStageOut();
    }

    public void Modify(ScreenBase screenIn, Action onComplete)
    {
        if (_currStage != EStage.OUT)
        {
            Debug.LogError(LOG_TAG + "Can only modify transition in OUT stage!");
            return;
        }
        ModifyScreenIn(screenIn);
        ModifyOnComplete(onComplete);
    }


    public void Modify(ScreenBase screenIn)
    {
        if (_currStage != EStage.OUT)
        {
            Debug.LogError(LOG_TAG + "Can only modify transition in OUT stage!");
            return;
        }
        ModifyScreenIn(screenIn);
    }

    /// <summary>
    /// Unlike the other overloads, this one replaces the completion action in any stage.
    /// </summary>
    public void Modify(Action onComplete)
    {
        ModifyOnComplete(onComplete);
    }

    public void Cancel()
    {
        if (_currStage != EStage.IN)
        {
            Debug.LogError(LOG_TAG + "Can only cancel transition in IN stage!");
            return;
        }

        CancelStageIn();
    }
    #endregion

    //========================================
    //Commands
    //========================================
    #region Commands

    void BeginStageOut()
    {
        _currStage = EStage.OUT;

        if (_screenOut == null)
        {
            EndStageOut();
            return;
        }

        // The counter is held open with its own job until every layer has been told to exit, so
        // blocking jobs started inside ExitScreen are counted before the stage can end.
        _currJobs = new MirevexEngine.JobCounter(EndStageOut);
        _currJobs.BeginJob();
        _screenOut.ForEachLayer(true, delegate (ScreenBase s) { s.ExitScreen(true); }, delegate(ScreenBase s) { return _keepLayers != null ? !_keepLayers.Contains(s) : true; });

        _currJobs.EndJob();
    }

    void EndStageOut()
    {
        _currStage = EStage.NULL;
        _currJobs = null;

        BeginStageIn();
    }

    void BeginStageIn()
    {
        _currStage = EStage.IN;

        if (_screenIn == null)
        {
            EndStageIn();
            return;
        }

        // Shows each layer that is not kept; EndStageIn is passed as the completion of the whole
        // pass.
        _currJobs = _screenIn.ForEachLayerAsync(true, delegate(ScreenBase s, Action onComplete) { s.ShowScreen(_screenFlow, true, onComplete); }, EndStageIn, delegate (ScreenBase s) { return _keepLayers != null ? !_keepLayers.Contains(s) : true; });
    }

    void EndStageIn()
    {
        _currStage = EStage.NULL;
        _currJobs = null;

        if (_onComplete != null)
            _onComplete();
    }

    /// <summary>
    /// Drops the completion action, so the flow's callback never runs and its current screen stays
    /// unset until the next request.
    /// </summary>
    void CancelStageIn()
    {
        _screenIn.ForEachLayer(true, delegate (ScreenBase s) { s.CancelShowScreen(); }, delegate (ScreenBase s) { return _keepLayers != null ? !_keepLayers.Contains(s) : true; });
        _onComplete = null;
        _currStage = EStage.NULL;
        _currJobs = null;
    }

    /// <summary>
    /// Layers that were kept for the old target but are not shared with the new one must now exit
    /// too, since the OUT pass skipped them. Layers the OUT pass already exited are not kept, so
    /// the IN pass shows them again.
    /// </summary>
    void ModifyScreenIn(ScreenBase screenIn)
    {
        // Example: out layers A, B, C and old target layers B, C keep B and C. A new target with A
        // and B gives A, B, which intersects with the old set to B, so C exits here.
        _screenIn = screenIn;

        List<ScreenBase> prevKeepLayers = new List<ScreenBase>(_keepLayers);
        FindPersistantLayers();
        _keepLayers.RemoveAll(delegate (ScreenBase s) { return !prevKeepLayers.Contains(s); });

        for (int i = 0; i < prevKeepLayers.Count; i++)
        {
            if (prevKeepLayers[i] != null && !_keepLayers.Contains(prevKeepLayers[i]))
                prevKeepLayers[i].ExitScreen(true);
        }
    }

    void ModifyOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
    }

    /// <summary>
    /// Rebuilds the kept list from scratch; a null incoming screen leaves it empty, so every layer
    /// exits and nothing is kept.
    /// </summary>
    void FindPersistantLayers()
    {
        _keepLayers.Clear();

        if (_screenIn != null)
        {
            IList<ScreenBase> outLayers = _screenOut._pLayers;
            IList<ScreenBase> inLayers = _screenIn._pLayers;

            if (outLayers != null && inLayers != null)
            {
                for (int i = 0; i < outLayers.Count; i++)
                {
                    if (outLayers[i] != null)
                    {
                        if (inLayers.Contains(outLayers[i]))
                            _keepLayers.Add(outLayers[i]);
                    }
                }
            }
        }
    }

    #endregion

    //========================================
    //IScreenTransitionManager
    //========================================

    void IScreenTransitionManager.BeginExitScreenJob()
    {
    }

    void IScreenTransitionManager.EndExitScreenJob()
    {
    }

    /// <summary>
    /// A screen calling this during OUT adds a job that delays EndStageOut until the matching end
    /// call; outside OUT the call is logged and ignored.
    /// </summary>
    void IScreenTransitionManager.BeginBlockNextScreenJob()
    {
        if (_currStage != EStage.OUT)
        {
            Debug.LogError(LOG_TAG + "Unexpected stage: " + _currStage);
            return;
        }

        _currJobs.BeginJob();
    }

    void IScreenTransitionManager.EndBlockNextScreenJob()
    {
        if (_currStage != EStage.OUT)
        {
            Debug.LogError(LOG_TAG + "Unexpected stage: " + _currStage);
            return;
        }

        _currJobs.EndJob();
    }
}
