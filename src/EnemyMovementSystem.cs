using UnityEngine;

/// <summary>
/// Plays an enemy's moves (from its data, by name hash): the enemy is moved by the move's offset
/// over its duration; a move played with returnActorWhenDone takes the actor out of play at its end.
/// </summary>
public class EnemyMovementSystem : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[EnemyMovementSystem] ";

    [SerializeField]
    private EnemyMove[] _moves = new EnemyMove[0];

    private ActorLogicEnemy _actor;
    private EnemyMove _moveCurrent;
    private Vector3 _moveStartPos;
    private float _moveTime;
    private bool _returnActorWhenDone;

    #region Properties
    /// <summary>
    /// True while a move that ends by taking the actor out of play is running.
    /// </summary>
    public bool _pIsLeaving { get { return _moveCurrent != null && _returnActorWhenDone; } }
    #endregion Properties

    #region MonoBehaviour
    private void Awake()
    {
        _actor = GetComponent<ActorLogicEnemy>();
    }

    private void Update()
    {
        if (_moveCurrent == null)
        {
            return;
        }

        _moveTime += Time.deltaTime;
        float progress = (_moveCurrent._pDuration > 0f) ? Mathf.Clamp01(_moveTime / _moveCurrent._pDuration) : 1f;
        transform.position = _moveStartPos + (_moveCurrent._pOffset * progress);

        if (progress >= 1f)
        {
            FinishMove();
        }
    }
    #endregion MonoBehaviour

    #region Public_Methods
    /// <summary>
    /// Starts the move with that name hash. With interrupt false a running move is left to finish
    /// and the request is dropped. An unknown move does nothing, but still returns the actor when
    /// asked to, so a leave never leaves the actor behind.
    /// </summary>
    public void PlayMove(uint moveNameHash, bool interrupt, bool returnActorWhenDone)
    {
        if (_moveCurrent != null && !interrupt)
        {
            return;
        }

        EnemyMove move = FindMove(moveNameHash);
        if (move == null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + gameObject.name + " has no move with hash " + moveNameHash);
            _moveCurrent = null;
            if (returnActorWhenDone && _actor != null)
            {
                _actor.ReturnActor();
            }
            return;
        }

        Debug.Log(DEBUG_LOG_PREFIX + gameObject.name + " plays move " + move._pName);
        _moveCurrent = move;
        _moveStartPos = transform.position;
        _moveTime = 0f;
        _returnActorWhenDone = returnActorWhenDone;
    }

    public void StopAllMoves()
    {
        _moveCurrent = null;
        _returnActorWhenDone = false;
    }
    #endregion Public_Methods

    #region Private_Methods
    private EnemyMove FindMove(uint moveNameHash)
    {
        for (int i = 0; i < _moves.Length; i++)
        {
            if (_moves[i] != null && _moves[i]._pNameHash == moveNameHash)
            {
                return _moves[i];
            }
        }
        return null;
    }

    private void FinishMove()
    {
        bool returnActor = _returnActorWhenDone;
        _moveCurrent = null;
        _returnActorWhenDone = false;

        if (returnActor && _actor != null)
        {
            _actor.ReturnActor();
        }
    }
    #endregion Private_Methods
}
