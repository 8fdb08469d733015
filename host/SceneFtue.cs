// The tutorial as the Unity scene held it: ControllerFtue with its four modules (their stages and the
// messages are data), the HUD elements the modules point at, the tutorial overlay's message positions
// and text-box animations, and ControllerPlayerLevel.
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
	const int FTUE_MESSAGE_POSITIONS = 6;

	public void BuildFtue()
	{
		GameObject controllerObject = Make("ControllerFtue");
		FtueModBase[] modules = new FtueModBase[]
		{
			new FtueModCustomisation(),
			new FtueModDailyPresent(),
			new FtueModDust(),
			new FtueModFloatingChest(),
		};
		foreach (FtueModBase module in modules)
		{
			ApplyData(module, module.GetType().Name);
		}

		ControllerFtue controller = Add<ControllerFtue>(controllerObject);
		SerializedFields.Set(controller, "_modules", modules);
		ApplyData(controller, "ControllerFtue");
		ApplyData(controller, "FtueMessages");
		BuildFtueHooks(controller);
		BuildFtueOverlay();

		ControllerPlayerLevel playerLevel = Add<ControllerPlayerLevel>(Make("ControllerPlayerLevel"));
		ApplyData(playerLevel, "ControllerPlayerLevel");
	}

	/// <summary>
	/// The HUD's shop button, dust bar and play area, each a HUD object of that name.
	/// </summary>
	void BuildFtueHooks(ControllerFtue controller)
	{
		ScreenInRoom hud = Find<ScreenInRoom>();
		if (hud == null)
		{
			Debug.LogWarning("[SceneFtue] No ScreenInRoom under the canvas; the tutorial points at nothing.");
			return;
		}

		SerializedFields.Set(controller, "_hookShopButton", HudHook(hud, "BtnShop", new Vector2(0f, -800f)));
		SerializedFields.Set(controller, "_hookDust", HudHook(hud, "DustBar", new Vector2(300f, 850f)));
		SerializedFields.Set(controller, "_hookCenterPlayArea", HudHook(hud, "CenterPlayArea", new Vector2(0f, 200f)));
	}

	RectTransform HudHook(ScreenInRoom hud, string name, Vector2 position)
	{
		RectTransform hook = (RectTransform)Make(name, hud.transform, true).transform;
		hook.anchoredPosition = position;
		return hook;
	}

	/// <summary>
	/// The overlay's message positions, top to bottom, its dismiss button, and its text box's open and
	/// close animations.
	/// </summary>
	void BuildFtueOverlay()
	{
		ScreenLayerFtue2 overlay = Find<ScreenLayerFtue2>();
		if (overlay == null)
		{
			Debug.LogWarning("[SceneFtue] No ScreenLayerFtue2 under the canvas; tutorial messages cannot show.");
			return;
		}

		RectTransform[] positions = new RectTransform[FTUE_MESSAGE_POSITIONS];
		for (int i = 0; i < FTUE_MESSAGE_POSITIONS; i++)
		{
			positions[i] = (RectTransform)Make("MsgPos" + i, overlay.transform, true).transform;
			positions[i].anchoredPosition = new Vector2(0f, 750f - i * 300f);
		}
		SerializedFields.Set(overlay, "_messagePositions", positions);

		Button dismiss = (Button)SerializedFields.Get(overlay, "_btnTextDismiss");
		if (dismiss != null)
		{
			dismiss.onClick.AddListener(overlay.OnBtnTextPopUpDismiss);
		}

		Animation textBox = (Animation)SerializedFields.Get(overlay, "_animTextBox");
		if (textBox != null)
		{
			textBox.AddClip(NamedClip("FTUEShowTextBox", 0.3f), "FTUEShowTextBox");
			textBox.AddClip(NamedClip("FTUEHideTextBox", 0.3f), "FTUEHideTextBox");
		}
	}
}
