// Stand-in for the maker's FidelityFacade: the device's fidelity, low when env GAME_LOW_FIDELITY is true or 1 (default: high).
using System;
using UnityEngine;

public class FidelityFacade
{
    const string DEBUG_LOG_PREFIX = "[FidelityFacade] ";
    const string ENV_LOW_FIDELITY = "GAME_LOW_FIDELITY";

    static FidelityFacade _instance;

    readonly bool _isLowFidelity;

    public static bool _pExists { get { return _pInstance != null; } }

    public static FidelityFacade _pInstance
    {
        get
        {
            if (_instance == null)
                _instance = new FidelityFacade();
            return _instance;
        }
    }

    public bool _pIsLowFidelity { get { return _isLowFidelity; } }

    FidelityFacade()
    {
        string setting = Environment.GetEnvironmentVariable(ENV_LOW_FIDELITY);
        _isLowFidelity = setting == "1" || string.Equals(setting, "true", StringComparison.OrdinalIgnoreCase);
        Debug.Log(DEBUG_LOG_PREFIX + (_isLowFidelity ? "Low" : "High") + " fidelity device");
    }
}
