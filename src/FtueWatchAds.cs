using UnityEngine;

/// <summary>
/// The watch-ads tutorial: the first time a video-ad offer is shown at a location, the reward is
/// given without an ad while the tutorial points at the button. Whether it has been done is saved
/// per location.
/// </summary>
public class FtueWatchAds : MonoBehaviour
{
    public enum eVideoAdLocation
    {
        TREASURE_CHEST
    }

    private const string DEBUG_LOG_PREFIX = "[FtueWatchAds] ";
    private const string PREFS_KEY_PREFIX = "FtueWatchAds_Done_";

    private static FtueWatchAds _instance;

    public static FtueWatchAds _pInstance
    {
        get
        {
            return _instance;
        }
    }

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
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

    public bool ShouldShowFtueForVideoAd( eVideoAdLocation location )
    {
        return PlayerPrefs.GetInt( GetPrefsKey( location ), 0 ) == 0;
    }

    public void OnFtueForVideoAdComplete( eVideoAdLocation location )
    {
        if ( !ShouldShowFtueForVideoAd( location ) )
        {
            return;
        }

        PlayerPrefs.SetInt( GetPrefsKey( location ), 1 );
        PlayerPrefs.Save();

        Debug.Log( DEBUG_LOG_PREFIX + "Watch-ads tutorial done for " + location );
    }

    #endregion

    #region Private_Methods

    private static string GetPrefsKey( eVideoAdLocation location )
    {
        return PREFS_KEY_PREFIX + location.ToString();
    }

    #endregion
}
