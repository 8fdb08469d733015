// The scene's environment: ControllerEnviroMill with its six themes, their pieces, the blend pieces, its light and
// character root; ControllerEnvironment with its root, camera root and grid of areas; the season banner's label.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using Zenmetor.DataManagement;

public partial class SceneBuilder
{
	const string DEBUG_LOG_PREFIX_ENVIRONMENT = "[SceneEnvironment] ";

	/// <summary>Pieces each theme has, so a theme that lasts several levels can move one piece out and the next in.</summary>
	const int PIECES_PER_THEME = 2;

	const float BANNER_SLIDE_IN_SECONDS = 0.5f;

	static bool s_environmentLogHooked;

	public void BuildEnvironment()
	{
		// The scene's lighting settings: the themes write sky, equator and ground colours, which need trilight ambient.
		RenderSettings.ambientMode = AmbientMode.Trilight;

		// The mill's statics start as a fresh app has them: no pause, and no listeners left by the objects of an earlier
		// scene (ControllerWaves drops its own only once a move completes). Every listener subscribes in Start or later.
		ControllerEnviroMill._pIsPausingLevelTransition = false;
		ControllerEnviroMill._OnSceneChangeChosen = null;
		ControllerEnviroMill._OnSceneChangeComplete = null;

		BuildEnviroMill();
		BuildEnvironmentGrid();
		WireRewardBanner();
	}

	void BuildEnviroMill()
	{
		GameObject millObj = Make("ControllerEnviroMill");
		ControllerEnviroMill mill = millObj.AddComponent<ControllerEnviroMill>();

		// The theme values (levels in the cycle, lighting) as the scene held them, in enum order.
		ApplyData(mill, "EnviroThemes");

		Light light = Make("Light", millObj.transform).AddComponent<Light>();
		SerializedFields.Set(mill, "_light", light);

		// Found by name in Awake.
		Make("CharacterRoot", millObj.transform);

		List<EnvironmentTheme> themes = (List<EnvironmentTheme>)SerializedFields.Get(mill, "_themes");
		for (int i = 0; i < themes.Count; i++)
		{
			string themeName = themes[i]._pTheme.ToString();
			List<GameObject> pieces = new List<GameObject>();
			for (int p = 0; p < PIECES_PER_THEME; p++)
			{
				GameObject piece = Make(themeName + "_Piece" + (p + 1), millObj.transform);
				Make("Totem", piece.transform);
				GameObject characters = Make("Characters", piece.transform);
				Make(themeName + "_Critter" + (p + 1), characters.transform);
				piece.SetActive(false);
				pieces.Add(piece);
			}
			SerializedFields.Set(themes[i], "_pieces", pieces);
		}

		List<GameObject> blends = new List<GameObject>();
		foreach (eEnviroBlends blend in Enum.GetValues(typeof(eEnviroBlends)))
		{
			GameObject blendObj = Make("Blend_" + blend, millObj.transform);
			blendObj.SetActive(false);
			blends.Add(blendObj);
		}
		SerializedFields.Set(mill, "_blends", blends);
	}

	void BuildEnvironmentGrid()
	{
		GameObject envObj = Make("ControllerEnvironment");
		ControllerEnvironment env = envObj.AddComponent<ControllerEnvironment>();
		ApplyData(env, "EnvironmentGrid");

		// The root carries one area per grid cell; moving the root by minus an area's offset brings that area to the centre.
		Transform root = Make("EnvironmentRoot", envObj.transform).transform;
		for (int x = 0; x < env._numAreasWide; x++)
		{
			for (int y = 0; y < env._numAreasDeep; y++)
			{
				GameObject area = Make("Area_" + x + "_" + y, root);
				area.transform.localPosition = new Vector3(x * env._areaSquareSize, 0f, y * env._areaSquareSize);
			}
		}
		env._environmentRoot = root;
		env._cameraRoot = Make("CameraRoot", envObj.transform).transform;

		// Nothing in the game listens to the grid walk's events; the host reports them, as the scene's debug view did.
		if (!s_environmentLogHooked)
		{
			s_environmentLogHooked = true;
			ControllerEnvironment._OnSceneChangeChosen += delegate (Vector3 offset)
			{
				Debug.Log(DEBUG_LOG_PREFIX_ENVIRONMENT + "Environment change chosen, offset " + offset);
			};
			ControllerEnvironment._OnSceneChangeComplete += delegate ()
			{
				ControllerEnvironment current = ControllerEnvironment._pInstance;
				Debug.Log(DEBUG_LOG_PREFIX_ENVIRONMENT + "Environment change complete, root at "
					+ (current != null && current._environmentRoot != null ? current._environmentRoot.position.ToString() : "(none)"));
			};
		}
	}

	/// <summary>The season banner's label needs a text for MirevexNGUILocalize to write to; the banner's clips give the slide-ins a length.</summary>
	void WireRewardBanner()
	{
		ScreenRewardBanner banner = Find<ScreenRewardBanner>();
		if (banner == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX_ENVIRONMENT + "No ScreenRewardBanner under the canvas");
			return;
		}

		MirevexNGUILocalize label = (MirevexNGUILocalize)SerializedFields.Get(banner, "_txtEnviroThemeName");
		if (label.GetComponent<TMP_Text>() == null)
		{
			label.gameObject.AddComponent<TextMeshProUGUI>();
		}

		// The label sits on the environment banner's overlay, as in the scene.
		GameObject enviroOverlay = (GameObject)SerializedFields.Get(banner, "_transEnviroOverlay");
		if (enviroOverlay != null && label.transform.parent == banner.transform)
		{
			label.transform.SetParent(enviroOverlay.transform, false);
		}

		SetClip((Animation)SerializedFields.Get(banner, "_slideInGoldUI"), "SlideInGold", BANNER_SLIDE_IN_SECONDS);
		SetClip((Animation)SerializedFields.Get(banner, "_slideInBuffUI"), "SlideInBuff", BANNER_SLIDE_IN_SECONDS);
		SetClip((Animation)SerializedFields.Get(banner, "_slideInFastGiftsUI"), "SlideInFastGifts", BANNER_SLIDE_IN_SECONDS);
		SetClip((Animation)SerializedFields.Get(banner, "_slideInEnviroUI"), "SlideInEnviro", BANNER_SLIDE_IN_SECONDS);
	}
}
