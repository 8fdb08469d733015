using UnityEngine;

/// <summary>
/// The chest's visual effects: the burst played when its reward is claimed.
/// </summary>
public class ActorVisualChest : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[ActorVisualChest] ";

    [SerializeField]
    private ParticleSystem _fxRewardClaimed;

    #region Public_Methods

    public void PlayFx()
    {
        if ( _fxRewardClaimed == null )
        {
            Debug.LogWarning( DEBUG_LOG_PREFIX + "No reward effect set" );
            return;
        }

        _fxRewardClaimed.Play();
        Debug.Log( DEBUG_LOG_PREFIX + "Playing " + _fxRewardClaimed.name );
    }

    #endregion
}
