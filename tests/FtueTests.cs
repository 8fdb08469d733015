/*
 * Drives the first-time-user tutorial through GameRun's host commands and checks its modules,
 * stage flags, feature permissions and the ScreenLayerFtue2 overlay. Each test starts on an empty
 * save through Fresh and issues rewards, taps and screen changes. It then asserts on the captured
 * log, on ControllerFtue's static stage state, and on overlay fields read through GameRun.Get. The
 * restart tests depend on the progress saved at Quit, so modules already finished are reported as
 * found and are not started again.
 */
using UnityEngine;
using Xunit;
using F = ControllerFtue;

public class FtueTests
{
	/// <summary>
	/// The tests treat a feature becoming allowed as the visible result of a tutorial stage
	/// finishing.
	/// </summary>
	static bool Allowed(eFeature f) { return GameFeaturePermissions.CheckPermission(f); }

	/// <summary>
	/// The full chest-reward sequence is a tap, then the video-ad press, then collect, each
	/// followed by a wait; slicing from index 2 skips the tap when a test has already made it.
	/// </summary>
	static readonly string[] Collect = { "call ActorLogicChest.OnMouseDown", "wait 3", "call Screen_ChestNothingFree.OnVideoAdPressed", "wait 1",
		"call Screen_ChestNothingFree.OnCollectPressed", "wait 5" };

	/// <summary>
	/// Each call gets its own empty prefs directory and 20 seconds of play before the given
	/// commands run. The caller owns the run and must dispose it.
	/// </summary>
	static GameRun Fresh(params string[] lines)
	{
		GameRun run = new GameRun();
		run.Do("wait 20");
		run.Do(lines);
		return run;
	}

	[Fact]
	public void NoModuleStartsBeforeItsNommieLevelThenDailyPresentAllowsItsFeature()
	{
		using (GameRun run = Fresh("call MergeManager.ShopRewardNom 1", "wait 8"))
		{
			// The prefix matches every module's start line, so rewarding a level-1 nommie must
			// start no module at all.
			Assert.DoesNotContain("[ControllerFtue] Starting", run.Log);
			// A level-2 nommie completes the daily-present stage, while the chest and dust modules
			// stay unstarted.
			run.Do("call MergeManager.ShopRewardNom 2", "wait 8");
			Assert.True(Allowed(eFeature.DAILY_PRESENT));
			Assert.True(F.HasStageCompleted(F.eFtueStage.DAILY_PRESENT));
			Assert.DoesNotContain("Starting FtueModFloatingChest", run.Log);
			Assert.DoesNotContain("Starting FtueModDust", run.Log);
		}
	}

	[Fact]
	public void FloatingChestModuleSpawnsChestPointsAtItAndFinishesWhenTheRewardIsCollected()
	{
		using (GameRun run = Fresh("call MergeManager.ShopRewardNom 3", "wait 8"))
		{
			ScreenLayerFtue2 layer = ScreenLayerFtue2._pInstance;
			ActorLogicChest chest = Object.FindObjectOfType<ActorLogicChest>();
			RectTransform hand = run.Get<RectTransform>("_transHand1Point", layer);
			Assert.Contains("Message FLOATING_CHEST_ARRIVE: A treasure chest! Tap it to catch it!", run.Log);
			Assert.Equal(F.eFtueStage.FLOATING_CHEST, F._pFtueStage);
			Assert.True(layer._pMsgBeingShown && hand.gameObject.activeInHierarchy);
			// The chest's target moves after the message has opened, so the next checks show that
			// hand and spotlight track the new position within 0.1 seconds.
			chest._pTargetTrans.position += new Vector3(100f, 50f, 0f);
			run.Do("wait 0.1");
			Assert.Equal(chest._pTargetTrans.position, hand.position);
			Assert.Equal(chest._pTargetTrans.position, run.Get<RectTransform>("_transDarkenFocus", layer).position);
			// At this point the chest feature is open, but free gifts stay closed until the chest
			// module finishes.
			Assert.True(Allowed(eFeature.FLOATING_CHEST) && !Allowed(eFeature.FREE_GIFTS));

			// The tap hides the hand and the message, but the module stays active until the reward
			// is collected.
			run.Do("call ActorLogicChest.OnMouseDown", "wait 3");
			Assert.False(hand.gameObject.activeInHierarchy || layer._pMsgBeingShown);
			Assert.True(F._pFtueActive);
			// Collect[2..] sends the video-ad press, a wait, the collect press and the last wait.
			run.Do(Collect[2..]);
			Assert.False(F._pFtueActive);
			Assert.True(F.HasStageCompleted(F.eFtueStage.FLOATING_CHEST) && Allowed(eFeature.FREE_GIFTS));
		}
	}

	[Fact]
	public void DustModuleAfterFirstShopPurchaseTopsUpDustPointsAtBarAndAllowsNurseryOnClose()
	{
		// The first purchase and exit complete the SHOP stage, which the dust module needs before
		// it runs.
		using (GameRun run = Fresh("show ScreenShop", "wait 1", "call ShopSlot[1].OnBtnPurchase", "call ScreenShop.BtnExit", "wait 2"))
		{
			Assert.True(F.HasStageCompleted(F.eFtueStage.SHOP));
			run.Do("call MergeManager.ShopRewardNom 5", "wait 4");
			Assert.Equal(F.eFtueStage.DUST, F._pFtueStage);
			// The trailing space in the expected text stops a longer dust figure from matching.
			Assert.Contains("dust=" + GameData._pInstance._pDustCostEggStandard + " ", run.Do("where"));
			Assert.Equal(F._pInstance.LookUpScreenHook(F.eScreenHook.DUST).position,
				run.Get<RectTransform>("_transDarkenFocus", ScreenLayerFtue2._pInstance).position);
			Assert.False(Allowed(eFeature.NURSERY));
			// Dismissing the pop-up ends the dust stage, and nursery becomes allowed only here.
			run.Do("call ScreenLayerFtue2.OnBtnTextPopUpDismiss", "wait 0.1");
			Assert.True(Allowed(eFeature.NURSERY) && F.HasStageCompleted(F.eFtueStage.DUST));
		}
	}

	[Fact]
	public void CustomisationModuleAllowsCustomisationAFewSecondsAfterAHatUnlocks()
	{
		using (GameRun run = Fresh("call OmNomController.UnlockRandomHat", "wait 2"))
		{
			// Two seconds after the hat unlocks, customisation is still closed; two seconds later
			// it is open.
			Assert.False(Allowed(eFeature.CUSTOMISATION));
			run.Do("wait 2");
			Assert.True(Allowed(eFeature.CUSTOMISATION) && F.HasStageCompleted(F.eFtueStage.CUSTOMISATION));
		}
	}

	[Fact]
	public void RestartResumesTheChestModuleNeverRepeatsDoneOnesAndDustWaitsForTheShop()
	{
		using (GameRun run = Fresh("call MergeManager.ShopRewardNom 5", "wait 8"))
		{
			Assert.Contains("Starting FtueModFloatingChest", run.Log);
			// Restart keeps the prefs directory but clears the log, so the later checks see only
			// the new session.
			run.Restart();
			run.Do("wait 20");
			Assert.Contains("FtueModDailyPresent - Progress Found: DONE", run.Log);
			Assert.Contains("FtueModFloatingChest - Progress Found: WAIT_FOR_CHEST_CONTROLLER", run.Log);
			Assert.DoesNotContain("Starting FtueModDailyPresent", run.Log);
			Assert.Contains("Created ActorLogicChest", run.Log);
			Assert.True(Allowed(eFeature.DAILY_PRESENT) && !Allowed(eFeature.FREE_GIFTS));
			// Collecting finishes the chest module. The second restart then finds it DONE and
			// starts no module, and dust stays incomplete because no shop purchase was made.
			run.Do(Collect);
			run.Restart();
			run.Do("wait 20");
			Assert.Contains("FtueModFloatingChest - Progress Found: DONE", run.Log);
			Assert.DoesNotContain("[ControllerFtue] Starting", run.Log);
			Assert.True(F.HasStageCompleted(F.eFtueStage.FLOATING_CHEST) && !F.HasStageCompleted(F.eFtueStage.DUST));
		}
	}

	[Fact]
	public void FinalNoteOfTheChestModulePointsAtThePlayAreaAndFinishesWhenClosed()
	{
		// Setting _showFinalNotes before the reward makes the chest module add an advice note
		// after collection.
		using (GameRun run = Fresh("set ControllerFtue._showFinalNotes true", "call MergeManager.ShopRewardNom 3", "wait 8"))
		{
			run.Do(Collect);
			// The module is still active after collection because the advice note is open.
			Assert.True(F._pFtueActive);
			Assert.Contains("Message FLOATING_CHEST_ADVICE: Keep an eye on the sky", run.Log);
			Assert.Equal(F._pInstance.LookUpScreenHook(F.eScreenHook.CENTER_PLAY_AREA).position,
				run.Get<RectTransform>("_transDarkenFocus", ScreenLayerFtue2._pInstance).position);
			run.Do("call ScreenLayerFtue2.OnBtnTextPopUpDismiss", "wait 0.1");
			Assert.True(!F._pFtueActive && F.HasStageCompleted(F.eFtueStage.FLOATING_CHEST));
		}
	}

	[Fact]
	public void PlayerLevelFeatureGatesModulesOnTheLevelsOfControllerPlayerLevel()
	{
		// In the first test a level-1 nommie starts nothing. With the player-level feature on and
		// the chest level set to 2, the same reward already allows the daily present.
		using (GameRun run = Fresh("set GameData._usePlayerLevelFeature true", "set ControllerPlayerLevel._playerLevelToUnlock24HourChest 2",
			"call MergeManager.ShopRewardNom 1", "wait 8"))
		{
			Assert.True(Allowed(eFeature.DAILY_PRESENT));
		}
	}

	[Fact]
	public void OverlayOpensMessageAfterDelayOverTheHudHidesUnderAPopupAndRaisesClose()
	{
		int closed = 0;
		System.Action onClose = () => closed++;
		using (GameRun run = Fresh("call ControllerFtue.DisplayFtueMessage DUST_SHOW", "wait 0.4"))
		{
			ScreenLayerFtue2 layer = ScreenLayerFtue2._pInstance;
			ScreenLayerFtue2._OnMsgClose += onClose;
			// After 0.4 seconds the requested message is still not shown.
			Assert.False(layer._pMsgBeingShown);
			run.Do("show ScreenShop", "wait 1");
			// The shop screen over the HUD keeps the message hidden.
			Assert.False(layer._pMsgBeingShown);
			run.Do("call ScreenShop.BtnExit", "wait 0.1");
			// Leaving the shop lets the message open.
			Assert.True(layer._pMsgBeingShown);
			Assert.Equal("This is your dust. Spend it in the nursery to hatch eggs!", run.Get<TMPro.TextMeshProUGUI>("_txtDisplay", layer).text);
			Assert.Equal(run.Get<RectTransform[]>("_messagePositions", layer)[1].position, run.Get<RectTransform>("_transMsgBox", layer).position);
			// Showing the shop again hides the open message and raises _OnMsgClose once.
			run.Do("show ScreenShop", "wait 0.1");
			Assert.False(layer._pMsgBeingShown);
			Assert.Equal(1, closed);
			// An explicit MessageHide raises the close event again, so the counter reaches 2.
			run.Do("call ScreenLayerFtue2.MessageHide");
			Assert.Equal(2, closed);

			CanvasGroup darken = run.Get<CanvasGroup>("_canvasGroupDarken", layer);
			RectTransform spot = run.Get<RectTransform>("_transDarkenFocus", layer);
			RectTransform hook = F._pInstance.LookUpScreenHook(F.eScreenHook.SHOP_BUTTON);
			// The distance is taken before following starts, so the next check measures how far
			// the spotlight has moved.
			float far = Vector3.Distance(spot.position, hook.position);
			ScreenLayerFtue2.TargetFollowRectTransform(hook);
			run.Do("wait 1");
			Assert.Equal(1f, darken.alpha);
			// One second of following brings the spotlight 10 units closer, checked to one decimal
			// place.
			Assert.Equal(far - 10f, Vector3.Distance(spot.position, hook.position), 1);
			ScreenLayerFtue2.TargetHide();
			run.Do("wait 1");
			Assert.False(darken.gameObject.activeSelf);
			// _OnMsgClose is static, so the handler is removed before the run ends.
			ScreenLayerFtue2._OnMsgClose -= onClose;
		}
	}
}
