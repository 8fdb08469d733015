/*
 * Plays the reveal sequence on a Unity UI screen when a merge produces a monster at a new level.
 * _level is zero-based and is set through _pLevel, together with _pAllowTap, before the screen is
 * shown. OnShowScreen resets every animation flag and timer, then fills the screen from GameData
 * for that level: name, description, level badge, stat sliders, gold per second, the next-level
 * preview and the family tree. Each Update then runs a chain of animations. The mirrored
 * old-monster pair plays first, and when it ends it reveals the instantiated monster prefab, god
 * rays and pulses, and starts the new-monster scale, text and vortex animations. A tap or the back
 * button sets _exit, which fades the canvas out, calls EndFlow once and requests an interstitial
 * ad.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using TMPro;
using GameDefines;

public class ScreenNommieDiscovered : ScreenBaseProject 
{
	/// <summary>
	/// Singleton reference assigned in Awake, so it is null until an instance has woken and then
	/// points at the latest one to run Awake.
	/// </summary>
	private static ScreenNommieDiscovered _instance = null;
	public static ScreenNommieDiscovered _pInstance
	{
		get
		{
			return _instance;
		}
	}

	[SerializeField] private GameObject _goldPerSecond = null;
	[SerializeField] private GameObject _noGoldPerSecond = null;
	[SerializeField] private Slider _goldPerSecondSlider = null;
	[SerializeField] private TMP_Text _goldPerSecondText = null;

    [Header("Screen Object Links")]
    public CanvasGroup _canvasGroup;
    public Image _imageBg;
    public TextMeshProUGUI _textMonsterName;
    public TextMeshProUGUI _textMonsterDescription;
    public TextMeshProUGUI _textMonsterLevel;
    public Image _imageMonsterLevelBg;
    public Image _imageMonsterLevelFg;
    public Transform _transMonster;
    public Transform _transformQuestion;
    public Transform _transformNext;
    public RectTransform _transformGodRays1;
    public RectTransform _transformGodRays2;
    public RectTransform _transformVortex;
    public RectTransform _transformGlow;
    public RectTransform _transformMonsterL;
    public RectTransform _transformMonsterR;
    public RectTransform _transformMonsterPulseL;
    public RectTransform _transformMonsterPulseR;
    public RectTransform _transInfoBox;
    public Image _imageMonsterL;
    public Image _imageMonsterR;
    public Image _imageMonsterNext;
    public Image _imageMonsterPulseL;
    public Image _imageMonsterPulseR;
    public Image _imageMonsterGlowL;
    public Image _imageMonsterGlowR;
    public GameObject _nextGameObject;
    public GameObject _familyGameObject;
    public GameObject _familyCompleteGameObject;
    public RectTransform _transformMonsterPulseWhite;
    public Image _imageMonsterPulseWhite;
    public RectTransform _transformMonsterPulseBlue;
    public Image _imageMonsterPulseBlue;
    public Image _imageMonsterFlash;
    public RectTransform _transformTap;
    public TextMeshProUGUI _textTap;
    public Transform _transNameStripe;
    public ParticleSystem _particlesSparks;	
    public Slider _sliderAttack;
    public Slider _sliderSpeed;
    public Image _imageAttack;
    public Image _imageSpeed;

    [Header("Family Tree")]
    [SerializeField] private FamilyDiscoverSlot[] _familyDiscoverSlot = null;
    [SerializeField] private GameObject _removableFamilySlot = null;
    [SerializeField] private GameObject _removableFamilyDivider = null;
    [SerializeField] private Animation _animationFamilyPanel = null;
    [SerializeField] private Animation _animationFamilyComplete = null;

    [Header("Merge Animation Settings")]
    public AnimationCurve _oldMonsterBgAlpha;
    public Color _oldMonsterBgColour;
    public AnimationCurve _oldMonsterXPosition;
    public AnimationCurve _oldMonsterXScale;
    public AnimationCurve _oldMonsterYScale;
    public AnimationCurve _oldMonsterPulseAlpha;
    public AnimationCurve _oldMonsterPulseScale;
    public AnimationCurve _oldMonsterGlowAlpha;
    public float _oldMonsterAnimLength;
    public AnimationCurve _monsterScale;
    public AnimationCurve _monsterFlash;
    public float _monsterScaleLength;
    public AnimationCurve _nameStripeScale;
    public AnimationCurve _attackXPosition;
    public float _textElementsLength;

    /// <summary>
    /// Seconds elapsed in the old-monster animation, compared against _oldMonsterAnimLength to get
    /// curve progress.
    /// </summary>
    private float _oldMonsterAnimTime;
    private bool _oldMonsterAnimFinished;
    private bool _startOldMonsterAnim;
    private Camera _uiCamera;
    /// <summary>
    /// Canvas fade value from 0 to 1. It rises at 4 per second (about 0.25 s to show) and falls at
    /// 1 per second once _exit is set.
    /// </summary>
    private float _screenAlpha;
    /// <summary>
    /// Set by BtnContinue. Update keeps fading out for as long as it stays true.
    /// </summary>
    private bool _exit;
    /// <summary>
    /// Guards the end of the fade so that EndFlow and the ad request happen only once, even though
    /// Update keeps running with _exit true.
    /// </summary>
    private bool _finished;
    /// <summary>
    /// Zero-based monster level. The badge shows _level + 1, the old pair uses level _level - 1,
    /// and the preview uses level _level + 1.
    /// </summary>
    private int _level;
    /// <summary>
    /// Chooses how long OnShowScreen waits before the tap prompt appears: 1.5 s when true, 8 s when
    /// false.
    /// </summary>
    private bool _allowTap;

	private GameObject _monsterGameObject;
	private Animator _animatorMonster;
    private bool _animateNewMonster;
    private float _monsterScaleTime;
    private bool _animateVortex;
    private bool _animateTextElements;
    private float _textElementsTime;
	/// <summary>
	/// Tap prompt state: alpha fade-in, extra zoom that shrinks to zero, sine phase for the
	/// breathing effect, and the countdown before the prompt shows.
	/// </summary>
	private float _tapAlpha;
	private float _tapZoom;
	private float _tapCounter;
	private float _tapWait;
	private bool _tapDisplay;
	/// <summary>
	/// White and blue burst state, armed when the old-monster animation ends and advanced by
	/// AnimatePulses.
	/// </summary>
	private bool _pulseWhiteDisplay;
	private float _pulseWhiteScale;
	private float _pulseWhiteAlpha;
	private bool _pulseBlueDisplay;
	private float _pulseBlueScale;
	private float _pulseBlueAlpha;
	private float _shinePos;
	private bool _showNext;
	private bool _showFamily;
	
	/// <summary>
	/// Write-only inputs read by OnShowScreen, so set them before the screen is shown.
	/// </summary>
	public int _pLevel { set { _level = value; } }
	public bool _pAllowTap { set { _allowTap = value; } }

	/// <summary>
	/// Registers the singleton before the base setup runs and caches the camera found by the scene
	/// object name "UICamera".
	/// </summary>
	protected override void Awake()
	{
		_instance = this;
		
		base.Awake();
		
		_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();		
		_exit = false;
		_finished = false;
	}
	
	/// <summary>
	/// Everything is reset here because the same screen object is shown again for each new
	/// discovery, and stale flags would skip or repeat stages.
	/// </summary>
	protected override void OnShowScreen()
	{
		base.OnShowScreen();
		
		_screenAlpha = 0.0f;		
		_exit = false;
		_finished = false;
		
		DisplayOldMonsters(true);
		_oldMonsterAnimTime = 0.0f;
        _oldMonsterAnimFinished = false;
        _startOldMonsterAnim = true;
		
		_monsterScaleTime = 0.0f;
        _animateNewMonster = false;
        _textElementsTime = 0.0f;
        _animateTextElements = false;

		_tapAlpha = 0.0f;
		_tapZoom = 2.0f;
		_tapDisplay = false;
		_tapCounter = 0.0f;
		// Tap prompt countdown consumed by AnimateTapButton.
		_tapWait = (_allowTap ? 1.5f : 8.0f);

        _pulseWhiteDisplay = false;
		_pulseWhiteScale = 1.0f;
		_pulseWhiteAlpha = 0.0f;

        _pulseBlueDisplay = false;
		_pulseBlueScale = 1.0f;
		_pulseBlueAlpha = 0.0f;

        _animateVortex = false;
        _showFamily = (GameData._pInstance != null) ? GameData._pInstance._useFamilyTree : false;
        _showNext = (GameData._pInstance != null) ? GameData._pInstance._useFamilyTree : false;
        // At the highest level there is no next monster to preview, so the preview is turned off
        // even when family trees are enabled.
        if (_level >= MergeManager._pInstance.MaxMonsterLevel())
        {
            _showNext = false;
        }

		if(_canvasGroup!=null)
		{
			// The canvas starts invisible and Update fades it in.
			_canvasGroup.alpha = 0.0f;
		}

		if (GameData._pInstance != null && MergeManager._pInstance != null)
		{
            Color colourBG = GameData._pInstance.GetMonsterColourBG(_level);
            Color colourFG = GameData._pInstance.GetMonsterColour(_level);

			if (_textMonsterName != null)
			{
                // Prefers the node-specific text and falls back to the general text when it is
                // null or empty. The description below follows the same pattern.
                string name = GameData._pInstance.GetMonsterDisplayNameNode(_level);
                if (string.IsNullOrEmpty(name))
                {
                    name = GameData._pInstance.GetMonsterDisplayName(_level);
                }
				_textMonsterName.text = name;
			}
			
			if (_textMonsterDescription != null)
			{
                string description = GameData._pInstance.GetMonsterDescriptionNode(_level);
                if (string.IsNullOrEmpty(description))
                {
                    description = GameData._pInstance.GetMonsterDescription(_level);
                }
				_textMonsterDescription.text = description;
			}
			
			if (_imageMonsterLevelBg != null)
			{
				_imageMonsterLevelBg.color = colourBG;
                _imageMonsterLevelFg.color = colourFG;
			}

			if (_textMonsterLevel != null)
			{
                // The badge is one-based: _level 4 shows "5".
                _textMonsterLevel.text = (_level + 1).ToString();
                // The level material is assigned first, then its underlay is tinted with the
                // background colour, and the mesh padding is recomputed so the underlay is not
                // clipped.
                _textMonsterLevel.fontMaterial = GameData._pInstance.GetMonsterTextMaterial(_level);
                _textMonsterLevel.fontMaterial.SetColor(ShaderUtilities.ID_UnderlayColor, colourBG);
                _textMonsterLevel.UpdateMeshPadding();
            }

			if (_transMonster != null)
			{
				string monsterPrefabName = GameData._pInstance.GetMonsterPrefabUIName(_level);
				// Loads the UI prefab by name as a child of _transMonster, offsets it 270 units
				// down, and keeps it inactive until AnimateOldMonsters finishes.
				_monsterGameObject = Instantiate(Resources.Load(monsterPrefabName), _transMonster) as GameObject;
				if (_monsterGameObject != null)
				{
					_animatorMonster = _monsterGameObject.GetComponentInChildren<Animator>();
                    _monsterGameObject.transform.localPosition = new Vector3(0.0f, -270.0f, 0.0f);
					_monsterGameObject.SetActive(false);
				}
			}
		}

		// The mirrored pair starts at the centre with zero scale. AnimateOldMonsters then drives
		// position and scale from the curves.
		if (_transformMonsterL != null)
		{
			_transformMonsterL.anchoredPosition = Vector2.zero;
			_transformMonsterL.localScale = Vector3.zero;
		}
		
		if (_transformMonsterR != null)
		{
			_transformMonsterR.anchoredPosition = Vector2.zero;
			_transformMonsterR.localScale = Vector3.zero;
		}

		// White at zero alpha hides the pulses and glows without deactivating them, until the
		// animations raise their alpha.
		Color transparent = new Color(1.0f, 1.0f, 1.0f, 0.0f);

		if (_imageMonsterPulseL != null)
		{
			_imageMonsterPulseL.color = transparent;
		}
		
		if (_imageMonsterPulseR != null)
		{
			_imageMonsterPulseR.color = transparent;
		}		
		
		if (_imageMonsterGlowL != null)
		{
			_imageMonsterGlowL.color = transparent;
		}
		
		if (_imageMonsterGlowR != null)
		{
			_imageMonsterGlowR.color = transparent;
		}
		
		if (_imageMonsterPulseBlue != null)
		{
			_imageMonsterPulseBlue.color = transparent;
		}
		
		if (_imageMonsterPulseWhite != null)
		{
			_imageMonsterPulseWhite.color = transparent;
		}

		if (_imageMonsterFlash != null)
		{
			_imageMonsterFlash.gameObject.SetActive(false);
		}
		
		Sprite oldMonsterSprite = null;
		if (GameData._pInstance != null)
		{
			// Both halves of the pair show the level below. At _level 0 there is no such level, so
			// both images get a null sprite.
			int oldLevel = _level-1;
			if (oldLevel >= 0)
			{
				oldMonsterSprite = GameData._pInstance.GetMonsterIconSprite(oldLevel);
			}
			
			if (_imageMonsterL != null)
			{
				_imageMonsterL.sprite = oldMonsterSprite;
			}
			if (_imageMonsterR != null)
			{
				_imageMonsterR.sprite = oldMonsterSprite;
			}

			if (_showNext && _imageMonsterNext != null)
			{
				if (_level < MergeManager._pInstance.MaxMonsterLevel())
				{
                    _imageMonsterNext.sprite = GameData._pInstance.GetMonsterIconSprite(_level+1);
                }
            }

            _nextGameObject?.SetActive(_showNext);
		}

		if (_transNameStripe != null)
		{
			_transNameStripe.gameObject.SetActive(false);
		}
		
		if (_transInfoBox != null)
		{
			_transInfoBox.gameObject.SetActive(false);
		}
		
		if (_textMonsterDescription != null)
		{
			_textMonsterDescription.gameObject.SetActive(false);
		}
		
		if (_imageAttack != null)
		{
			_imageAttack.gameObject.SetActive(false);
		}
		
		if (_imageSpeed != null)
		{
			_imageSpeed.gameObject.SetActive(false);
		}

		if (GameData._pInstance != null)
		{
			float monsterAttack = (float)GameData._pInstance.GetMonsterAttackStrength(_level);
			float maxMonsterAttack = (float)GameData._pInstance.GetMonsterMaxAttackStrength();
			if (_sliderAttack != null)
			{
				// Attack is shown as a fraction of the strongest monster: an attack of 30 against
				// a maximum of 120 gives 0.25. A zero maximum gives 0. Speed below works the same
				// way.
				_sliderAttack.value = (maxMonsterAttack != 0) ? monsterAttack/maxMonsterAttack : 0.0f;
			}
			
			float monsterSpeed = GameData._pInstance.GetMonsterMoveSpeed(_level);
			float maxMonsterSpeed = GameData._pInstance.GetMonsterMaxMoveSpeed();
			if (_sliderSpeed != null)
			{
				_sliderSpeed.value = (maxMonsterSpeed != 0) ? monsterSpeed/maxMonsterSpeed : 0.0f;
			}

			bool useGoldPerSecond = GameData._pInstance._useGoldPerSecond;
			if(_goldPerSecond != null)
			{
				_goldPerSecond.SetActive(useGoldPerSecond);
			}
			if(_noGoldPerSecond != null)
			{
				_noGoldPerSecond.SetActive(!useGoldPerSecond);
			}
			if(useGoldPerSecond)
			{
				// This slider places the level within the number of monsters in the data. With 10
				// monsters and _level 3 it shows 3 out of 10.
				float monsterCount = (GameData._pInstance?._monsterData?._pMonsters?.Length).Value;
				float monsterLevel = _level;
				if(_goldPerSecondSlider != null)
				{
					_goldPerSecondSlider.maxValue = monsterCount;
					_goldPerSecondSlider.value = monsterLevel;
				}
				if(_goldPerSecondText != null)
				{
					// The formatted gold-per-second value is followed by the localised
					// "TOURNAMENT_SEC" suffix.
					_goldPerSecondText.text = GameData._pInstance.GetMonsterGoldPerSecond(_level).DoubleToFormattedString(GameData._pInstance._pCurrencyColour) + LocalisationFacade.Instance.GetString("TOURNAMENT_SEC");
				}
			}
		}

		// Rays and glow stay hidden until the old-monster animation ends. The vortex stays at
		// scale zero until _animateVortex starts growing it.
		DisplayGodRays(false);
		_transformVortex.localScale = new Vector3(0.0f, 0.0f, 0.0f);

		// Music fades out under the discovery jingle, and OnJingleFinished brings the theme music
		// back.
		if (SoundFacade._pExists) { SoundFacade._pInstance.FadeMusicOut(1.0f); }
		if (SoundFacade._pExists) { SoundFacade._pInstance.PlayOneShotSFX("NewNomJingle", 0.5f, OnJingleFinished, null); }
		
		_familyGameObject?.SetActive(_showFamily);
		// Stop, Rewind and Play restart the panel animation from its beginning on every show, even
		// if it was still playing.
		_animationFamilyPanel?.Stop();
		_animationFamilyPanel?.Rewind();
		_animationFamilyPanel?.Play();
		// Only families of two or three members have a layout. Any other size hides the panel and
		// clears _showFamily.
		if (_showFamily)
		{
			List<int> family = new List<int>();
			if (GameData._pInstance != null)
			{
				string monsterFamily = GameData._pInstance.GetMonsterFamily(_level);
				family = GameData._pInstance.GetAllMonstersInFamily(monsterFamily);
			}
			int membersCount = family.Count;
			if (membersCount == 2 || membersCount == 3)
			{
				bool familyComplete = true;
				// Each member's state is set by comparing its level with _level. For family [2, 5,
				// 8] at _level 5 the states are discovered, new discovery and undiscovered, so the
				// family is not complete. Slot i shows the i-th entry of the returned list.
				for (int i = 0; i < family.Count; i++)
				{
					FamilyDiscoverSlot.eFamilyMemberState state = FamilyDiscoverSlot.eFamilyMemberState.NEW_DISCOVERY;
					if (family[i] > _level)
					{
						// Not yet discovered
						state = FamilyDiscoverSlot.eFamilyMemberState.UNDISCOVERED;
						familyComplete = false;
					}
					else if (family[i] < _level)
					{
						// Discovered
						state = FamilyDiscoverSlot.eFamilyMemberState.DISCOVERED;
					}
					_familyDiscoverSlot[i].Initialise(family[i], state);
				}
				// The third slot and its divider are shown only for three-member families.
				bool hasThirdMember = (membersCount == 3);
                _removableFamilySlot?.SetActive(hasThirdMember);
                _removableFamilyDivider?.SetActive(hasThirdMember);
				_familyCompleteGameObject?.SetActive(familyComplete);
				if (familyComplete)
				{
					// The completion animation restarts only when no member is above _level, that
					// is, when this discovery finishes the family.
					_animationFamilyComplete?.Stop();
					_animationFamilyComplete?.Rewind();
					_animationFamilyComplete?.Play();
				}
			}
			else
			{
				// Unsupported family size
				_familyGameObject?.SetActive(false);
				_showFamily = false;
			}
		}
	}
	
	/// <summary>
	/// Destroys the prefab instantiated by OnShowScreen, so the next show creates a fresh one for
	/// its own level.
	/// </summary>
	protected override void OnExitScreen()
	{
		base.OnExitScreen();

		if (_monsterGameObject != null)
		{
			Destroy(_monsterGameObject);
		}

		if (SoundFacade._pExists) { SoundFacade._pInstance.PlayOneShotSFX("GuiBack"); }
	}
	
	/// <summary>
	/// If the press was not already handled, it acts as Continue once the tap prompt is visible.
	/// Before that, isHandled stays false and the press passes on.
	/// </summary>
	protected override void OnDeviceBackButtonPressed(ref bool isHandled)
	{
		if (isHandled == true)
		{
			return;
		}
		if (_tapDisplay == true)
		{
			BtnContinue();
			isHandled = true;
		}
	}

    /// <summary>
    /// The call order matters. AnimateOldMonsters sets _animateNewMonster and _animateTextElements
    /// on its final frame, and since those two run later in the same Update, they start on that
    /// same frame.
    /// </summary>
    protected override void Update()
	{
		base.Update();

		AnimateOldMonsters();
		AnimateTapButton();
        AnimatePulses();
        AnimateNewMonster();
        AnimateTextElements();

		// Breath in out for question
		if (_transformQuestion != null)
		{
			// The question mark scales 1 ± 0.1 and rocks ±10 degrees, at different rates so the
			// motion does not repeat in step.
			float amp = (1.0f+Mathf.Sin(Time.time*3.2f)*0.1f);
			float oscillation = Mathf.Sin(Time.time*5.8f)*10.0f;
			_transformQuestion.localScale = new Vector3(amp, amp, amp);
			_transformQuestion.localEulerAngles = new Vector3(0.0f, 0.0f, oscillation);
		}

		// Breath in out for next monster
		if (_transformNext != null)
		{
			float amp = (1.0f+Mathf.Sin(Time.time*5.2f)*0.08f);
			_transformNext.localScale = new Vector3(amp, amp, amp);
		}



		if (_exit == true)
		{
			// The fade-out takes about one second from full alpha. When alpha would go below zero,
			// it is clamped, EndFlow runs and an interstitial ad is requested, once only thanks to
			// _finished.
			_screenAlpha -= (Time.deltaTime * 1.0f);
			if (_screenAlpha < 0.0f)
			{
				_screenAlpha = 0.0f;
				if (_finished == false)
				{
                    EndFlow();
					_finished = true;
					Yodo1SdkManager.instance.ShowAdInterstitial((Yodo1AdvertState advertState) =>
					{
						// The analytics event is logged only when the ad reports success.
						if (advertState == Yodo1AdvertState.SUCCESSFUL)
						{
							AnalyticsManager.OnInterstitialWatched("popup_closed", "monster_unlock");
						}
					});
				}
			}
		}
		else
		{
			// The fade-in takes about 0.25 s and is clamped at 1.
			_screenAlpha += (Time.deltaTime * 4.0f);
			if (_screenAlpha > 1.0f)
			{
				_screenAlpha = 1.0f;
			}
		}
		
		if(_canvasGroup!=null)
		{
			_canvasGroup.alpha = _screenAlpha;
		}

		if (_transformGodRays1 != null)
		{
			// The two ray layers turn in opposite directions at 80 and 70 degrees per second.
			_transformGodRays1.Rotate(new Vector3(0.0f, 0.0f, -80.0f*Time.deltaTime));
		}
		
		if (_transformGodRays2 != null)
		{
			_transformGodRays2.Rotate(new Vector3(0.0f, 0.0f, +70.0f*Time.deltaTime));
		}

		if (_animateVortex)
		{
			if (_transformVortex != null)
			{
				// Scale grows by 0.01 per frame, not per second, while x is at most 1. From zero
				// that takes about 101 frames and ends near 1.01. Rotation at 30 degrees per
				// second continues afterwards.
				if (_transformVortex.localScale.x <= 1.0f)
				{
					_transformVortex.localScale = new Vector3(_transformVortex.localScale.x + 0.01f, _transformVortex.localScale.y + 0.01f, _transformVortex.localScale.z + 0.01f);
				}
				_transformVortex.Rotate(new Vector3(0.0f, 0.0f, +30.0f*Time.deltaTime));
			}
		}
    }

	//--------------------------------------------------------------------------------------------------------

	// What to do when the tap is pressed on the screen
	public void BtnContinue()
	{
		// Starts the exit fade in Update, cross-fades the monster into its exit state over 0.15 s,
		// and stops the sparks. Only the back button waits for the tap prompt.
		_exit = true;
		
		if (_animatorMonster != null)
		{
			_animatorMonster.CrossFade("MergeExitAnimation_AN", 0.15f);
		}

		if (_particlesSparks != null)
		{
			_particlesSparks.Stop();
		}

		if (SoundFacade._pExists) { SoundFacade._pInstance.PlayOneShotSFX("GuiSelect"); }
	}
	
	//--------------------------------------------------------------------------------------------------------

	// Animation of the old monsters moving towards the camera
    public void AnimateOldMonsters()
	{
		// Runs only between OnShowScreen arming it and the final frame. If any referenced object
		// is missing, time does not advance and the reveal chain is not started.
		if (_startOldMonsterAnim == false)
		{
			return;
		}

		if (_oldMonsterAnimFinished == true)
		{
			return;
		}

        if (_transformMonsterL == null || _transformMonsterR == null || _transformMonsterPulseL == null || _transformMonsterPulseR == null || _imageMonsterPulseL == null || _imageMonsterPulseR == null || _imageMonsterGlowL == null || _imageMonsterGlowR == null || _imageBg == null)
		{
			return;
		}

		// Progress is sampled before time is added, so the first frame evaluates the curves at 0.
		// With a length of 1.5 s and 0.75 s elapsed, progress is 0.5.
		float progress = _oldMonsterAnimTime/_oldMonsterAnimLength;

		float bgAlpha = _oldMonsterBgAlpha.Evaluate(progress);
		// A curve value of 0 gives _oldMonsterBgColour and 1 gives white.
		_imageBg.color = Color.Lerp(_oldMonsterBgColour, Color.white, bgAlpha);

		float xPosition = _oldMonsterXPosition.Evaluate(progress);
		float xScale = _oldMonsterXScale.Evaluate(progress);
		float yScale = _oldMonsterYScale.Evaluate(progress);
		_transformMonsterL.anchoredPosition = (_transformMonsterL != null) ? new Vector2(-xPosition, 0.0f) : Vector2.zero;
		_transformMonsterR.anchoredPosition = (_transformMonsterR != null) ? new Vector2(xPosition, 0.0f) : Vector2.zero;
		
		_transformMonsterL.localScale = new Vector3(xScale, yScale, 1.0f);
		// The right copy uses negative x scale and a positive offset, so it mirrors the left one
		// across the centre.
		_transformMonsterR.localScale = new Vector3(-xScale, yScale, 1.0f);

		float pulseAlpha = _oldMonsterPulseAlpha.Evaluate(progress);
		float pulseScale = _oldMonsterPulseScale.Evaluate(progress);
		Color pulseColour = new Color(1.0f, 1.0f, 1.0f, pulseAlpha);

		_imageMonsterPulseL.color = pulseColour;
		_imageMonsterPulseR.color = pulseColour;
		_transformMonsterPulseL.localScale = new Vector3(pulseScale, pulseScale, 1.0f);
		_transformMonsterPulseR.localScale = new Vector3(pulseScale, pulseScale, 1.0f);
		
		float glowAlpha = _oldMonsterGlowAlpha.Evaluate(progress);
		Color glowColour = new Color(1.0f, 1.0f, 1.0f, glowAlpha);
		_imageMonsterGlowL.color = glowColour;
		_imageMonsterGlowR.color = glowColour;

		_oldMonsterAnimTime += Time.deltaTime;
		// Once the timeline is done, this hands off to the reveal: it hides the pair, shows the
		// rays, fires both pulses at scale 1 and full alpha, activates the prefab and plays its
		// merge state.
		if (_oldMonsterAnimTime >= _oldMonsterAnimLength)
		{
            DisplayOldMonsters(false);

            DisplayGodRays(true);

            _pulseWhiteDisplay = true;
            _pulseWhiteScale = 1.0f;
            _pulseWhiteAlpha = 1.0f;

            _pulseBlueDisplay = true;
            _pulseBlueScale = 1.0f;
            _pulseBlueAlpha = 1.0f;

			if (_monsterGameObject != null)
			{
				_monsterGameObject.SetActive(true);
			}
			if (_animatorMonster != null)
			{
				_animatorMonster.Play("MergeAnimation_AN");
			}
			
			_oldMonsterAnimFinished = true;
            _animateNewMonster = true;
            _animateTextElements = true;
        }
    }

    //--------------------------------------------------------------------------------------------------------

    public void AnimatePulses()
    {
        // The pulse objects follow their display flags on every frame, before the check that
        // requires all four references.
        if (_transformMonsterPulseWhite)
        {
            _transformMonsterPulseWhite.gameObject.SetActive(_pulseWhiteDisplay);
        }
        if (_transformMonsterPulseBlue)
        {
            _transformMonsterPulseBlue.gameObject.SetActive(_pulseBlueDisplay);
        }
        if (_transformMonsterPulseWhite == null || _imageMonsterPulseWhite == null || _transformMonsterPulseBlue == null || _imageMonsterPulseBlue == null)
        {
            return;
        }
        if (_pulseWhiteDisplay == true)
        {
            Color pulseWhiteColour = new Color(1.0f, 1.0f, 1.0f, _pulseWhiteAlpha);
            _imageMonsterPulseWhite.color = pulseWhiteColour;
            _transformMonsterPulseWhite.localScale = new Vector3(_pulseWhiteScale, _pulseWhiteScale, 1.0f);
            // Pulse scale grows per frame, not per second. The white pulse fades out in about a third
            // of a second and the blue one in about half a second. Each pulse hides itself once
            // its alpha reaches exactly zero.
            _pulseWhiteScale *= 1.025f;
            _pulseWhiteAlpha = (_pulseWhiteAlpha - Time.deltaTime * 3.00f).Clamp01();
            if (_pulseWhiteAlpha == 0.0f)
            {
                _pulseWhiteDisplay = false;
            }
        }
        if (_pulseBlueDisplay == true)
        {
            Color pulseBlueColour = new Color(1.0f, 1.0f, 1.0f, _pulseBlueAlpha);
            _imageMonsterPulseBlue.color = pulseBlueColour;
            _transformMonsterPulseBlue.localScale = new Vector3(_pulseBlueScale, _pulseBlueScale, 1.0f);
            // The blue pulse grows 1% per frame, more slowly than the white one.
            _pulseBlueScale *= 1.01f;
            _pulseBlueAlpha = (_pulseBlueAlpha - Time.deltaTime * 2.00f).Clamp01();
            if (_pulseBlueAlpha == 0.0f)
            {
                _pulseBlueDisplay = false;
            }
        }
    }

    //--------------------------------------------------------------------------------------------------------

    // Animation of the new monster scaling in to place
    public void AnimateNewMonster()
    {
        if (_animateNewMonster == false)
        {
            return;
        }

        if (_transMonster != null && _imageMonsterFlash != null)
        {
            // Time is clamped to the length, so the last frame evaluates the curves at exactly
            // progress 1.
            _monsterScaleTime = Mathf.Clamp(_monsterScaleTime + Time.deltaTime, 0.0f, _monsterScaleLength);

            float progress = _monsterScaleTime / _monsterScaleLength;
            float scale = _monsterScale.Evaluate(progress);
            _transMonster.localScale = new Vector3(scale, scale, scale);

            float flash = _monsterFlash.Evaluate(progress);
            // The flash is tinted towards blue: a curve value of 0.5 gives red 0.5, green 0.5,
            // blue 1 and alpha 0.5. The flash object is hidden again when the scale animation
            // ends.
            Color colour = new Color(flash, flash, 1.0f, flash);
            _imageMonsterFlash.color = colour;
            _imageMonsterFlash.gameObject.SetActive(true);

            if (_monsterScaleTime >= _monsterScaleLength)
            {
                _animateNewMonster = false;
                _imageMonsterFlash.gameObject.SetActive(false);
            }
        }
    }

    //--------------------------------------------------------------------------------------------------------

    // Animation of the monster text elements
    public void AnimateTextElements()
    {
        if (_animateTextElements == false)
        {
            return;
        }

        // The vortex starts on the first frame of the text animation, which is the frame the
        // old-monster animation finishes.
        _animateVortex = true;

        if (_transInfoBox != null && _transNameStripe != null && _textMonsterDescription != null)
        {
            float progress = _textElementsTime / _textElementsLength;

            float nameStripeScale = _nameStripeScale.Evaluate(progress);
            _transNameStripe.localScale = new Vector3(1.0f, nameStripeScale, 1.0f);
            _transInfoBox.localScale = new Vector3(nameStripeScale, nameStripeScale, 1.0f);
            _textMonsterDescription.transform.localScale = new Vector3(nameStripeScale, nameStripeScale, 1.0f);

            // One curve value moves the attack and speed icons in mirror image: attack to -x and
            // speed to +x, keeping their y.
            float attackXPosition = _attackXPosition.Evaluate(progress);
            RectTransform attackTrans = _imageAttack.GetComponent<RectTransform>();
            if (attackTrans != null)
            {
                Vector2 attackPos = attackTrans.anchoredPosition;
                attackPos.x = -attackXPosition;
                attackTrans.anchoredPosition = attackPos;
            }

            RectTransform speedTrans = _imageSpeed.GetComponent<RectTransform>();
            if (speedTrans != null)
            {
                Vector2 speedPos = speedTrans.anchoredPosition;
                speedPos.x = attackXPosition;
                speedTrans.anchoredPosition = speedPos;
            }

            // The stripe, info box and description stay inactive while the curve is essentially
            // zero, so nothing flat is drawn at the start.
            _transNameStripe.gameObject.SetActive(nameStripeScale > 0.001f);
            _transInfoBox.gameObject.SetActive(nameStripeScale > 0.001f);
            _textMonsterDescription.gameObject.SetActive(nameStripeScale > 0.001f);
            _imageAttack.gameObject.SetActive(true);
            _imageSpeed.gameObject.SetActive(true);

            _textElementsTime = Mathf.Clamp(_textElementsTime + Time.deltaTime, 0.0f, _textElementsLength);

            // Stops once the curves have been sampled at progress 1.
            if (progress >= 1.0f)
            {
                _animateTextElements = false;
            }
        }
    }

    //--------------------------------------------------------------------------------------------------------

    // Animation of the tap button on the screen
    public void AnimateTapButton()
	{
		if (_transformTap != null)
		{
			_transformTap.gameObject.SetActive(_tapDisplay);
		}

		// The countdown keeps decreasing every frame, and the prompt is enabled once it reaches
		// zero.
		_tapWait -= Time.deltaTime;
		if (_tapWait > 0.0f)
		{
			return;
		}

		_tapDisplay = true;

		if (_textTap == null)
		{
			return;
		}
		
		if (_tapDisplay == false)
		{
			return;
		}
		
		// The phase advances 6 radians per second and drives a ±5% breathing scale.
		_tapCounter = (_tapCounter + Time.deltaTime * 6.0f).Repeat(2.0f*Mathf.PI);
		// The zoom starts at 2 and shrinks by 2 per second, so the prompt enters at about three
		// times its size and settles within one second.
		_tapZoom = Mathf.Max(_tapZoom - Time.deltaTime * 2.0f, 0.0f);
		float scale = 1.0f + Mathf.Sin(_tapCounter)*0.05f;
		scale += _tapZoom;

		Transform tapTransform = _textTap.transform;
		if (tapTransform != null)
		{
			tapTransform.localScale = new Vector3(scale, scale, 1.0f);
		}

		// The prompt fades in over 0.5 s.
		_tapAlpha = (_tapAlpha + Time.deltaTime * 2.0f).Clamp01();
		Color colour = new Color(1.0f, 1.0f, 1.0f, _tapAlpha);
		_textTap.color = colour;
	}
	
	//--------------------------------------------------------------------------------------------------------
	
	// Control whether the old monsters are shown or not
	public void DisplayOldMonsters(bool display)
	{
		// Toggles only the active state of the two old-monster halves. Their transforms keep
		// whatever the animation last set.
		if (_transformMonsterL != null)
		{
			_transformMonsterL.gameObject.SetActive(display);
		}
		if (_transformMonsterR != null)
		{
			_transformMonsterR.gameObject.SetActive(display);
		}
	}
	
	//--------------------------------------------------------------------------------------------------------
	
	// Control whether the god rays etc are shown or not
	public void DisplayGodRays(bool display)
	{
		// The two ray layers and the glow are shown or hidden together.
		if (_transformGodRays1 != null)
		{
			_transformGodRays1.gameObject.SetActive(display);
		}
		if (_transformGodRays2 != null)
		{
			_transformGodRays2.gameObject.SetActive(display);
		}
		if (_transformGlow != null)
		{
			_transformGlow.gameObject.SetActive(display);
		}
	}

	/// <summary>
	/// Callback for the discovery jingle, restarting the current theme's music after OnShowScreen
	/// faded it out.
	/// </summary>
	private void OnJingleFinished(SoundFacadeSoundEffectInfo info)
	{
        ControllerEnviroMill.PlayMusicForCurrentTheme();
    }

}
