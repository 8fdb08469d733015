// The floating chest: TreasureChestController, the watch-ads tutorial, the "TreasureChest" prefab that CreateActor makes
// (actor logic, spawn move, drop/open/sink clips with their animation events, opening sparkle) and the chest popup's
// scene values that the auto-wire does not give (texts, sprites, curves, shines, buttons, button clips).
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
	const string DEBUG_LOG_PREFIX_CHEST = "[SceneChest] ";

	const string CHEST_PREFAB = "TreasureChest";

	const float CHEST_CLIP_DROP_SECONDS = 0.8f;
	/// <summary>When in the drop clip the chest touches the ground.</summary>
	const float CHEST_EVENT_LANDED_SECONDS = 0.6f;
	const float CHEST_CLIP_OPEN_SECONDS = 0.7f;
	/// <summary>When in the open clip the lid is up and the sparkle plays.</summary>
	const float CHEST_EVENT_SPARKLE_SECONDS = 0.3f;
	const float CHEST_CLIP_SINK_SECONDS = 1.0f;
	const float BUTTON_CLIP_SECONDS = 0.3f;

	public void BuildChest()
	{
		Add<TreasureChestController>(Make("TreasureChestController"));
		Add<FtueWatchAds>(Make("FtueWatchAds"));

		BuildChestPrefab();
		WireChestNothingFree();
	}

	void BuildChestPrefab()
	{
		// Registering makes it a prefab, and CreateActor makes active copies.
		GameObject chest = MakePrefab(CHEST_PREFAB);

		Animation animation = chest.AddComponent<Animation>();
		AnimationClip drop = NamedClip("ChestDrop", CHEST_CLIP_DROP_SECONDS, "OnDroppedToGround", CHEST_EVENT_LANDED_SECONDS);
		AnimationClip open = NamedClip("ChestOpen", CHEST_CLIP_OPEN_SECONDS, "TriggerThisPFX", CHEST_EVENT_SPARKLE_SECONDS);
		AnimationClip sink = NamedClip("ChestSink", CHEST_CLIP_SINK_SECONDS);
		animation.AddClip(drop, drop.name);
		animation.AddClip(open, open.name);
		animation.AddClip(sink, sink.name);

		ActorLogicChest logic = chest.AddComponent<ActorLogicChest>();
		MoveChestSpawn move = chest.AddComponent<MoveChestSpawn>();
		chest.AddComponent<TreasureChestAnimEvents>();

		TriggerPFX trigger = chest.AddComponent<TriggerPFX>();
		trigger.PFXToTrigger = Make("OpenSparkle", chest.transform).AddComponent<ParticleSystem>();

		GameObject visual = Make("Visual", chest.transform);
		ActorVisualChest actorVisual = visual.AddComponent<ActorVisualChest>();
		SerializedFields.Set(actorVisual, "_fxRewardClaimed", Make("RewardBurst", visual.transform).AddComponent<ParticleSystem>());

		GameObject target = Make("Target", chest.transform);
		target.transform.localPosition = new Vector3(0.0f, 50.0f, 0.0f);

		GameObject bubble = Make("ThoughtBubble", chest.transform);
		bubble.transform.localPosition = new Vector3(0.0f, 150.0f, 0.0f);
		bubble.AddComponent<ThoughtBubble>();

		SerializedFields.Set(logic, "_animation", animation);
		SerializedFields.Set(logic, "_clipDrop", drop);
		SerializedFields.Set(logic, "_clipOpen", open);
		SerializedFields.Set(logic, "_clipSink", sink);
		SerializedFields.Set(logic, "_actorVisualChest", actorVisual);
		SerializedFields.Set(logic, "_targetTrans", target.transform);
		SerializedFields.Set(logic, "_moveChestSpawn", move);

		Resources.Register(CHEST_PREFAB, chest);
	}

	/// <summary>
	/// The chest popup as the scene held it: its texts, the reward sprites, the entry curves (src/Data/Screen_ChestNothingFree.json),
	/// the shines on its buttons, the buttons' presses and their clips.
	/// </summary>
	void WireChestNothingFree()
	{
		Screen_ChestNothingFree screen = Find<Screen_ChestNothingFree>();
		if (screen == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX_CHEST + "No Screen_ChestNothingFree under the canvas");
			return;
		}

		ApplyData(screen, "Screen_ChestNothingFree");

		foreach (string field in new string[] { "_gemButtonText", "_itemAmountText", "_crateStarText", "_bannerTextText", "_closeText", "_VideoTextWatch" })
		{
			if (SerializedFields.Get(screen, field) as TMP_Text == null)
			{
				SerializedFields.Set(screen, field, Make(field, screen.transform, true).AddComponent<TextMeshProUGUI>());
			}
		}

		SetSprite(screen, "_gemsSprite", "ChestRewardGems");
		SetSprite(screen, "_coinsSprite", "ChestRewardCoins");
		SetSprite(screen, "_dustSprite", "ChestRewardDust");
		SetSprite(screen, "_cratesSprite", "ChestRewardCrates");
		SetSprite(screen, "_gemsRays1", "RaysGems1");
		SetSprite(screen, "_gemsRays2", "RaysGems2");
		SetSprite(screen, "_goldRays1", "RaysGold1");
		SetSprite(screen, "_goldRays2", "RaysGold2");
		SetSprite(screen, "_goldenRays1", "RaysGolden1");
		SetSprite(screen, "_goldenRays2", "RaysGolden2");
		SetSprite(screen, "_gemsGlow", "GlowGems");
		SetSprite(screen, "_goldGlow", "GlowGold");
		SetSprite(screen, "_goldenGlow", "GlowGolden");

		GameObject videoButton = SerializedFields.Get(screen, "_gameObjectVideoButton") as GameObject;
		GameObject gemsButton = SerializedFields.Get(screen, "_gameObjectGemsButton") as GameObject;

		// The buttons as the popup held them: each button inside its fading group (hiding the group hides the button),
		// the watch-video press and its "free" / "watch" faces on the video button.
		SetParent(gemsButton, SerializedFields.Get(screen, "_btnGemsCanvasGroup") as Component);
		SetParent(videoButton, SerializedFields.Get(screen, "_videoButtonCanvas") as Component);
		if (videoButton != null)
		{
			foreach (string field in new string[] { "_watchVideoButton", "_adFreeObj", "_adWatchObj" })
			{
				object part = SerializedFields.Get(screen, field);
				GameObject partObject = part is Component component ? component.gameObject : part as GameObject;
				if (partObject != null)
				{
					partObject.transform.SetParent(videoButton.transform, false);
				}
			}
		}
		SetShine(screen, "_btnVideoShine", videoButton != null ? videoButton.transform : screen.transform);
		SetShine(screen, "_btnGemsShine", gemsButton != null ? gemsButton.transform : screen.transform);

		foreach (string field in new string[] { "_btnVideoAnim", "_btnGemsAnim", "_btnCollectAnim" })
		{
			SetClip(SerializedFields.Get(screen, field) as Animation, field.TrimStart('_') + "Press", BUTTON_CLIP_SECONDS);
		}

		// The buttons' presses, as the scene's OnClick lists held them.
		Button watch = SerializedFields.Get(screen, "_watchVideoButton") as Button;
		if (watch != null)
		{
			watch.onClick.AddListener(screen.OnVideoAdPressed);
		}
		AddPress(gemsButton, screen.OnGemsPressed);
		AddPress(SerializedFields.Get(screen, "_gameObjectCollectButton") as GameObject, screen.OnCollectPressed);
		AddPress(SerializedFields.Get(screen, "_gameObjectDriectCollectButton") as GameObject, screen.OnDirectCollectPress);
		AddPress(SerializedFields.Get(screen, "_gameObjectCloseText") as GameObject, screen.OnClosePressed);
	}

	static void SetParent(GameObject child, Component parent)
	{
		if (child != null && parent != null && parent.gameObject != child)
		{
			child.transform.SetParent(parent.transform, false);
		}
	}

	static void SetSprite(object target, string field, string spriteName)
	{
		SerializedFields.Set(target, field, NamedSprite(spriteName));
	}

	void SetShine(Screen_ChestNothingFree screen, string field, Transform button)
	{
		SerializedFields.Set(screen, field, Make(field, button, true).AddComponent<ShineController>());
	}

	static void AddPress(GameObject buttonObject, UnityEngine.Events.UnityAction press)
	{
		if (buttonObject == null)
		{
			return;
		}
		Button button = buttonObject.GetComponent<Button>();
		if (button == null)
		{
			button = buttonObject.AddComponent<Button>();
		}
		button.onClick.AddListener(press);
	}
}
