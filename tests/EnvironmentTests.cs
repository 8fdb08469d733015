/*
 * Drives the environment mill and its grid walk through whole runs. Level ends move the scene onto
 * the next theme's piece, and light intensity, sky colour, music and a banner follow. The log and
 * private fields show each step. Config builds a run config from the shipped RemoteConfig.json
 * with only ENVIRO_THEME_DATA replaced, so hosted theme lists are tried against otherwise shipped
 * data.
 */
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class EnvironmentTests
{
	static float Intensity(GameRun run)
	{
		return run.Get<Light>("_light", ControllerEnviroMill._pInstance).intensity;
	}

	static string Config(string themes)
	{
		// RemoteConfig.json must sit beside the program; a missing file makes this throw.
		JsonData config = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RemoteConfig.json")));
		config["ENVIRO_THEME_DATA"] = JsonMapper.ToObject(themes);
		return GameRun.RemoteConfig(config.ToJson());
	}

	[Fact]
	public void LevelEndMovesToTheNextSeasonWithBlendLightFadeMusicAndBanner()
	{
		using (GameRun run = new GameRun())
		{
			// Two increments take a fresh run from level 1 to 3, so the banner after this level's
			// end names level 4.
			run.Do("wait 20", "call ControllerLevel.IncrementLevel", "call ControllerLevel.IncrementLevel");
			Assert.Contains("Starting theme: SUMMER_DAY", run.Log);
			Assert.Equal("RGBA(0.550, 0.750, 1.000, 1.000)", RenderSettings.ambientSkyColor.ToString());
			Assert.Equal(1f, Intensity(run));

			run.Do("call ControllerWaves.EndLevel", "wait 1", "call ScreenLevelComplete.onBtnExit");
			// The change starts after an untimed delay, so the log is polled in 0.1 s steps. The
			// waits below count from that point.
			while (!run.Log.Contains("Initiating Environment Change"))
			{
				run.Do("wait 0.1");
			}
			Assert.Contains("SUMMER_NIGHT next piece SUMMER_NIGHT_Piece1 prepared at (33.00, 0.00, 0.00) with blend Blend_SUMMER_DAY_NIGHT", run.Log);
			Assert.True(ScreenRewardBanner._pInstance._pIsShowing);
			Assert.Contains("shows \"Summer 1-4\"", run.Log);

			// SUMMER_NIGHT fades from intensity 1 to 0.5 over its 3 s.
			run.Do("wait 1.5");
			// A linear fade would be at 1 - 0.5 * 1.5 / 3 = 0.75 here. The range allows for frame
			// steps, and no level runs during the move.
			Assert.InRange(Intensity(run), 0.72f, 0.76f);
			Assert.False(ControllerWaves._pInstance._pLevelActive);

			// At 3.5 s the 3 s fade is over, and the new level is running with the night's light,
			// sky and music.
			string where = run.Do("wait 2", "where", "call ControllerEnviroMill._pThemeCurrent");
			Assert.Equal(0.5f, Intensity(run));
			Assert.Equal("RGBA(0.150, 0.200, 0.450, 1.000)", RenderSettings.ambientSkyColor.ToString());
			Assert.Contains("_pThemeCurrent = SUMMER_NIGHT", where);
			Assert.Contains("level=4", where);
			Assert.Contains("Play music SUMMER", run.Log);
			Assert.True(ControllerWaves._pInstance._pLevelActive);
			Assert.False(ScreenRewardBanner._pInstance._pIsShowing);
			Assert.DoesNotContain("Exception", run.Log);

			// A move with no delay (the debug move) raises the banner too.
			run.Do("set ControllerEnviroMill._debugMoveEnvironment true", "wait 0.1");
			Assert.True(ScreenRewardBanner._pInstance._pIsShowing);
		}
	}

	[Fact]
	public void PauseHoldsTheMoveUntilClearedAndAThemeThatStillFitsMovesOnItsNextPiece()
	{
		using (GameRun run = new GameRun())
		{
			// With the transition paused, the next level keeps SUMMER_DAY and prepares its second
			// piece. Even after 8 s nothing has moved and no level runs.
			run.Do("wait 20", "set ControllerEnviroMill._pIsPausingLevelTransition true", "call ControllerWaves.StartNextLevel true", "wait 8");
			Assert.Contains("no change: SUMMER_DAY", run.Log);
			Assert.Contains("SUMMER_DAY next piece SUMMER_DAY_Piece2 prepared at (33.00, 0.00, 0.00) with blend Blend_SUMMER_DAY_DAY", run.Log);
			Assert.DoesNotContain("Initiating Environment Change", run.Log);
			Assert.False(ControllerWaves._pInstance._pLevelActive);

			// Clearing the flag lets the move run. The level starts on Piece2, and the character
			// root holds only that piece's critter.
			run.Do("set ControllerEnviroMill._pIsPausingLevelTransition false", "wait 6");
			Assert.Contains("SUMMER_DAY new level on piece SUMMER_DAY_Piece2", run.Log);
			Transform characters = run.Get<Transform>("_goCharRoot", ControllerEnviroMill._pInstance);
			Assert.Equal("SUMMER_DAY_Critter2", Assert.Single(characters.Cast<Transform>()).name);
			Assert.Contains("Environment Movement Complete", run.Log);
			Assert.True(ControllerWaves._pInstance._pLevelActive);
		}
	}

	[Fact]
	public void NextLevelsPreSpawnedFruitArriveWithThePieceTheyWerePreparedOn()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20");
			int prepared;
			do
			{
				// Pre-spawning places 0 to 7 fruit at random: end levels until some were placed.
				run.Do("call ControllerWaves.EndLevel", "wait 1", "call ScreenLevelComplete.onBtnExit", "wait 2");
				// Fruit are counted 2 s into the move. 4 s later each must be within 5 units of x
				// = 0.
				prepared = ActorDataEnemy._pListEnemys.Count;
				run.Do("wait 4");
			}
			while (prepared == 0);
			Assert.All(ActorDataEnemy._pListEnemys, e => Assert.InRange(e._pPosition.x, -5f, 5f));
		}
	}

	[Fact]
	public void GridWalkStepsToANeighbouringAreaNeverStraightBackAndReportsArrival()
	{
		using (GameRun run = new GameRun())
		{
			int arrived = 0;
			Action done = delegate { arrived++; };
			Transform root = ControllerEnvironment._pInstance._environmentRoot;
			// left starts at a point that is not an area, so the first step is never rejected.
			// current starts at the root's position.
			Vector3 left = new Vector3(1f, 1f, 1f), current = root.position;
			// Picked while the root stands still, each area is the root's position less the offset.
			Action<Vector3> chosen = delegate (Vector3 offset)
			{
				Vector3 next = root.position - offset;
				// Areas are 20 units apart, so dx and dz count areas. For example, (0, y, 0) to
				// (-20, y, 0) gives dx = -1, dz = 0. Each step goes to a neighbour inside the 3 x
				// 3 grid from 0 to -40.
				int dx = Mathf.RoundToInt((next.x - current.x) / 20f), dz = Mathf.RoundToInt((next.z - current.z) / 20f);
				Assert.True(Mathf.Abs(dx) <= 1 && Mathf.Abs(dz) <= 1 && (dx != 0 || dz != 0), "step " + dx + "," + dz);
				Assert.InRange(next.x, -40.01f, 0.01f);
				Assert.InRange(next.z, -40.01f, 0.01f);
				Assert.NotEqual(left, next);
				left = current;
				current = next;
			};
			ControllerEnvironment._OnSceneChangeComplete += done;
			ControllerEnvironment._OnSceneChangeChosen += chosen;
			try
			{
				// After 200 steps chosen back to back, arrival is reported only once. The root
				// ends within 1 unit of the last area chosen.
				for (int i = 0; i < 200; i++)
				{
					run.Do("call ControllerEnvironment.SetNextEnvironmentPos 0");
				}
				run.Do("wait 4");
				Assert.Equal(1, arrived);
				Assert.True(Vector3.Distance(current, root.position) < 1f);
			}
			finally
			{
				// The events are static, so the handlers are removed even when an assertion fails.
				ControllerEnvironment._OnSceneChangeComplete -= done;
				ControllerEnvironment._OnSceneChangeChosen -= chosen;
			}
		}

		// One area wide: the walk stays in its column, going back where that is the only way.
		using (GameRun run = new GameRun())
		{
			// The width is set before any step, so the first choice already uses the one-column
			// grid.
			run.Do("set ControllerEnvironment._numAreasWide 1");
			for (int i = 0; i < 50; i++)
			{
				run.Do("call ControllerEnvironment.SetNextEnvironmentPos 0");
				Assert.Equal(0, run.Get<int>("_xIndexCurrent", ControllerEnvironment._pInstance));
			}
		}
	}

	[Fact]
	public void CoinsBannerShowsAndHidesItselfAfter2Point2Seconds()
	{
		using (GameRun run = new GameRun())
		{
			GameObject overlay = run.Get<GameObject>("_transGoldOverlay", ScreenRewardBanner._pInstance);
			// The banner is still up at 2.1 s and gone by 2.3 s.
			run.Do("wait 20", "show ScreenRewardBanner", "call ScreenRewardBanner.SetupRewardBanner COINS", "wait 2.1");
			Assert.True(overlay.activeSelf);
			Assert.True(ScreenRewardBanner._pInstance._pIsShowing);
			run.Do("wait 0.2");
			Assert.False(overlay.activeSelf);
			Assert.False(ScreenRewardBanner._pInstance._pIsShowing);
		}
	}

	[Fact]
	public void HostedThemesReplaceTheSceneListDropInvalidOnesAndSetTheCycle()
	{
		// SUMMER_DAY covers level 1, and AUTUMN_DAY covers 2 to 20 with its own light.
		// WINTER_DAY's last level comes before its first, and SPRING gives no levels.
		string hosted = Config("[{\"ThemeName\":\"SUMMER_DAY\",\"FirstLevelUsedIn\":1,\"LastLevelUsedIn\":1},"
			+ "{\"ThemeName\":\"AUTUMN_DAY\",\"FirstLevelUsedIn\":2,\"LastLevelUsedIn\":20,\"LightIntensity\":0.3,\"LightingChangeDuration\":1},"
			+ "{\"ThemeName\":\"WINTER_DAY\",\"FirstLevelUsedIn\":9,\"LastLevelUsedIn\":2},{\"ThemeName\":\"SPRING\"}]");
		using (GameRun run = new GameRun(null, hosted))
		{
			run.Do("wait 20");
			// The cycle length matches AUTUMN_DAY's last level, 20. WINTER_DAY, at index 2, is
			// logged as invalid.
			Assert.Equal(20, ControllerEnviroMill._pInstance._pLevelsInThemeCycle);
			Assert.Contains("INVALID THEME FOUND, index: 2", run.Log);

			// No blend exists for summer day to autumn day: the default piece is used.
			run.Do("call ControllerWaves.StartNextLevel true", "wait 6", "where");
			Assert.Contains("no valid blend found for theme transition, using default", run.Log);
			Assert.Contains("with blend Blend_SUMMER_TO_AUTUMN", run.Log);
			Assert.Contains("shows \"Autumn 1-2\"", run.Log);
			// 6 s after the move began, AUTUMN_DAY's 1 s light change has reached its 0.3.
			Assert.Equal(0.3f, Intensity(run));
		}

		// Hosted data that is not an array leaves the scene's six themes and their 15-level cycle.
		using (GameRun run = new GameRun(null, Config("{\"ThemeName\":\"AUTUMN_DAY\"}")))
		{
			run.Do("wait 1");
			Assert.Equal(15, ControllerEnviroMill._pInstance._pLevelsInThemeCycle);
			Assert.DoesNotContain("Configured from hosted data", run.Log);
		}
	}

	[Fact]
	public void RestartSetsUpTheSavedLevelsThemeAndTheCycleWrapsBackToSummer()
	{
		// AtLevel(15) starts at the last level of the 15-level cycle, so WINTER_NIGHT is set up
		// from the start.
		using (GameRun run = GameRun.AtLevel(15))
		{
			run.Do("wait 20");
			Assert.Contains("Starting theme: WINTER_NIGHT", run.Log);
			Assert.Equal(0.5f, Intensity(run));
			Assert.Equal("RGBA(0.120, 0.180, 0.400, 1.000)", RenderSettings.ambientSkyColor.ToString());

			// The next level wraps to the first level of the second cycle. The mill and
			// ScreenInRoom both take SUMMER_DAY.
			run.Do("call ControllerWaves.StartNextLevel true", "wait 6");
			Assert.Contains("theme blend to use: WINTER_TO_SUMMER", run.Log);
			Assert.Contains("shows \"Summer 2-1\"", run.Log);
			Assert.Equal(eEnviroTheme.SUMMER_DAY, ControllerEnviroMill._pInstance._pThemeCurrent);
			Assert.Equal(eEnviroTheme.SUMMER_DAY, run.Get<eEnviroTheme>("_theme", ScreenInRoom._pInstance));
		}
	}

	[Fact]
	public void WithNoValidThemeTheMillStaysOffAndLevelEndsMoveNothing()
	{
		// A lone theme whose first level is 0 leaves no valid theme. The mill never initialises,
		// and a requested transition starts nothing within 6 s.
		using (GameRun run = new GameRun(null, Config("[{\"ThemeName\":\"SUMMER_DAY\",\"FirstLevelUsedIn\":0}]")))
		{
			run.Do("wait 1", "call ControllerEnviroMill.SetUpNextEnvironmentTransition 0 true", "wait 6");
			Assert.Contains("No Valid Themes, environment will not work!!", run.Log);
			Assert.False(ControllerEnviroMill._pInstance._pInitialised);
			Assert.DoesNotContain("Initiating Environment Change", run.Log);
		}
	}
}
