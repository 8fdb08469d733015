// The rewards and purchases as the Unity scene held them: the daily missions, achievements, the character's hats,
// bundle, store, upgrades and advert controllers with their data; the speed-boost reward panel under the canvas;
// and what the level-complete, hat-unlocked, gem-purchase and bundle-offer screens need beyond the automatic
// wiring (goal slots, texts, curves, button clips, the bundle reward elements).
using System;
using System.Reflection;
using TMPro;
using UnityEngine;

public partial class SceneBuilder
{
	/// <summary>Length of the scene's button press clips, which the screens wait for before fading.</summary>
	const float REWARDS_BUTTON_CLIP_SECONDS = 0.25f;
	/// <summary>Length of a bundle reward element's bounce.</summary>
	const float REWARDS_ELEMENT_CLIP_SECONDS = 0.5f;
	/// <summary>Goal lines on the level-complete screen.</summary>
	const int REWARDS_GOAL_SLOTS = 2;

	/// <summary>The order of a bundle layout's reward elements; the screen flies gems from [0], gifts from [1] and [2], earnings from [5].</summary>
	static readonly ControllerBundles.eBundleItem[] REWARDS_BUNDLE_ELEMENT_ORDER = new ControllerBundles.eBundleItem[]
	{
		ControllerBundles.eBundleItem.GEMS,
		ControllerBundles.eBundleItem.REGULAR_GIFT,
		ControllerBundles.eBundleItem.PREMIUM_GIFT,
		ControllerBundles.eBundleItem.DAILY_GIFT,
		ControllerBundles.eBundleItem.NO_ADS,
		ControllerBundles.eBundleItem.EARNINGS,
	};

	public void BuildRewards()
	{
		BuildRewardsControllers();
		BuildSpeedBoostReward();
		WireLevelComplete();
		WireHatUnlocked();
		WireGemPurchasePopup();
		WireBundleOffer();
	}

	void BuildRewardsControllers()
	{
		ControllerDailyMissions dailyMissions = Add<ControllerDailyMissions>(Make("ControllerDailyMissions"));
		ApplyData(dailyMissions, "DailyMissions");

		Add<ControllerAchievements>(Make("ControllerAchievements"));

		OmNomController omNom = Add<OmNomController>(Make("OmNomController"));
		ApplyData(omNom, "Hats");
		if (omNom._pHats != null)
		{
			foreach (Hat hat in omNom._pHats)
			{
				SerializedFields.Set(hat, "_sprite", NamedSprite("Hat_" + hat._pHatType));
			}
		}

		Add<ControllerBundles>(Make("ControllerBundles"));
		Add<ControllerIAP>(Make("ControllerIAP"));
		Add<ControllerUpgrades>(Make("ControllerUpgrades"));
		Add<ProjectAdFacade>(Make("ProjectAdFacade"));
	}

	/// <summary>
	/// The speed-boost reward panel is no screen of its own: Screen_SpeedMultiplierBuff holds it under the canvas,
	/// with ClaimRewardSpeedBuff's images, texts, sprites, curves and claim-button clip.
	/// </summary>
	void BuildSpeedBoostReward()
	{
		GameObject holder = Make("Screen_SpeedMultiplierBuff", UICanvas.transform, true);
		holder.AddComponent<Screen_SpeedMultiplierBuff>();

		ClaimRewardSpeedBuff claim = Add<ClaimRewardSpeedBuff>(Make("ClaimRewardSpeedBuff", holder.transform, true));

		SerializedFields.Set(claim, "_rewardSmall", NamedSprite("RewardCoins"));
		SerializedFields.Set(claim, "_rewardMedium", NamedSprite("RewardGoldenPresent"));
		SerializedFields.Set(claim, "_rewardLarge", NamedSprite("RewardPremiumPresent"));
		SerializedFields.Set(claim, "_rewardScreenCoinRays1Sprite", NamedSprite("CoinRays1"));
		SerializedFields.Set(claim, "_rewardScreenCoinRays2Sprite", NamedSprite("CoinRays2"));
		SerializedFields.Set(claim, "_rewardScreenPresentRays1Sprite", NamedSprite("PresentRays1"));
		SerializedFields.Set(claim, "_rewardScreenPresentRays2Sprite", NamedSprite("PresentRays2"));

		SerializedFields.Set(claim, "_rewardScreenAnimLength", 1f);
		SerializedFields.Set(claim, "_rewardScreenBannerScale", RewardsPopCurve());
		SerializedFields.Set(claim, "_rewardScreenBannerAlpha", RewardsFadeInCurve(0f, 0.3f));
		SerializedFields.Set(claim, "_rewardScreenBannerTextScale", RewardsPopCurve());
		SerializedFields.Set(claim, "_rewardScreenBannerTextAlpha", RewardsFadeInCurve(0.1f, 0.4f));
		SerializedFields.Set(claim, "_rewardScreenRewardScale", RewardsPopCurve());
		SerializedFields.Set(claim, "_rewardScreenRewardAlpha", RewardsFadeInCurve(0.2f, 0.5f));
		SerializedFields.Set(claim, "_rewardScreenCollectScale", RewardsPopCurve());
		SerializedFields.Set(claim, "_rewardScreenCollectAlpha", RewardsFadeInCurve(0.6f, 0.9f));

		SetClip((Animation)SerializedFields.Get(claim, "_btnAnimation"), "BtnCollect", REWARDS_BUTTON_CLIP_SECONDS);
	}

	/// <summary>Two goal lines, each with its text, progress and claim button; the title and keep-playing texts; the button clip.</summary>
	void WireLevelComplete()
	{
		ScreenLevelComplete screen = Find<ScreenLevelComplete>();
		if (screen == null)
		{
			return;
		}

		GameObject goals = (GameObject)SerializedFields.Get(screen, "_gameObjectGoals");
		Transform slotParent = goals != null ? goals.transform : screen.transform;
		DailyGoalsSlot[] slots = new DailyGoalsSlot[REWARDS_GOAL_SLOTS];
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = Add<DailyGoalsSlot>(Make("DailyGoalsSlot" + (i + 1), slotParent, true));
			RewardsFillTexts(slots[i]);
		}
		SerializedFields.Set(screen, "_dailyGoalsSlots", slots);

		SetClip((Animation)SerializedFields.Get(screen, "_animation"), "LevelCompleteIn", REWARDS_BUTTON_CLIP_SECONDS);
		SetClip((Animation)SerializedFields.Get(screen, "_animationBtnNextLevel"), "BtnNextLevel", REWARDS_BUTTON_CLIP_SECONDS);
	}

	void WireHatUnlocked()
	{
		Screen_HatUnlocked screen = Find<Screen_HatUnlocked>();
		if (screen == null)
		{
			return;
		}

		RewardsFillTexts(screen);
		RewardsBannerCurves(screen);
		SetClip((Animation)SerializedFields.Get(screen, "_equipButtonAnim"), "BtnEquip", REWARDS_BUTTON_CLIP_SECONDS);
		SetClip((Animation)SerializedFields.Get(screen, "_closeButtonAnim"), "BtnClose", REWARDS_BUTTON_CLIP_SECONDS);
		SetClip((Animation)SerializedFields.Get(screen, "_claimButtonAnim"), "BtnClaim", REWARDS_BUTTON_CLIP_SECONDS);
	}

	void WireGemPurchasePopup()
	{
		Screen_GemPurchasePopup screen = Find<Screen_GemPurchasePopup>();
		if (screen == null)
		{
			return;
		}

		SetClip(screen._animation, "GemPopupIn", REWARDS_BUTTON_CLIP_SECONDS);
		SetClip(screen._animationButton, "BtnBuy", REWARDS_BUTTON_CLIP_SECONDS);
		SetClip(screen._animationCloseButton, "BtnClose", REWARDS_BUTTON_CLIP_SECONDS);
	}

	/// <summary>The reward elements of the level, welcome and super layouts (one per bundle item, each bouncing), texts, curves and clips.</summary>
	void WireBundleOffer()
	{
		Screen_BundleOffer screen = Find<Screen_BundleOffer>();
		if (screen == null)
		{
			return;
		}

		RewardsFillTexts(screen);
		RewardsBannerCurves(screen);

		SerializedFields.Set(screen, "_levelBundleUIElements", RewardsBundleElements("Level", (RectTransform)SerializedFields.Get(screen, "_levelBundleContents")));
		SerializedFields.Set(screen, "_welcomeBundleUIElements", RewardsBundleElements("Welcome", (RectTransform)SerializedFields.Get(screen, "_welcomeBundleContents")));
		SerializedFields.Set(screen, "_superBundleUIElements", RewardsBundleElements("Super", (RectTransform)SerializedFields.Get(screen, "_superBundleContents")));

		SetClip((Animation)SerializedFields.Get(screen, "_purchaseButtonAnim"), "BtnPurchase", REWARDS_BUTTON_CLIP_SECONDS);
	}

	LevelBundleUIElement[] RewardsBundleElements(string layout, RectTransform contents)
	{
		LevelBundleUIElement[] elements = new LevelBundleUIElement[REWARDS_BUNDLE_ELEMENT_ORDER.Length];
		for (int i = 0; i < elements.Length; i++)
		{
			ControllerBundles.eBundleItem item = REWARDS_BUNDLE_ELEMENT_ORDER[i];
			GameObject elementObj = Make(layout + "Element_" + item, contents, true);
			SetClip(elementObj.AddComponent<Animation>(), "BundleElementBounce", REWARDS_ELEMENT_CLIP_SECONDS);
			TMP_Text text = Make("Amount", elementObj.transform, true).AddComponent<TextMeshProUGUI>();
			elementObj.SetActive(false);
			elements[i] = new LevelBundleUIElement(item, elementObj, text);
		}
		return elements;
	}

	/// <summary>The banner's pop-in (scale and alpha of the banner and its text) that both reward screens run on show.</summary>
	void RewardsBannerCurves(Component screen)
	{
		SerializedFields.Set(screen, "_bannerScaleAnim", RewardsPopCurve());
		SerializedFields.Set(screen, "_bannerAlphaAnim", RewardsFadeInCurve(0f, 0.3f));
		SerializedFields.Set(screen, "_bannerTextScaleAnim", RewardsPopCurve());
		SerializedFields.Set(screen, "_bannerTextAlphaAnim", RewardsFadeInCurve(0.1f, 0.4f));
	}

	/// <summary>Text fields typed as the abstract TMP_Text get a TextMeshProUGUI child named as the field.</summary>
	void RewardsFillTexts(Component component)
	{
		foreach (FieldInfo field in SerializedFields.Fields(component.GetType()))
		{
			if (!typeof(TMP_Text).IsAssignableFrom(field.FieldType))
			{
				continue;
			}
			if (field.GetValue(component) is UnityEngine.Object existing && existing != null)
			{
				continue;
			}
			field.SetValue(component, Make(field.Name, component.transform, true).AddComponent<TextMeshProUGUI>());
		}
	}

	/// <summary>Grows from nothing past full size and settles at 1.</summary>
	static AnimationCurve RewardsPopCurve()
	{
		return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1.2f), new Keyframe(0.4f, 1f), new Keyframe(1f, 1f));
	}

	/// <summary>Invisible until start, fully visible from end.</summary>
	static AnimationCurve RewardsFadeInCurve(float start, float end)
	{
		if (start <= 0f)
		{
			return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(end, 1f), new Keyframe(1f, 1f));
		}
		return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(start, 0f), new Keyframe(end, 1f), new Keyframe(1f, 1f));
	}
}
