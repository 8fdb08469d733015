using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD over the merge game. It opens the shop, flies reward icons from a point of the screen to
/// their counters, pulses the level label when a level starts and tints its theme images with the
/// colour of the current environment theme.
/// </summary>
public class ScreenInRoom : ScreenBaseProject
{
	private const string DEBUG_LOG_PREFIX = "[ScreenInRoom] ";


	// Reward icons: EXPLODE bursts outwards first, GIFT rises and grows first; then they fly to
	// their counter.
	private const float REWARD_EXPLODE_TIME = 0.35f;
	private const float REWARD_EXPLODE_DISTANCE_MIN = 60.0f;
	private const float REWARD_EXPLODE_DISTANCE_MAX = 180.0f;
	private const float REWARD_GIFT_RISE_TIME = 0.5f;
	private const float REWARD_GIFT_RISE_DISTANCE = 120.0f;
	private const float REWARD_GIFT_SCALE = 1.5f;
	private const float REWARD_FLY_TIME_MIN = 0.5f;
	private const float REWARD_FLY_TIME_MAX = 0.7f;
	private const float REWARD_FX_LIFE = 1.0f;

	private const float LEVEL_PULSE_TIME = 0.4f;
	private const float LEVEL_PULSE_SCALE = 1.3f;

	public enum eUIRewardMovement
	{
		EXPLODE,
		GIFT
	}

	public enum eUIRewardType
	{
		COINS,
		GEMS,
		GOLDGIFT,
		REGULARGIFT,
		TIMEDGIFT
	}

	/// <summary>
	/// The HUD colour of one environment theme.
	/// </summary>
	[Serializable]
	private class ThemeColour
	{
		public eEnviroTheme _theme = eEnviroTheme.SUMMER_DAY;
		public Color _colour = Color.white;
	}

	/// <summary>
	/// One reward icon on its way to its counter.
	/// </summary>
	private class UIReward
	{
		public GameObject _object;
		public RectTransform _transform;
		public eUIRewardType _type;
		public eUIRewardMovement _movement;
		public Vector3 _start;
		public Vector3 _burst;
		public float _flyTime;
		public float _timer;
	}

	/// <summary>
	/// A burst waiting for its delay.
	/// </summary>
	private class UIRewardFX
	{
		public eUIRewardType _type;
		public Vector3 _position;
		public float _delay;
	}

	private static ScreenInRoom _instance;

	/// <summary>
	/// Raised when the shop button is pressed.
	/// </summary>
	public static event Action _OnShopButtonPressed;

	/// <summary>
	/// The colour of values (amounts of currency) shown on the HUD and its popups.
	/// </summary>
	public Color _valueColour = Color.white;

	[Header("Level")]
	[SerializeField] private RectTransform _levelLabel = null;

	[Header("Reward Counters")]
	[SerializeField] private RectTransform _rewardTargetCoins = null;
	[SerializeField] private RectTransform _rewardTargetGems = null;
	[SerializeField] private RectTransform _rewardTargetGoldGift = null;
	[SerializeField] private RectTransform _rewardTargetRegularGift = null;
	[SerializeField] private RectTransform _rewardTargetTimedGift = null;

	[Header("Themes")]
	[SerializeField] private Image[] _themeImages = null;
	[SerializeField] private ThemeColour[] _themeColours = null;

	private readonly List<UIReward> _rewards = new List<UIReward>();
	private readonly List<UIRewardFX> _rewardFXs = new List<UIRewardFX>();

	private bool _hasTheme;
	private eEnviroTheme _theme;

	private Vector3 _levelLabelScale;
	private float _levelPulseTimer;

	public static ScreenInRoom _pInstance
	{
		get { return _instance; }
	}

	#region Public_Methods

	/// <summary>
	/// The shop button: opens the shop over the HUD once the shop is allowed to open.
	/// </summary>
	public void OnShopButtonPressed()
	{
		if (!GameFeaturePermissions.CheckPermission(eFeature.SHOP_OPEN))
		{
			Debug.Log(DEBUG_LOG_PREFIX + "Shop button pressed, the shop is not open yet");
			return;
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Shop button pressed");

		if (SoundFacade._pExists)
		{
			SoundFacade._pInstance.PlayOneShotSFX("GuiSelect");
		}

		if (_OnShopButtonPressed != null)
		{
			_OnShopButtonPressed();
		}

		ScreenFacade screenFacade = Facades<ScreenFacade>.Instance;
		if (screenFacade == null)
		{
			return;
		}

		ScreenShop shop = ScreenShop._pInstance;
		if (shop == null)
		{
			Debug.LogError(DEBUG_LOG_PREFIX + "No ScreenShop");
			return;
		}

		if (!shop._pIsShowing)
		{
			screenFacade.ShowPopupOverlay(shop);
		}
	}

	/// <summary>
	/// A reward icon that flies from screenPos (screen pixels) to the HUD's counter of rewardType.
	/// </summary>
	public void CreateUIReward(Vector2 screenPos, eUIRewardType rewardType, eUIRewardMovement rewardMovement)
	{
		GameObject rewardObject = new GameObject("UIReward_" + rewardType, typeof(RectTransform));
		rewardObject.transform.SetParent(transform, false);

		Image image = rewardObject.AddComponent<Image>();
		image.raycastTarget = false;

		UIReward reward = new UIReward();
		reward._object = rewardObject;
		reward._transform = rewardObject.transform as RectTransform;
		reward._type = rewardType;
		reward._movement = rewardMovement;
		reward._start = ScreenToHudPoint(screenPos);
		reward._flyTime = UnityEngine.Random.Range(REWARD_FLY_TIME_MIN, REWARD_FLY_TIME_MAX);
		reward._timer = 0.0f;

		if (rewardMovement == eUIRewardMovement.GIFT)
		{
			reward._burst = reward._start + Vector3.up * REWARD_GIFT_RISE_DISTANCE;
		}
		else
		{
			float angle = UnityEngine.Random.Range(0.0f, 2.0f * Mathf.PI);
			float distance = UnityEngine.Random.Range(REWARD_EXPLODE_DISTANCE_MIN, REWARD_EXPLODE_DISTANCE_MAX);
			reward._burst = reward._start + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0.0f) * distance;
		}

		reward._transform.position = reward._start;

		_rewards.Add(reward);

		Debug.Log(DEBUG_LOG_PREFIX + "UI reward " + rewardType + " (" + rewardMovement + ") created at " + screenPos);
	}

	/// <summary>
	/// A burst effect of rewardType at screenPos (screen pixels), after delay seconds.
	/// </summary>
	public void CreateUIRewardFX(Vector2 screenPos, eUIRewardType rewardType, float delay = 0.0f)
	{
		UIRewardFX rewardFX = new UIRewardFX();
		rewardFX._type = rewardType;
		rewardFX._position = ScreenToHudPoint(screenPos);
		rewardFX._delay = Mathf.Max(0.0f, delay);

		_rewardFXs.Add(rewardFX);

		if (rewardFX._delay <= 0.0f)
		{
			UpdateRewardFXs(0.0f);
		}
	}

	/// <summary>
	/// The level label grows and shrinks back once.
	/// </summary>
	public void LevelPulse()
	{
		if (_levelLabel == null)
		{
			return;
		}

		if (_levelPulseTimer <= 0.0f)
		{
			_levelLabelScale = _levelLabel.localScale;
		}
		_levelPulseTimer = LEVEL_PULSE_TIME;

		Debug.Log(DEBUG_LOG_PREFIX + "Level pulse");
	}

	/// <summary>
	/// Tints the theme images with the colour of theme (called on every frame of a theme's fade;
	/// a theme already applied is left as it is).
	/// </summary>
	public void UpdateCurrentTheme(eEnviroTheme theme)
	{
		if (_hasTheme && _theme == theme)
		{
			return;
		}

		ThemeColour themeColour = null;
		if (_themeColours != null)
		{
			for (int i = 0; i < _themeColours.Length; i++)
			{
				if (_themeColours[i] != null && _themeColours[i]._theme == theme)
				{
					themeColour = _themeColours[i];
					break;
				}
			}
		}

		if (themeColour == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "No HUD colour for theme " + theme);
			return;
		}

		if (_themeImages != null)
		{
			for (int i = 0; i < _themeImages.Length; i++)
			{
				if (_themeImages[i] != null)
				{
					_themeImages[i].color = themeColour._colour;
				}
			}
		}

		_hasTheme = true;
		_theme = theme;
		Debug.Log(DEBUG_LOG_PREFIX + "Theme " + theme + ", HUD colour " + themeColour._colour);
	}

	#endregion

	#region Private_Methods

	private Vector3 ScreenToHudPoint(Vector2 screenPos)
	{
		ScreenFacade screenFacade = Facades<ScreenFacade>.Instance;
		Vector3 worldPos;
		if (screenFacade != null && screenFacade.ScreenToCanvasWorldPoint(screenPos, _pCanvas, out worldPos))
		{
			return worldPos;
		}
		return new Vector3(screenPos.x, screenPos.y, 0.0f);
	}

	private RectTransform GetRewardTarget(eUIRewardType rewardType)
	{
		switch (rewardType)
		{
			case eUIRewardType.COINS:
				return _rewardTargetCoins;
			case eUIRewardType.GEMS:
				return _rewardTargetGems;
			case eUIRewardType.GOLDGIFT:
				return _rewardTargetGoldGift;
			case eUIRewardType.REGULARGIFT:
				return _rewardTargetRegularGift;
			case eUIRewardType.TIMEDGIFT:
				return _rewardTargetTimedGift;
			default:
				return null;
		}
	}

	private void UpdateRewards(float dt)
	{
		for (int i = _rewards.Count - 1; i >= 0; i--)
		{
			UIReward reward = _rewards[i];
			if (reward._object == null)
			{
				_rewards.RemoveAt(i);
				continue;
			}

			reward._timer += dt;

			float burstTime = reward._movement == eUIRewardMovement.GIFT ? REWARD_GIFT_RISE_TIME : REWARD_EXPLODE_TIME;
			RectTransform target = GetRewardTarget(reward._type);
			Vector3 targetPos = target != null ? target.position : reward._burst;

			if (reward._timer < burstTime)
			{
				// Out to the burst point, slowing down.
				float t = reward._timer / burstTime;
				float eased = 1.0f - (1.0f - t) * (1.0f - t);
				reward._transform.position = Vector3.Lerp(reward._start, reward._burst, eased);
				if (reward._movement == eUIRewardMovement.GIFT)
				{
					reward._transform.localScale = Vector3.one * Mathf.Lerp(1.0f, REWARD_GIFT_SCALE, eased);
				}
			}
			else if (reward._timer < burstTime + reward._flyTime)
			{
				// On to the counter, speeding up.
				float t = (reward._timer - burstTime) / reward._flyTime;
				float eased = t * t;
				reward._transform.position = Vector3.Lerp(reward._burst, targetPos, eased);
				if (reward._movement == eUIRewardMovement.GIFT)
				{
					reward._transform.localScale = Vector3.one * Mathf.Lerp(REWARD_GIFT_SCALE, 1.0f, eased);
				}
			}
			else
			{
				reward._transform.position = targetPos;
				Debug.Log(DEBUG_LOG_PREFIX + "UI reward " + reward._type + " arrived at " + (target != null ? target.name : "(no counter)"));
				Destroy(reward._object);
				_rewards.RemoveAt(i);
			}
		}
	}

	private void UpdateRewardFXs(float dt)
	{
		for (int i = _rewardFXs.Count - 1; i >= 0; i--)
		{
			UIRewardFX rewardFX = _rewardFXs[i];
			rewardFX._delay -= dt;
			if (rewardFX._delay > 0.0f)
			{
				continue;
			}

			_rewardFXs.RemoveAt(i);

			GameObject fxObject = new GameObject("UIRewardFX_" + rewardFX._type, typeof(RectTransform));
			fxObject.transform.SetParent(transform, false);
			fxObject.transform.position = rewardFX._position;
			ParticleSystem particles = fxObject.AddComponent<ParticleSystem>();
			particles.Play();
			Destroy(fxObject, REWARD_FX_LIFE);

			Debug.Log(DEBUG_LOG_PREFIX + "UI reward FX " + rewardFX._type + " burst at " + rewardFX._position);
		}
	}

	private void UpdateLevelPulse(float dt)
	{
		if (_levelPulseTimer <= 0.0f || _levelLabel == null)
		{
			return;
		}

		_levelPulseTimer = Mathf.Max(0.0f, _levelPulseTimer - dt);

		if (_levelPulseTimer <= 0.0f)
		{
			_levelLabel.localScale = _levelLabelScale;
			return;
		}

		float t = 1.0f - _levelPulseTimer / LEVEL_PULSE_TIME;
		float scale = 1.0f + (LEVEL_PULSE_SCALE - 1.0f) * Mathf.Sin(t * Mathf.PI);
		_levelLabel.localScale = _levelLabelScale * scale;
	}

	#endregion

	#region MonoBehaviour

	protected override void Awake()
	{
		_instance = this;

		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		float dt = Time.unscaledDeltaTime;
		UpdateRewards(dt);
		UpdateRewardFXs(dt);
		UpdateLevelPulse(dt);
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	#endregion
}
