// Stand-in for the Yodo1 ads SDK manager: every advert is ready, plays at once and reports SUCCESSFUL.
using System;
using UnityEngine;

public class Yodo1SdkManager
{
    const string DEBUG_LOG_PREFIX = "[Yodo1SdkManager] ";

    static Yodo1SdkManager _instance;

    public static Yodo1SdkManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new Yodo1SdkManager();
            return _instance;
        }
    }

    #region Public_Methods

    public bool VideoIsReady()
    {
        return true;
    }

    public void ShowAdInterstitial(Action<Yodo1AdvertState> onDone)
    {
        ShowAd("interstitial", onDone);
    }

    public void ShowAdVideo(Action<Yodo1AdvertState> onDone)
    {
        ShowAd("rewarded video", onDone);
    }

    #endregion

    #region Private_Methods

    void ShowAd(string kind, Action<Yodo1AdvertState> onDone)
    {
        Debug.Log(DEBUG_LOG_PREFIX + "Showing " + kind + " advert: " + Yodo1AdvertState.SUCCESSFUL);
        if (onDone != null)
            onDone(Yodo1AdvertState.SUCCESSFUL);
    }

    #endregion
}
