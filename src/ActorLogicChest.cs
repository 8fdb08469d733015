using System;
using UnityEngine;

/// <summary>
/// The floating treasure chest actor. It moves in (MoveChestSpawn), floats until tapped, then
/// drops to the ground; the drop clip's animation event (TreasureChestAnimEvents) tells
/// TreasureChestController that the reward popup may open. Giving the reward opens the chest,
/// closing the popup sinks it; an open chest sinks by itself, and a sunk chest leaves the scene.
/// </summary>
public class ActorLogicChest : MirevexActor.ActorLogicBase
{
    public enum eChestState
    {
        SPAWN,
        FLOAT,
        DROP,
        LANDED,
        OPEN,
        SINK,
        GONE
    }

    #region Constants

    private const string DEBUG_LOG_PREFIX = "[ActorLogicChest] ";

    private const string SFX_FLOAT = "GameChestFloat";
    private const string SFX_TAP = "GameChestTap";

    /// <summary>
    /// Seconds between the floating chest's calls while it waits to be tapped.
    /// </summary>
    private const float TIME_FLOAT_AUDIO_REPEAT = 4f;

    /// <summary>
    /// Seconds an open chest stays before it sinks.
    /// </summary>
    private const float TIME_OPEN_HOLD = 1f;

    #endregion

    #region Serialized

    [SerializeField]
    private Animation _animation;

    [SerializeField]
    private AnimationClip _clipDrop;

    [SerializeField]
    private AnimationClip _clipOpen;

    [SerializeField]
    private AnimationClip _clipSink;

    [SerializeField]
    private ActorVisualChest _actorVisualChest;

    [SerializeField]
    private Transform _targetTrans;

    [SerializeField]
    private MoveChestSpawn _moveChestSpawn;

    #endregion

    private eChestState _state = eChestState.SPAWN;
    private float _stateTimer;
    private float _stateDuration;
    private bool _audioPlaying;

    public static event Action _OnChestTapped;

    #region Properties

    public ActorVisualChest _pActorVisualChest
    {
        get
        {
            return _actorVisualChest;
        }
    }

    /// <summary>
    /// What the tutorial's target and hand follow.
    /// </summary>
    public Transform _pTargetTrans
    {
        get
        {
            return _targetTrans != null ? _targetTrans : transform;
        }
    }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        if ( _animation == null )
        {
            _animation = GetComponent<Animation>();
        }

        if ( _moveChestSpawn == null )
        {
            _moveChestSpawn = GetComponent<MoveChestSpawn>();
        }
    }

    private void Update()
    {
        _stateTimer += Time.deltaTime;

        switch ( _state )
        {
            case eChestState.SPAWN:
                if ( _moveChestSpawn == null || _moveChestSpawn._pHasArrived )
                {
                    SwitchState( eChestState.FLOAT );
                }
                break;

            case eChestState.DROP:
                if ( _stateTimer >= _stateDuration )
                {
                    SwitchState( eChestState.LANDED );
                }
                break;

            case eChestState.OPEN:
                if ( _stateTimer >= _stateDuration )
                {
                    SwitchState( eChestState.SINK );
                }
                break;

            case eChestState.SINK:
                if ( _stateTimer >= _stateDuration )
                {
                    SwitchState( eChestState.GONE );
                }
                break;
        }
    }

    private void OnDestroy()
    {
        StopAudio();
    }

    #endregion

    #region Public_Methods

    public override void OnSpawn()
    {
        base.OnSpawn();
        Debug.Log( DEBUG_LOG_PREFIX + "Spawned at " + transform.position );
        SwitchState( eChestState.SPAWN );
    }

    /// <summary>
    /// A tap on the floating chest: raises _OnChestTapped and drops the chest. Taps in any other
    /// state are ignored.
    /// </summary>
    public void OnMouseDown()
    {
        if ( _state != eChestState.FLOAT )
        {
            Debug.Log( DEBUG_LOG_PREFIX + "Tap ignored in state " + _state );
            return;
        }

        Debug.Log( DEBUG_LOG_PREFIX + "Tapped" );

        if ( SoundFacade._pExists )
        {
            SoundFacade._pInstance.PlayOneShotSFX( SFX_TAP, transform.position );
        }

        if ( _OnChestTapped != null )
        {
            _OnChestTapped();
        }

        SwitchState( eChestState.DROP );
    }

    public void SwitchState( eChestState state )
    {
        if ( _state == eChestState.GONE )
        {
            return;
        }

        _state = state;
        _stateTimer = 0f;
        _stateDuration = 0f;

        Debug.Log( DEBUG_LOG_PREFIX + "State " + _state );

        switch ( _state )
        {
            case eChestState.SPAWN:
                break;

            case eChestState.FLOAT:
                StartAudio();
                break;

            case eChestState.DROP:
                StopAudio();

                if ( _clipDrop != null && PlayClip( _clipDrop ) )
                {
                    _stateDuration = _clipDrop.length;
                }
                else
                {
                    // Without the drop clip no animation event comes, so the chest lands at once.
                    Debug.LogWarning( DEBUG_LOG_PREFIX + "No drop animation, landing at once" );
                    TreasureChestController.OnDroppedToGround();
                }
                break;

            case eChestState.LANDED:
                break;

            case eChestState.OPEN:
                StopAudio();
                _stateDuration = ( _clipOpen != null && PlayClip( _clipOpen ) ? _clipOpen.length : 0f ) + TIME_OPEN_HOLD;
                break;

            case eChestState.SINK:
                StopAudio();
                _stateDuration = _clipSink != null && PlayClip( _clipSink ) ? _clipSink.length : 0f;
                break;

            case eChestState.GONE:
                // The controller forgets the chest it tracks; any other chest just goes.
                if ( TreasureChestController._activeChest == this )
                {
                    TreasureChestController.RemoveActiveChest();
                }
                else
                {
                    ReturnActor();
                }
                break;
        }
    }

    /// <summary>
    /// Stops the floating chest's repeated call.
    /// </summary>
    public void StopAudio()
    {
        if ( !_audioPlaying )
        {
            return;
        }

        _audioPlaying = false;
        CancelInvoke( "PlayFloatAudio" );
        Debug.Log( DEBUG_LOG_PREFIX + "Audio stopped" );
    }

    public override void ReturnActor()
    {
        StopAudio();
        _state = eChestState.GONE;
        base.ReturnActor();
    }

    #endregion

    #region Private_Methods

    private void StartAudio()
    {
        if ( _audioPlaying )
        {
            return;
        }

        _audioPlaying = true;
        InvokeRepeating( "PlayFloatAudio", 0f, TIME_FLOAT_AUDIO_REPEAT );
    }

    private void PlayFloatAudio()
    {
        if ( SoundFacade._pExists )
        {
            SoundFacade._pInstance.PlayOneShotSFX( SFX_FLOAT, transform.position );
        }
    }

    private bool PlayClip( AnimationClip clip )
    {
        if ( _animation == null )
        {
            return false;
        }

        _animation.Play( clip.name );
        return true;
    }

    #endregion
}
