using UnityEngine;

/// <summary>
/// The hand of the watch-ads tutorial, on the darken layer: when active it stands on the target
/// button and taps at it; when inactive it is hidden (as the scene holds it at start).
/// </summary>
public class FtueWatchAdsHand : MonoBehaviour
{
    public enum eState
    {
        ACTIVE,
        IN_ACTIVE
    }

    private const string DEBUG_LOG_PREFIX = "[FtueWatchAdsHand] ";

    /// <summary>
    /// How far the hand moves from the target at the top of each tap.
    /// </summary>
    [SerializeField]
    private Vector3 _tapOffset = new Vector3( 20f, -30f, 0f );

    /// <summary>
    /// Taps per second.
    /// </summary>
    [SerializeField]
    private float _tapRate = 1.5f;

    private eState _state = eState.IN_ACTIVE;
    private RectTransform _target;
    private float _timer;

    #region MonoBehaviour

    private void Update()
    {
        if ( _state != eState.ACTIVE || _target == null )
        {
            return;
        }

        _timer += Time.deltaTime;

        // 0 at the target, 1 at the far end of the tap.
        float tap = ( Mathf.Sin( _timer * _tapRate * Mathf.PI * 2f ) + 1f ) * 0.5f;
        transform.position = _target.position + _tapOffset * tap;
    }

    #endregion

    #region Public_Methods

    public void SetState( eState state, RectTransform target )
    {
        _state = state;
        _target = target;
        _timer = 0f;

        if ( _state == eState.ACTIVE )
        {
            if ( _target != null )
            {
                transform.position = _target.position;
            }

            gameObject.SetActive( true );
            Debug.Log( DEBUG_LOG_PREFIX + "Showing at " + ( _target != null ? _target.name : "(no target)" ) );
        }
        else
        {
            gameObject.SetActive( false );
            Debug.Log( DEBUG_LOG_PREFIX + "Hidden" );
        }
    }

    #endregion
}
