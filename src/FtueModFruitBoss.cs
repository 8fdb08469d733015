/*
 * Records per-location completion of the fruit boss tutorial in PlayerPrefs through one scene
 * instance: callers ask ShouldShowFtueForFruitBoss before showing it and call
 * OnFtueForFruitBossComplete afterwards, which stores the flag that hides it later.
 */
using UnityEngine;

public class FtueModFruitBoss : MonoBehaviour
{
    public enum eFruitLocation
    {
        SHOWFRUITBOSS = 0,
        NONE,
    };

    const string SAVE_PREFIX = "FtueModFruitBoss_";

    private static FtueModFruitBoss _instance;
    public static FtueModFruitBoss _pInstance
    {
        get { return _instance; }
    }

    int mod;

    private void Awake()
    {
        // A later duplicate destroys its own object, so the first instance stays the one returned
        // by _pInstance.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }
    
    public bool ShouldShowFtueForFruitBoss(eFruitLocation fruitLocation)
    {       
        // The active FRUIT_BOSS stage wins over the saved flag, so SHOWFRUITBOSS still shows
        // during that stage even after completion was recorded.
        if(fruitLocation == eFruitLocation.SHOWFRUITBOSS && ControllerFtue._pFtueStage == ControllerFtue.eFtueStage.FRUIT_BOSS)
            return true;

        Debug.Log("boss " + PlayerPrefs.HasKey(SAVE_PREFIX + fruitLocation.ToString()).ToString() );
        // if FTUE already done then don't show it
        if (PlayerPrefs.HasKey(SAVE_PREFIX + fruitLocation.ToString()))
            return false;

        return true;
    }

    public void OnFtueForFruitBossComplete(eFruitLocation fruitLocation)
    {
        // Only the key's presence is checked; for SHOWFRUITBOSS the key is
        // FtueModFruitBoss_SHOWFRUITBOSS.
        PlayerPrefs.SetInt(SAVE_PREFIX + fruitLocation.ToString(), 1);
        PlayerPrefs.Save();
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
