// The merge board and the shop as the Unity scene held them: the MergeManager with its slots (each
// with its "ImgSlot" image, a GiftAdTimer under the last one), the shop screen's ShopSlots with the
// child objects ShopSlot looks up by name, the discovery screen's tuning and family tree, and the
// monster UI prefabs that ScreenNommieDiscovered loads through Resources.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
	const int MERGE_SLOT_COUNT = 12;
	const int MERGE_SLOT_COLUMNS = 4;
	const float MERGE_SLOT_SPACING = 200f;
	const int FAMILY_SLOT_COUNT = 3;
	const float SHOP_SLOT_SPACING = 260f;

	public void BuildMerge()
	{
		BuildMergeBoard();

		Monster[] monsters = FindMonsters();
		BuildShop(monsters);
		BuildNommieDiscovered();
		BuildMonsterUIPrefabs(monsters);
	}

	void BuildMergeBoard()
	{
		GameObject board = Make("MergeManager", null, true);
		MergeSlot[] slots = new MergeSlot[MERGE_SLOT_COUNT];
		for (int i = 0; i < MERGE_SLOT_COUNT; i++)
		{
			GameObject slotObject = Make("MergeSlot" + i, board.transform, true);
			((RectTransform)slotObject.transform).anchoredPosition = new Vector2(((i % MERGE_SLOT_COLUMNS) - 1.5f) * MERGE_SLOT_SPACING, -(i / MERGE_SLOT_COLUMNS) * MERGE_SLOT_SPACING);
			Make("ImgSlot", slotObject.transform, true).AddComponent<Image>();
			slots[i] = Add<MergeSlot>(slotObject);
		}

		// The gift timer waits switched off under the last slot: starting it marks that slot as a gift.
		GameObject timerObject = Make("GiftAdTimer", slots[MERGE_SLOT_COUNT - 1].transform, true);
		timerObject.SetActive(false);
		Add<GiftAdTimer>(timerObject);

		MergeManager manager = Add<MergeManager>(board);
		SerializedFields.Set(manager, "_mergeSlots", slots);
	}

	void BuildShop(Monster[] monsters)
	{
		ScreenShop shop = Find<ScreenShop>();
		if (shop == null)
		{
			Debug.LogWarning("[SceneMerge] No ScreenShop under the canvas; the shop is not built.");
			return;
		}

		shop._purchaseSlotCoinsSprite = NamedSprite("PurchaseSlotCoins");
		shop._purchaseSlotDustsSprite = NamedSprite("PurchaseSlotDusts");
		shop._purchaseSlotGemsSprite = NamedSprite("PurchaseSlotGems");
		shop._purchaseSlotLockedSprite = NamedSprite("PurchaseSlotLocked");
		shop._purchaseSlotVideoSprite = NamedSprite("PurchaseSlotVideo");

		GameObject list = Make("ShopSlots", shop.transform, true);
		int count = (monsters != null) ? monsters.Length : 0;
		ShopSlot[] shopSlots = new ShopSlot[count];
		for (int i = 0; i < count; i++)
		{
			shopSlots[i] = BuildShopSlot(list.transform, i);
		}
		SerializedFields.Set(shop, "_shopSlots", shopSlots);
	}

	ShopSlot BuildShopSlot(Transform parent, int index)
	{
		GameObject slotObject = Make("ShopSlot" + index, parent, true);
		((RectTransform)slotObject.transform).anchoredPosition = new Vector2(0f, -index * SHOP_SLOT_SPACING);

		Image icon = Make("ImgSlot", slotObject.transform, true).AddComponent<Image>();
		icon.material = new Material(Shader.Find("UI/Default"));

		GameObject buyButton = Make("ImgBuyButton", slotObject.transform, true);
		buyButton.AddComponent<Image>();
		buyButton.AddComponent<CanvasGroup>();
		Button button = buyButton.AddComponent<Button>();
		Make("TextCost", buyButton.transform, true).AddComponent<TextMeshProUGUI>();

		Make("TextMonsterName", slotObject.transform, true).AddComponent<TextMeshProUGUI>();

		GameObject level = Make("ImgMonsterLevel", slotObject.transform, true);
		level.AddComponent<Image>();
		level.AddComponent<Canvas>();
		Make("ImgMonsterLevelFg", level.transform, true).AddComponent<Image>();
		Make("TextMonsterLevel", level.transform, true).AddComponent<TextMeshProUGUI>();

		ShopSlot slot = Add<ShopSlot>(slotObject);
		button.onClick.AddListener(slot.OnBtnPurchase);

		slot._coinSprite = NamedSprite("IconCoin");
		slot._gemSprite = NamedSprite("IconGem");
		slot._dustSprite = NamedSprite("IconDust");
		slot._videoSprite = NamedSprite("IconVideo");
		// The +1 and coins show at once and fade out over the half second the feedback lasts.
		slot._plusOneAlphaCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, 1f), new Keyframe(1f, 0f));
		// The info panel pops slightly past full size before settling.
		SerializedFields.Set(slot, "_animationCurveScale", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f)));
		return slot;
	}

	void BuildNommieDiscovered()
	{
		ScreenNommieDiscovered screen = Find<ScreenNommieDiscovered>();
		if (screen == null)
		{
			Debug.LogWarning("[SceneMerge] No ScreenNommieDiscovered under the canvas; it is not tuned.");
			return;
		}

		ApplyData(screen, "ScreenNommieDiscovered");

		// The two old nommies fly in from the sides, swell, flash and merge in the middle.
		screen._oldMonsterBgAlpha = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.8f, 0f), new Keyframe(1f, 1f));
		screen._oldMonsterXPosition = new AnimationCurve(new Keyframe(0f, 400f), new Keyframe(0.6f, 250f), new Keyframe(1f, 0f));
		screen._oldMonsterXScale = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1f), new Keyframe(0.9f, 1.2f), new Keyframe(1f, 0.6f));
		screen._oldMonsterYScale = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1f), new Keyframe(0.9f, 0.8f), new Keyframe(1f, 1.4f));
		screen._oldMonsterPulseAlpha = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.6f), new Keyframe(1f, 0f));
		screen._oldMonsterPulseScale = AnimationCurve.Linear(0f, 1f, 1f, 2f);
		screen._oldMonsterGlowAlpha = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1f), new Keyframe(1f, 0f));
		// The new nommie overshoots and settles while a flash fades.
		screen._monsterScale = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.6f, 1.2f), new Keyframe(1f, 1f));
		screen._monsterFlash = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		screen._nameStripeScale = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));
		screen._attackXPosition = new AnimationCurve(new Keyframe(0f, 600f), new Keyframe(1f, 150f));

		// The family tree: up to three members, the third with its divider removable.
		Transform familyParent = screen._familyGameObject != null ? screen._familyGameObject.transform : screen.transform;
		FamilyDiscoverSlot[] family = new FamilyDiscoverSlot[FAMILY_SLOT_COUNT];
		for (int i = 0; i < FAMILY_SLOT_COUNT; i++)
		{
			GameObject member = Make("FamilyDiscoverSlot" + i, familyParent, true);
			family[i] = Add<FamilyDiscoverSlot>(member);
		}
		SerializedFields.Set(screen, "_familyDiscoverSlot", family);
		GameObject removable = (GameObject)SerializedFields.Get(screen, "_removableFamilySlot");
		if (removable != null)
		{
			family[FAMILY_SLOT_COUNT - 1].transform.SetParent(removable.transform, false);
		}
	}

	/// <summary>
	/// One UI model per monster, registered under its UI prefab name: a model whose Animator plays
	/// the merge-in and merge-out animations.
	/// </summary>
	void BuildMonsterUIPrefabs(Monster[] monsters)
	{
		if (monsters == null)
		{
			return;
		}

		HashSet<string> registered = new HashSet<string>();
		for (int i = 0; i < monsters.Length; i++)
		{
			string prefabName = monsters[i] != null ? monsters[i]._pPrefabUIName : null;
			if (string.IsNullOrEmpty(prefabName) || !registered.Add(prefabName))
			{
				continue;
			}

			GameObject prefab = new GameObject(prefabName, typeof(RectTransform));
			GameObject model = new GameObject("Model", typeof(RectTransform));
			model.transform.SetParent(prefab.transform, false);
			Animator animator = model.AddComponent<Animator>();
			animator.AddStateClip("MergeAnimation_AN", NamedClip("MergeAnimation_AN", 1.0f));
			animator.AddStateClip("MergeExitAnimation_AN", NamedClip("MergeExitAnimation_AN", 0.5f));
			Resources.Register(prefabName, prefab);

			// The nommie's actor in the play area (MergeManager creates one for each nommie on the board).
			GameObject actor = MakePrefab(monsters[i]._pPrefabName);
			SerializedFields.Set(actor.AddComponent<ActorLogicMonster>(), "_monsterLevel", i);
			Resources.Register(monsters[i]._pPrefabName, actor);
		}
	}

	Monster[] FindMonsters()
	{
		if (Data._monsterData == null || Data._monsterData._pMonsters == null)
		{
			Debug.LogWarning("[SceneMerge] No monster data; the shop has no slots.");
			return null;
		}
		return Data._monsterData._pMonsters;
	}
}
