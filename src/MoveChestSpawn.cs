using System;
using UnityEngine;

/// <summary>
/// Moves a newly created chest into place: it starts at its spawn position plus an offset and
/// eases to the spawn position over a set time, then raises _OnChestSpawned.
/// </summary>
public class MoveChestSpawn : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[MoveChestSpawn] ";

    /// <summary>
    /// Where the chest comes from, relative to where it will float.
    /// </summary>
    [SerializeField]
    private Vector3 _startOffset = new Vector3( 0f, 600f, 0f );

    [SerializeField]
    private float _moveTime = 1.5f;

    private Vector3 _startPos;
    private Vector3 _targetPos;
    private float _timer;
    private bool _hasArrived;

    public static event Action _OnChestSpawned;

    public bool _pHasArrived
    {
        get
        {
            return _hasArrived;
        }
    }

    #region MonoBehaviour

    private void Start()
    {
        // The position the chest was created at is where it should float.
        _targetPos = transform.position;
        _startPos = _targetPos + _startOffset;
        _timer = 0f;
        _hasArrived = false;

        transform.position = _startPos;

        if ( _moveTime <= 0f )
        {
            Arrive();
        }
    }

    private void Update()
    {
        if ( _hasArrived )
        {
            return;
        }

        _timer += Time.deltaTime;

        float t = Mathf.Clamp01( _timer / _moveTime );
        // Smooth start and stop.
        float eased = t * t * ( 3f - 2f * t );

        transform.position = Vector3.Lerp( _startPos, _targetPos, eased );

        if ( t >= 1f )
        {
            Arrive();
        }
    }

    #endregion

    #region Private_Methods

    private void Arrive()
    {
        _hasArrived = true;
        transform.position = _targetPos;

        Debug.Log( DEBUG_LOG_PREFIX + "Chest in place at " + _targetPos );

        if ( _OnChestSpawned != null )
        {
            _OnChestSpawned();
        }
    }

    #endregion
}
