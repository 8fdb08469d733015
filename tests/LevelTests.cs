/*
 * Plays levels through GameRun and checks fruit waves, level completion, saved kill counts, boss
 * levels and the fruit spawn delay. Levels advance in two ways. Kill damages live non-boss fruit
 * directly. PlayWithNommies buys nommies and waits for the level-complete pop-up. State is read
 * from controller singletons, from the host's where output and from the captured log.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Facades;
using _Scripts._Screens;

public class LevelTests
{
	// Remote config's fruit numbers: base 14, zone x2.5, set x3.5, min 8, max 45, big ratio 0.3.
	// Level 1 (zone 1, set 1): 14 + 2 = 16 -> 12 unarmed + 3 armed = 15 fruit.

	/// <summary>Kills fruit (never a boss) while the level runs, until it is cleared or max are killed.</summary>
	static int Kill(GameRun run, int max = 99)
	{
		int n = 0;
		ControllerWaves waves = ControllerWaves._pInstance;
		// This runs at most 300 rounds of half a second, about 150 seconds of play. It stops early
		// when the level ends, progress reaches 1, or max fruit are killed.
		for (int t = 0; t < 300 && n < max && waves._pLevelActive && waves._pLevelProgressNormalised < 1f; t++)
		{
			// The loop works on a copy, so the enemy list may change while fruit are killed.
			foreach (ActorLogicEnemy e in ActorDataEnemy._pListEnemys.ToArray())
			{
				// Progress is checked again for each fruit, so nothing is killed after the level
				// is cleared within the same round.
				if (e && !e._pIsBoss && e._pIsAlive && n < max && waves._pLevelProgressNormalised < 1f)
				{
					// Damage equal to the fruit's current health kills it with one call.
					e.TakeDamage(e._pHealth, e._pPosition, Vector3.up, 7, false);
					n++;
				}
			}
			run.Do("wait 0.5");
		}
		return n;
	}

	/// <summary>
	/// Destroyed objects convert to false and are skipped, so only live non-boss fruit are counted.
	/// </summary>
	static int Alive() { return ActorDataEnemy._pListEnemys.Count(e => e && e._pIsAlive && !e._pIsBoss); }

	/// <summary>Buys level-0 nommies in the shop, then only waits until the level-complete popup shows; returns the seconds waited.</summary>
	static int PlayWithNommies(GameRun run, int nommies)
	{
		run.Do("call ScreenInRoom.OnShopButtonPressed");
		for (int i = 0; i < nommies; i++) run.Do("call ShopSlot[0].OnBtnPurchase");
		run.Do("call ScreenShop.BtnExit");
		int seconds = 0;
		// The condition is checked before each wait, so the result is 0 if the pop-up is already
		// open. The search stops at 900 seconds, and that value is returned if the pop-up never
		// shows.
		for (; seconds < 900 && !run.Do("where").Contains("screen=ScreenLevelComplete"); seconds += 5) run.Do("wait 5");
		return seconds;
	}

	[Fact]
	public void FruitWaveFromDataIsEatenByNommiesSoTheLevelEndsInPlayAndEatenFruitPaysGold()
	{
		int alone;
		using (GameRun run = new GameRun())
		{
			string where = run.Do("wait 30", "where");
			Assert.Contains("level=1 ", where);
			Assert.Contains("fruit=15", where);
			// The wave holds 15 fruit, but only 12 are alive at once.
			Assert.Equal(12, Alive()); // bushes stop at the enemy squad's maximum
			ActorLogicEnemy fruit = ActorDataEnemy._pListEnemys[0];
			// A fresh fruit starts with the full hit points from its data entry.
			Assert.Equal(GameData._pInstance.GetEnemy(fruit._pEnemyIndex, false)._pHitPoints, fruit._pHealth);
			alone = PlayWithNommies(run, 1);
			Assert.Contains("screen=ScreenLevelComplete level=1", run.Do("where"));
			Assert.Equal(15, GameBoard._pInstance._pFruitsEaten);
			// One nommie bites one fruit at a time, so each fruit it bit was eaten whole: its hit points
			// times its gold per hit point, plus its gold on death, times the nommie's multiplier.
			double gold = 0;
			// Each logged kill adds hit points times gold per hit point, plus gold on death, for
			// that fruit's prefab.
			foreach (Match kill in Regex.Matches(run.Log, @"Enemy (\w+)\(Clone\) killed by \d+"))
			{
				Enemy eaten = GameData._pInstance._enemyData._pEnemies.First(e => e._pPrefabName == kill.Groups[1].Value);
				gold += eaten._pHitPoints * eaten._pGoldPerHp + eaten._pGoldOnDeath;
			}
			// 50 starting coins minus the first purchase's 8, plus the eaten gold times the
			// level-0 nommie's multiplier, compared to 3 decimals.
			Assert.Equal(50 - 8 + gold * GameData._pInstance.GetMonster(0)._pCurrencyMultiplier, ControllerCurrency._pCoins, 3);
			Assert.Contains("screen=ScreenInRoom level=2", run.Do("call ScreenLevelComplete.onBtnExit", "wait 8", "where"));
		}
		using (GameRun run = new GameRun())
		{
			run.Do("wait 30");
			// Two nommies must clear the level in at least 5 seconds and in no more than three
			// quarters of the single-nommie time. For example, an alone time of 100 gives 100 * 3
			// / 4 = 75.
			Assert.InRange(PlayWithNommies(run, 2), 5, alone * 3 / 4);
		}
	}

	[Fact]
	public void WithoutLevelCompletePopupAClearedLevelPlaysAnInterstitialAndGoesOn()
	{
		using (GameRun run = new GameRun())
		{
			// With the pop-up turned off, a cleared level must move on by itself.
			run.Do("set GameData._showLevelCompleteMessage false", "wait 20");
			Kill(run);
			Assert.Contains("screen=ScreenInRoom level=2", run.Do("wait 6", "where"));
			Assert.Contains("Showing interstitial", run.Log);
			Assert.DoesNotContain("Show ScreenLevelComplete", run.Log);
		}
	}

	[Fact]
	public void NoFruitSpawnsWhileSpawnFruitIsNotAllowed()
	{
		using (GameRun run = new GameRun())
		{
			// While the permission is off, no bush and no fruit appear; turning it back on brings
			// fruit within 5 seconds.
			run.Do("call GameFeaturePermissions.SetPermission SPAWN_FRUIT false", "wait 15");
			Assert.Equal(0, Alive());
			Assert.Null(Object.FindObjectOfType<SpawnBush>());
			run.Do("call GameFeaturePermissions.SetPermission SPAWN_FRUIT true", "wait 5");
			Assert.NotEqual(0, Alive());
		}
	}

	[Fact]
	public void KillsAreSavedOnQuitAndCountAfterTheNextStart()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20");
			// With max 4, Kill stops after exactly four fruit.
			Assert.Equal(4, Kill(run, 4));
			run.Restart();
			run.Do("wait 0.1");
			// The kill count read right after restart proves it was saved at Quit.
			Assert.Equal(4, run.Get<int>("_numEnemiesKilledInLevel", ControllerWaves._pInstance));
			run.Do("wait 20");
			// 4 earlier kills plus these 11 make up the level's 15 fruit.
			Assert.Equal(11, Kill(run));
			run.Do("wait 2");
			// The log line reports that level 1 is not a boss level.
			Assert.Contains("End Level boss  False", run.Log);
		}
	}

	[Fact]
	public void FruitCountGrowsWithZoneAndSetAndIsClampedToTheMaximum()
	{
		using (GameRun run = GameRun.AtLevel(15))
		{
			// Level 15 is zone 3 of set 1: 14 + 7 = 21 -> 16 + 4; level 16 is zone 4 of set 2: 14 + 10 + 3 = 27 -> 20 + 6.
			Assert.Contains("fruit=20", run.Do("where"));
			// SetUpNewLevel rebuilds the wave for the raised level, which where then reports.
			ControllerLevel._pInstance.IncrementLevel();
			Assert.Contains("fruit=26", run.Do("call ControllerWaves.SetUpNewLevel 0,0,0 false", "where"));
			// Level 100 (zone 20, set 7): 14 + 50 + 21 = 85, clamped to 45 -> 34 + 10.
			for (int i = 16; i < 100; i++) ControllerLevel._pInstance.IncrementLevel();
			Assert.Contains("fruit=44", run.Do("call ControllerWaves.SetUpNewLevel 0,0,0 false", "where"));
		}
	}

	[Fact]
	public void SpawnBushShowsThemeVariantGrowsFruitBehindItThenLeavesAndIsDisposed()
	{
		using (GameRun run = GameRun.AtLevel(5)) // level 5 is SUMMER_NIGHT
		{
			SpawnBush bush = null;
			// The search polls up to 200 times at 0.1 seconds until a bush exists.
			for (int t = 0; t < 200 && !bush; t++)
			{
				run.Do("wait 0.1");
				bush = Object.FindObjectOfType<SpawnBush>();
			}
			// Only the child for the level's theme is active.
			Assert.True(bush.transform.Find("_bushSummerNight").gameObject.activeSelf);
			Assert.False(bush.transform.Find("_bushSummer").gameObject.activeSelf);
			int count = ActorDataEnemy._pListEnemys.Count;
			run.Do("wait 0.6");
			// 0.6 seconds later the bush has added a fruit.
			Assert.True(ActorDataEnemy._pListEnemys.Count > count);
			Vector3 d = ActorDataEnemy._pListEnemys.Last()._pTargetPos - bush.transform.position;
			// The height difference is ignored; the new fruit's target lies 1.25 units from the
			// bush on the ground plane, to 2 decimals.
			Assert.Equal(1.25f, Vector3.Distance(new Vector3(d.x, 0f, d.z), Vector3.zero), 2);
			Assert.True(bush, "still there before it leaves");
			run.Do("wait 1.5");
			// A destroyed Unity object converts to false, which shows the bush was disposed.
			Assert.False(bush, "disposed after leaving");
		}
	}

	[Fact]
	public void ClearingABossLevelSummonsTheBossWhomNommiesEatAndItsKillShowsHatUnlocked()
	{
		using (GameRun run = GameRun.AtLevel(5))
		{
			run.Do("wait 20");
			Kill(run);
			run.Do("wait 4");
			Assert.Contains("[BossPortal] Opened", run.Log);
			Assert.True(ControllerBoss._pIsBossActive);
			// Clearing level 5 opens the boss portal, activates the boss and shows the fruit-boss
			// hint.
			Assert.Contains("Message M_FRUIT_BOSS", run.Log);
			// The four level-6 nommies are the ones that eat the boss.
			for (int i = 0; i < 4; i++) run.Do("call MergeManager.ShopRewardNom 6");
			Assert.Contains("screen=Screen_HatUnlocked level=5", run.Do("wait 15", "where"));
			Assert.Matches(@"Boss \S+ killed by \d+", run.Log);
			Assert.Equal(1, GameBoard._pInstance._pBossesKilled);
			// After the kill, the fruit-boss hint no longer asks to be shown.
			Assert.False(FtueModFruitBoss._pInstance.ShouldShowFtueForFruitBoss(FtueModFruitBoss.eFruitLocation.SHOWFRUITBOSS));
		}
	}

	[Fact]
	public void BossTimerRunningOutDismissesTheBossAndReplaysTheLevelAndTheHintShowsOnce()
	{
		using (GameRun run = GameRun.AtLevel(5))
		{
			run.Do("set GameData._showLevelCompleteMessage false", "wait 20");
			Kill(run);
			run.Do("wait 4");
			Assert.True(ControllerBoss._pIsBossActive);
			// The wait lasts up to 40 seconds in 0.1-second steps, until the boss timer runs out.
			for (int t = 0; t < 400 && ControllerBoss._pIsBossActive; t++) run.Do("wait 0.1");
			run.Do("debug \"BOSS CONTROL\" KILL"); // too late: the boss is leaving
			Assert.Contains("level=5", run.Do("wait 8", "where"));
			// The level ends as a boss level without a kill, so level 5 is replayed and no boss is
			// counted.
			Assert.Contains("End Level boss  True bossKilled False", run.Log);
			Assert.False(ControllerBoss._pBossActor);
			Assert.Equal(0, GameBoard._pInstance._pBossesKilled);
			Kill(run);
			run.Do("wait 4");
			Assert.True(ControllerBoss._pIsBossActive);
			// The replayed boss comes again, but the hint appears only once in the whole log.
			Assert.Equal(1, run.Count("Message M_FRUIT_BOSS"));
		}
	}

	[Fact]
	public void ADuplicateFruitBossHintLeavesTheFirstAndWithNoHintTheBossStillComesAndDies()
	{
		using (GameRun run = GameRun.AtLevel(5))
		{
			FtueModFruitBoss hint = FtueModFruitBoss._pInstance;
			// A second hint component is added beside the first.
			new GameObject("FtueModFruitBoss").AddComponent<FtueModFruitBoss>();
			run.Do("wait 20");
			// The first instance stays registered.
			Assert.Same(hint, FtueModFruitBoss._pInstance);
			// With the hint destroyed, a boss summoned and killed by debug commands still counts
			// as one kill.
			UnityEngine.Object.Destroy(hint.gameObject);
			run.Do("wait 1", "debug \"BOSS CONTROL\" SUMMON", "wait 8", "debug \"BOSS CONTROL\" KILL", "wait 2");
			Assert.Equal(1, GameBoard._pInstance._pBossesKilled);
		}
	}

	[Fact]
	public void DebugBossControlSummonsDismissesAndTurnsBossesOff()
	{
		using (GameRun run = GameRun.AtLevel(5))
		{
			run.Do("wait 20", "debug \"BOSS CONTROL\" SUMMON", "wait 4");
			Assert.True(ControllerBoss._pIsBossActive);
			// A summoned boss leaves no fruit in the level.
			Assert.Contains("fruit=0", run.Do("where"));
			// A dismissed boss fails the level; with the popup on, the level-complete popup shows.
			Assert.Contains("screen=ScreenLevelComplete level=5", run.Do("debug \"BOSS CONTROL\" DISMISS", "wait 5", "where"));
			Assert.False(ControllerBoss._pBossActor);
			// After TURN OFF, another SUMMON opens no portal, so the log holds only the first
			// opening.
			run.Do("debug \"BOSS CONTROL\" \"TURN OFF\"", "debug \"BOSS CONTROL\" SUMMON", "wait 3");
			Assert.False(ControllerBoss._pIsBossLevel);
			Assert.Equal(1, run.Count("[BossPortal] Opening"));
		}
	}

	[Fact]
	public void NommiesOnTheBoardJoinTheMonsterSquadAndShortenTheSpawnDelay()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 20");
			// The delay is a non-public property, read through reflection; 30 readings bound its
			// spread.
			System.Reflection.PropertyInfo delay = typeof(ControllerWaves).GetProperty("_pTimeTillNextSpawnCalc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			float[] alone = Enumerable.Range(0, 30).Select(i => (float)delay.GetValue(ControllerWaves._pInstance)).ToArray();
			Assert.InRange(alone.Min(), 1f, 2f);
			Assert.InRange(alone.Max(), 1f, 2f);
			// With no nommies on the board, the average monster position is zero.
			Assert.Equal(Vector3.zero, ActorDataMonster.GetAverageMonsterPosition());
			for (int i = 0; i < 12; i++) run.Do("call MergeManager.ShopRewardNom 0");
			Assert.Equal(12, SquadController._pSquadMonster._pNumMembers);
			Assert.NotEqual(Vector3.zero, ActorDataMonster.GetAverageMonsterPosition());
			// 12 of 15 members: the delay is scaled by 0.3 + 0.7 * 0.2 = 0.44.
			float[] squad = Enumerable.Range(0, 30).Select(i => (float)delay.GetValue(ControllerWaves._pInstance)).ToArray();
			// The expected range is the alone range of 1 to 2 seconds scaled by 0.44.
			Assert.InRange(squad.Min(), 0.44f, 0.88f);
			Assert.InRange(squad.Max(), 0.44f, 0.88f);
		}
	}
}
