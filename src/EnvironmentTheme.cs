using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using MirevexEngine.BaaS;

/// <summary>
/// One level theme of ControllerEnviroMill: which theme it is, the levels of the theme cycle it is
/// used in, its lighting, and its pieces (the scenery a level is played on). A level change moves
/// the piece on show out to one side while the next piece, prepared at POS_PREPARE, moves in to
/// POS_SHOW. The characters of the piece on show are kept under the mill's character root.
/// </summary>
[Serializable]
public class EnvironmentTheme
{
    #region Constants

    private const string DEBUG_LOG_PREFIX = "[EnvironmentTheme] ";

    private const string KEY_PARAM_FIRST_LEVEL = "FirstLevelUsedIn";
    private const string KEY_PARAM_LAST_LEVEL = "LastLevelUsedIn";
    private const string KEY_PARAM_LIGHTING_DURATION = "LightingChangeDuration";
    private const string KEY_PARAM_LIGHT_INTENSITY = "LightIntensity";

    /// <summary>
    /// Child of a piece that marks where the totem stands.
    /// </summary>
    private const string NAME_TOTEM = "Totem";

    /// <summary>
    /// Child of a piece that holds the piece's characters; they are moved under the character root
    /// while the piece is on show.
    /// </summary>
    private const string NAME_CHARACTERS = "Characters";

    /// <summary>
    /// Units per second that pieces travel during a level change: 33 units take just over 1.8
    /// seconds, within the shortest lighting fade of the theme data (2 seconds), so the new theme
    /// set when the move ends still reaches the HUD, which ControllerEnviroMill tints during fades.
    /// </summary>
    private const float SPEED_PIECE_MOVE = 18f;

    /// <summary>
    /// Shortest lighting fade, so the inverse duration stays finite.
    /// </summary>
    private const float MIN_LIGHTING_DURATION = 0.05f;

    /// <summary>
    /// Where the next level's piece waits before it moves in. ControllerEnviroMill passes it to
    /// _OnSceneChangeChosen so the next level is prepared on that piece; the blend piece sits half
    /// way, at the seam between the two pieces.
    /// </summary>
    public static readonly Vector3 POS_PREPARE = new Vector3( 33f, 0f, 0f );

    /// <summary>
    /// Where the piece on show stands.
    /// </summary>
    public static readonly Vector3 POS_SHOW = Vector3.zero;

    /// <summary>
    /// Where a leaving piece ends, one piece length on the other side.
    /// </summary>
    public static readonly Vector3 POS_LEAVE = new Vector3( -33f, 0f, 0f );

    #endregion

    #region Serialized

    [SerializeField]
    private eEnviroTheme _theme;

    /// <summary>
    /// First and last level of the theme cycle (1-based, inclusive) that this theme is used in.
    /// </summary>
    [SerializeField]
    private int _firstLevelUsedIn;

    [SerializeField]
    private int _lastLevelUsedIn;

    /// <summary>
    /// Seconds the light and ambient colours take to fade to this theme.
    /// </summary>
    [SerializeField]
    private float _lightingChangeDuration = 1f;

    [SerializeField]
    private float _lightIntensity = 1f;

    [SerializeField]
    private Color _lightColour = Color.white;

    [SerializeField]
    private Color _ambientTop = Color.white;

    [SerializeField]
    private Color _ambientMid = Color.white;

    [SerializeField]
    private Color _ambientBase = Color.white;

    [SerializeField]
    private Color _guiHue = Color.white;

    [SerializeField]
    private List<GameObject> _pieces = new List<GameObject>();

    #endregion

    #region Runtime

    private int _pieceIndexShown = -1;
    private int _pieceIndexNext = -1;
    private int _pieceIndexLeaving = -1;
    private int _pieceIndexLastShown = -1;

    /// <summary>
    /// Set when the next piece would be the piece already on show (a theme with one piece that
    /// follows itself): that piece then stays where it is.
    /// </summary>
    private bool _keepPieceOnShow;

    private GameObject _blendAttached;

    private Transform _charactersHolder;
    private readonly List<Transform> _charactersOnRoot = new List<Transform>();

    #endregion

    #region Constructors

    public EnvironmentTheme()
    {
    }

    /// <summary>
    /// Copies the scene entry's settings; the copy uses the same pieces and starts with none on
    /// show.
    /// </summary>
    public EnvironmentTheme( EnvironmentTheme from )
    {
        if ( from == null )
        {
            return;
        }

        _theme = from._theme;
        _firstLevelUsedIn = from._firstLevelUsedIn;
        _lastLevelUsedIn = from._lastLevelUsedIn;
        _lightingChangeDuration = from._lightingChangeDuration;
        _lightIntensity = from._lightIntensity;
        _lightColour = from._lightColour;
        _ambientTop = from._ambientTop;
        _ambientMid = from._ambientMid;
        _ambientBase = from._ambientBase;
        _guiHue = from._guiHue;
        _pieces = from._pieces != null ? new List<GameObject>( from._pieces ) : new List<GameObject>();
    }

    #endregion

    #region Properties

    public eEnviroTheme _pTheme
    {
        get
        {
            return _theme;
        }
    }

    public int _pLastLevelUsedIn
    {
        get
        {
            return _lastLevelUsedIn;
        }
    }

    public bool _pUsedForCurrentLevel
    {
        get
        {
            return IsUsedForLevel( ControllerLevel._pLevelCurrent );
        }
    }

    public bool _pUsedForNextLevel
    {
        get
        {
            return IsUsedForLevel( ControllerLevel._pLevelCurrent + 1 );
        }
    }

    /// <summary>
    /// A known theme, a level range that starts at 1 or later and does not end before it starts,
    /// and at least one piece, none of them missing.
    /// </summary>
    public bool _pIsValid
    {
        get
        {
            if ( !Enum.IsDefined( typeof( eEnviroTheme ), _theme ) )
            {
                return false;
            }

            if ( _firstLevelUsedIn < 1 || _lastLevelUsedIn < _firstLevelUsedIn )
            {
                return false;
            }

            if ( _pieces == null || _pieces.Count == 0 )
            {
                return false;
            }

            for ( int i = 0; i < _pieces.Count; i++ )
            {
                if ( _pieces[i] == null )
                {
                    return false;
                }
            }

            return true;
        }
    }

    #endregion

    #region Public_Methods

    /// <summary>
    /// Applies one entry of the hosted theme data (the caller picked this theme by its name). Keys
    /// that are absent or not numbers leave the scene's value.
    /// </summary>
    public void ConfigureFromHostedData( JsonData json )
    {
        if ( json == null || !json.IsObject )
        {
            Debug.LogWarning( DEBUG_LOG_PREFIX + "Hosted theme data is not an object, keeping scene values for " + _theme );
            return;
        }

        string logName = "EnvironmentTheme[" + _theme + "]";
        RemoteConfigFacade.SetIntHelper( logName + "._firstLevelUsedIn", ref _firstLevelUsedIn,
            json, KEY_PARAM_FIRST_LEVEL, int.MinValue, int.MaxValue );
        RemoteConfigFacade.SetIntHelper( logName + "._lastLevelUsedIn", ref _lastLevelUsedIn,
            json, KEY_PARAM_LAST_LEVEL, int.MinValue, int.MaxValue );
        RemoteConfigFacade.SetFloatHelper( logName + "._lightingChangeDuration", ref _lightingChangeDuration,
            json, KEY_PARAM_LIGHTING_DURATION, float.MinValue, float.MaxValue );
        RemoteConfigFacade.SetFloatHelper( logName + "._lightIntensity", ref _lightIntensity,
            json, KEY_PARAM_LIGHT_INTENSITY, float.MinValue, float.MaxValue );

        Debug.Log( DEBUG_LOG_PREFIX + "Configured from hosted data: " + _theme + " levels " + _firstLevelUsedIn + "-" + _lastLevelUsedIn
            + ", lighting change " + _lightingChangeDuration + "s, light intensity " + _lightIntensity );
    }

    /// <summary>
    /// Fills the snapshot (made if null) with this theme's lighting.
    /// </summary>
    public void PopulateLightingDataFromThemeData( ref ControllerEnviroMill.ThemeLightAndColourData data )
    {
        if ( data == null )
        {
            data = new ControllerEnviroMill.ThemeLightAndColourData();
        }

        data._durationChange = Mathf.Max( _lightingChangeDuration, MIN_LIGHTING_DURATION );
        data._durationChangeInv = 1f / data._durationChange;
        data._lightIntensity = _lightIntensity;
        data._lightColour = _lightColour;
        data._ambientTop = _ambientTop;
        data._ambientMid = _ambientMid;
        data._ambientBase = _ambientBase;
        data._guiHue = _guiHue;
    }

    /// <summary>
    /// Shows the piece already on show (the first piece when none is) at once at POS_SHOW, with its
    /// characters under the character root; every other piece of the theme is hidden.
    /// </summary>
    public void SetUpImmediate( ref Transform charRoot )
    {
        if ( _pieces == null || _pieces.Count == 0 )
        {
            Debug.LogWarning( DEBUG_LOG_PREFIX + _theme + " has no pieces to show" );
            return;
        }

        ReturnCharactersToPiece();

        int index = _pieceIndexShown >= 0 ? _pieceIndexShown : 0;

        for ( int i = 0; i < _pieces.Count; i++ )
        {
            if ( _pieces[i] != null && i != index )
            {
                _pieces[i].SetActive( false );
            }
        }

        _pieceIndexShown = index;
        _pieceIndexLastShown = index;
        _pieceIndexNext = -1;
        _pieceIndexLeaving = -1;
        _keepPieceOnShow = false;

        GameObject piece = _pieces[index];
        piece.transform.position = POS_SHOW;
        piece.SetActive( true );

        PlaceCharactersUnderRoot( piece, charRoot );

        Debug.Log( DEBUG_LOG_PREFIX + _theme + " set up at once with piece " + piece.name );
    }

    /// <summary>
    /// Prepares the theme's next piece at POS_PREPARE for the coming move; the blend piece, when
    /// given, is shown and carried by that piece.
    /// </summary>
    public void SetUpNextPiece( GameObject blendPiece )
    {
        if ( _pieces == null || _pieces.Count == 0 )
        {
            Debug.LogWarning( DEBUG_LOG_PREFIX + _theme + " has no pieces for the next level" );
            return;
        }

        // A repeated request replaces the one before it.
        DetachBlend();

        int index = ( _pieceIndexLastShown + 1 ) % _pieces.Count;

        if ( _pieceIndexNext >= 0 && _pieceIndexNext != index && _pieces[_pieceIndexNext] != null )
        {
            _pieces[_pieceIndexNext].SetActive( false );
        }

        if ( index == _pieceIndexShown )
        {
            Debug.LogWarning( DEBUG_LOG_PREFIX + _theme + " has one piece only, it stays on show for the next level" );
            _pieceIndexNext = -1;
            _keepPieceOnShow = true;
            return;
        }

        _keepPieceOnShow = false;
        _pieceIndexNext = index;

        GameObject piece = _pieces[index];
        piece.transform.position = POS_PREPARE;
        piece.SetActive( true );

        if ( blendPiece != null )
        {
            blendPiece.SetActive( true );
            blendPiece.transform.SetParent( piece.transform, true );
            _blendAttached = blendPiece;
        }

        Debug.Log( DEBUG_LOG_PREFIX + _theme + " next piece " + piece.name + " prepared at " + POS_PREPARE
            + ( blendPiece != null ? " with blend " + blendPiece.name : "" ) );
    }

    /// <summary>
    /// Moves this theme's pieces one frame on: the piece on show out to POS_LEAVE (its characters
    /// go with it) and the prepared piece in to POS_SHOW (the next level's fruit, pre-spawned on
    /// it by ControllerWaves, go with it). True once both have arrived.
    /// </summary>
    public bool UpdateTransition()
    {
        if ( _pieces == null )
        {
            return true;
        }

        if ( _pieceIndexShown >= 0 && !_keepPieceOnShow )
        {
            // The piece on show starts leaving: its characters travel with it.
            ReturnCharactersToPiece();
            _pieceIndexLeaving = _pieceIndexShown;
            _pieceIndexShown = -1;
        }

        float step = SPEED_PIECE_MOVE * Time.deltaTime;
        bool finished = true;

        if ( _pieceIndexLeaving >= 0 )
        {
            finished &= MovePiece( _pieces[_pieceIndexLeaving], POS_LEAVE, step );
        }

        if ( _pieceIndexNext >= 0 )
        {
            Vector3 from = _pieces[_pieceIndexNext].transform.position;
            finished &= MovePiece( _pieces[_pieceIndexNext], POS_SHOW, step );
            Vector3 moved = _pieces[_pieceIndexNext].transform.position - from;

            foreach ( Transform fruit in ControllerWaves._pEnemyParentTrans )
            {
                fruit.position += moved;
            }
        }

        return finished;
    }

    /// <summary>
    /// Ends the move for this theme: a piece that left is hidden, and a piece that arrived is now
    /// on show with its characters under the character root.
    /// </summary>
    public void InitiateNewLevel( ref Transform charRoot )
    {
        if ( _pieceIndexLeaving >= 0 )
        {
            if ( _pieces[_pieceIndexLeaving] != null )
            {
                _pieces[_pieceIndexLeaving].SetActive( false );
            }

            _pieceIndexLeaving = -1;
        }

        if ( _pieceIndexNext >= 0 )
        {
            GameObject piece = _pieces[_pieceIndexNext];

            _pieceIndexShown = _pieceIndexNext;
            _pieceIndexLastShown = _pieceIndexNext;
            _pieceIndexNext = -1;

            if ( piece != null )
            {
                piece.transform.position = POS_SHOW;
                PlaceCharactersUnderRoot( piece, charRoot );
                Debug.Log( DEBUG_LOG_PREFIX + _theme + " new level on piece " + piece.name );
            }
        }

        // The mill takes the blend piece back once the move is complete.
        _blendAttached = null;
        _keepPieceOnShow = false;
    }

    /// <summary>
    /// The totem marker of the piece on show (or of the piece moving in), or null.
    /// </summary>
    public Transform GetTotemTransForCurrentPiece()
    {
        int index = _pieceIndexShown >= 0 ? _pieceIndexShown : _pieceIndexNext;

        if ( _pieces == null || index < 0 || index >= _pieces.Count || _pieces[index] == null )
        {
            return null;
        }

        return _pieces[index].transform.Find( NAME_TOTEM );
    }

    #endregion

    #region Private_Methods

    /// <summary>
    /// Level numbers wrap over the theme cycle: with a cycle of 15, level 16 is level 1 of the
    /// cycle.
    /// </summary>
    private bool IsUsedForLevel( int level )
    {
        int cycle = ControllerEnviroMill._pInstance != null ? ControllerEnviroMill._pInstance._pLevelsInThemeCycle : 0;

        if ( cycle <= 0 )
        {
            cycle = Mathf.Max( _lastLevelUsedIn, 1 );
        }

        int levelInCycle = ( ( Mathf.Max( level, 1 ) - 1 ) % cycle ) + 1;

        return levelInCycle >= _firstLevelUsedIn && levelInCycle <= _lastLevelUsedIn;
    }

    private static bool MovePiece( GameObject piece, Vector3 target, float step )
    {
        if ( piece == null )
        {
            return true;
        }

        piece.transform.position = Vector3.MoveTowards( piece.transform.position, target, step );

        return piece.transform.position == target;
    }

    private void PlaceCharactersUnderRoot( GameObject piece, Transform charRoot )
    {
        if ( charRoot == null || piece == null )
        {
            return;
        }

        Transform holder = piece.transform.Find( NAME_CHARACTERS );

        if ( holder == null )
        {
            return;
        }

        List<Transform> characters = new List<Transform>();

        foreach ( Transform child in holder )
        {
            characters.Add( child );
        }

        for ( int i = 0; i < characters.Count; i++ )
        {
            characters[i].SetParent( charRoot, true );
            _charactersOnRoot.Add( characters[i] );
        }

        _charactersHolder = holder;

        if ( characters.Count > 0 )
        {
            Debug.Log( DEBUG_LOG_PREFIX + _theme + " placed " + characters.Count + " characters under " + charRoot.name );
        }
    }

    private void ReturnCharactersToPiece()
    {
        for ( int i = 0; i < _charactersOnRoot.Count; i++ )
        {
            if ( _charactersOnRoot[i] != null && _charactersHolder != null )
            {
                _charactersOnRoot[i].SetParent( _charactersHolder, true );
            }
        }

        _charactersOnRoot.Clear();
        _charactersHolder = null;
    }

    /// <summary>
    /// Takes back a blend piece from an earlier request that was not used: it is hidden beside the
    /// pieces.
    /// </summary>
    private void DetachBlend()
    {
        if ( _blendAttached == null )
        {
            return;
        }

        Transform pieceParent = _blendAttached.transform.parent != null ? _blendAttached.transform.parent.parent : null;
        _blendAttached.transform.SetParent( pieceParent, true );
        _blendAttached.SetActive( false );
        _blendAttached = null;
    }

    #endregion
}
