using System;
using UnityEngine;

using GameDefines;

/// <summary>
/// Moves the environment root across a grid of square areas and eases the camera rotation, raising
/// events when a move is chosen and when it ends.
/// </summary>
public class ControllerEnvironment : MonoBehaviour
{
    public int _numAreasWide;
    public int _numAreasDeep;
    public float _areaSquareSize;

    public Transform _environmentRoot;
    public Transform _cameraRoot;

    public bool _debugMoveEnvironment;

    private const string DEBUG_LOG_PREFIX = "ControllerEnvironment - ";

    private const float DIST_TO_ALLOW_VERT_MOVEMENT = 5f;
    private const float ROT_TO_ALLOW_ANY_MOVEMENT = 10f;
    private const float TIME_MULTIPLIER_ROTATION = 2f;
    private const float TIME_MULTIPLIER_MOVEMENT = 4f;

    private static ControllerEnvironment _instance;

    private int _xIndexCurrent;
    private int _yIndexCurrent;
    private int _xIndexNext;
    private int _yIndexNext;
    private int _xIndexLast;
    private int _yIndexLast;

    private bool _initiatedMove;

    private float _rotTarget;
    private float _rotActual;

    private float _timerSceneChange;

    private Vector3 _nextPos;
    private Vector3 _dummyVec;

    public static Action<Vector3> _OnSceneChangeChosen;
    public static Action _OnSceneChangeComplete;

    public static ControllerEnvironment _pInstance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// With zero or one area wide the highest index is 0, so the grid is never treated as having
    /// negative size.
    /// </summary>
    private int _pMaxIndexWidth
    {
        get 
        {
            if ( _numAreasWide <= 1 )
            {
                return 0;
            }

            return _numAreasWide - 1;
        }
    }

    private int _pMaxIndexDepth
    {
        get 
        {
            if ( _numAreasDeep <= 1 )
            {
                return 0;
            }

            return _numAreasDeep - 1;
        }
    }

    private void Awake()
    {
        if ( _instance != null )
        {
            Debug.LogWarning( "ControllerEnvironment - instance already exists, there should only ever be one...." );
            GameObject.Destroy( gameObject );
            return;
        }

        _instance = this;

        if ( _environmentRoot != null )
        {
            _nextPos = _environmentRoot.position;
        }

        _rotActual = 0f;
        _rotTarget = 0f;

        _initiatedMove = false;
    }

	private void Start ()
    {
	
	}
	
	private void Update ()
    {
        if ( _environmentRoot == null )
        {
            return;
        }

        if ( _debugMoveEnvironment )
        {
            _debugMoveEnvironment = false;

            SetNextEnvironmentPos( 0 );
        }

        if ( _timerSceneChange > 0 )
        {
            _timerSceneChange -= Time.deltaTime;

            if ( _timerSceneChange <= 0f )
            {
                SetNextEnvironmentPos( 0 );
            }
        }

        UpdateEnvironmentMovement();
	}

    private void OnDestroy()
    {
        if ( _instance == this )
        {
            _instance = null;
        }
    }

    /// <summary>
    /// A positive delay only arms the timer; Update calls back with 0 once it runs out.
    /// </summary>
    public void SetNextEnvironmentPos( float delay = 0f )
    {
        if ( _environmentRoot == null )
        {
            return;
        }

        if ( delay > 0f )
        {
            _timerSceneChange = delay;
            return;
        }

        _timerSceneChange = 0f;

        _initiatedMove = true;

        CalculateNextRotation();
        CalculateNextArea();

        // The root moves opposite to the area index: a size of 20 and index (2, 1) give x -40 and
        // z -20.
        _nextPos.x = _areaSquareSize * -_xIndexNext;
        _nextPos.z = _areaSquareSize * -_yIndexNext;

        // Notify that we are doing a scene change, so GUI can display banners etc
        if ( _OnSceneChangeChosen != null )
        {
            // Listeners get the offset still to travel, current position minus target.
            _OnSceneChangeChosen( _environmentRoot.position - _nextPos );
        } 
    }

    private void UpdateEnvironmentMovement()
    {
        if ( _environmentRoot == null )
        {
            return;
        }

        if ( _cameraRoot != null && _rotTarget != _rotActual )
        {
            // Eases toward the target by a share of the remaining gap each frame and never lands
            // on it exactly; the finish check below uses a tolerance. At 60 fps, 2 × deltaTime
            // closes about 3.3% of the rotation gap per frame.
            _rotActual = Mathf.Lerp( _rotActual, _rotTarget, Time.deltaTime * TIME_MULTIPLIER_ROTATION );
            _cameraRoot.rotation = Quaternion.Euler( 0f, _rotActual, 0f );
        }

        // Position stays still until the rotation is within 10 degrees of its target.
        bool rotationIsCloseAtAll = Mathf.Abs( _rotTarget - _rotActual ) <= ROT_TO_ALLOW_ANY_MOVEMENT;

        if ( rotationIsCloseAtAll && _environmentRoot.position.x != _nextPos.x )
        {
            _dummyVec = _environmentRoot.position;
            _dummyVec.x = Mathf.Lerp( _environmentRoot.position.x, _nextPos.x, Time.deltaTime * TIME_MULTIPLIER_MOVEMENT );
            _environmentRoot.position = _dummyVec;
        }

        if ( rotationIsCloseAtAll && _environmentRoot.position.z != _nextPos.z )
        {
            _dummyVec = _environmentRoot.position;
            _dummyVec.z = Mathf.Lerp( _environmentRoot.position.z, _nextPos.z, Time.deltaTime * TIME_MULTIPLIER_MOVEMENT );
            _environmentRoot.position = _dummyVec;
        }

        // _initiatedMove is cleared here, so the complete event fires once per move.
        if ( _initiatedMove 
        && GameDefines.GlobalDefines.IsApproximately( _rotTarget, _rotActual, 5f )
        && GameDefines.GlobalDefines.IsApproximately( _environmentRoot.position.x, _nextPos.x, 1f )
        && GameDefines.GlobalDefines.IsApproximately( _environmentRoot.position.z, _nextPos.z, 1f ) )
        {
            _initiatedMove = false;

            if ( _OnSceneChangeComplete != null )
            {
                _OnSceneChangeComplete();
            }
        }
    }

    private void CalculateNextRotation()
    {
        // The target is always zero, so the camera only ever eases back to no yaw.
        _rotTarget = 0f;
    }

    /// <summary>
    /// Random walk over the grid. At an edge it picks the edge or the next cell in with even odds
    /// (an axis one area long stays at 0); inside it picks left, stay or right in thirds, and each
    /// axis is picked on its own, so diagonal steps happen.
    /// </summary>
    private void CalculateNextArea()
    {
        while ( true )
        {
            float randX = UnityEngine.Random.Range( 0f, 1f );
            float randY = UnityEngine.Random.Range( 0f, 1f );

            if ( _xIndexCurrent <= 0 )    // Cant move further left
            {
                _xIndexNext = ( randX > 0.5f ) ? Mathf.Min( 1, _pMaxIndexWidth ) : 0 ;
            }
            else if ( _xIndexCurrent >= _pMaxIndexWidth ) // Cant move further right
            {
                _xIndexNext = ( randX > 0.5f ) ? _pMaxIndexWidth : _pMaxIndexWidth - 1 ;
            }
            else if ( randX < 1f / 3f )            // Move left?
            {
                _xIndexNext = _xIndexCurrent - 1;
            }
            else if ( randX < 2f / 3f )            // Stay?
            {
                _xIndexNext = _xIndexCurrent;
            }
            else                                    // Move right?
            {
                _xIndexNext = _xIndexCurrent + 1;
            }

            if ( _yIndexCurrent <= 0 )    // Cant move up
            {
                _yIndexNext = ( randY > 0.5f ) ? Mathf.Min( 1, _pMaxIndexDepth ) : 0 ;
            }
            else if ( _yIndexCurrent >= _pMaxIndexDepth ) // Cant move down
            {
                _yIndexNext = ( randY > 0.5f ) ? _pMaxIndexDepth : _pMaxIndexDepth - 1 ;
            }
            else if ( randY < 1f / 3f )
            {
                _yIndexNext = _yIndexCurrent - 1;
            }
            else if ( randY < 2f / 3f )
            {
                _yIndexNext = _yIndexCurrent;
            }
            else
            {
                _yIndexNext = _yIndexCurrent + 1;
            }

            if ( _xIndexCurrent == _xIndexNext && _yIndexCurrent == _yIndexNext )   // We will stay in the same room! Need to recalc
            {
                continue;
            }

            // Allowed if we aren't moving back to the last room; in a single row or column the way
            // back can be the only way.
            if ( _xIndexLast != _xIndexNext || _yIndexLast != _yIndexNext || _pMaxIndexWidth == 0 || _pMaxIndexDepth == 0 )
            {
                break;
            }
        }

        // Last is the room being left, so the next pick goes straight back to it only in a single
        // row or column.
        _xIndexLast = _xIndexCurrent;
        _yIndexLast = _yIndexCurrent;
        _xIndexCurrent = _xIndexNext;
        _yIndexCurrent = _yIndexNext;
    }
}
