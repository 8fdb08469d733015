using UnityEngine;

/// <summary>
/// The upgrades controller that a bundle purchase needs to be present before it goes ahead.
/// </summary>
public class ControllerUpgrades : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[ControllerUpgrades] ";

    private static ControllerUpgrades _instance;

    public static ControllerUpgrades instance { get { return _instance; } }

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
        Debug.Log(DEBUG_LOG_PREFIX + "Ready");
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #endregion
}
