/*
 * Plays the floating treasure chest through whole game runs. Each test drives a GameRun with text
 * commands (wait, call, set, debug, where, show, back), then checks the chest's private state, the
 * popup's shown amount, the currencies and the run's log. Floating gives most tests a run already
 * at the HUD with a chest of a chosen reward. The totals below start from the 50 coins shown at
 * the HUD in a fresh run.
 */
using UnityEngine;
using Xunit;
using S = ActorLogicChest.eChestState;

public class ChestTests
{
	/// <summary>
	/// Pop ends in a dot so that appending a method name gives a whole command: Pop +
	/// "OnCollectPressed" becomes "call Screen_ChestNothingFree.OnCollectPressed".
	/// </summary>
	const string Tap = "call ActorLogicChest.OnMouseDown", Pop = "call Screen_ChestNothingFree.";

	// At the HUD with a chest of that reward floating in place (debug menu spawn).
	static GameRun Floating(string reward, string prefs = null, bool adFtueDone = true)
	{
		// prefs names an earlier run's prefs folder, so this run starts with that run's saves. The
		// reward is set after the spawn and before the 2 s wait.
		GameRun run = new GameRun(prefs);
		run.Do("wait 20");
		// Completing the TREASURE_CHEST video-ad tutorial here makes the popup's video button play
		// an ad. With adFtueDone false the tutorial is left pending.
		if (adFtueDone)
			run.Do("call FtueWatchAds.OnFtueForVideoAdComplete TREASURE_CHEST");
		run.Do("debug \"FLOATING CHEST\" SPAWN", "set TreasureChestController._currentReward " + reward, "wait 2");
		return run;
	}

	static S State(GameRun run) { return run.Get<S>("_state", TreasureChestController._activeChest); }
	static string Shown(GameRun run) { return run.Text("_itemAmountText", Screen_ChestNothingFree._pInstance); }
	static bool GemsButton(GameRun run) { return run.Get<GameObject>("_gameObjectGemsButton", Screen_ChestNothingFree._pInstance).activeInHierarchy; }

	[Fact]
	public void ChestComesOnTimerWhenAllowedDropsOnTapAndItsPopupPaysCoins()
	{
		using (GameRun run = new GameRun())
		{
			// With the spawn timer at 0 and the FLOATING_CHEST permission not granted, no chest
			// has come after 81 s. After the permission is granted, there is none at 59 s and
			// there is one by 62 s.
			run.Do("set TreasureChestController._chestSpawnTimer 0", "wait 81");
			Assert.False(TreasureChestController._pChestActive);
			run.Do("call GameFeaturePermissions.SetPermission FLOATING_CHEST true", "wait 59");
			Assert.False(TreasureChestController._pChestActive);
			run.Do("wait 3", "set TreasureChestController._currentReward COINS");
			Assert.Equal(GameData._pInstance._pChestSpawnPosition, TreasureChestController._activeChest.transform.position);
			int taps = 0;
			// The tap event is static, so the counter is unsubscribed before the asserts and
			// leaves no handler for later runs. Exactly one tap must be counted.
			System.Action tapped = () => taps++;
			ActorLogicChest._OnChestTapped += tapped;
			// The popup is not up 0.5 s after the tap, but it is up 0.7 s after it.
			string before = run.Do(Tap, "wait 0.5", "where"), after = run.Do("wait 0.2", "where");
			ActorLogicChest._OnChestTapped -= tapped;
			Assert.Equal(1, taps);
			Assert.Contains("screen=ScreenInRoom", before);
			Assert.Contains("screen=Screen_ChestNothingFree", after);
			// The video triples the popup's 100 to 300, and collecting pays it: 50 + 300 = 350.
			run.Do("wait 2", Pop + "OnVideoAdPressed", Pop + "OnCollectPressed");
			Assert.Equal(350, ControllerCurrency._pCoins);
			Assert.Equal(S.OPEN, State(run));
			Assert.Contains("screen=ScreenInRoom level=1 coins=350", run.Do("wait 4", "where"));
			Assert.False(TreasureChestController._pChestActive);
			Assert.Equal(12, run.Count("UI reward COINS arrived"));
		}
	}

	[Fact]
	public void SceneChangeRemovesTheChestTwoSecondsLater()
	{
		using (GameRun run = Floating("COINS"))
		{
			// Moving the environment keeps the chest at 1.5 s and removes it by 2.5 s.
			run.Do("set ControllerEnviroMill._debugMoveEnvironment true", "wait 1.5");
			Assert.True(TreasureChestController._pChestActive);
			run.Do("wait 1");
			Assert.False(TreasureChestController._pChestActive);
		}
	}

	[Fact]
	public void FirstPopupFtueGivesTheTripleRewardWithoutAnAdOnceThenTheVideoPlaysAnAd()
	{
		string prefs;
		using (GameRun run = Floating("DUST", null, false))
		{
			// The prefs folder is kept so the second run below starts with this run's saves,
			// including the finished tutorial.
			prefs = run.PrefsDir;
			// With the tutorial pending, the first video press shows 10 and logs no ad. 2 s later
			// the darkened layer with its hand is up.
			run.Do(Tap, "wait 1", Pop + "OnVideoAdPressed");
			Assert.DoesNotContain("action=watch_ad", run.Log);
			Assert.Contains(">10<", Shown(run));
			Assert.Contains("ScreenLayer_Darken", run.Do("wait 2", "where"));
			GameObject hand = ScreenLayer_Darken._pInstance._pFtueWatchAdsHand.gameObject;
			Assert.True(hand.activeSelf);
			// The second press shows the tripled 30. The tutorial placement is logged as watching
			// an ad only after collecting.
			run.Do(Pop + "OnVideoAdPressed");
			Assert.Contains(">30<", Shown(run));
			run.Do(Pop + "OnCollectPressed", "wait 3");
			Assert.Contains("placement=chest_bonus_tutorial, action=watch_ad", run.Log);
			Assert.Equal(30UL, ControllerCurrency._pDusts);
			Assert.False(hand.activeSelf);
		}
		using (GameRun run = Floating("DUST", prefs, false))
		{
			// The dust saved by the first run carries over, so 30 + 31 = 61.
			run.Do("call ControllerLevel.IncrementLevel", Tap, "wait 1", Pop + "OnVideoAdPressed", Pop + "OnCollectPressed");
			Assert.Contains("placement=chest_bonus, action=watch_ad", run.Log);
			Assert.DoesNotContain("ScreenLayer_Darken", run.Do("wait 3", "where"));
			Assert.Equal(61UL, ControllerCurrency._pDusts); // level 2: the popup shows 31
		}
		// A tutorial showing closed unused leaves the next, normal showing's video to play an ad.
		using (GameRun run = Floating("COINS", null, false))
		{
			run.Do(Tap, "wait 3", Pop + "OnClosePressed", "wait 3", "call FtueWatchAds.OnFtueForVideoAdComplete TREASURE_CHEST");
			// A second chest is spawned and given COINS by hand within the same run.
			run.Do("debug \"FLOATING CHEST\" SPAWN", "set TreasureChestController._currentReward COINS", "wait 2", Tap, "wait 1", Pop + "OnVideoAdPressed");
			Assert.Contains("placement=chest_bonus, action=watch_ad", run.Log);
		}
	}

	[Fact]
	public void GemsButtonOpensThePremiumShopWhenShortSpendingNothingElseSpendsTheCost()
	{
		using (GameRun run = Floating("GEMS"))
		{
			// Removing 15 gems leaves 5, so the gems button shows. Pressing it opens the premium
			// shop with gems still at 5 and the chest still LANDED.
			run.Do(Tap, "wait 1", "call ControllerCurrency.GemsRemove 15 OPENING_CHEST FREE");
			Assert.True(GemsButton(run));
			run.Do(Pop + "OnGemsPressed");
			Assert.Contains("screen=Screen_PremiumShop level=1 coins=50 gems=5 ", run.Do("where"));
			Assert.Equal(S.LANDED, State(run));
			// Back at the popup, 5 + 10 = 15 gems. Pressing again spends 5 and returns to the HUD
			// with 10 gems, and coins stay at 50.
			run.Do("back", "call ControllerCurrency.GemsAdd 10 FREE", Pop + "OnGemsPressed", "wait 2");
			Assert.Contains("screen=ScreenInRoom level=1 coins=50 gems=10 ", run.Do("where"));
		}
	}

	[Fact]
	public void CloseWorksOnlyAfterItsDelayAndNotOnceCollectShowsWhenBackCollects()
	{
		using (GameRun run = Floating("COINS"))
		{
			// Close pressed 1 s after the tap is ignored. Pressed again a second later, it sinks
			// the chest within 0.1 s, and coins stay at 50.
			run.Do(Tap, "wait 1", Pop + "OnClosePressed", "wait 1");
			Assert.Equal(S.LANDED, State(run));
			run.Do(Pop + "OnClosePressed", "wait 0.1");
			Assert.Equal(S.SINK, State(run));
			Assert.Contains("screen=ScreenInRoom level=1 coins=50 ", run.Do("wait 2", "where"));
			Assert.False(TreasureChestController._pChestActive);
			run.Do("debug \"FLOATING CHEST\" SPAWN", "set TreasureChestController._currentReward COINS", "wait 2");
			// Once the video has shown Collect, Close no longer leaves the popup. Back collects
			// the tripled reward: 50 + 300 = 350.
			run.Do(Tap, "wait 2", Pop + "OnVideoAdPressed", Pop + "OnClosePressed");
			Assert.Contains("screen=Screen_ChestNothingFree level=1 coins=50 ", run.Do("where"));
			run.Do("back");
			Assert.Equal(350, ControllerCurrency._pCoins);
		}
	}

	[Fact]
	public void DirectCollectPaysOnceAtTheShownValueAndDiamondsShowAFifthThenFiveTimes()
	{
		using (GameRun run = Floating("COINS"))
		{
			run.Do(Tap, "wait 1");
			Assert.Contains(">100<", Shown(run));
			Assert.False(GemsButton(run));
			// Two direct collects pay the shown 100 only once: 50 + 100 = 150.
			run.Do(Pop + "OnDirectCollectPress", Pop + "OnDirectCollectPress", "wait 4");
			Assert.Equal(150, ControllerCurrency._pCoins);
			// A diamond chest shows 1, and the video raises it to 5. Two collects pay it once,
			// giving 25 gems in all.
			run.Do("debug \"FLOATING CHEST\" SPAWN", "set TreasureChestController._currentReward DIAMOND", "wait 2", Tap, "wait 1");
			Assert.Contains(">1<", Shown(run));
			run.Do(Pop + "OnVideoAdPressed");
			Assert.Contains(">5<", Shown(run));
			run.Do(Pop + "OnCollectPressed", Pop + "OnCollectPressed");
			Assert.Equal(25UL, ControllerCurrency._pGems);
		}
	}

	[Fact]
	public void TapCountsOnlyWhileFloatingAndThePopupWaitsForTheHudThenFreeRewardShowsScreenChest()
	{
		using (GameRun run = new GameRun())
		{
			// _chestHasFreeReward makes the popup Screen_Chest. A tap straight after spawning is
			// ignored and leaves the chest in SPAWN.
			run.Do("wait 20", "set GameData._chestHasFreeReward true", "debug \"FLOATING CHEST\" SPAWN", Tap);
			Assert.Equal(S.SPAWN, State(run));
			// A landed chest tapped under the premium shop waits for the HUD. The trailing space
			// in "screen=Screen_Chest " stops Screen_ChestNothingFree from matching.
			run.Do("wait 2", Tap, "show Screen_PremiumShop", "wait 2", Tap);
			Assert.Equal(S.LANDED, State(run));
			Assert.Contains("screen=Screen_PremiumShop", run.Do("where"));
			Assert.Contains("screen=Screen_Chest ", run.Do("back", "wait 1", "where"));
		}
	}

	[Fact]
	public void OpenAnimationEventPlaysTheSparkleItNames()
	{
		using (GameRun run = Floating("COINS"))
		{
			// The sparkle is still off 0.2 s after the direct collect and is playing by 0.4 s.
			ParticleSystem sparkle = TreasureChestController._activeChest.GetComponent<TriggerPFX>().PFXToTrigger;
			run.Do(Tap, "wait 1", Pop + "OnDirectCollectPress", "wait 0.2");
			Assert.False(sparkle.isPlaying);
			run.Do("wait 0.2");
			Assert.True(sparkle.isPlaying);
		}
	}
}
