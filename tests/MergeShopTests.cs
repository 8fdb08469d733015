/*
 * Checks the nommie shop, the merge board and the screens tied to them, using GameRun commands.
 * Slots and Shop read the serialized merge and shop slots, and State names a shop slot's state.
 * Tests compare board levels, prices, currencies and slot states after purchases, merges and
 * restarts. Coin figures start from 50 coins. NO_FRUIT keeps fruit gold out of those totals.
 */
using Facades;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MergeShopTests
{
	/// <summary>
	/// _pLevel is -1 on an empty merge slot, as the merge test's expected arrays show.
	/// </summary>
	static MergeSlot[] Slots(GameRun run) { return run.Get<MergeSlot[]>("_mergeSlots", MergeManager._pInstance); }
	static ShopSlot[] Shop(GameRun run) { return run.Get<ShopSlot[]>("_shopSlots", ScreenShop._pInstance); }
	static string State(GameRun run, int i) { return run.Get<ShopSlot.eShopSlotState>("_shopSlotState", Shop(run)[i]).ToString(); }
	// Sent before the first frame: the level gets no fruit, so the nommies placed eat nothing and coins change only by the shop.
	const string NO_FRUIT = "call GameFeaturePermissions.SetPermission SPAWN_FRUIT false";

	[Fact]
	public void ShopCoinPurchasePlacesNommieAndPays()
	{
		using (GameRun run = new GameRun())
		{
			int bought = -1;
			// The static callback records the bought slot's index and is cleared again after the
			// checks.
			ShopSlot._OnNomShopPurchaseCoins = i => bought = i;
			run.Do(NO_FRUIT, "wait 20", "show ScreenShop", "wait 0.5");
			// On a new save, the first two slots are bought with coins and the third is locked.
			Assert.Equal("COIN_PURCHASE", State(run, 0));
			Assert.Equal("COIN_PURCHASE", State(run, 1));
			Assert.Equal("LOCKED", State(run, 2));
			Assert.Equal("Sproutling", run.Text("_nameText", Shop(run)[0]));
			Assert.Equal("1", run.Text("_monsterLevelText", Shop(run)[0]));
			Assert.Contains("8", run.Text("_costText", Shop(run)[0]));
			// A locked slot hides the nommie's name.
			Assert.Equal("?????", run.Text("_nameText", Shop(run)[2]));
			string where = run.Do("call ShopSlot[0].OnBtnPurchase", "wait 0.1", "where");
			// 50 coins minus the cost of 8 leaves 42.
			Assert.Contains("coins=42", where);
			Assert.Equal(0, bought);
			// The bought nommie sits in merge slot 0 at level 0, which also becomes the highest
			// level seen.
			Assert.Equal(0, Slots(run)[0]._pLevel);
			Assert.Equal(0, ControllerLevel._pHighestMonsterIndexSeen);
			// Right after the purchase, slot 0 cannot be bought.
			Assert.Equal("NON_PURCHASABLE", State(run, 0));
			ShopSlot._OnNomShopPurchaseCoins = null;
			Assert.DoesNotContain("Exception", run.Log);
		}
	}

	[Fact]
	public void TooFewCoinsChangesNothingAndEachPurchaseRaisesThePrice()
	{
		using (GameRun run = new GameRun())
		{
			// Buying slot 0 for 8 and then slot 1 leaves 2 coins.
			run.Do(NO_FRUIT, "wait 20", "show ScreenShop", "wait 0.5", "call ShopSlot[0].OnBtnPurchase", "wait 0.1",
				"call ShopSlot[1].OnBtnPurchase", "wait 0.1");
			Assert.Equal("COIN_PURCHASE", State(run, 0));
			string where = run.Do("call ShopSlot[0].OnBtnPurchase", "wait 0.1", "where");
			// The refused purchase logs the raised cost of 9 against the balance of 2.
			Assert.Contains("currency_lacking_soft {currency=coins, cost=9, balance=2", run.Log);
			Assert.Contains("coins=2 ", where);
			// The refused purchase places nothing in the next free merge slot.
			Assert.Equal(MergeSlot.eMergeSlotState.EMPTY, Slots(run)[2]._state);
			// The board and the raised price are kept over a restart.
			run.Restart();
			where = run.Do(NO_FRUIT, "wait 20", "call ControllerCurrency.CoinsAdd 10 GAMEPLAY FREE", "show ScreenShop", "wait 0.5", "call ShopSlot[0].OnBtnPurchase", "wait 0.1", "where");
			Assert.Equal(1, Slots(run)[1]._pLevel);
			Assert.Contains("coins=3 ", where);
			Assert.Equal(0, Slots(run)[2]._pLevel);
			Assert.DoesNotContain("Exception", run.Log);
		}
	}

	[Fact]
	public void ShopStatesFollowProgressAndVideoDustGemPathsWork()
	{
		using (GameRun run = new GameRun())
		{
			// The level-3 reward raises progress, which sets the expected state of each of the
			// first seven shop slots.
			run.Do("wait 20", "call MergeManager.ShopRewardNom 3", "show ScreenShop", "wait 0.5");
			string[] states = { "COIN_PURCHASE", "COIN_PURCHASE", "FREE_VIDEO", "NON_PURCHASABLE", "DUST_PURCHASE", "GEM_PURCHASE", "LOCKED" };
			for (int i = 0; i < states.Length; i++)
			{
				Assert.Equal(states[i], State(run, i));
			}
			// A video gives the nommie, shows it and starts the video cool-down.
			string where = run.Do("call ShopSlot[2].OnBtnPurchase", "wait 0.5", "where");
			Assert.Contains("screen=Screen_NommieCollect", where);
			// The video nommie lands in merge slot 1 at level 2, and slot 2 then shows as a coin
			// purchase.
			Assert.Equal(2, Slots(run)[1]._pLevel);
			Assert.Equal("COIN_PURCHASE", State(run, 2));
			// Too little dust: nothing is placed.
			run.Do("call Screen_NommieCollect.BtnContinue", "wait 1", "call ShopSlot[4].OnBtnPurchase", "wait 0.1");
			Assert.Equal(MergeSlot.eMergeSlotState.EMPTY, Slots(run)[2]._state);
			where = run.Do("call ShopSlot[5].OnBtnPurchase", "wait 0.1", "where");
			Assert.Contains("gems=8 ", where);
			Assert.Equal(5, Slots(run)[2]._pLevel);
			// Level 7 costs 25 gems: too few opens the premium shop.
			Assert.Equal("GEM_PURCHASE", State(run, 7));
			where = run.Do("call ShopSlot[7].OnBtnPurchase", "wait 0.5", "where");
			Assert.Contains("screen=Screen_PremiumShop", where);
			Assert.Contains("gems=8 ", where);
			Assert.DoesNotContain("Exception", run.Log);
		}
	}

	[Fact]
	public void FullBoardShowsNoSlotsAndInfoOpensOnlyForSeenLevels()
	{
		using (GameRun run = new GameRun())
		{
			run.Do(NO_FRUIT, "wait 20");
			for (int i = 0; i < 12; i++)
			{
				// i / 11 is 0 for the first eleven rewards and 1 for the last, so all 12 merge
				// slots fill and the highest level seen is 1.
				run.Do("call MergeManager.ShopRewardNom " + (i / 11));
			}
			string where = run.Do("show ScreenShop", "wait 0.5", "call ShopSlot[0].OnBtnPurchase", "wait 0.1", "where");
			Assert.Contains("[ScreenShop] No free merge slot: No free space!", run.Log);
			// With the board full, the purchase is refused and the coins stay at 50.
			Assert.Contains("coins=50 ", where);
			Assert.True(run.Get<GameObject>("_noSlotsPanel", ScreenShop._pInstance).activeSelf);
			// The no-slots panel hides again within 2.5 seconds.
			run.Do("wait 2.5");
			Assert.False(run.Get<GameObject>("_noSlotsPanel", ScreenShop._pInstance).activeSelf);
			// Info opens only for levels 1..highest seen (1 here).
			run.Do("call ShopSlot[0].OnBtnInfo", "call ShopSlot[1].OnBtnInfo", "call ShopSlot[2].OnBtnInfo", "wait 0.5");
			// Of the first three slots, only the info panel at index 1 opens.
			float[] alpha = { 0f, 1f, 0f };
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(alpha[i], run.Get<CanvasGroup>("_canvasGroupInfo", Shop(run)[i]).alpha);
			}
			Assert.DoesNotContain("Exception", run.Log);
		}
	}

	[Fact]
	public void MergeReminderPulsesAPairAfterTheDelayThenRepeatedly()
	{
		using (GameRun run = new GameRun())
		{
			// A single nommie never pulses, even after 9 seconds.
			run.Do("wait 20", "call MergeManager.ShopRewardNom 0", "wait 9");
			Assert.DoesNotContain("shine pulse", run.Log);
			// The second level-0 nommie starts the reminder; nothing pulses at 7.8 seconds, and a
			// pulse shows by 8.2 seconds.
			run.Do("call MergeManager.ShopRewardNom 0", "wait 7.8");
			Assert.DoesNotContain("shine pulse", run.Log);
			run.Do("wait 0.4");
			Assert.Contains("MergeSlot0 shine pulse", run.Log);
			run.Do("wait 4");
			// Four seconds later slot 1 has pulsed twice, so the reminder repeats.
			Assert.Equal(2, run.Count("MergeSlot1 shine pulse"));
			Assert.DoesNotContain("Exception", run.Log);
		}
	}

	[Fact]
	public void MergeReminderPulsesTheHighestPairOnlyAndRestartsWhenItChanges()
	{
		using (GameRun run = new GameRun())
		{
			// Adding the level-1 pair 5 seconds after the level-0 pair restarts the wait, so
			// nothing pulses 7.8 seconds after it.
			run.Do("wait 20", "call MergeManager.ShopRewardNom 0", "call MergeManager.ShopRewardNom 0", "wait 5",
				"call MergeManager.ShopRewardNom 1", "call MergeManager.ShopRewardNom 1", "wait 7.8");
			Assert.DoesNotContain("shine pulse", run.Log);
			run.Do("wait 0.4");
			// Only the level-1 pair in slots 2 and 3 pulses; the level-0 pair does not.
			Assert.Contains("MergeSlot2 shine pulse (nommie level 1)", run.Log);
			Assert.Contains("MergeSlot3 shine pulse", run.Log);
			Assert.DoesNotContain("MergeSlot0 shine pulse", run.Log);
			Assert.DoesNotContain("Exception", run.Log);
		}
	}

	[Fact]
	public void GiftTimerMarksTheSlotWaitsTheDropFillsThenStops()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20", "call GiftAdTimer.StartTimer 10 2", "wait 1.9");
			GiftAdTimer timer = Object.FindObjectOfType<GiftAdTimer>();
			Image fill = run.Get<Image>("_fill", timer);
			// After 1.9 seconds the last merge slot is marked as a gift, and the fill has not
			// started.
			Assert.Equal(MergeSlot.eMergeSlotState.GIFT, Slots(run)[11]._state);
			Assert.Equal(0f, fill.fillAmount);
			run.Do("wait 4");
			// About four seconds later the fill is half done, and after 4.2 more seconds it is
			// full.
			Assert.InRange(fill.fillAmount, 0.48f, 0.52f);
			run.Do("wait 4.2");
			Assert.True(fill.fillAmount >= 1f);
			run.Do("wait 30");
			// After 30 more seconds the timer has stopped and its scale on x is back to zero.
			Assert.False(run.Get<bool>("_isRunning", timer));
			Assert.Equal(0f, run.Get<RectTransform>("_timerRect", timer).localScale.x, 3);
			Assert.DoesNotContain("Exception", run.Log);
		}
	}

	[Fact]
	public void NommieDiscoveredShowsTheLevelAnimatesAndContinueCloses()
	{
		using (GameRun run = new GameRun())
		{
			// The discovered screen is given level index 2, which it shows as level 3 with the
			// next icon for index 3.
			run.Do("wait 20", "set ScreenNommieDiscovered._pLevel 2", "show ScreenNommieDiscovered", "wait 1.5");
			ScreenNommieDiscovered s = ScreenNommieDiscovered._pInstance;
			GameData data = GameData._pInstance;
			Assert.Equal("Sproutasaurus", s._textMonsterName.text);
			Assert.Equal("An ancient sprout that munches whole orchards.", s._textMonsterDescription.text);
			Assert.Equal("3", s._textMonsterLevel.text);
			Assert.Equal(data.GetMonsterColour(2), s._imageMonsterLevelFg.color);
			Assert.Equal(data.GetMonsterIconSprite(3), s._imageMonsterNext.sprite);
			// The slider shows attack strength at index 2 as a share of the maximum attack
			// strength.
			Assert.Equal(data.GetMonsterAttackStrength(2) / (float)data.GetMonsterMaxAttackStrength(), s._sliderAttack.value, 4);
			Assert.True(s._transMonster.Find("Nommie03_UI(Clone)").gameObject.activeSelf);
			Assert.Contains("Family member level 3: NEW_DISCOVERY", run.Log);
			string where = run.Do("call ScreenNommieDiscovered.BtnContinue", "wait 0.5", "where");
			// Half a second after Continue the screen is still open; one more second returns to
			// the room and logs the interstitial.
			Assert.Contains("screen=ScreenNommieDiscovered", where);
			where = run.Do("wait 1", "where");
			Assert.Contains("screen=ScreenInRoom", where);
			Assert.Contains("interstitial_watched {trigger=popup_closed, location=monster_unlock}", run.Log);
			Assert.DoesNotContain("Exception", run.Log);
		}
	}
	[Fact]
	public void TwoNommiesOfALevelMergeIntoTheNextAndANewLevelOpensTheDiscoveredScreen()
	{
		using (GameRun run = new GameRun())
		{
			// The four level-0 nommies fill slots 0 to 3, and after 10 seconds a pair pulses.
			run.Do(NO_FRUIT, "wait 20", "call ScreenInRoom.OnShopButtonPressed");
			for (int i = 0; i < 4; i++) run.Do("call ShopSlot[0].OnBtnPurchase");
			run.Do("call ScreenShop.BtnExit", "wait 10");
			Assert.Contains("MergeSlot0 shine pulse (nommie level 0)", run.Log);
			// Merging slot 0 into slot 1 empties slot 0, makes a level-1 nommie in slot 1 and
			// opens the discovered screen for the new level.
			run.Do("call MergeManager.MergeNommies 0 1", "wait 1.5");
			Assert.Equal(MergeSlot.eMergeSlotState.EMPTY, Slots(run)[0]._state);
			Assert.Equal(1, Slots(run)[1]._pLevel);
			Assert.Contains("screen=ScreenNommieDiscovered", run.Do("where"));
			Assert.Equal("2", ScreenNommieDiscovered._pInstance._textMonsterLevel.text);
			Assert.Contains("screen=ScreenInRoom", run.Do("call ScreenNommieDiscovered.BtnContinue", "wait 2", "where"));
			// Refused: an empty slot, the same slot twice, two different levels.
			run.Do("call MergeManager.MergeNommies 0 1", "call MergeManager.MergeNommies 1 1", "call MergeManager.MergeNommies 1 2");
			// The refused merges leave the board as it was.
			Assert.Equal(new[] { -1, 1, 0, 0 }, Slots(run).Take(4).Select(slot => slot._pLevel));
			// A second level 1 is no discovery; the two level 1s give level 2, which is.
			run.Do("call MergeManager.MergeNommies 2 3", "wait 1.5");
			Assert.Equal(1, run.Count("Show ScreenNommieDiscovered"));
			run.Do("call MergeManager.MergeNommies 1 3", "wait 1.5");
			Assert.Equal(2, run.Count("Show ScreenNommieDiscovered"));
			Assert.Equal(2, Slots(run)[3]._pLevel);
			// Only the single level-2 nommie is left, so the squad has one member.
			Assert.Equal(1, SquadController._pSquadMonster._pNumMembers);
			// The log length marks where to check that no pulse follows once no pair remains.
			int mark = run.Log.Length;
			run.Do("call ScreenNommieDiscovered.BtnContinue", "wait 10");
			Assert.DoesNotContain("shine pulse", run.Log.Substring(mark));
			run.Restart();
			// After the restart, the two level-11 nommies fill the empty slots 0 and 1, and
			// merging them leaves the board unchanged.
			run.Do(NO_FRUIT, "wait 20", "call MergeManager.ShopRewardNom 11", "call MergeManager.ShopRewardNom 11", "call MergeManager.MergeNommies 0 1");
			Assert.Equal(new[] { 11, 11, -1, 2 }, Slots(run).Take(4).Select(slot => slot._pLevel));
		}
	}
}
