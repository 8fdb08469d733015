// Stand-in for the maker's sound service: nothing is heard; each call is logged and a one-shot reports finished after its length of game time.
using System;
using UnityEngine;

public class SoundFacade
{
    const string DEBUG_LOG_PREFIX = "[SoundFacade] ";
    // There are no clips here, so every one-shot lasts this long.
    const float ONE_SHOT_SECONDS = 1f;

    static SoundFacade _instance;

    string _currentMusic;

    public static bool _pExists { get { return _pInstance != null; } }

    public static SoundFacade _pInstance
    {
        get
        {
            if (_instance == null)
                _instance = new SoundFacade();
            return _instance;
        }
    }

    #region Public_Methods

    public void PlayMusic(string music, float fadeInSeconds)
    {
        if (music == _currentMusic)
        {
            Debug.Log(DEBUG_LOG_PREFIX + "Music " + music + " already playing");
            return;
        }
        Debug.Log(DEBUG_LOG_PREFIX + "Play music " + music + " (fade in " + fadeInSeconds + "s)");
        _currentMusic = music;
    }

    public void FadeMusicOut(float seconds)
    {
        Debug.Log(DEBUG_LOG_PREFIX + "Fade music " + (_currentMusic ?? "(none)") + " out over " + seconds + "s");
        _currentMusic = null;
    }

    public void PlayOneShotSFX(string soundGroup)
    {
        Debug.Log(DEBUG_LOG_PREFIX + "Play " + soundGroup);
    }

    public void PlayOneShotSFX(string soundGroup, Vector3 position)
    {
        Debug.Log(DEBUG_LOG_PREFIX + "Play " + soundGroup + " at " + position);
    }

    /// <summary>
    /// Plays after delay seconds; onFinished (may be null) gets the effect's info when it ends.
    /// followTarget is where the sound would follow, spawnBehaviour how it would be spawned.
    /// </summary>
    public void PlayOneShotSFX(string soundGroup, float delay, Action<SoundFacadeSoundEffectInfo> onFinished, Transform followTarget, string spawnBehaviour = null)
    {
        Debug.Log(DEBUG_LOG_PREFIX + "Play " + soundGroup + " after " + delay + "s"
            + (followTarget != null ? " following " + followTarget.name : "")
            + (spawnBehaviour != null ? " (" + spawnBehaviour + ")" : ""));

        if (onFinished == null)
            return;

        SoundFacadeSoundEffectInfo info = new SoundFacadeSoundEffectInfo();
        StandInTimer.After(delay + ONE_SHOT_SECONDS, delegate ()
        {
            Debug.Log(DEBUG_LOG_PREFIX + soundGroup + " finished");
            onFinished(info);
        });
    }

    #endregion
}
