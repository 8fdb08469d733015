using UnityEngine;

/// <summary>
/// The shine that sweeps across a button: it crosses from one side to the other, waits, and
/// crosses again. Reset starts it again from the first side.
/// </summary>
public class ShineController : MonoBehaviour
{
    [SerializeField]
    private float _startX = -150f;

    [SerializeField]
    private float _endX = 150f;

    [SerializeField]
    private float _sweepTime = 0.5f;

    [SerializeField]
    private float _waitTime = 2f;

    private float _timer;

    #region MonoBehaviour

    private void Update()
    {
        _timer += Time.deltaTime;

        if ( _timer >= _sweepTime + _waitTime )
        {
            _timer = 0f;
        }

        float t = _sweepTime > 0f ? Mathf.Clamp01( _timer / _sweepTime ) : 1f;
        SetX( Mathf.Lerp( _startX, _endX, t ) );
    }

    #endregion

    #region Public_Methods

    public void Reset()
    {
        _timer = 0f;
        SetX( _startX );
    }

    #endregion

    #region Private_Methods

    private void SetX( float x )
    {
        Vector3 pos = transform.localPosition;
        pos.x = x;
        transform.localPosition = pos;
    }

    #endregion
}
