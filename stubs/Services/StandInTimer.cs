// Helper of the service stand-ins (no Unity or maker counterpart): a hidden object whose Update runs the stand-ins' delayed answers after their game time.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class StandInTimer : MonoBehaviour
{
    struct PendingAction
    {
        public float _dueTime;
        public Action _action;
    }

    static StandInTimer _instance;

    readonly List<PendingAction> _pending = new List<PendingAction>();

    #region Public_Methods

    /// <summary>
    /// Runs action once seconds of game time have passed (on a later frame, never at once).
    /// </summary>
    public static void After(float seconds, Action action)
    {
        if (action == null)
            return;

        if (_instance == null)
        {
            GameObject go = new GameObject("[StandInTimer]");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<StandInTimer>();
        }

        _instance._pending.Add(new PendingAction { _dueTime = Time.time + Mathf.Max(0f, seconds), _action = action });
    }

    #endregion

    #region MonoBehaviour

    void Update()
    {
        // Actions added while running wait for the next frame's pass.
        int count = _pending.Count;
        for (int i = 0; i < count; )
        {
            if (_pending[i]._dueTime <= Time.time)
            {
                Action action = _pending[i]._action;
                _pending.RemoveAt(i);
                count--;
                action();
            }
            else
            {
                i++;
            }
        }
    }

    #endregion
}
