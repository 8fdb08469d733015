/*
 * TreasureChestController drives a single floating treasure chest through static state shared with
 * the anim events, the screens and the GameBoard. Update counts a spawn timer while spawning is
 * allowed and creates the chest actor when the timer reaches the spawn rate. When the chest's drop
 * animation sets a flag, Update shows the free-reward or nothing-free popup, but only once the HUD
 * is on top. The _OnGiveReward delegate opens the chest and hands the reward to GameBoard, while
 * _OnScreenClosed sinks it. Scene changes stop spawning, and the chest is removed two seconds
 * after a change is chosen.
 */
using UnityEngine;
using MirevexAnalytics;
using System;

public class TreasureChestController : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[TreasureChestController] ";
	private const string CHEST_ACTOR_PREFAB = "TreasureChest";
	private const float CHANCE_OF_FREE_CHEST = 0.5f;
	private static TreasureChestController _instance;
	public static GameDefines.eChestRewards _currentReward;
	public static ActorLogicChest _activeChest;

	private static float _chestSpawnTimer;
	/// <summary>
	/// Cleared when a chest spawns or a scene change is chosen; set again when the chest is
	/// removed, a reward is given, a scene change completes, or in Start.
	/// </summary>
	private static bool _chestCanSpawn = false;
	/// <summary>
	/// Recorded at spawn time so the reward can refer to the level that was active when the chest
	/// appeared, even if the level changes later.
	/// </summary>
	private static int _forestLevelWhenGivingReward; 	// what level was active when the chest spawned
	private static bool _removeChest = false;
	/// <summary>
	/// Set from the animation event and read in Update; this defers the popup until the HUD is on
	/// top.
	/// </summary>
	private static bool _attemptReward = false;

	public static System.Action<bool, eEventReasonNomCreate, eEventCurrencyType, int> _OnGiveReward;
	public static System.Action _OnScreenClosed;

	public static int _pForestLevelWhenGivingReward	{ get { return _forestLevelWhenGivingReward; } }
	public static bool _pChestActive				{ get { return _activeChest != null; } }
	public static bool _pExists						{ get { return _instance != null; } }
	public static bool _pCouldSpawn					{ get { return _pExists && GameFeaturePermissions.CheckPermission(eFeature.FLOATING_CHEST); } }
	
	#region PUBLIC
	// kill all of the references to the chest
	public static void RemoveActiveChest()
	{
		// Spawning is allowed again at once, but the timer was reset at spawn time and only starts
		// counting once _activeChest is null.
		_chestCanSpawn = true;

		if (_activeChest != null)
		{
			_activeChest.StopAudio();
			_activeChest.ReturnActor();
			_activeChest = null;
		}
	}

	/// <summary>
	/// The Vector3 parameter exists only to match the _OnSceneChangeChosen signature; the actual
	/// removal happens later in Update.
	/// </summary>
	public static void RemoveFromScene(Vector3 dummy)
	{
		if (_activeChest == null)
		{
			return;
		}

		_removeChest = true;
	}

	public static void OnDroppedToGround()
	{
		_attemptReward = true;
	}

	public static void SpawnChestForFtue()
	{
		if(_instance == null)
		{
			return;
		}

		// Spawns at once and skips the timer, the permission checks, the FTUE check and the boss
		// check.
		_instance.SpawnTreasureChest(GameData._pInstance._pChestSpawnPosition);
	}
	
	// running click begins a reward
	public static void TriggerClickArtificially()
	{
		if(_activeChest == null)
		{
			return;
		}
		
		_activeChest.OnMouseDown();
	}
	#endregion
	
	#region PRIVATE

	void Start()
	{
		// Only the first instance becomes _instance; later ones still subscribe to the events
		// below.
		if (_instance == null)
		{
			_instance = this;
		}

		AddDebugMenu();
		// RemoveFromScene and OnSceneChangeChosen both subscribe to the same event, so choosing a
		// scene stops spawning and also queues the chest's removal.
		ControllerEnviroMill._OnSceneChangeChosen += RemoveFromScene;
		_OnGiveReward += OnGiveReward;
		_OnScreenClosed += OnScreenClosed;

		ControllerEnviroMill._OnSceneChangeChosen += OnSceneChangeChosen;
		ControllerEnviroMill._OnSceneChangeComplete += OnSceneChangeComplete;
		_chestCanSpawn = true;
	}

	void OnSceneChangeChosen(Vector3 dummy)
	{
		_chestCanSpawn = false;
	}

	void OnSceneChangeComplete()
	{
		_chestCanSpawn = true;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}

		ControllerEnviroMill._OnSceneChangeChosen -= RemoveFromScene;
		_OnGiveReward -= OnGiveReward;
		_OnScreenClosed -= OnScreenClosed;

		ControllerEnviroMill._OnSceneChangeChosen -= OnSceneChangeChosen;
		ControllerEnviroMill._OnSceneChangeComplete -= OnSceneChangeComplete;
	}

	void Update()
	{
		UpdateChestSpawnTime();

		// If a check below fails, the flag stays set and the popup is tried again on the next
		// frame.
		if (_attemptReward && ScreenHelper._pHudOnTop) // only attempt to open the chest with HUD on top of the Actors
		{
			if (!ControllerFtue._pFtueActive || ControllerFtue._pFtueStage == ControllerFtue.eFtueStage.FLOATING_CHEST)
			{
				// A missing GameData is treated as having a free reward.
				if (GameData._pInstance == null || GameData._pInstance._pChestHasFreeReward)
				{
					if (Screen_Chest._pInstance != null)
					{
						Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_Chest._pInstance);
					}
				}
				else
				{
					if (Screen_ChestNothingFree._pInstance != null)
					{
						Facades<ScreenFacade>.Instance.ShowPopupOverlay(Screen_ChestNothingFree._pInstance);
					}
				}
				_attemptReward = false;
			}
		}

		if (_removeChest)
		{
			_removeChest = false;
			// Invoke looks the method up by its name string, so renaming RemoveChestSceneChange
			// breaks the delayed removal.
			Invoke("RemoveChestSceneChange", 2.0f); // wait for the change screens being animated on
		}
	}

	private void UpdateChestSpawnTime()
	{
		if (_activeChest != null)
		{
			return;
		}

		if (!_chestCanSpawn)
		{
			return;
		}

		if (GameData._pInstance == null)
		{
			return;
		}

		if (!GameFeaturePermissions.CheckPermission(eFeature.FLOATING_CHEST))
		{
			return;
		}

		if (ControllerFtue._pFtueActive)
		{
			return;
		}

		if (ControllerBoss._pIsBossActive)
		{
			return;
		}


		// The timer only advances while none of the conditions above blocks it, so time spent
		// blocked does not count toward a spawn.
		_chestSpawnTimer += Time.deltaTime;

		if (_chestSpawnTimer >= GameData._pInstance._pChestSpawnRate)
		{
			SpawnTreasureChest(GameData._pInstance._pChestSpawnPosition);
		}
	}

	private void SpawnTreasureChest(Vector3 position)
	{
		_chestSpawnTimer = 0.0f;
		_currentReward = GameData._pNextChestRewardType;

		// The cast assumes that the actor created from the "TreasureChest" prefab is an
		// ActorLogicChest.
		_activeChest = (ActorLogicChest)MirevexActor.ActorDataBase.CreateActor(CHEST_ACTOR_PREFAB, position, Quaternion.identity, null);
		_chestCanSpawn = false;
		_forestLevelWhenGivingReward = ControllerLevel._pLevelCurrent;
	}

	private void OnGiveReward(bool largeReward, eEventReasonNomCreate reason, eEventCurrencyType currencyType, int n = 1)
	{
		if (GameBoard._pInstance == null)
		{
			return;
		}

		// REWARD HAS BEEN CLAIMED
		if (_activeChest != null)
		{
			if (_activeChest._pActorVisualChest != null)
			{
				_activeChest._pActorVisualChest.PlayFx();
			}

			_activeChest.StopAudio();
			_activeChest.SwitchState(ActorLogicChest.eChestState.OPEN);
		}

		if (SoundFacade._pExists)
		{
			SoundFacade._pInstance.PlayOneShotSFX("GameChestOpen", transform.position);
		}


		GameBoard._pInstance.OnTreasureChestOpened(_currentReward, largeReward, reason, currencyType, n);
		// Spawning is allowed again, but the timer keeps waiting until the chest actor is removed
		// and _activeChest is null.
		_chestCanSpawn = true;
	}


	private void OnScreenClosed()
	{
		// chest can be left in the scene as the screen is closed

		if (_activeChest == null)
		{
			return;
		}

		// Closing the screen only starts the sink state; clearing _activeChest is left to
		// RemoveActiveChest.
		_activeChest.SwitchState(ActorLogicChest.eChestState.SINK);
	}

	private void RemoveChestSceneChange()
	{
		RemoveActiveChest();
	}

	private void AddDebugMenu()
	{
		MirevexDebugMenu chestDebug = new MirevexDebugMenu("FLOATING CHEST");
		chestDebug.AddButton(new MirevexDebugMenuButton(chestDebug, "SPAWN", delegate ()
		{
			SpawnTreasureChest(GameData._pInstance._pChestSpawnPosition);
		}));
		
		MirevexDebugMenuManager.RegisterRootDebugMenu(chestDebug);
	}
	#endregion
}
