/*
 * Exercises reward and purchase flows end to end by driving a GameRun with script lines (wait,
 * set, call, show, back, where) and then checking the returned "where" summary, the accumulated
 * log, and private UI fields read by name. The shared Boss script and the Goals, On, Sprite and
 * Paid helpers are reused across tests. Purchases fail unless Paid switches PurchaseFacade into
 * paying mode, so each buy test asserts either the failure path or the granted currency. Every
 * test builds its own GameRun inside a using block.
 */
using System;
using System.Linq;
using MirevexEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardTests
{
	/// <summary>
	/// Setting bosses to every level makes the next summon legal; SUMMON, wait 8, KILL, wait 2
	/// takes a fresh run from the room to whichever reward screen the kill opens.
	/// </summary>
	static readonly string[] Boss = { "set GameData._bossesEveryXLevel 1", "debug \"BOSS CONTROL\" SUMMON", "wait 8", "debug \"BOSS CONTROL\" KILL", "wait 2" };

	/// <summary>
	/// Looks up the named field on o through run.Get and reports whether that GameObject is active
	/// itself; a parent being inactive does not change the result.
	/// </summary>
	static bool On(GameRun run, object o, string f) { return run.Get<GameObject>(f, o).activeSelf; }
	static string Sprite(GameRun run, object o, string f) { return run.Get<Image>(f, o).sprite.name; }

	/// <summary>
	/// Builds a compact goal signature such as "d0,d1" or "a7,a8": each active slot gives d for
	/// daily or a for achievement, followed by its index, in slot-array order. An empty string
	/// means no slot is active.
	/// </summary>
	static string Goals(GameRun run)
	{
		return string.Join(",", run.Get<DailyGoalsSlot[]>("_dailyGoalsSlots", ScreenLevelComplete._pInstance)
			.Where(s => s.gameObject.activeSelf).Select(s => (s._pIsDaily ? "d" : "a") + s._pIndex));
	}

	/// <summary>
	/// The finally block turns paying mode off even if a script line throws, so the global facade
	/// does not leak paid purchases into later tests.
	/// </summary>
	static void Paid(GameRun run, params string[] lines)
	{
		PurchaseFacade._pInstance.SetPaysForTests(true);
		try { run.Do(lines); }
		finally { PurchaseFacade._pInstance.SetPaysForTests(false); }
	}

	[Fact]
	public void LevelEndOpensLevelCompleteWithTitleAndGoalsAndExitStartsNextLevel()
	{
		using (GameRun run = new GameRun())
		{
			// Forcing the kill counter to 99 and waiting one second lets the next kill end level
			// 1.
			run.Do("wait 20", "set ControllerWaves._numEnemiesKilledInLevel 99", "wait 1");
			Assert.Contains("screen=ScreenLevelComplete level=1", run.Do("where"));
			Assert.Equal("Level 1 Complete!", run.Text("_textBanner", ScreenLevelComplete._pInstance));
			// Both daily slots are shown, and the first one is the defeat-enemies daily whose text
			// is checked next.
			Assert.Equal("d0,d1", Goals(run));
			Assert.Equal("Defeat 100 enemies today", run.Text("_goalText", UnityEngine.Object.FindObjectOfType<DailyGoalsSlot>()));
			// Exiting plays a stage_complete interstitial before EndFlow and moves the run to
			// level 2.
			run.Do("call ScreenLevelComplete.onBtnExit", "wait 3");
			Assert.Contains("interstitial_watched {trigger=stage_complete", run.Log);
			Assert.Contains("EndFlow ScreenLevelComplete", run.Log);
			Assert.Contains("screen=ScreenInRoom level=2", run.Do("where"));
		}
	}

	[Fact]
	public void GoalsAreUnclaimedDailiesThenNearestAvailableAchievementsElseKeepPlaying()
	{
		using (GameRun run = new GameRun())
		{
			string end = "call ControllerWaves.EndLevel", lvl = "call ControllerLevel.IncrementLevel";
			// Pushing the boss interval to 1000 keeps bosses out while levels are skipped; the two
			// AddProgress calls complete both dailies so they can be claimed on the first complete
			// screen.
			run.Do("wait 20", "set GameData._bossesEveryXLevel 1000", "call ControllerDailyMissions.AddProgress KILL_ENEMIES 100",
				"call ControllerDailyMissions.AddProgress BUY_NOMMIES 10", end, "call DailyGoalsSlot[0].OnClaimBtn", "call DailyGoalsSlot[1].OnClaimBtn");
			// Starting from 50 coins, claiming the two dailies brings the total to 2550.
			Assert.Contains("coins=2550", run.Do("where"));
			// level 4: reach-10 is 0.4 done; reach-50 waits for it, so defeat-50 (none yet) comes second
			run.Do("back", "wait 3", lvl, lvl, end);
			Assert.Equal("a7,a0", Goals(run));
			// Five more increments reach the level where achievement 8 replaces achievement 0 as
			// the second goal.
			run.Do("back", "wait 3", lvl, lvl, lvl, lvl, lvl, end);
			Assert.Equal("a7,a8", Goals(run));
			// Claiming slot 0 takes a7, so a8 moves up and a0 fills the second slot; coins go from
			// 2550 to 4550 across this step.
			run.Do("call DailyGoalsSlot[0].OnClaimBtn", "back", "wait 3", end);
			Assert.Equal("a8,a0", Goals(run));
			Assert.Contains("coins=4550", run.Do("where"));
			// Marking indices 0 to 9 claimed in PlayerPrefs leaves nothing to offer, so the next
			// complete screen hides the goals panel and shows the keep-playing text.
			for (int i = 0; i < 10; i++) PlayerPrefs.SetInt("CACH_CLAIMED_" + i, 1);
			run.Do("back", "wait 3", end);
			Assert.Equal("", Goals(run));
			Assert.False(On(run, ScreenLevelComplete._pInstance, "_gameObjectGoals"));
			Assert.Equal("All goals done! Keep Playing!", run.Text("_textKeepPlaying", ScreenLevelComplete._pInstance));
		}
	}

	[Fact]
	public void BossKillShowsUnlockedHatAndEquipWearsItAndStartsNextLevel()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20");
			run.Do(Boss);
			// The hat is read right after the boss script so the screen's name and sprite can be
			// checked against it.
			Hat.eHatType hat = OmNomController._pLastRandomUnlockedHatType;
			Assert.Contains("screen=Screen_HatUnlocked", run.Do("where"));
			Screen_HatUnlocked screen = Screen_HatUnlocked._pInstance;
			Assert.True(On(run, screen, "_hatUnlockedObj"));
			Assert.Equal("'" + LocalisationFacade.Instance.GetString("HAT_NAME_" + hat) + "'", run.Text("_hatNameText", screen));
			Assert.Equal("Hat_" + hat, Sprite(run, screen, "_hatImage"));
			run.Do("call Screen_HatUnlocked.OnEquipNowBtn", "wait 3");
			Assert.Contains("[OmNomController] Wearing hat " + hat, run.Log);
			Assert.Contains("trigger=popup_closed, location=hat_unlocked", run.Log);
			Assert.Contains("screen=ScreenInRoom level=2", run.Do("where"));
			// Restart checks that the unlock survives a new run.
			run.Restart();
			Assert.True(OmNomController._pInstance.IsHatUnlocked(hat));
		}
	}

	[Fact]
	public void HatScreenPaysBossCoinsOnlyOnTheCoinPanelAndCustomiseOpensCustomisation()
	{
		using (GameRun run = new GameRun())
		{
			// Turning Om Nom off before the first boss means no hat is picked (INVALID), and the
			// screen shows the coin panel instead.
			run.Do("wait 20", "set GameData._omNomActive false");
			run.Do(Boss);
			Assert.Equal(Hat.eHatType.INVALID, OmNomController._pLastRandomUnlockedHatType);
			Assert.True(On(run, Screen_HatUnlocked._pInstance, "_coinsAwardedObj"));
			// The reward is read before claiming, and the switch is turned back on afterwards so
			// later bosses unlock hats.
			double reward = GameData._pInstance.GetBossRewardValue();
			run.Do("call Screen_HatUnlocked.OnClaimBtn", "wait 4", "set GameData._omNomActive true");
			Assert.True(reward > 0);
			// Worked example: 50 starting coins plus one boss reward.
			Assert.Equal(50 + reward, ControllerCurrency._pCoins);
			run.Do(Boss);
			Assert.True(On(run, Screen_HatUnlocked._pInstance, "_hatUnlockedObj"));
			run.Do("call Screen_HatUnlocked.OnClaimBtn", "wait 4");
			// A boss that unlocks a hat pays nothing when claimed, so the total stays at 50 +
			// reward.
			Assert.Equal(50 + reward, ControllerCurrency._pCoins);
			run.Do(Boss);
			run.Do("call Screen_HatUnlocked.OnCustomiseBtn", "wait 1");
			Assert.True(Screen_Customise._pInstance._pIsShowing);
		}
	}

	[Fact]
	public void SpeedBoostRewardPaysSmallInCoinsAndFliesPresentsForMedium()
	{
		using (GameRun run = new GameRun())
		{
			ClaimRewardSpeedBuff c = UnityEngine.Object.FindObjectOfType<ClaimRewardSpeedBuff>();
			// SMALL pays coins: 50 + 500 gives the coins=550 checked after the claim, and the
			// panel fades back to alpha 0.
			run.Do("wait 20", "call ClaimRewardSpeedBuff.Show SMALL 500", "wait 1");
			Assert.Contains("500", run.Text("_rewardScreenAmountText", c));
			Assert.Equal("RewardCoins", Sprite(run, c, "_rewardScreenRewardImage"));
			Assert.Equal(1f, run.Get<CanvasGroup>("_rewardScreenCanvasGroup", c).alpha);
			run.Do("call ClaimRewardSpeedBuff.OnClaimPressed", "wait 2");
			Assert.Contains("coins=550", run.Do("where"));
			Assert.Contains("[SpeedBoostController] Prize claimed: SMALL", run.Log);
			Assert.Equal(0f, run.Get<CanvasGroup>("_rewardScreenCanvasGroup", c).alpha);
			// MEDIUM pays presents rather than coins, so coins stay at 550 and three gold gifts
			// appear in the scene.
			run.Do("call ClaimRewardSpeedBuff.Show MEDIUM 3", "wait 1");
			Assert.Equal("3 Golden Presents", run.Text("_rewardScreenAmountText", c));
			Assert.Equal("RewardGoldenPresent", Sprite(run, c, "_rewardScreenRewardImage"));
			run.Do("call ClaimRewardSpeedBuff.OnClaimPressed", "wait 2");
			Assert.Contains("coins=550", run.Do("where"));
			Assert.Equal(3, run.Count("GOLDGIFT (GIFT)"));
		}
	}

	[Fact]
	public void GemPopupOffersSmallestCoveringPackAndUnpaidBuyGrantsNothing()
	{
		using (GameRun run = new GameRun())
		{
			// A 30-gem shortfall is covered by the 80-gem pack, which carries no bonus label.
			run.Do("wait 20", "show Screen_GemPurchasePopup", "call Screen_GemPurchasePopup.ShowBundle 30");
			Screen_GemPurchasePopup p = Screen_GemPurchasePopup._pInstance;
			Assert.Equal("80", run.Text("_gemAmountText", p));
			Assert.Equal("£0.99", run.Text("_purchaseCostText", p));
			Assert.False(On(run, p, "_bonusAmountLabelObj"));
			// The spinner appears within half a second; the unpaid purchase then fails and closes
			// the popup.
			run.Do("call Screen_GemPurchasePopup.OnBtnBuyBundle", "wait 0.5");
			Assert.Contains("screen=Screen_PurchaseSpinner", run.Do("where"));
			run.Do("wait 3");
			Assert.Contains("Play GuiPurchaseFail", run.Log);
			Assert.Contains("Exit complete Screen_GemPurchasePopup", run.Log);
			// Calling the grant directly throws, and gems stay at the starting 20.
			Assert.ThrowsAny<Exception>(() => run.Do("call ControllerIAP.GrantProduct gems_pack_6"));
			Assert.Contains("screen=ScreenInRoom level=1 coins=50 gems=20", run.Do("where"));
		}
	}

	[Fact]
	public void GemPackMustExceedShortfallAndPaidBuyGrantsItsGems()
	{
		using (GameRun run = new GameRun())
		{
			// A shortfall of exactly 80 gets the 500 pack rather than the 80 pack, so a pack must
			// be strictly larger than the shortfall.
			run.Do("wait 20", "show Screen_GemPurchasePopup", "call Screen_GemPurchasePopup.ShowBundle 80");
			Assert.Equal("500", run.Text("_gemAmountText", Screen_GemPurchasePopup._pInstance));
			Assert.Equal("+25%", run.Text("_bonusAmountText", Screen_GemPurchasePopup._pInstance));
			Paid(run, "call Screen_GemPurchasePopup.OnBtnBuyBundle", "wait 3");
			Assert.Contains("Play GuiPurchaseSuccess", run.Log);
			// 20 starting gems + 500 from the pack = 520.
			Assert.Contains("gems=520", run.Do("where"));
		}
	}

	[Fact]
	public void LevelBundleShowsContentsPricesAndTimerAndUnpaidBuyKeepsItThenBackCloses()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20", "set Screen_BundleOffer._pBundleToShow LEVEL_BUNDLE", "show Screen_BundleOffer", "wait 1");
			Screen_BundleOffer o = UnityEngine.Object.FindObjectOfType<Screen_BundleOffer>();
			Assert.Equal("Level 1 Bundle", run.Text("_levelBundleTitle", o));
			Assert.Equal("£4.99", run.Text("_levelBundleCost", o));
			Assert.Equal("19.96", run.Text("_levelBundlePrevCost", o));
			Assert.Equal("3x", run.Text("_levelBundleValue", o));
			// A "47:59:" prefix shows the 48-hour countdown started at most a minute ago.
			Assert.StartsWith("47:59:", run.Text("_levelBundleTimer", o));
			// Only active elements are joined, in array order.
			Assert.Equal("100|3|1|2 Hours of Earnings", string.Join("|", run.Get<LevelBundleUIElement[]>("_levelBundleUIElements", o)
				.Where(e => e._pElementObj.activeSelf).Select(e => e._pElementText.text)));
			run.Do("call Screen_BundleOffer.BtnOnLevelBundlePurchase", "wait 3");
			Assert.Contains("Not paid, nothing granted: level_bundle_1", run.Log);
			Assert.Contains("screen=ScreenInRoom level=1 coins=50 gems=20", run.Do("where"));
			// After an unpaid attempt the level bundle stays current, so it can be offered again.
			Assert.Equal("level_bundle_1", ControllerBundles._pInstance._pCurrentLevelBundle._pProductId);
			run.Do("set Screen_BundleOffer._pBundleToShow GOLDEN_STATUE_BUNDLE", "show Screen_BundleOffer", "wait 1");
			Assert.Equal("£2.99", run.Text("_goldenStatueBundleCost", o));
			run.Do("back", "wait 2");
			Assert.Contains("screen=ScreenInRoom", run.Do("where"));
		}
	}

	[Fact]
	public void PaidLevelBundleGrantsItsItemsAndIsNotOfferedAgain()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20", "set Screen_BundleOffer._pBundleToShow LEVEL_BUNDLE", "show Screen_BundleOffer", "wait 1");
			Paid(run, "call Screen_BundleOffer.BtnOnLevelBundlePurchase", "wait 3");
			// The bundle's 100 gems on top of the starting 20 give 120, and clearing the current
			// bundle stops it being offered again.
			Assert.Contains("gems=120", run.Do("where"));
			Assert.Contains("Gift nommies of level 0 placed: 3/3", run.Log);
			Assert.Null(ControllerBundles._pInstance._pCurrentLevelBundle);
		}
	}

	[Fact]
	public void WelcomeBundleRunningOutClosesItsOfferAndTheEvenBetterOneFollows()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20", "set Screen_BundleOffer._pBundleToShow WELCOME_BUNDLE", "show Screen_BundleOffer", "wait 1");
			Screen_BundleOffer o = UnityEngine.Object.FindObjectOfType<Screen_BundleOffer>();
			Assert.Equal("£1.99", run.Text("_welcomeBundleCost", o));
			Assert.StartsWith("71:59:", run.Text("_welcomeBundleTimer", o));
			Assert.Contains("No Ads", run.Get<LevelBundleUIElement[]>("_welcomeBundleUIElements", o).Select(e => e._pElementText.text));
			// Moving the stored start tick back 72 hours expires the 72-hour offer; within two
			// seconds the screen closes and the second welcome bundle becomes current.
			PlayerPrefs.SetString("CBUN_WELCOME1_START", DateTime.UtcNow.AddHours(-72).Ticks.ToString());
			run.Do("wait 2");
			Assert.Contains("screen=ScreenInRoom", run.Do("where"));
			Assert.Equal("welcome_bundle_2", ControllerBundles._pInstance._pCurrentWelcomeBundle._pProductId);
		}
	}
}
