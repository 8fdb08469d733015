/*
 * Runs the reward popup for a speed boost prize. Show fills in the amount text and the sprites for
 * the chosen reward tier, then sets _showScreen. While _showScreen is set, Update fades the canvas
 * group in and UpdateRewardScreen drives curve-based scale and alpha on each element.
 * OnClaimPressed records the claim, raises _OnClaimed and clears _showScreen, so Update fades the
 * popup out after the button animation. It also credits coins for the small tier and spawns flying
 * reward icons from the reward's on-screen position. The type and amount stored by Show are what
 * OnClaimPressed acts on, so Show must come first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClaimRewardSpeedBuff : MonoBehaviour
{
	[SerializeField] private Sprite				_rewardSmall;
	[SerializeField] private Sprite				_rewardMedium;
	[SerializeField] private Sprite				_rewardLarge;
	[SerializeField] private CanvasGroup		_rewardScreenCanvasGroup;
	[SerializeField] private Image				_rewardScreenRewardImage;
	[SerializeField] private RectTransform		_rewardScreenRewardTransform;
	[SerializeField] private RectTransform		_rewardScreenRays1Transform;
	[SerializeField] private Image				_rewardScreenRays1Image;
	[SerializeField] private RectTransform		_rewardScreenRays2Transform;
	[SerializeField] private Image				_rewardScreenRays2Image;
	[SerializeField] private RectTransform		_rewardScreenGlowTransform;
	[SerializeField] private Image				_rewardScreenGlowImage;
	[SerializeField] private RectTransform		_rewardScreenWhiteGlowTransform;
	[SerializeField] private RectTransform		_rewardScreenBannerTransform;
	[SerializeField] private Image				_rewardScreenBannerImage;
	[SerializeField] private RectTransform		_rewardScreenBannerTextTransform;
	[SerializeField] private TextMeshProUGUI	_rewardScreenBannerTextText;
	[SerializeField] private RectTransform		_rewardScreenCollectTransform;
	[SerializeField] private Image				_rewardScreenCollectImage;
	[SerializeField] private TextMeshProUGUI	_rewardScreenCollectText;
	[SerializeField] private RectTransform		_rewardScreenAmountTransform;
	[SerializeField] private TextMeshProUGUI	_rewardScreenAmountText;
	[SerializeField] private Sprite				_rewardScreenCoinRays1Sprite;
	[SerializeField] private Sprite				_rewardScreenCoinRays2Sprite;
	[SerializeField] private Sprite				_rewardScreenCoinGlowSprite;
	[SerializeField] private Sprite				_rewardScreenPresentRays1Sprite;
	[SerializeField] private Sprite				_rewardScreenPresentRays2Sprite;
	[SerializeField] private Sprite				_rewardScreenPresentGlowSprite;
	[SerializeField] private float				_rewardScreenAnimLength;
	[SerializeField] private AnimationCurve		_rewardScreenBannerScale;
	[SerializeField] private AnimationCurve		_rewardScreenBannerAlpha;
	[SerializeField] private AnimationCurve		_rewardScreenBannerTextScale;
	[SerializeField] private AnimationCurve		_rewardScreenBannerTextAlpha;
	[SerializeField] private AnimationCurve		_rewardScreenRewardScale;
	[SerializeField] private AnimationCurve		_rewardScreenRewardAlpha;
	[SerializeField] private AnimationCurve		_rewardScreenCollectScale;
	[SerializeField] private AnimationCurve		_rewardScreenCollectAlpha;

	[SerializeField] private Animation			_btnAnimation;

	/// <summary>
	/// Set by Show and cleared by OnClaimPressed; it switches Update between the fade-in plus
	/// animation branch and the delayed fade-out branch.
	/// </summary>
	private bool	_showScreen;
	/// <summary>
	/// Seconds left before the fade-out may start. OnClaimPressed sets it to the button clip length
	/// and Update counts it down to zero, where it stays.
	/// </summary>
	private float	_fadeRewardDelay;

	/// <summary>
	/// Elapsed intro time, reset to zero by Show and clamped to the range 0 to
	/// _rewardScreenAnimLength.
	/// </summary>
	private float	_rewardScreenAnimTime;
	/// <summary>
	/// Used only to convert the reward image's world position to a screen point, which is where the
	/// flying reward icons start.
	/// </summary>
	private Camera	_uiCamera;

	private Screen_SpeedMultiplierBuff.eRewardType	_rewardType;
	private double									_rewardAmount;

	/// <summary>
	/// Raised by OnClaimPressed after SpeedBoostController records the prize and before the popup
	/// is hidden or coins are added.
	/// </summary>
	public event System.Action _OnClaimed;

	private void Awake()
	{
		_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

		// Starts fully transparent and ignores clicks, so nothing is visible or pressable until
		// Show enables it.
		if (_rewardScreenCanvasGroup != null)
		{
			_rewardScreenCanvasGroup.alpha = 0.0f;
			_rewardScreenCanvasGroup.interactable = _rewardScreenCanvasGroup.blocksRaycasts = false;
		}
	}

	public void Show(Screen_SpeedMultiplierBuff.eRewardType rewardType, double amount)
	{
		// When the amount text or banner image is missing, Show returns before storing anything,
		// so the popup stays hidden.
		if (_rewardScreenAmountText == null)
		{
			return;
		}

		if (_rewardScreenBannerImage == null)
		{
			return;
		}

		_rewardType = rewardType;

		_rewardScreenAnimTime = 0.0f;

		_rewardAmount = amount;

		// Red is only a fallback for when GameData has no instance; the colour is used only by the
		// small tier's formatted coin string.
		Color textColor = Color.red;

		if (GameData._pInstance != null)
		{
			textColor = GameData._pInstance._pCurrencyColour;
		}

		// There is no default case, so an unlisted type keeps whatever text and sprites the
		// previous showing left.
		switch(rewardType)
		{
			case Screen_SpeedMultiplierBuff.eRewardType.SMALL:
			{
				_rewardScreenAmountText.text = GameDefines.GlobalDefines.DoubleToFormattedString(amount, textColor);
				_rewardScreenRewardImage.sprite = _rewardSmall;
				_rewardScreenRays1Image.sprite = _rewardScreenCoinRays1Sprite;
				_rewardScreenRays2Image.sprite = _rewardScreenCoinRays2Sprite;
			}
			break;

			case Screen_SpeedMultiplierBuff.eRewardType.MEDIUM:
			{
				// The singular key is picked only when amount equals exactly 1. With amount 3, the
				// plural key is used and "(X)" becomes "3".
				string rewardText = LocalisationFacade.Instance.GetString((amount == 1.0f) ? ("REWARD_GOLDEN_PRESENT") : ("REWARD_GOLDEN_PRESENTS"));

				_rewardScreenAmountText.text = rewardText.Replace("(X)", amount.ToString());
				_rewardScreenRewardImage.sprite = _rewardMedium;
				_rewardScreenRays1Image.sprite = _rewardScreenPresentRays1Sprite;
				_rewardScreenRays2Image.sprite = _rewardScreenPresentRays2Sprite;
			}
			break;

			case Screen_SpeedMultiplierBuff.eRewardType.LARGE:
			{
				string rewardText = LocalisationFacade.Instance.GetString((amount == 1.0f) ? ("REWARD_PREMIUM_PRESENT") : ("REWARD_PREMIUM_PRESENTS"));

				_rewardScreenAmountText.text = rewardText.Replace("(X)", amount.ToString());
				_rewardScreenRewardImage.sprite	 = _rewardLarge;
				_rewardScreenRays1Image.sprite = _rewardScreenPresentRays1Sprite;
				_rewardScreenRays2Image.sprite = _rewardScreenPresentRays2Sprite;
			}
			break;
		}

		if (_rewardScreenCanvasGroup != null)
		{
			// Input is enabled here so the collect button can be pressed. Awake and OnClaimPressed
			// turn it off.
			_rewardScreenCanvasGroup.interactable = _rewardScreenCanvasGroup.blocksRaycasts = true;
		}

		if (_rewardScreenRewardImage != null)
		{
			_rewardScreenRewardImage.gameObject.SetActive(true);
		}

		_showScreen = true;
	}

	private void Update()
	{
		if (_rewardScreenCanvasGroup != null)
		{
			if (_showScreen == true)
			{
				// Fades in at 2 alpha per second, so a fade from 0 takes 0.5 s, running alongside
				// the intro animation.
				if (_rewardScreenCanvasGroup.alpha != 1.0f)
				{
					_rewardScreenCanvasGroup.alpha = Mathf.MoveTowards(_rewardScreenCanvasGroup.alpha, 1.0f, 2.0f * Time.deltaTime);
				}

				UpdateRewardScreen();
			}
			else
			{
				// Once the button clip time has run out, fades out at 1 alpha per second, so a
				// full fade takes 1 s. Alpha stays at zero until Show runs again.
				_fadeRewardDelay = Mathf.Max(_fadeRewardDelay - Time.deltaTime, 0.0f);

				if (_fadeRewardDelay == 0.0f && _rewardScreenCanvasGroup.alpha != 0.0f)
				{
					_rewardScreenCanvasGroup.alpha = Mathf.MoveTowards(_rewardScreenCanvasGroup.alpha, 0.0f, 1.0f * Time.deltaTime);
				}
			}
		}
	}

	private void UpdateRewardScreen()
	{
		// Blend is taken before time advances, so the first frame samples every curve at 0. After
		// time reaches the length, blend stays at 1 and the curves hold their end values. With a
		// length of 0.5 and a time of 0.25, blend is 0.5.
		float blend = _rewardScreenAnimTime / _rewardScreenAnimLength;

		_rewardScreenAnimTime = Mathf.Clamp(_rewardScreenAnimTime + Time.deltaTime, 0.0f, _rewardScreenAnimLength);

		if (_rewardScreenBannerTransform != null)
		{
			float scale = _rewardScreenBannerScale.Evaluate(blend);

			_rewardScreenBannerTransform.localScale = new Vector3(scale, scale, scale);
		}

		if (_rewardScreenBannerImage != null)
		{
			Color c = _rewardScreenBannerImage.color;

			c.a = _rewardScreenBannerAlpha.Evaluate(blend);

			// The colour is written only when the alpha differs, so an unchanged value is not
			// reassigned every frame. The same pattern repeats below.
			if (_rewardScreenBannerImage.color != c)
			{
				_rewardScreenBannerImage.color = c;
			}
		}

		if (_rewardScreenBannerTextTransform != null)
		{
			float scale = _rewardScreenBannerTextScale.Evaluate(blend);

			_rewardScreenBannerTextTransform.localScale = new Vector3(scale, scale, scale);
		}

		if (_rewardScreenBannerTextText != null)
		{
			Color c = _rewardScreenBannerTextText.color;

			c.a = _rewardScreenBannerTextAlpha.Evaluate(blend);

			if (_rewardScreenBannerTextText.color != c)
			{
				_rewardScreenBannerTextText.color = c;
			}
		}

		// One scale and alpha pair is shared by the reward image, the amount text, the glows and
		// the rays, so they appear together.
		float rewardScale = _rewardScreenRewardScale.Evaluate(blend);
		float rewardAlpha = _rewardScreenRewardAlpha.Evaluate(blend);

		if (_rewardScreenRewardTransform != null)
		{
			_rewardScreenRewardTransform.localScale = new Vector3(rewardScale, rewardScale, rewardScale);
		}

		if (_rewardScreenAmountTransform != null)
		{
			_rewardScreenAmountTransform.localScale = new Vector3(rewardScale, rewardScale, rewardScale);
		}

		if (_rewardScreenRewardImage != null)
		{
			Color c = _rewardScreenRewardImage.color;

			c.a = rewardAlpha;

			if (_rewardScreenRewardImage.color != c)
			{
				_rewardScreenRewardImage.color = c;
			}
		}

		if (_rewardScreenAmountText != null)
		{
			Color c = _rewardScreenAmountText.color;

			c.a = rewardAlpha;

			if (_rewardScreenAmountText.color != c)
			{
				_rewardScreenAmountText.color = c;
			}
		}

		{
			// The pulse swings between 0.9 and 1.1 with a period of about 1.67 s (2 / 1.2), then
			// is multiplied by the reward scale. For example, at a reward scale of 0.5 the glow
			// pulses between 0.45 and 0.55.
			float glowScale = Mathf.Sin(Time.time * Mathf.PI * 1.2f) * 0.1f + 1.0f;

			glowScale *= rewardScale;

			// Both glow transforms get the same scale, and only when both are assigned.
			if (_rewardScreenGlowTransform != null && _rewardScreenWhiteGlowTransform != null)
			{
				Vector3 localScale = new Vector3(glowScale, glowScale, glowScale);

				_rewardScreenGlowTransform.localScale		= localScale;
				_rewardScreenWhiteGlowTransform.localScale	= localScale;
			}
		}

		if (_rewardScreenRays1Transform != null)
		{
			// The two ray layers spin in opposite directions at 80 and 70 degrees per second.
			// Rotate adds to the current rotation, so the angle carries on across showings.
			_rewardScreenRays1Transform.Rotate(new Vector3(0.0f, 0.0f, -80.0f * Time.deltaTime));
		}

		if (_rewardScreenRays1Image != null)
		{
			Color c = _rewardScreenRays1Image.color;

			c.a = rewardAlpha;

			if (_rewardScreenRays1Image.color != c)
			{
				_rewardScreenRays1Image.color = c;
			}
		}

		if (_rewardScreenRays2Transform != null)
		{
			_rewardScreenRays2Transform.Rotate(new Vector3(0.0f, 0.0f,  70.0f * Time.deltaTime));
		}

		if (_rewardScreenRays2Image != null)
		{
			Color c = _rewardScreenRays2Image.color;

			c.a = rewardAlpha;

			if (_rewardScreenRays2Image.color != c)
			{
				_rewardScreenRays2Image.color = c;
			}
		}

		if (_rewardScreenCollectTransform != null)
		{
			float scale = _rewardScreenCollectScale.Evaluate(blend);

			_rewardScreenCollectTransform.localScale = new Vector3(scale, scale, scale);
		}

		// The collect text and image fade on the same curve, and only when both are assigned.
		if (_rewardScreenCollectText != null && _rewardScreenCollectImage != null)
		{
			Color c = _rewardScreenCollectText.color;

			c.a = _rewardScreenCollectAlpha.Evaluate(blend);

			if (_rewardScreenCollectText.color != c)
			{
				_rewardScreenCollectText.color = c;
			}

			c = _rewardScreenCollectImage.color;

			c.a = _rewardScreenCollectAlpha.Evaluate(blend);

			if (_rewardScreenCollectImage.color != c)
			{
				_rewardScreenCollectImage.color = c;
			}
		}
	}

	/// <summary>
	/// Order matters here: the prize is recorded and listeners are told before the popup state is
	/// torn down and rewards are spawned.
	/// </summary>
	public void OnClaimPressed()
	{
		SpeedBoostController.SetPrizeClaimed(_rewardType);

		if (_OnClaimed != null)
		{
			_OnClaimed();
		}

		if (_btnAnimation != null)
		{
			_btnAnimation.Play();
			// The fade-out waits one full clip length so the button animation can play at full
			// visibility.
			_fadeRewardDelay = _btnAnimation.clip.length;
		}
		else
		{
			_fadeRewardDelay = 0.0f;
		}

		if (SoundFacade._pExists == true)
		{
			SoundFacade._pInstance.PlayOneShotSFX("GuiSelect");
		}

		if (_rewardScreenCanvasGroup != null)
		{
			// Raycasts are blocked at once, so the button cannot be pressed again during the
			// fade-out.
			_rewardScreenCanvasGroup.interactable = _rewardScreenCanvasGroup.blocksRaycasts = false;
		}

		_showScreen = false;

		if (_rewardScreenRewardImage != null)
		{
			// The reward image and amount text vanish immediately, while the rest of the popup
			// fades.
			_rewardScreenRewardImage.gameObject.SetActive(false);
		}

		if (_rewardScreenAmountText != null)
		{
			_rewardScreenAmountText.text = string.Empty;
		}

		// Only the small tier adds coins in this method, using the amount passed to Show.
		if (_rewardType == Screen_SpeedMultiplierBuff.eRewardType.SMALL)
		{
			ControllerCurrency.CoinsAdd(_rewardAmount, eEventReasonCurrencySoftGain.SPEED_BOOST, Screen_SpeedMultiplierBuff._pInstance._pCurrentPaymentMethod);
		}

		if (ScreenInRoom._pInstance != null && _uiCamera != null && _rewardScreenRewardTransform != null)
		{
			Vector2					rewardScreenPos	= RectTransformUtility.WorldToScreenPoint(_uiCamera, _rewardScreenRewardTransform.position);
			ScreenInRoom.eUIRewardType	rewardType		= ScreenInRoom.eUIRewardType.COINS;
			ScreenInRoom.eUIRewardMovement	rewardMovement	= ScreenInRoom.eUIRewardMovement.EXPLODE;
			// If the type matches no case, numRewards stays 0, so no icons fly but the burst
			// effect is still created.
			int						numRewards		= 0;
			float					burstDelay		= 1.0f;

			switch (_rewardType)
			{
				case Screen_SpeedMultiplierBuff.eRewardType.SMALL:
				{
					// The small tier always spawns 10 coin icons, whatever the amount.
					numRewards		= 10;
					rewardType		= ScreenInRoom.eUIRewardType.COINS;
					rewardMovement	= ScreenInRoom.eUIRewardMovement.EXPLODE;
				}
				break;

				case Screen_SpeedMultiplierBuff.eRewardType.MEDIUM:
				{
					// The present tiers spawn one icon per present, with the amount truncated to
					// int. For example, 2.0 gives 2 icons.
					numRewards = (int)_rewardAmount;
					rewardType = ScreenInRoom.eUIRewardType.GOLDGIFT;
					rewardMovement = ScreenInRoom.eUIRewardMovement.GIFT;
				}
				break;

				case Screen_SpeedMultiplierBuff.eRewardType.LARGE:
				{
					numRewards = (int)_rewardAmount;
					rewardType = ScreenInRoom.eUIRewardType.TIMEDGIFT;
					rewardMovement = ScreenInRoom.eUIRewardMovement.GIFT;
				}
				break;
			}

			for (int i = 0; i < numRewards; i++)
			{
				ScreenInRoom._pInstance.CreateUIReward(rewardScreenPos, rewardType, rewardMovement);
			}

			ScreenInRoom._pInstance.CreateUIRewardFX(rewardScreenPos, rewardType, burstDelay);
		}
	}
}
