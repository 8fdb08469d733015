// The screens: the UI and main cameras, the ScreenFacade with its canvases and every screen class of the game as a child
// (with the depths, layers and fields the scene gave them), the location and banner controllers, and the start-up steps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class SceneBuilder
{
	const string DEBUG_LOG_PREFIX_SCREENS = "[SceneScreens] ";

	const double INTRO_VIDEO_SECONDS = 6.0;

	/// <summary>
	/// Screen depths: flows and screens are ordered by them, the deepest on top. The main flow's screens sit at 0;
	/// the HUD's tutorial layer and the reward banner over the HUD; popups over those, and the popups that other
	/// popups open over them; the darken layer over the popups (the watch-ad tutorial darkens the chest popup and
	/// lifts its button above the darkening).
	/// </summary>
	static readonly Dictionary<string, int> SCREEN_DEPTHS = new Dictionary<string, int>
	{
		{ "ScreenLoadingInitial", 0 },
		{ "ScreenLoading", 0 },
		{ "ScreenIntroVid", 0 },
		{ "ScreenInRoom", 0 },
		{ "ScreenLayerFtue2", 10 },
		{ "ScreenRewardBanner", 20 },
		{ "ScreenLevelComplete", 100 },
		{ "ScreenNommieDiscovered", 100 },
		{ "Screen_BundleOffer", 100 },
		{ "Screen_Chest", 100 },
		{ "Screen_ChestNothingFree", 100 },
		{ "Screen_HatUnlocked", 100 },
		{ "ScreenShop", 100 },
		{ "Screen_PremiumShop", 110 },
		{ "Screen_Customise", 110 },
		{ "Screen_NommieCollect", 110 },
		{ "Screen_GemPurchasePopup", 120 },
		{ "Screen_NoAdvert", 120 },
		{ "ScreenLayer_Darken", 140 },
		{ "Screen_BMSOverlay", 150 },
		{ "Screen_PurchaseSpinner", 200 },
	};

	const int SCREEN_DEPTH_DEFAULT = 100;

	/// <summary>
	/// Screens that never count as the current screen: overlays drawn over another screen.
	/// </summary>
	static readonly string[] SCREEN_LAYERS = { "ScreenLayerFtue2", "ScreenRewardBanner", "ScreenLayer_Darken" };

	public void BuildScreens()
	{
		// The app's start shows the splash picture; the first loading screen hides it.
		SplashScreen.Show();

		BuildCameras();
		BuildScreenFacade();

		foreach (Type type in ScreenTypes())
		{
			AddScreen(type);
		}

		WireHud();
		WireIntroVideo();
		WireDarkenLayer();

		Add<ControllerLocation>(Make("ControllerLocation"));
		Add<ControllerBMS>(Make("ControllerBMS"));

		BuildStartUpSteps();
	}

	/// <summary>
	/// The screen object waits active under the inactive scene until the scene activates, so that it wakes as the
	/// scene's screens do (their singletons are set in Awake); the ScreenFacade then registers it and hides it.
	/// </summary>
	void AddScreen(Type type)
	{
		GameObject go = Make(type.Name, UICanvas.transform, true);
		ScreenBase screen = (ScreenBase)go.AddComponent(type);
		Wire(screen);

		int depth;
		if (!SCREEN_DEPTHS.TryGetValue(type.Name, out depth))
		{
			depth = SCREEN_DEPTH_DEFAULT;
		}
		SerializedFields.Set(screen, "_depth", depth);
		SerializedFields.Set(screen, "_isLayer", SCREEN_LAYERS.Contains(type.Name));
	}

	/// <summary>
	/// Every concrete screen class of the game; base classes of other screens are not screens of their own.
	/// </summary>
	static List<Type> ScreenTypes()
	{
		List<Type> screens = typeof(ScreenBase).Assembly.GetTypes()
			.Where(t => typeof(ScreenBase).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
			.ToList();
		return screens
			.Where(t => !screens.Any(other => other != t && t.IsAssignableFrom(other)))
			.OrderBy(t => t.Name, StringComparer.Ordinal)
			.ToList();
	}

	void BuildCameras()
	{
		GameObject uiCamera = Make("UICamera");
		UICamera = uiCamera.AddComponent<Camera>();
		UICamera.orthographic = true;
		UICamera.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -100.0f);

		GameObject mainCamera = Make("Main Camera");
		mainCamera.AddComponent<Camera>();
	}

	void BuildScreenFacade()
	{
		GameObject facadeObject = Make("ScreenFacade");
		Facade = facadeObject.AddComponent<ScreenFacade>();

		UICanvas = MakeCanvas("UICanvas", facadeObject.transform, 0);
		Canvas secondaryCanvas = MakeCanvas("UICanvasSecondary", facadeObject.transform, 10);

		SerializedFields.Set(Facade, "_uguiMainCanvas", UICanvas);
		SerializedFields.Set(Facade, "_uguiUICamera", UICamera);
		SerializedFields.Set(Facade, "_secondaryCanvas", secondaryCanvas);
	}

	/// <summary>
	/// A screen-space canvas over the whole screen, seen by the UI camera.
	/// </summary>
	Canvas MakeCanvas(string name, Transform parent, int sortingOrder)
	{
		GameObject canvasObject = Make(name, parent, true);
		RectTransform rect = (RectTransform)canvasObject.transform;
		rect.sizeDelta = new Vector2(Screen.width, Screen.height);
		rect.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);

		Canvas canvas = canvasObject.AddComponent<Canvas>();
		canvas.worldCamera = UICamera;
		canvas.sortingOrder = sortingOrder;
		canvasObject.AddComponent<GraphicRaycaster>();
		return canvas;
	}

	/// <summary>
	/// The HUD: its tutorial layer, level label, reward counters and theme images, and its colours (src/Data/ScreenInRoom.json).
	/// </summary>
	void WireHud()
	{
		ScreenInRoom hud = Facade.GetComponentInChildren<ScreenInRoom>(true);
		if (hud == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX_SCREENS + "No ScreenInRoom");
			return;
		}

		ScreenLayerFtue2 ftueLayer = Facade.GetComponentInChildren<ScreenLayerFtue2>(true);
		SerializedFields.Set(hud, "_layers", ftueLayer != null ? new ScreenBase[] { ftueLayer } : new ScreenBase[0]);

		PlaceHudObject(hud, "_levelLabel", new Vector2(0.0f, 850.0f));
		PlaceHudObject(hud, "_rewardTargetCoins", new Vector2(-350.0f, 880.0f));
		PlaceHudObject(hud, "_rewardTargetGems", new Vector2(350.0f, 880.0f));
		PlaceHudObject(hud, "_rewardTargetGoldGift", new Vector2(0.0f, -450.0f));
		PlaceHudObject(hud, "_rewardTargetRegularGift", new Vector2(0.0f, -450.0f));
		PlaceHudObject(hud, "_rewardTargetTimedGift", new Vector2(0.0f, -450.0f));

		Image topBar = Make("ThemeTopBar", hud.transform, true).AddComponent<Image>();
		((RectTransform)topBar.transform).anchoredPosition = new Vector2(0.0f, 900.0f);
		Image bottomBar = Make("ThemeBottomBar", hud.transform, true).AddComponent<Image>();
		((RectTransform)bottomBar.transform).anchoredPosition = new Vector2(0.0f, -900.0f);
		SerializedFields.Set(hud, "_themeImages", new Image[] { topBar, bottomBar });

		ApplyData(hud, "ScreenInRoom");
	}

	void PlaceHudObject(ScreenInRoom hud, string field, Vector2 anchoredPosition)
	{
		RectTransform rect = SerializedFields.Get(hud, field) as RectTransform;
		if (rect != null)
		{
			rect.anchoredPosition = anchoredPosition;
		}
	}

	/// <summary>
	/// The intro's player holds the normal clip; the low-resolution clip is for low fidelity.
	/// </summary>
	void WireIntroVideo()
	{
		ScreenIntroVid intro = Facade.GetComponentInChildren<ScreenIntroVid>(true);
		if (intro == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX_SCREENS + "No ScreenIntroVid");
			return;
		}

		VideoClip normal = new VideoClip("IntroVid", INTRO_VIDEO_SECONDS);
		VideoClip lowRes = new VideoClip("IntroVidLowRes", INTRO_VIDEO_SECONDS);

		SerializedFields.Set(intro, "_vidLowRes", lowRes);

		VideoPlayer player = SerializedFields.Get(intro, "_player") as VideoPlayer;
		if (player != null)
		{
			player.clip = normal;
		}
	}

	/// <summary>
	/// The darken layer: a black image at 60% that fades in 0.3 s, and the watch-ads tutorial hand on it.
	/// </summary>
	void WireDarkenLayer()
	{
		ScreenLayer_Darken darken = Facade.GetComponentInChildren<ScreenLayer_Darken>(true);
		if (darken == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX_SCREENS + "No ScreenLayer_Darken");
			return;
		}

		Image image = SerializedFields.Get(darken, "_darkenImage") as Image;
		if (image != null)
		{
			image.color = new Color(0.0f, 0.0f, 0.0f, 0.6f);
		}
		SerializedFields.Set(darken, "_fadeTime", 0.3f);

		if (SerializedFields.Get(darken, "_ftueWatchAdsHand") as FtueWatchAdsHand == null)
		{
			FtueWatchAdsHand hand = Add<FtueWatchAdsHand>(Make("FtueWatchAdsHand", darken.transform, true));
			hand.gameObject.SetActive(false);
			SerializedFields.Set(darken, "_ftueWatchAdsHand", hand);
		}
	}

	/// <summary>
	/// The scene's start-up steps, run one after another: the first loading screen, the device info, then the
	/// intro video with a cleared history.
	/// </summary>
	void BuildStartUpSteps()
	{
		GameObject steps = Make("Initialisation");

		ScreenFlowInit loading = Add<ScreenFlowInit>(Make("ScreenFlowInit_Loading", steps.transform));
		SerializedFields.Set(loading, "_screenName", "ScreenLoadingInitial");
		SerializedFields.Set(loading, "_doClearHistory", false);

		Add<DeviceInfoFacade>(Make("DeviceInfoFacade", steps.transform));

		ScreenFlowInit intro = Add<ScreenFlowInit>(Make("ScreenFlowInit_Intro", steps.transform));
		SerializedFields.Set(intro, "_screenName", "ScreenIntroVid");
		SerializedFields.Set(intro, "_doClearHistory", true);
	}
}
