// Stand-in for the maker's BackButtonHandler: raises the device back button event; the stand-in-only Press() is the button.
using UnityEngine;

public static class BackButtonHandler
{
    const string DEBUG_LOG_PREFIX = "[BackButtonHandler] ";

    /// <summary>
    /// A handler that deals with the press sets isHandled; later handlers see it set.
    /// </summary>
    public delegate void _pOnDeviceBackButtonPressedHandler(ref bool isHandled);

    public static event _pOnDeviceBackButtonPressedHandler _pOnDeviceBackButtonPressed;

    #region Public_Methods

    /// <summary>
    /// Stand-in only: the device back button. Returns whether a handler dealt with it.
    /// </summary>
    public static bool Press()
    {
        bool isHandled = false;
        if (_pOnDeviceBackButtonPressed != null)
            _pOnDeviceBackButtonPressed(ref isHandled);

        Debug.Log(DEBUG_LOG_PREFIX + "Back button pressed: " + (isHandled ? "handled" : "not handled"));
        return isHandled;
    }

    #endregion
}
