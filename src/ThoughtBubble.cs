using UnityEngine;

/// <summary>
/// The thought bubble over the floating chest. It shows while its object is active; HideBubble
/// hides the one showing.
/// </summary>
public class ThoughtBubble : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[ThoughtBubble] ";

    private static ThoughtBubble _instance;

    public static bool _pIsShowing
    {
        get
        {
            return _instance != null && _instance.gameObject.activeInHierarchy;
        }
    }

    #region MonoBehaviour

    private void OnEnable()
    {
        _instance = this;
    }

    private void OnDisable()
    {
        if ( _instance == this )
        {
            _instance = null;
        }
    }

    private void OnDestroy()
    {
        if ( _instance == this )
        {
            _instance = null;
        }
    }

    #endregion

    #region Public_Methods

    public static void HideBubble()
    {
        if ( _instance == null )
        {
            return;
        }

        Debug.Log( DEBUG_LOG_PREFIX + "Hiding " + _instance.name );
        _instance.gameObject.SetActive( false );
    }

    #endregion
}
