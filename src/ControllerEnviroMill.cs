/*
 * Runs the environment's seasonal themes: Start builds the list of themes in play from hosted JSON
 * data, or from the editor list, and then places the starting theme and its lighting at once. A
 * transition request picks the next theme and a blend piece and loads the new lighting target. It
 * then starts the move at once or after a countdown. Update steps both themes' transitions until
 * each reports done, swaps the next theme into current, plays that theme's music and fires the
 * completion event. Starting a move stamps the time that the light and trilight ambient fade is
 * measured from, and it raises the season banner. One instance is held in a static field, and a
 * static flag can pause all of this each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using LitJson;

using GameDefines;

/// <summary>
/// Kept as a single instance in _instance. Other objects start changes through
/// SetUpNextEnvironmentTransition and listen through the two static actions.
/// </summary>
public class ControllerEnviroMill : MonoBehaviour
{
    /// <summary>
    /// Inspector toggle. When it is set, the next unpaused Update clears it and starts a transition
    /// with no delay.
    /// </summary>
    public bool _debugMoveEnvironment;

    private const string DEBUG_LOG_PREFIX = "ControllerEnviroMill - ";
    private const string NAME_GO_CHAR_ROOT = "CharacterRoot";
    private const float TIME_LIGHTING_CHANGE = 1f;
    private const string KEY_PARAM_THEME_ID = "ThemeName";
    /// <summary>
    /// World position that each chosen blend object is moved to before the next piece is set up.
    /// </summary>
    private static readonly Vector3 POS_BLEND_OBJECT = new Vector3(16.5f, 0.1f, 0f);

    /// <summary>
    /// Endpoints of a lighting fade. One copy holds the values faded from and the other the values
    /// faded to, both filled by EnvironmentTheme.PopulateLightingDataFromThemeData.
    /// </summary>
    public class ThemeLightAndColourData
    {
        public float _durationChange;
        /// <summary>
        /// Multiplied by the elapsed seconds to give the blend factor. With a duration of 2 and an
        /// inverse of 0.5, half a second in gives 0.25.
        /// </summary>
        public float _durationChangeInv;
        public float _lightIntensity;
        public Color _lightColour;
        public Color _ambientTop;
        public Color _ambientMid;
        public Color _ambientBase;
        public Color _guiHue;

        /// <summary>
        /// Copies field by field into this existing object, so the two fade endpoints stay separate
        /// objects. A null source leaves every field as it was.
        /// </summary>
        public void CopyFrom( ThemeLightAndColourData from )
        {
            if ( from == null )
            {
                return;
            }

            _durationChange = from._durationChange;
            _durationChangeInv = from._durationChangeInv;
            _lightIntensity = from._lightIntensity;
            _lightColour = from._lightColour;
            _ambientTop = from._ambientTop;
            _ambientMid = from._ambientMid;
            _ambientBase = from._ambientBase;
            _guiHue = from._guiHue;
        }
    }

    private static ControllerEnviroMill _instance;

    /// <summary>
    /// Static, so it outlives the instance. While it is true, Update returns before counting down,
    /// moving or relighting, which freezes any transition in place.
    /// </summary>
    private static bool _isPausingLevelTransition;

    /// <summary>
    /// Editor templates indexed by eEnviroTheme value. Start reads _themes[(int)theme] for each
    /// hosted entry, so the list order must match the enum.
    /// </summary>
    [SerializeField]
    private List<EnvironmentTheme> _themes;

    /// <summary>
    /// Indexed by eEnviroBlends value. A slot that is out of range or null only logs, and the
    /// change then has no blend object.
    /// </summary>
    [SerializeField]
    private List<GameObject> _blends;

    [SerializeField]
    private Light _light;

    /// <summary>
    /// Highest _pLastLevelUsedIn among the valid themes, worked out in Start. The banner uses it as
    /// the length of one season.
    /// </summary>
    private int _levelsInThemeCycle;

    /// <summary>
    /// Set only after Start finds at least one valid theme. Every entry point returns early until
    /// then.
    /// </summary>
    private bool _initialised;

    private bool _initiatedMove;
    /// <summary>
    /// Countdown in seconds, armed by a delayed request. When it reaches zero in Update, the move
    /// starts.
    /// </summary>
    private float _timerSceneChange;
    /// <summary>
    /// Time.time when the last move started. UpdateLighting measures the fade from this value.
    /// </summary>
    private float _timeOfLastSceneChange;

    /// <summary>
    /// Blend piece for the change in progress. When the move ends it is parked back under this
    /// object and disabled.
    /// </summary>
    private GameObject _currentBlendObject;

    private Transform _goCharRoot;

    /// <summary>
    /// The theme on screen and the theme being moved in. _themeNext may be the same object as
    /// _themeCurrent when no change is needed, and it is null between moves.
    /// </summary>
    private EnvironmentTheme _themeCurrent;
    private EnvironmentTheme _themeNext;

    private ThemeLightAndColourData _themeLightAndColourLast;
    private ThemeLightAndColourData _themeLightAndColourCurrent;

    /// <summary>
    /// Working list built in Start, either from themes built out of hosted data or as a copy of
    /// _themes. Invalid entries are removed there.
    /// </summary>
    private List<EnvironmentTheme> _themesInGame;

    /// <summary>
    /// Raised once per transition request with EnvironmentTheme.POS_PREPARE. The complete action is
    /// raised when every stepped theme has finished moving.
    /// </summary>
    public static Action<Vector3> _OnSceneChangeChosen;
    public static Action _OnSceneChangeComplete;

    public static ControllerEnviroMill _pInstance
    {
        get
        {
            return _instance;
        }
    }

    public static bool _pIsPausingLevelTransition
    {
        get
        {
            return _isPausingLevelTransition;
        }
        set
        {
            _isPausingLevelTransition = value;
        }
    }

    public bool _pInitialised
    {
        get
        {
            return _initialised;
        }
    }

    public int _pLevelsInThemeCycle
    {
        get 
        { 
            return _levelsInThemeCycle;
        }
    }

    /// <summary>
    /// Null until a starting theme has been placed.
    /// </summary>
    public Transform _pTotemTrans
    {
        get
        {
            if ( _themeCurrent != null )
            {
                return _themeCurrent.GetTotemTransForCurrentPiece();
            }

            return null;
        }
    }

    /// <summary>
    /// Returns SUMMER_DAY before any theme is placed, so callers always get a value.
    /// </summary>
    public eEnviroTheme _pThemeCurrent
    {
        get
        {
            if ( _themeCurrent == null )
            {
                return eEnviroTheme.SUMMER_DAY;
            }

            return _themeCurrent._pTheme;
        }
    }

    /// <summary>
    /// Setter with side effects. A true value restarts the lighting fade clock and shows the change
    /// banner, while false only clears the flag.
    /// </summary>
    private bool _pInitiatedMove
    {
        get
        {
            return _initiatedMove;
        }
        set
        {
            _initiatedMove = value;

            if ( value )
            {
                _timeOfLastSceneChange = Time.time;
            }

            // The banner needs both themes and a banner screen. Only a true assignment reaches
            // here, so the initial false one in Awake never does.
            if ( value && _themeNext != null && _themeCurrent != null && ScreenRewardBanner._pInstance != null )
            {
                // Season is the level divided by the cycle length, rounded up. With 15 levels per
                // cycle, level 17 gives 17 / 15 + 1 = 2, and level 15 gives exactly 1.
                int currentSeason = ControllerLevel._pLevelCurrent % _pLevelsInThemeCycle == 0 ? ControllerLevel._pLevelCurrent / _pLevelsInThemeCycle : ControllerLevel._pLevelCurrent / _pLevelsInThemeCycle + 1;
                // Position within the season, counted in fives, with a remainder of 0 shown as 5.
                // Level 17 gives (17 - 15) % 5 = 2 for "2-2", and level 20 gives (20 - 15) % 5 =
                // 0, shown as "2-5".
                int levelInSeason = ( ControllerLevel._pLevelCurrent - _pLevelsInThemeCycle * ( currentSeason - 1 ) ) % 5 == 0 ? 5 : ( ControllerLevel._pLevelCurrent - _pLevelsInThemeCycle * ( currentSeason - 1 ) ) % 5;
                string SeasonLevelText = currentSeason + "-" + levelInSeason;

                Debug.Log( "_pLevelsInThemeCycle " + _pLevelsInThemeCycle + " currentPlayerLevel " + ControllerLevel._pLevelCurrent + "number " + SeasonLevelText );

                // Shows the overlay only if it is not already up. The banner is set up either way.
                if ( !ScreenRewardBanner._pInstance._pIsShowing )
                {
                    Facades<ScreenFacade>.Instance.ShowPopupOverlay( ScreenRewardBanner._pInstance );
                }
                
                Debug.Log( "controllerEnviroMill _pInitiatedMove" + _themeNext._pTheme );
                ScreenRewardBanner._pInstance.SetupRewardBanner( ScreenRewardBanner.eBannerType.ENVIRONMENT_CHANGE, new object[] { _themeNext._pTheme }, SeasonLevelText );
            }

        }
    }

    //------------------------------------------------------------------------
    public static void PlayMusicForCurrentTheme()
    {

        // Static, so callers need no reference. It does nothing without an instance, a sound
        // facade or a placed theme.
        if ( _instance == null )
        {
            return;
        }
        if ( !SoundFacade._pExists )
        {
            return;
        }
        if ( _instance._themeCurrent == null )
        {
            return;
        }

        string MusicTheme = "";

        // Hard coded, too slow to use dynamic calls into sound facade
        switch ( _instance._themeCurrent._pTheme )
        {
            // Day and night variants share one track per season. Any theme outside these six falls
            // through to the summer track.
            case eEnviroTheme.AUTUMN_DAY:
            case eEnviroTheme.AUTUMN_NIGHT:
                MusicTheme = "AUTUMN";
                break;
            case eEnviroTheme.WINTER_DAY:
            case eEnviroTheme.WINTER_NIGHT:
                MusicTheme = "WINTER";
                break;
            case eEnviroTheme.SUMMER_DAY:
            case eEnviroTheme.SUMMER_NIGHT:
            default:
                MusicTheme = "SUMMER";
                break;
        }

        SoundFacade._pInstance.PlayMusic( MusicTheme, 1f );
    }
    private void Awake()
    {
        // A second copy destroys its own GameObject and returns before touching shared state,
        // which leaves the first instance in place.
        if ( _instance != null )
        {
            Debug.LogWarning( "ControllerEnviroMill - instance already exists, there should only ever be one...." );
            GameObject.Destroy( gameObject );
            return;
        }

        // Looks up the child by name. Later theme setup and level starts receive it by reference,
        // and a missing child only logs.
        _goCharRoot = transform.Find( NAME_GO_CHAR_ROOT );

        if ( _goCharRoot == null )
        {
            Debug.LogWarning( "ControllerEnviroMill - couldnt find character root in the environment prefab, check setup" );
        }

        _initialised = false;
        _pInitiatedMove = false;

        // Both fade endpoints exist from Awake onward, so the later copy and populate calls always
        // have an object to write into.
        _themeLightAndColourLast = new ThemeLightAndColourData();
        _themeLightAndColourCurrent = new ThemeLightAndColourData();

        _instance = this;

        // The sky, equator and ground ambient colours written later only take effect in Trilight
        // ambient mode, so the mode is forced here.
        if ( RenderSettings.ambientMode != AmbientMode.Trilight )
        {
            Debug.LogWarning( "ControllerEnviroMill - lighting mode not set to TRILIGHT, changing to this now." );
            RenderSettings.ambientMode = AmbientMode.Trilight;
        }
    }

    private void Start()
    {
        Debug.Log( "ControllerEnviroMill - Validating Themes" );

        _levelsInThemeCycle = 0;

        // Falls back to the editor list when the game data or its theme array is not there yet.
        // The IsArray check also sends a JSON object or a single value to the fallback.
        if ( GameData._pInstance == null || GameData._pInstance._pEnviroThemeData == null || GameData._pInstance._pEnviroThemeData.IsArray == false )
        {
            // If the data isn't ready yet, just copy over the list of themes set in the editor
            _themesInGame = new List<EnvironmentTheme>( _themes );
        }

        else
        {
            // Data is available, so instead we need to load from there
            _themesInGame = new List<EnvironmentTheme>();

            // Each hosted entry builds a new theme from the editor template for its theme and then
            // applies that entry's values. A theme name that appears twice therefore adds two
            // entries.
            for ( int themeindex = 0; themeindex < GameData._pInstance._pEnviroThemeData.Count; themeindex++ )
            {
                LitJson.JsonData themejson = GameData._pInstance._pEnviroThemeData[themeindex];

                if ( themejson == null )
                {
                    continue;
                }

                // Get the theme enum, so we can validate that we haven't already added this theme
                string levelThemeName = themejson.TryGetString( KEY_PARAM_THEME_ID, "" );

                eEnviroTheme levelThemeID;

                // An empty, missing or unknown name skips the entry without a log.
                if ( !string.IsNullOrEmpty( levelThemeName ) && Enum.TryParse<eEnviroTheme>( levelThemeName, out levelThemeID ) )
                {
                    // The number itself is the index of the theme in the list
                    int levelThemeIndex = ( int ) levelThemeID;

                    // Check it is valid
                    if ( _themes != null && _themes.Count > levelThemeIndex && _themes[levelThemeIndex] != null )
                    {
                        EnvironmentTheme newTheme = new EnvironmentTheme( _themes[levelThemeIndex] );

                        newTheme.ConfigureFromHostedData( themejson );

                        _themesInGame.Add( newTheme );
                    }
                }
            }
        }

        if ( _themesInGame != null )
        {
            // Walks backwards so that RemoveAt does not shift entries still to be checked. The
            // cycle length is taken from the surviving themes only.
            for ( int i = _themesInGame.Count - 1; i >= 0; i-- )
            {
                if ( _themesInGame[i] == null || _themesInGame[i]._pIsValid == false )
                {
                    Debug.LogWarning( "ControllerEnviroMill - INVALID THEME FOUND, index: " + i );
                    _themesInGame.RemoveAt( i );
                }

                else if ( _themesInGame[i]._pLastLevelUsedIn > _levelsInThemeCycle )
                {
                    _levelsInThemeCycle = _themesInGame[i]._pLastLevelUsedIn;
                }
            }
        }

        // Returns with _initialised still false, so Update and every transition call stay inert
        // for the life of this object.
        if ( _themesInGame == null || _themesInGame.Count <= 0 )
        {
            Debug.LogWarning( "ControllerEnviroMill - No Valid Themes, environment will not work!!" );
            return;
        }

        _initialised = true;

        // Must come after _initialised is set, because SelectInitialEnvironmentTile returns early
        // otherwise.
        SelectInitialEnvironmentTile();
    }

    /// <summary>
    /// The order here matters. The delay timer can start a move in this frame, so movement runs
    /// after it, and lighting runs last.
    /// </summary>
    private void Update()
    {
        if ( _initialised == false )
        {
            return;
        }

        if ( _isPausingLevelTransition == true )
        {
            return;
        }

        if ( _debugMoveEnvironment )
        {
            _debugMoveEnvironment = false;

            SetUpNextEnvironmentTransition( 0, true );
        }

        if ( _timerSceneChange > 0 )
        {
            // The timer only counts down while it is positive, so zero or a negative value means
            // no request is pending.
            _timerSceneChange -= Time.deltaTime;

            if ( _timerSceneChange <= 0f )
            {
                Debug.Log( "ControllerEnviroMill - Initiating Environment Change" );
                _pInitiatedMove = true;
            }
        }

        if ( _pInitiatedMove == true )
        {
            UpdateEnvironmentMovement();
        }

        // Runs every frame, even with no move in progress, but only writes while inside the fade
        // window.
        UpdateLighting();
    }

    private void OnDestroy()
    {
        // Only the registered instance clears the static, so destroying a duplicate does not drop
        // the real one.
        if ( _instance == this )
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Chooses the next theme, its blend piece and its lighting target straight away. With a delay
    /// above zero the move waits for the countdown in Update; otherwise it starts here. Passing
    /// isnext as false keeps the current theme as the next one.
    /// </summary>
    public void SetUpNextEnvironmentTransition( float delay = 0f, bool isnext= true )
    {
        if ( _initialised == false )
        {
            return;
        }

        // A delayed request only arms the timer. _initiatedMove stays false until the countdown
        // ends.
        if ( delay > 0f )
        {
            Debug.Log( "ControllerEnviroMill - Request To Initiate Environment Change Recieved, Delay of: " + ( delay ) );
            _timerSceneChange = delay;
        }

        SelectNextEnvironmentTheme(isnext);

        // Set once the next theme is chosen, so that an immediate move raises the banner too.
        if ( delay <= 0f )
        {
            _pInitiatedMove = true;
        }
        Debug.Log( "ControllerEnviroMill -  _pTheme 2" + _themeCurrent._pTheme + " next " + _themeNext._pTheme + " isnext" + isnext.ToString() );


        // Set up differently based on whether we are changing season
        _currentBlendObject = null;

        if ( _themeNext != null )
        {
            // Worked case: SUMMER_NIGHT to AUTUMN_DAY yields SUMMER_TO_AUTUMN, and that value's
            // integer is the slot read from _blends.
            eEnviroBlends blendPieceForChange = LookUpBlendPieceForThemeChange( _themeCurrent._pTheme, _themeNext._pTheme );

            // Set up the blend object
            if ( _blends == null )
            {
                Debug.LogWarning( "ControllerEnviroMill - no blend objects set, change will have hard edge" );
            }
            else if ( _blends.Count <= (int) blendPieceForChange )
            {
                Debug.LogWarning( "ControllerEnviroMill - blend requested outside range of options." );
            }
            else if ( _blends[(int) blendPieceForChange] == null )
            {
                Debug.LogWarning( "ControllerEnviroMill - blend requested not defined." );
            }
            else
            {
                _currentBlendObject = _blends[(int) blendPieceForChange];
                // Placed before SetUpNextPiece receives it. When no usable blend is found, null is
                // passed instead.
                _currentBlendObject.transform.position = POS_BLEND_OBJECT;
            }

            // Need to copy the current next theme to the current theme for the lighting transition
            if ( _themeNext._pTheme != _themeCurrent._pTheme )
            {
                _themeLightAndColourLast.CopyFrom( _themeLightAndColourCurrent );
                _themeNext.PopulateLightingDataFromThemeData( ref _themeLightAndColourCurrent );
            }
            _themeNext.SetUpNextPiece( _currentBlendObject );
        }


        if ( _OnSceneChangeChosen != null )
        {
            // Listeners receive a fixed preparation position, not an offset worked out per move.
            _OnSceneChangeChosen( EnvironmentTheme.POS_PREPARE );
        }
    }

    /// <summary>
    /// Steps the moving themes each frame and finishes only when every stepped theme reports done.
    /// </summary>
    private void UpdateEnvironmentMovement()
    {
        if ( _initialised == false )
        {
            return;
        }

        if ( _pInitiatedMove == false )
        {
            return;
        }

        bool movementFinished = true;

        if ( _themeCurrent != null )
        {
            // With &=, the flag stays false once any theme reports unfinished, yet the other theme
            // is still stepped in this frame.
            movementFinished &= _themeCurrent.UpdateTransition();
        }

        // When no change was needed, both fields hold the same theme, so it is stepped once, not
        // twice.
        if ( _themeNext != null && _themeNext != _themeCurrent )
        {
            movementFinished &= _themeNext.UpdateTransition();
        }

        // Once movement is finished, add characters in our current theme to the character root gameobject
        if ( movementFinished )
        {
            if ( _themeCurrent != null )
            {
                // Both themes start the new level against the character root before the swap. A
                // null or identical _themeNext skips the second call.
                _themeCurrent.InitiateNewLevel( ref _goCharRoot );
            }

            if ( _themeNext != null && _themeNext != _themeCurrent )
            {
                _themeNext.InitiateNewLevel( ref _goCharRoot );
            }

            // Next becomes current and next is cleared, so a later request always makes a fresh
            // choice.
            _themeCurrent = _themeNext;
            _themeNext = null;

            // Comes after the swap, so the music matches the theme just moved in.
            PlayMusicForCurrentTheme();
            
            // Cleared after the swap. The setter does nothing more for false, so no banner
            // appears.
            _pInitiatedMove = false;
            
            if ( _currentBlendObject != null )
            {
                // Reparented under this object and disabled until a later change chooses it again.
                _currentBlendObject.transform.parent = transform;
                _currentBlendObject.SetActive( false );
            }

            Debug.Log( "ControllerEnviroMill - Environment Movement Complete." );
            if ( _OnSceneChangeComplete != null )
            {
                _OnSceneChangeComplete();
            }
        }
    }

    /// <summary>
    /// Fades the light and the three ambient colours from the last data to the current data, over
    /// the current data's duration, counted from the last move start.
    /// </summary>
    private void UpdateLighting()
    {
        if ( _initialised == false )
        {
            return;
        }

        if ( _themeCurrent == null )
        {
            return;
        }

        // Skips while the stamp is ahead of the clock, which would give a negative elapsed time.
        if ( _timeOfLastSceneChange > Time.time )
        {
            return;
        }

        float timeFromChange = ( Time.time - _timeOfLastSceneChange );

        // Writes nothing once the duration has passed, so the last frame inside the window sets
        // the final values.
        if ( timeFromChange <= _themeLightAndColourCurrent._durationChange )
        {
            float lerp = timeFromChange * _themeLightAndColourCurrent._durationChangeInv;

            if ( _light != null )
            {
                // Each channel is written only while it differs from its target. A channel already
                // at its target is left alone.
                if ( _light.intensity != _themeLightAndColourCurrent._lightIntensity )
                {
                    _light.intensity = Mathf.Lerp( _themeLightAndColourLast._lightIntensity, _themeLightAndColourCurrent._lightIntensity, lerp );
                }

                if ( _light.color != _themeLightAndColourCurrent._lightColour )
                {
                    _light.color = Color.Lerp( _themeLightAndColourLast._lightColour, _themeLightAndColourCurrent._lightColour, lerp );
                }
            }

            if ( RenderSettings.ambientSkyColor != _themeLightAndColourCurrent._ambientTop )
            {
                RenderSettings.ambientSkyColor = Color.Lerp( _themeLightAndColourLast._ambientTop, _themeLightAndColourCurrent._ambientTop, lerp );
            }

            if ( RenderSettings.ambientEquatorColor != _themeLightAndColourCurrent._ambientMid )
            {
                RenderSettings.ambientEquatorColor = Color.Lerp( _themeLightAndColourLast._ambientMid, _themeLightAndColourCurrent._ambientMid, lerp );
            }

            if ( RenderSettings.ambientGroundColor != _themeLightAndColourCurrent._ambientBase )
            {
                RenderSettings.ambientGroundColor = Color.Lerp( _themeLightAndColourLast._ambientBase, _themeLightAndColourCurrent._ambientBase, lerp );
            }

            // Pushes the theme to the room screen on every frame of the fade, whether or not the
            // theme changed.
            if ( ScreenInRoom._pInstance != null )
            {
                ScreenInRoom._pInstance.UpdateCurrentTheme( _themeCurrent._pTheme );
            }
        }
    }

    /// <summary>
    /// Places the starting theme at once, with no movement or fade. It uses the first theme marked
    /// for the current level, or the first list entry if none is marked.
    /// </summary>
    private void SelectInitialEnvironmentTile()
    {
        if ( _initialised == false )
        {
            return;
        }

        Debug.Log( "ControllerEnviroMill - Looking up initial theme for current level" );

        int currentLevel = ControllerLevel._pLevelCurrent;

        Debug.Log( "ControllerEnviroMill - Current Level = " + currentLevel );

        int currentThemeIndex = -1;

        // Find the current theme, and return
        for ( int i = 0; i < _themesInGame.Count; i++ )
        {
            if ( _themesInGame[i] != null && _themesInGame[i]._pUsedForCurrentLevel )
            {
                currentThemeIndex = i;
                break;
            }
        }

        if ( currentThemeIndex < 0 )
        {
            Debug.LogWarning( "ControllerEnviroMill - No valid starting theme found... just using first theme" );
            currentThemeIndex = 0;
        }

        _themeCurrent = _themesInGame[currentThemeIndex];

        Debug.Log( "ControllerEnviroMill - Starting theme: " + _themeCurrent._pTheme );

        _themeCurrent.SetUpImmediate( ref _goCharRoot );

        // Fills the last copy and then duplicates it into the current one. The first fade
        // therefore runs between equal values and changes nothing on screen.
        _themeCurrent.PopulateLightingDataFromThemeData( ref _themeLightAndColourLast );
        _themeLightAndColourCurrent.CopyFrom( _themeLightAndColourLast );

        // Applied directly here rather than left to UpdateLighting.
        if ( _light != null )
        {
            _light.intensity = _themeLightAndColourCurrent._lightIntensity;
            _light.color = _themeLightAndColourCurrent._lightColour;
        }

        RenderSettings.ambientSkyColor = _themeLightAndColourCurrent._ambientTop;
        RenderSettings.ambientEquatorColor = _themeLightAndColourCurrent._ambientMid;
        RenderSettings.ambientGroundColor = _themeLightAndColourCurrent._ambientBase;
        if ( ScreenInRoom._pInstance != null )
        {
            ScreenInRoom._pInstance.UpdateCurrentTheme( _themeCurrent._pTheme );
        }
    }

    /// <summary>
    /// Order of preference: keep the current theme if it also serves the next level. Otherwise,
    /// when isnext is true, take the first listed theme marked for the next level. Failing both,
    /// reuse the current theme and log a warning.
    /// </summary>
    private void SelectNextEnvironmentTheme(bool isnext=true)
    {
        if ( _initialised == false )
        {
            return;
        }

        Debug.Log( "ControllerEnviroMill - Selcting Environment Theme For Next Level" );

        if ( _themeCurrent._pUsedForNextLevel )
        {
            _themeNext = _themeCurrent;
            Debug.Log( "ControllerEnviroMill - Current theme is valid for next level, no change: " + _themeNext._pTheme );
            return;
        }

        if ( isnext )
        {
            // No quick fix, so get the next theme
            for ( int i = 0; i < _themesInGame.Count; i++ )
            {
                if ( _themesInGame[i] != null && _themesInGame[i]._pUsedForNextLevel )
                {
                    _themeNext = _themesInGame[i];
                    Debug.Log( "ControllerEnviroMill - New Valid theme Found from Theme List: " + _themeNext._pTheme );
                    return;
                }
            }
        }

        // if execution gets down here we didnt find a theme
        _themeNext = _themeCurrent;
        // The + 1 reports the level being prepared, not the one in play.
        Debug.LogWarning( "ControllerEnviroMill - NO VALID THEME FOUND FOR NEXT LEVEL, reusing current theme. Level: " + ( ControllerLevel._pLevelCurrent + 1 ) );
    }

    /// <summary>
    /// Maps an ordered pair of themes to a blend piece. A theme mapped to itself, a season's
    /// day-to-night step and one season's night to the next season's day are all covered. Any other
    /// pair returns SUMMER_TO_AUTUMN and logs a warning.
    /// </summary>
    private eEnviroBlends LookUpBlendPieceForThemeChange( eEnviroTheme theme1, eEnviroTheme theme2 )
    {
        Debug.Log( "ControllerEnviroMill - Theme change requires a blend object, looking for a valid one now." );

        bool foundBlend = false;

        // This starting value is also the result for unlisted pairs, such as AUTUMN_DAY to
        // WINTER_DAY or SUMMER_NIGHT to SUMMER_DAY.
        eEnviroBlends blendPiece = eEnviroBlends.SUMMER_TO_AUTUMN;

        switch ( theme1 )
        {
            case eEnviroTheme.SUMMER_DAY:

                switch ( theme2 )
                {
                    case eEnviroTheme.SUMMER_DAY:
                        blendPiece = eEnviroBlends.SUMMER_DAY_DAY;
                        foundBlend = true;
                        break;
                    case eEnviroTheme.SUMMER_NIGHT:
                        blendPiece = eEnviroBlends.SUMMER_DAY_NIGHT;
                        foundBlend = true;
                        break;
                }

                break;

            case eEnviroTheme.SUMMER_NIGHT:

                switch ( theme2 )
                {
                    case eEnviroTheme.SUMMER_NIGHT:
                        blendPiece = eEnviroBlends.SUMMER_NIGHT_NIGHT;
                        foundBlend = true;
                        break;

                    case eEnviroTheme.AUTUMN_DAY:
                        blendPiece = eEnviroBlends.SUMMER_TO_AUTUMN;
                        foundBlend = true;
                        break;
                }

                break;

            case eEnviroTheme.AUTUMN_DAY:

                switch ( theme2 )
                {
                    case eEnviroTheme.AUTUMN_DAY:
                        blendPiece = eEnviroBlends.AUTUMN_DAY_DAY;
                        foundBlend = true;
                        break;
                    case eEnviroTheme.AUTUMN_NIGHT:
                        blendPiece = eEnviroBlends.AUTUMN_DAY_NIGHT;
                        foundBlend = true;
                        break;
                }

                break;

            case eEnviroTheme.AUTUMN_NIGHT:

                switch ( theme2 )
                {
                    case eEnviroTheme.AUTUMN_NIGHT:
                        blendPiece = eEnviroBlends.AUTUMN_NIGHT_NIGHT;
                        foundBlend = true;
                        break;

                    case eEnviroTheme.WINTER_DAY:
                        blendPiece = eEnviroBlends.AUTUMN_TO_WINTER;
                        foundBlend = true;
                        break;
                }

                break;

            case eEnviroTheme.WINTER_DAY:

                switch ( theme2 )
                {
                    case eEnviroTheme.WINTER_DAY:
                        blendPiece = eEnviroBlends.WINTER_DAY_DAY;
                        foundBlend = true;
                        break;

                    case eEnviroTheme.WINTER_NIGHT:
                        blendPiece = eEnviroBlends.WINTER_DAY_NIGHT;
                        foundBlend = true;
                        break;
                }

                break;

            case eEnviroTheme.WINTER_NIGHT:

                switch ( theme2 )
                {
                    case eEnviroTheme.WINTER_NIGHT:
                        blendPiece = eEnviroBlends.WINTER_NIGHT_NIGHT;
                        foundBlend = true;
                        break;

                    case eEnviroTheme.SUMMER_DAY:
                        blendPiece = eEnviroBlends.WINTER_TO_SUMMER;
                        foundBlend = true;
                        break;
                }

                break;
        }

        if ( foundBlend == false )
        {
            Debug.LogWarning( "ControllerEnviroMill - no valid blend found for theme transition, using default. 1: " + theme1 + ", 2: " + theme2 );
        }

        Debug.Log( "ControllerEnviroMill - theme blend to use: " + blendPiece );

        return blendPiece;
    }

    // We did not end up using it.  We only show after summer to autumn and autumn to winter.  It doesnt make sense to show the third time.
    private bool ThemeChangeRequiresBanner()
    {
        // Returns false without both themes, since there is nothing to compare.
        if ( _themeCurrent == null )
        {
            return false;
        }
        if ( _themeNext == null )
        {
            return false;
        }

        // showing the banner condition:
        // if the current theme is autumn/winter then the next theme cannot be autumn/winter - show the next season, otherwise no
        //
        // as we dont have the concept of "seasons" atm, I am to using this hack here to figure out what the current season really is 
        // If you think about it, we want to show banners each new season; which means right after summer or autumn

        eEnviroTheme themeToEvaluate = _themeCurrent._pTheme;

        // Returns true only when the next theme is in a different season group from the current
        // one. AUTUMN_NIGHT to WINTER_DAY gives true and SUMMER_DAY to SUMMER_NIGHT gives false. A
        // current theme outside the six gives false.
        switch ( themeToEvaluate )
        {
            case eEnviroTheme.SUMMER_DAY:
            case eEnviroTheme.SUMMER_NIGHT:
                themeToEvaluate = _themeNext._pTheme;
                if ( themeToEvaluate == eEnviroTheme.SUMMER_DAY || themeToEvaluate == eEnviroTheme.SUMMER_NIGHT )
                {
                    return false;
                }
                break;

            case eEnviroTheme.AUTUMN_DAY:
            case eEnviroTheme.AUTUMN_NIGHT:
                themeToEvaluate = _themeNext._pTheme;
                if ( themeToEvaluate == eEnviroTheme.AUTUMN_DAY || themeToEvaluate == eEnviroTheme.AUTUMN_NIGHT )
                {
                    return false;
                }
                break;

            case eEnviroTheme.WINTER_DAY:
            case eEnviroTheme.WINTER_NIGHT:
                themeToEvaluate = _themeNext._pTheme;
                if ( themeToEvaluate == eEnviroTheme.WINTER_DAY || themeToEvaluate == eEnviroTheme.WINTER_NIGHT )
                {
                    return false;
                }
                break;

            default:
                return false;
        }

        return true;
    }
}
