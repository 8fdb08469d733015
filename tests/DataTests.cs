/*
 * Checks how remote config and screen measurements feed GameData and DeviceInfoFacade. Tests build
 * a config JSON and start a GameRun on it, or set Screen size and dpi, and then read back the
 * values the game derived.
 */
using System;
using GameDefines;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void RemoteConfigTunesTheLevelsFruitAndTheNommiePrice()
	{
		string config = GameRun.RemoteConfig("{\"FRUIT_NUMBERS\":{\"TOTAL_FRUIT_BASE\":30},\"NOMMIE_DATA\":[{\"Nommie_Level\":1,\"Nommie_Base_Cost\":33}]}");
		using (GameRun run = new GameRun(null, config))
		{
			// The level 1 Nommie is index 0 of GetPurchaseCost, so it costs the configured 33.
			string output = run.Do("wait 20", "where", "call MergeManager.GetPurchaseCost 0");
			// 30 + zone 1 * 2 = 32 fruit: 25 small + 6 big (shipped config: 15).
			Assert.Contains("fruit=31", output);
			Assert.Contains("GetPurchaseCost = 33", output);
		}
	}

	[Fact]
	public void RemoteConfigEntriesPickMonstersByLevelClampAndFillGaps()
	{
		// The rows cover each way a row is read: enemy rows by index, a boss section that is an
		// object, Nommie rows keyed by Nommie_Level (one of them without it), and nomball rows
		// keyed by Rarity.
		string config = GameRun.RemoteConfig("{\"ENEMY_DATA\":[{\"BASE HP\":99}],\"BOSS_DATA\":{\"BASE HP\":1},\"NOMMIE_DATA\":[{\"Nommie_Level\":3,\"Gem_Cost\":0},{\"Gem_Cost\":9},{\"Nommie_Level\":13,\"Gem_Cost\":9}],"
			+ "\"NOMMIE_PURCHASE_LEVELS\":[{\"Nommie_Level\":8,\"Quick_Buy_Nommie_Level\":2},{\"Nommie_Level\":9,\"Red_Ad_Gift_Level\":2}],"
			+ "\"NOMBALL_RARITY_DATA\":[{\"Rarity\":\"RARE\",\"Time_As_Ball_s\":7},{\"Rarity\":\"SHINY\",\"Time_As_Ball_s\":1}]}");
		using (GameRun run = new GameRun(null, config))
		{
			GameData data = GameData._pInstance;
			// Nommie rows land at Nommie_Level minus 1: level 3 sets index 2, level 8 index 7 and
			// level 9 index 8.
			Assert.Equal(99f, data.GetEnemy(0, false)._pHitPointsBase);
			Assert.Equal(400f, data.GetEnemy(0, true)._pHitPointsBase); // not an array: ignored
			Assert.Equal(1, data.GetMonsterGemCost(2));   // clamped to its floor of 1
			Assert.Equal(2, data.GetMonsterGemCost(1));   // an entry without a level is skipped
			Assert.Contains("Failed to find integer monsterLevelKey", run.Log);
			Assert.Equal(2, data.GetMonster(7)._pQuickBuyLevel);
			Assert.Equal(5, data.GetMonster(7)._pRedAdGiftLevel); // none given: index 7 - 3 + 1
			Assert.Equal(2, data.GetMonster(8)._pRedAdGiftLevel);
			// RARE's row lands at index 2 and sets only the fields it names.
			Nomball[] balls = data._nomballData._pNomballs;
			Assert.Equal(7f, balls[2]._pTimeAsBall);
			Assert.Equal(0, balls[2]._pShardUpgradeBase);  // missing in the row: 0
			Assert.Equal(20f, balls[0]._pTimeAsBall);      // COMMON not in the config
		}
	}

	[Fact]
	public void NomballSpriteIsTheStatesOrTheClosestLowerOne()
	{
		using (GameRun run = new GameRun())
		{
			// A null slot gives the nearest filled slot below it. With none below, it gives null,
			// even when a later slot is filled.
			Nomball ball = GameData._pInstance._nomballData._pNomballs[0];
			Assert.Equal("Icon_NomballLeaf_BALL", ball.GetSpriteForState(eNomballState.BALL).name);
			Sprite[] sprites = run.Get<Sprite[]>("_iconSprites", ball);
			// SerializedFields.Set replaces the private sprite array in place.
			SerializedFields.Set(ball, "_iconSprites", new Sprite[] { sprites[0], null, sprites[2] });
			Assert.Same(sprites[0], ball.GetSpriteForState(eNomballState.EGG));
			Assert.Same(sprites[2], ball.GetSpriteForState(eNomballState.MAX_LEVEL));
			SerializedFields.Set(ball, "_iconSprites", new Sprite[] { null, null, sprites[2] });
			Assert.Null(ball.GetSpriteForState(eNomballState.EGG));
		}
	}

	[Fact]
	public void DeviceInfoMeasuresTabletAndPhoneAndGuessesAnImplausibleDpi()
	{
		// Screen's size and dpi are static and shared by every run, so they are saved here and
		// restored in finally.
		int width = Screen.width, height = Screen.height;
		float dpi = Screen.dpi;
		try
		{
			// 2048 x 1536 has a diagonal of 2560 pixels, and 2560 / 264 = 9.69697 inches, which
			// counts as a tablet.
			Screen.width = 2048; Screen.height = 1536; Screen.dpi = 264;
			using (GameRun run = new GameRun())
			{
				Assert.Contains("_pIsTablet = True", run.Do("wait 1", "call DeviceInfoFacade._pIsTablet"));
				Assert.Contains("Mobile screen size = 9.69697 inch", run.Log);
				// 1080 x 1920 has a diagonal of about 2202.907 pixels, and / 420 = 5.245017
				// inches. Initialise runs again so the new values are measured.
				Screen.width = 1080; Screen.height = 1920; Screen.dpi = 420;
				Assert.Contains("_pIsTablet = False", run.Do("call DeviceInfoFacade.Initialise", "call DeviceInfoFacade._pIsTablet"));
				Assert.Contains("Mobile screen size = 5.245017 inch", run.Log);
				// A dpi of 0, 2000 or 20 is replaced by 2202.907 / 5 = 440.58145, the dpi that
				// makes this screen 5 inches.
				foreach (float wrong in new[] { 0f, 2000f, 20f })
				{
					Screen.dpi = wrong;
					string output = run.Do("call DeviceInfoFacade.Initialise", "call DeviceInfoFacade._pMobileScreenDpi");
					Assert.Contains("_pMobileScreenDpi = 440.58145", output); // a 5 inch screen
				}
				Assert.Contains("Screen.dpi = 0", run.Log);
			}
		}
		finally
		{
			Screen.width = width; Screen.height = height; Screen.dpi = dpi;
		}
	}
}
