using System;
using UnityEngine;

/// <summary>
/// A fruit enemy or a boss on the board. Its health comes from its entry in GameData's enemy (or
/// boss) table; damage that takes the health to zero kills it, raises _OnEnemyKilled (or
/// _OnBossKilled for a boss) with the killer's id, and takes it out of play. It rises out of the
/// ground when spawned, and bosses leave through their movement system.
/// </summary>
public class ActorLogicEnemy : MirevexActor.ActorLogicBase
{
    private const string DEBUG_LOG_PREFIX = "[ActorLogicEnemy] ";

    /// <summary>
    /// Spawners place the actor this far below its place before the spawn procedure raises it.
    /// </summary>
    private const float SPAWN_DEPTH = 10f;

    public static event Action<int> _OnEnemyKilled;
    public static event Action<int> _OnBossKilled;

    [SerializeField]
    private int _enemyIndex;
    [SerializeField]
    private bool _isBoss;
    [SerializeField]
    private float _spawnRiseTime = 0.5f;

    private float _health;
    private float _healthMax;
    private bool _inPlay;
    private bool _isSpawning;
    private Vector3 _spawnStartPos;
    private Vector3 _targetPos;
    private float _spawnTime;
    private EnemyMovementSystem _movementSystem;

    #region Properties
    public int _pEnemyIndex { get { return _enemyIndex; } }
    public bool _pIsBoss { get { return _isBoss; } }

    public float _pHealth { get { return _health; } }
    public float _pHealthNormalised { get { return (_healthMax > 0f) ? Mathf.Clamp01(_health / _healthMax) : 0f; } }
    public bool _pIsAlive { get { return _health > 0f; } }

    /// <summary>
    /// From its creation until it is killed or starts leaving; only then can it be hit.
    /// </summary>
    public bool _pIsInPlay
    {
        get
        {
            if (!_inPlay)
            {
                return false;
            }
            return _movementSystem == null || !_movementSystem._pIsLeaving;
        }
    }

    public Vector3 _pPosition
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Vector3 _pForward { get { return transform.forward; } }

    /// <summary>
    /// Where the actor is heading: its place above ground while it rises, else where it stands.
    /// </summary>
    public Vector3 _pTargetPos { get { return _isSpawning ? _targetPos : transform.position; } }

    public EnemyMovementSystem _pMovementSystem { get { return _movementSystem; } }
    #endregion Properties

    #region MonoBehaviour
    private void Awake()
    {
        _movementSystem = GetComponent<EnemyMovementSystem>();
        _healthMax = LookUpHitPoints();
        _health = _healthMax;
        _inPlay = true;
        _isSpawning = false;
    }

    private void OnEnable()
    {
        ActorDataEnemy.Register(this);
    }

    private void Update()
    {
        if (!_isSpawning)
        {
            return;
        }

        _spawnTime += Time.deltaTime;
        float progress = (_spawnRiseTime > 0f) ? Mathf.Clamp01(_spawnTime / _spawnRiseTime) : 1f;
        transform.position = Vector3.Lerp(_spawnStartPos, _targetPos, progress);

        if (progress >= 1f)
        {
            _isSpawning = false;
        }
    }

    private void OnDestroy()
    {
        _inPlay = false;
        ActorDataEnemy.Unregister(this);
    }
    #endregion MonoBehaviour

    #region Public_Methods
    /// <summary>
    /// Rises from where the actor stands to its place: args[0] when it is a Vector3, else the point
    /// SPAWN_DEPTH above (the spawners drop it by that much first).
    /// </summary>
    public void StartSpawnProcedure(object[] args)
    {
        _spawnStartPos = transform.position;
        if (args != null && args.Length > 0 && args[0] is Vector3)
        {
            _targetPos = (Vector3)args[0];
        }
        else
        {
            _targetPos = _spawnStartPos + (Vector3.up * SPAWN_DEPTH);
        }

        _spawnTime = 0f;
        _isSpawning = true;
    }

    public void StopAllMovement()
    {
        _isSpawning = false;
        if (_movementSystem != null)
        {
            _movementSystem.StopAllMoves();
        }
    }

    /// <summary>
    /// Takes damage from killerId (-1 for none) while the actor is alive and in play. Reaching zero
    /// health kills it: the kill event is raised while it is still in play, then it is returned.
    /// </summary>
    public void TakeDamage(float damage, Vector3 hitPos, Vector3 hitDirection, int killerId, bool isCritical, DropType drop = DropType.NONE)
    {
        if (!_pIsAlive || !_pIsInPlay)
        {
            return;
        }

        _health = Mathf.Max(0f, _health - Mathf.Max(0f, damage));
        if (_pIsAlive)
        {
            return;
        }

        Debug.Log(DEBUG_LOG_PREFIX + (_isBoss ? "Boss " : "Enemy ") + gameObject.name + " killed by " + killerId);
        StopAllMovement();

        if (_isBoss)
        {
            if (_OnBossKilled != null)
            {
                _OnBossKilled(killerId);
            }
        }
        else
        {
            if (_OnEnemyKilled != null)
            {
                _OnEnemyKilled(killerId);
            }
        }

        ReturnActor();
    }

    public override void ReturnActor()
    {
        _inPlay = false;
        _isSpawning = false;
        base.ReturnActor();
    }
    #endregion Public_Methods

    #region Private_Methods
    private float LookUpHitPoints()
    {
        Enemy enemy = (GameData._pInstance != null) ? GameData._pInstance.GetEnemy(_enemyIndex, _isBoss) : null;
        if (enemy == null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + gameObject.name + " has no enemy entry " + _enemyIndex + (_isBoss ? " (boss)" : "") + ", 1 hit point");
            return 1f;
        }

        // At least one hit point, so a set or multiplier of 0 does not leave the enemy dead on arrival.
        return Mathf.Max(1f, enemy._pHitPoints);
    }
    #endregion Private_Methods
}
