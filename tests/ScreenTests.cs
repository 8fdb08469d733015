/*
 * Checks screen management by driving a GameRun and reading its "where" summary, its log, and the
 * singleton state of each screen. The tests cover startup order and the intro video's saved flag,
 * and the main flow's named show and back history. They also cover pooled popup flows that nest as
 * dotted locations, and the darken layer's timed fades and sorting overrides.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
	static string Where(GameRun run) { return run.Do("where"); }

	[Fact]
	public void StartUpShowsTheLoadingScreenWhichHidesTheSplashThenTheIntro()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 1");
			string log = run.Log;
			// IndexOf returns -1 for a missing entry, so the 0 <= loading check also proves the
			// first entry was logged; the chain then fixes the order of all four.
			int loading = log.IndexOf("Show ScreenLoadingInitial"), hidden = log.IndexOf("[SplashScreen] Hidden");
			int device = log.IndexOf("Step 2/3 started"), intro = log.IndexOf("Show ScreenIntroVid");
			Assert.True(0 <= loading && loading < hidden && hidden < device && device < intro);
			Assert.Contains("location=ScreenIntroVid screen=ScreenIntroVid", Where(run));
			Assert.Same(Facades<ScreenFacade>.Instance.FindScreen("ScreenLoading"), ScreenLoading._pInstance);
		}
	}

	[Fact]
	public void FirstRunPlaysTheIntroToItsEndAndSavesItLaterRunsSkipIt()
	{
		using (GameRun run = new GameRun())
		{
			// At 5 s the intro is still playing and HSIV is not yet saved; it becomes 1 only once
			// the intro ends and the room shows.
			Assert.Contains("screen=ScreenIntroVid", run.Do("wait 5", "where"));
			Assert.False(PlayerPrefs.HasKey("HSIV"));
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", run.Do("wait 2", "where"));
			Assert.Equal(1, PlayerPrefs.GetInt("HSIV"));
			Assert.Equal(ControllerLocation.eLocation.HOME, ControllerLocation._pLocationCurrent);

			run.Restart();
			// On the second run the saved flag sends the game to the room within 0.2 s.
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", run.Do("wait 0.2", "where"));
			Assert.DoesNotContain("Fade music", run.Log);
		}
	}

	[Theory]
	[InlineData("call ScreenIntroVid.BtnSkipPressed")]
	[InlineData("back")]
	[InlineData("set GameData._showIntroVideo false")]
	public void SkipButtonBackButtonOrIntroSwitchedOffGoStraightToTheGame(string skip)
	{
		using (GameRun run = new GameRun())
		{
			// The switch must take effect before startup, so the "set" case runs first, followed
			// by wait 1. The button and back cases wait 1 s so the intro is already showing, then
			// skip, and all cases finish with wait 0.5.
			bool beforeStart = skip.StartsWith("set");
			run.Do(beforeStart ? skip : "wait 1", beforeStart ? "wait 1" : skip, "wait 0.5");
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", Where(run));
			Assert.Equal(1, PlayerPrefs.GetInt("HSIV"));
		}
	}

	[Fact]
	public void MainFlowShowsByNameGoesBackThroughItsHistoryAndShowsNothing()
	{
		using (GameRun run = new GameRun())
		{
			// Named shows replace the current screen in the main flow, so the location has no
			// dotted path, and the room's FTUE layer and HUD-on-top flag are turned off.
			run.Do("wait 20", "call ScreenFacade.ShowScreen Screen_Customise", "call ScreenFacade.ShowScreen Screen_NoAdvert");
			Assert.Contains("location=Screen_NoAdvert screen=Screen_NoAdvert", Where(run));
			Assert.False(ScreenLayerFtue2._pInstance.gameObject.activeSelf);
			Assert.False(ScreenHelper._pHudOnTop);

			// An unknown name changes nothing; going back past the first screen stays on it.
			run.Do("call ScreenFacade.ShowScreen NoSuchScreen", "call ScreenFacade.ShowPreviousScreen");
			Assert.Contains("location=Screen_Customise screen=Screen_Customise", Where(run));
			// The first call returns to the room; the second has no earlier screen, so the room
			// remains.
			run.Do("call ScreenFacade.ShowPreviousScreen", "call ScreenFacade.ShowPreviousScreen");
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", Where(run));
			Assert.True(ScreenLayerFtue2._pInstance.gameObject.activeSelf);
			Assert.True(ScreenHelper._pHudOnTop);

			// Showing no screen empties both location and screen and deactivates the room.
			run.Do("call ScreenFacade.ShowNoScreen");
			Assert.Contains("location= screen=none", Where(run));
			Assert.False(ScreenInRoom._pInstance.gameObject.activeSelf);
		}
	}

	[Fact]
	public void PopupsRunInPooledFlowsOverTheHudAndTheBackButtonClosesTheTopOne()
	{
		using (GameRun run = new GameRun())
		{
			// Popups stack on the room as a dotted location, each in its own flow, separate from
			// the main flow.
			run.Do("wait 20", "show Screen_Customise", "show Screen_NoAdvert");
			Assert.Contains("location=ScreenInRoom.Screen_Customise.Screen_NoAdvert screen=Screen_NoAdvert", Where(run));
			ScreenFlow[] flows = { Screen_Customise._pInstance._pScreenFlow, Screen_NoAdvert._pInstance._pScreenFlow };
			Assert.NotSame(flows[0], flows[1]);
			Assert.DoesNotContain(Facades<ScreenFacade>.Instance._pMainScreenFlow, flows);

			run.Do("back");
			Assert.Contains("location=ScreenInRoom.Screen_Customise screen=Screen_Customise", Where(run));
			run.Do("back");
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", Where(run));
			Assert.True(ScreenHelper._pHudOnTop);
			// A third back with no popup open leaves the room showing.
			run.Do("back");
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", Where(run));

			run.Do("show Screen_NoAdvert");
			// Reshowing a popup reuses one of the two earlier flow objects rather than a new one.
			Assert.Contains(Screen_NoAdvert._pInstance._pScreenFlow, flows);
		}
	}

	[Fact]
	public void BannerOverlayShowsItsBannerAndClosesItsFlowWhenTheBannerCloses()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20", "set Screen_BMSOverlay._pBMSBannerType SALE", "show Screen_BMSOverlay", "wait 0.5");
			Assert.Contains("[ControllerBMS] ShowBannerOnCanvas: SALE on UICanvas", run.Log);
			Assert.Contains("location=ScreenInRoom.Screen_BMSOverlay screen=Screen_BMSOverlay", Where(run));
			// The banner closes after 3 s; the overlay's blocking tween-out holds its flow 1 s more.
			Assert.Contains("location=ScreenInRoom.Screen_BMSOverlay", run.Do("wait 3", "where"));
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", run.Do("wait 1", "where"));
		}
	}

	[Fact]
	public void DarkenLayerFadesInOverTheHudAndFadesOutBeforeItsFlowEnds()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20", "show ScreenLayer_Darken", "wait 0.1");
			Image image = run.Get<Image>("_darkenImage", ScreenLayer_Darken._pInstance);
			// Midway through the fade the alpha is between 0.1 and 0.5; after a further 0.5 s it
			// settles at 0.6, compared to three decimals.
			Assert.InRange(image.color.a, 0.1f, 0.5f);
			run.Do("wait 0.5");
			Assert.Equal(0.6f, image.color.a, 3);
			// A layer is never the current screen.
			Assert.Contains("location=ScreenInRoom.ScreenLayer_Darken screen=ScreenInRoom", Where(run));

			// Ending the flow first fades the layer out: at 0.1 s it is still partly dark and
			// still in the location, and only after it reaches 0 does the location drop it and the
			// object deactivate.
			run.Do("call ScreenLayer_Darken.EndFlow", "wait 0.1");
			Assert.InRange(image.color.a, 0.1f, 0.5f);
			Assert.Contains("location=ScreenInRoom.ScreenLayer_Darken", Where(run));
			run.Do("wait 0.5");
			Assert.Equal(0f, image.color.a, 3);
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", Where(run));
			Assert.False(ScreenLayer_Darken._pInstance.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ChestTutorialDarkensThePopupLiftsItsVideoButtonAndBackPutsItBack()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20", "show Screen_ChestNothingFree", "wait 3");
			Assert.Contains("location=ScreenInRoom.Screen_ChestNothingFree.ScreenLayer_Darken screen=Screen_ChestNothingFree", Where(run));
			GameObject button = run.Get<Button>("_watchVideoButton", Screen_ChestNothingFree._pInstance).gameObject;
			Canvas canvas = button.GetComponent<Canvas>();
			// While the tutorial darkens the popup, the video button gets an overriding Canvas on
			// the NoDarken layer plus a raycaster, so it sits above the darkening and still takes
			// clicks.
			Assert.True(canvas.overrideSorting);
			Assert.Equal("NoDarken", canvas.sortingLayerName);
			Assert.NotNull(button.GetComponent<GraphicRaycaster>());

			// Back goes to the chest under the layer, which closes and puts the button back.
			run.Do("back", "wait 1");
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom", Where(run));
			Assert.Null(button.GetComponent<Canvas>());
			Assert.Null(button.GetComponent<GraphicRaycaster>());
		}
	}

	[Fact]
	public void UnignoringAnElementWithItsOwnCanvasRestoresItAndKeepsWhatItHad()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 1");
			Canvas canvas = ScreenInRoom._pInstance._pCanvas;
			// The second call is a no-op that only logs "Already ignored".
			ScreenLayer_Darken.IgnoreUIElement(canvas.gameObject);
			ScreenLayer_Darken.IgnoreUIElement(canvas.gameObject);
			Assert.Contains("[ScreenLayer_Darken] Already ignored", run.Log);
			Assert.Equal("NoDarken", canvas.sortingLayerName);

			// Because this element already had its own Canvas and raycaster, unignoring keeps both
			// and only resets sorting to Default without override, unlike the chest button, whose
			// added components are removed.
			ScreenLayer_Darken.UnignoreUIElement(canvas.gameObject);
			run.Do("wait 0.1");
			Assert.Same(canvas, canvas.gameObject.GetComponent<Canvas>());
			Assert.False(canvas.overrideSorting);
			Assert.Equal("Default", canvas.sortingLayerName);
			Assert.NotNull(canvas.gameObject.GetComponent<GraphicRaycaster>());
		}
	}
}
