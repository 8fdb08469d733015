using System;
using UnityEngine;

/// <summary>
/// The portal a boss comes through. Once it has opened (_timeToOpen after it appears) it raises
/// _OnSpawnStart; StartDeSpawnProcedure raises _OnDeSpawnStart, closes over _timeToClose, raises
/// _OnDeSpawnEnd and removes the portal; OnDispose closes and removes it without a despawn start
/// (the boss is already gone).
/// </summary>
public class BossPortal : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[BossPortal] ";

    public event Action _OnSpawnStart;
    public event Action _OnDeSpawnStart;
    public event Action _OnDeSpawnEnd;

    [SerializeField]
    private Transform _spawnPoint;
    [SerializeField]
    private float _timeToOpen = 1f;
    [SerializeField]
    private float _timeToClose = 1f;

    private float _openTimer;
    private float _closeTimer;
    private bool _opened;
    private bool _closing;
    private bool _bossLeaving;

    #region Properties
    /// <summary>
    /// Where the boss stands once it has come through: the spawn point, else the portal itself.
    /// </summary>
    public Vector3 _pSpawnPos { get { return (_spawnPoint != null) ? _spawnPoint.position : transform.position; } }

    public bool _pBossLeaving { get { return _bossLeaving; } }
    #endregion Properties

    #region MonoBehaviour
    private void OnEnable()
    {
        _openTimer = _timeToOpen;
        _opened = false;
        _closing = false;
        _bossLeaving = false;
        Debug.Log(DEBUG_LOG_PREFIX + "Opening");
    }

    private void Update()
    {
        if (!_opened && !_closing)
        {
            _openTimer -= Time.deltaTime;
            if (_openTimer <= 0f)
            {
                _opened = true;
                Debug.Log(DEBUG_LOG_PREFIX + "Opened, spawn starts");
                if (_OnSpawnStart != null)
                {
                    _OnSpawnStart();
                }
            }
        }

        if (_closing)
        {
            _closeTimer -= Time.deltaTime;
            if (_closeTimer <= 0f)
            {
                _closing = false;
                Debug.Log(DEBUG_LOG_PREFIX + "Closed");
                if (_OnDeSpawnEnd != null)
                {
                    _OnDeSpawnEnd();
                }
                Destroy(gameObject);
            }
        }
    }
    #endregion MonoBehaviour

    #region Public_Methods
    public void StartDeSpawnProcedure()
    {
        if (_bossLeaving)
        {
            return;
        }

        Debug.Log(DEBUG_LOG_PREFIX + "Despawn started, the boss leaves");
        _bossLeaving = true;
        if (_OnDeSpawnStart != null)
        {
            _OnDeSpawnStart();
        }
        StartClosing();
    }

    public void OnDispose()
    {
        if (_bossLeaving)
        {
            return;
        }

        Debug.Log(DEBUG_LOG_PREFIX + "Disposed");
        _bossLeaving = true;
        StartClosing();
    }
    #endregion Public_Methods

    #region Private_Methods
    private void StartClosing()
    {
        _closing = true;
        _closeTimer = _timeToClose;
    }
    #endregion Private_Methods
}
