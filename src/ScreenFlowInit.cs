/*
 * Initialisation step that asks the registered ScreenFacade to show the configured screen by name,
 * keeping the current screen in history unless history is cleared.
 */
using UnityEngine;

public class ScreenFlowInit : InitialisationObject
{

    const string LOG_TAG = "[ScreenFlowInit] ";

    [SerializeField]
    string              _screenName;
    [SerializeField]
    ScreenBase          _screenPrefabEditorOnly;
    [SerializeField]
    bool                _doClearHistory;

    //========================================
    //Public Methods
    //========================================
    #region Public_Methods

    public override void startInitialising()
    {
        _currentState = InitialisationState.INITIALISING;

        if (Facades<ScreenFacade>.Instance != null)
        {
            Facades<ScreenFacade>.Instance.ShowScreen(_screenName, _doClearHistory, true, null);
            // Marked finished only when the facade exists; otherwise the state stays INITIALISING
            // after the error is logged.
            _currentState = InitialisationState.FINISHED;
        }
        else
        {
            Debug.LogError(LOG_TAG + "Screen Facade not found!");
        }
    }
    #endregion

    //========================================
    //Commands
    //========================================
    #region Commands
    #endregion
    
    //========================================
    //MonoBehaviour
    //========================================
    #region MonoBehaviour



    #endregion
}
