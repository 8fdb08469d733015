using System;
using UnityEngine;

/// <summary>
/// Floating chest tutorial step: it spawns or finds a chest, guides the tap, waits for the reward,
/// and can show a final note.
/// </summary>
public class FtueModFloatingChest : FtueModBase
{
	//-------------------------------------------
	// Const
	//------------------------------------------
	private const string DEBUG_LOG_PREFIX = "FtueModFloatingChest - ";

	//-------------------------------------------
	// Save
	//------------------------------------------
	private const string PREFS_KEY_MOD_STATE = "FMFC2";

	//-------------------------------------------
	// States
	//------------------------------------------
	private enum eState
	{
		/// <summary>
		/// Order matters: LoadProgress compares states by number, and states up to
		/// WAIT_FOR_SCREEN_CLOSE restart from WAIT_FOR_CHEST_CONTROLLER.
		/// </summary>
		WAIT_FOR_CHEST_CONTROLLER,
		SPAWN_CHEST,
		DISPLAY_TAP_MSG,
		WAIT_FOR_SCREEN_CLOSE,
		BOOT_CHECK,					// always called once when mod starts, allows for situations where we need to wait
		FINAL_NOTE,
		DONE,
	}

	//-------------------------------------------
	// Constants
	//------------------------------------------
	private const float TIME_AFTER_NOM_LEVEL_TO_ALLOW_START = 5f;					// a little wait after they reach the magic nom lvl


	//-------------------------------------------
	// Member Vars
	//------------------------------------------
	private float _stateTimer;
	private eState _stateCurrent;
	private eState _stateToStart;
	private bool _continueWhenPoss;
	private float _timeSinceNomLevel = 0f;

	//-------------------------------------------
	// Properties
	//------------------------------------------
	public override bool _pModFinished
	{
		get { return (_stateCurrent == eState.DONE); }
	}

	public override bool _pShouldStart
	{
		get
		{
			// are we finished already?
			if (_stateCurrent == eState.DONE)
			{
				return false;
			}

			// are double ad mode?
			if (MergeManager._pInstance != null && MergeManager._pInstance._rewardDoubleAds == true)
			{
				return false;
			}


			// if boss active then no
			if (ControllerBoss._pIsBossActive)
			{
				return false;
			}

			// never when in PvP
			if (ControllerLocation._pLocationCurrent != ControllerLocation.eLocation.HOME)
			{
				return false;
			}

			// if any hud panels covering
			if (!ScreenHelper._pHudOnTop)
			{
				return false;
			}

			// if there is no free merge slot then we cant fuse noms so we cant get to this ftue point
			if (MergeManager._pInstance != null && !MergeManager._pInstance.IsThereFreeMergeSlot())
			{
				return false;
			}

			// wait until we have been at level for a bit so we don't spam
			if (_timeSinceNomLevel < TIME_AFTER_NOM_LEVEL_TO_ALLOW_START)
			{
				return false;
			}

			return true;
		}
	}

	//-------------------------------------------
	// Module Management Public
	//------------------------------------------
	public override void OnStartMod()
	{
		base.OnStartMod();

		Debug.Log(DEBUG_LOG_PREFIX + "STARTING Module");

		// hold free gifts back during the tutorial
		GameFeaturePermissions.SetPermission(eFeature.FREE_GIFTS, false);

		SwitchToState(_stateToStart);
	}

	public override void OnFinishMod()
	{
		// finish
		base.OnFinishMod();

		// tutorial over, allow free gifts again
		GameFeaturePermissions.SetPermission(eFeature.FREE_GIFTS, true);
		GameFeaturePermissions.SavePermissions();

		Debug.Log(DEBUG_LOG_PREFIX + "FINISHING Module");
	}

	//-------------------------------------------
	// Override Mod Progress
	//------------------------------------------
	public override void ForceComplete()
	{
		// hit the timer jump straight to done (ftue is complete); the switch cleans up the current
		// state's events and overlays and saves progress
		SwitchToState(eState.DONE);
	}

	//-------------------------------------------
	// Analytics
	//------------------------------------------
	public override void UpdateShouldStart()
	{
		// already done? return
		if (_pModFinished)
		{
			return;
		}

		// never when in PvP
		if (ControllerLocation._pLocationCurrent != ControllerLocation.eLocation.HOME)
		{
			return;
		}

		// if any hud panels covering
		if (!ScreenHelper._pHudOnTop)
		{
			return;
		}

		if (GameData._pInstance == null)
		{
			return;
		}

		if (GameData._pInstance._pUsePlayerLevelFeature)
		{
			if (!ControllerPlayerLevel._pInstance._pIsFeatureUnlocked_FloatingChest)
			{
				return;
			}
		}
		else
		{
			// wait for the magic nom
			if (ControllerLevel._pHighestMonsterIndexSeen < (GameData._pInstance._nommieLevelToGainChests - 1))
			{
				return;
			}
		}


		// do the timer
		_timeSinceNomLevel += Time.deltaTime;
	}

	//-------------------------------------------
	// Save & Load
	//------------------------------------------
	public override void SaveProgress(bool savePrefs = false)
	{
		Debug.Log(DEBUG_LOG_PREFIX + "Saving Progress");

		PlayerPrefsFacade._pInstance.SetInt(PREFS_KEY_MOD_STATE, (int)_stateCurrent);
		
		if (savePrefs)
		{
			PlayerPrefsFacade._pInstance.Save();
		}
	}

	protected override void LoadProgress()
	{
		Debug.Log(DEBUG_LOG_PREFIX + "Loading Progress");

		// got a save?
		if (PlayerPrefsFacade._pInstance.HasKey(PREFS_KEY_MOD_STATE))
		{
			_stateToStart = (eState)PlayerPrefsFacade._pInstance.GetInt(PREFS_KEY_MOD_STATE, 0);
			// did we interrupt ourself on setup?
			if ((int)_stateToStart <= (int)eState.WAIT_FOR_SCREEN_CLOSE)
			{
				// we canceled, do a normal start as the prep state will now be broken, start at WAIT FOR CHEST TO SPAWN which will handle does chest exist etc
				_stateToStart = eState.WAIT_FOR_CHEST_CONTROLLER;
			}
			else if (_stateToStart == eState.FINAL_NOTE)
			{
				// cancel the end note as it may have been dismissed
				_stateToStart = eState.BOOT_CHECK;
			}
			// done?
			if (_stateToStart == eState.DONE)
			{
				// set done to delete
				_stateCurrent = _stateToStart;
			}

			Debug.Log(DEBUG_LOG_PREFIX + "Progress Found: " + _stateToStart.ToString());
		}
		else
		{
			// else starting afresh
			_stateToStart = eState.WAIT_FOR_CHEST_CONTROLLER;

			Debug.Log(DEBUG_LOG_PREFIX + "No Progress Found");
		}
	}

	protected override void DeleteProgress()
	{
		Debug.Log(DEBUG_LOG_PREFIX + "Deleting Progress");

		PlayerPrefsFacade._pInstance.DeleteKey(PREFS_KEY_MOD_STATE);
	}

	//-------------------------------------------
	// Update
	//------------------------------------------
	public override void Update()
	{
		// are we active?
		if (_active == false)
		{
			return;
		}

		// should we continue?
		if (_continueWhenPoss)
		{
			UpdateContinueWhenPoss();
		}

		// base
		base.Update();

		// update the timer
		_stateTimer += Time.deltaTime;

		// wot state we in?
		switch (_stateCurrent)
		{
			// WAITS
			case eState.WAIT_FOR_CHEST_CONTROLLER:
			{
				// when controller exists immeadiate trigggers
				if (TreasureChestController._pExists && ScreenHelper._pHudOnTop)
				{
					SwitchToState(eState.SPAWN_CHEST);
				}
				break;
			}
		}
	}

	//-------------------------------------------
	// State Machine
	//------------------------------------------
	private void SwitchToState(eState nextState)
	{
		// clean up current state
		switch (_stateCurrent)
		{
			case eState.SPAWN_CHEST:
				{
					// kill event
					MoveChestSpawn._OnChestSpawned -= OnChestSpawned;

					break;
				}
			case eState.DISPLAY_TAP_MSG:
				{
					// hide the hand and box highlight
					ScreenLayerFtue2.TargetHide();
					ScreenLayerFtue2.ClickHide();
					ScreenLayerFtue2.MessageHide();

					ActorLogicChest._OnChestTapped -= OnChestTapped;
					break;
				}
			case eState.WAIT_FOR_SCREEN_CLOSE:
				{
					// wait for screen close
					TreasureChestController._OnGiveReward -= OnRewardGiven;
					break;
				}
			case eState.FINAL_NOTE:
				{
					// tidy up
					ScreenLayerFtue2.TargetHide();

					ScreenLayerFtue2._OnMsgClose -= OnMsgClose;

					break;
				}
		}

		// set the state
		_stateCurrent = nextState;
		_stateTimer = 0f;

		Debug.Log(DEBUG_LOG_PREFIX + "Changed To State: " + _stateCurrent.ToString());

		// switch into next state
		switch (_stateCurrent)
		{
			case eState.SPAWN_CHEST:
				{
					// wait for the spawn to complet before starting
					MoveChestSpawn._OnChestSpawned += OnChestSpawned;

					// check chest state
					if (TreasureChestController._activeChest != null)
					{
						// An existing chest skips spawning; return leaves before the save below,
						// since the nested switch has already saved DISPLAY_TAP_MSG.
						SwitchToState(eState.DISPLAY_TAP_MSG);
						return;
					}
					else
					{
						TreasureChestController.SpawnChestForFtue();
					}
					break;
				}
			case eState.DISPLAY_TAP_MSG:
				{
					// allow chest to proceed fully
					GameFeaturePermissions.SetPermission(eFeature.FLOATING_CHEST, true);

					// follow the chest with the target and hand
					ScreenLayerFtue2.TargetFollowWorldSpaceTransform(TreasureChestController._activeChest._pTargetTrans);
					ScreenLayerFtue2.ClickFollowWorldSpaceTransform(TreasureChestController._activeChest._pTargetTrans);

					// msg explain
					ControllerFtue._pInstance.DisplayFtueMessage(ControllerFtue.eMessageInstance.FLOATING_CHEST_ARRIVE);

					// nowwait for user to tap
					ActorLogicChest._OnChestTapped += OnChestTapped;
					break;
				}
			case eState.WAIT_FOR_SCREEN_CLOSE:
				{
					// wait for user to tap the chest screen
					TreasureChestController._OnGiveReward += OnRewardGiven;
					break;
				}
			case eState.BOOT_CHECK:
				{
					_continueWhenPoss = true;

					break;
				}

			case eState.FINAL_NOTE:
				{
					// point out the play area
					RectTransform rectTransform = LookUpHook(ControllerFtue.eScreenHook.CENTER_PLAY_AREA);
					if (rectTransform != null)
					{
						ScreenLayerFtue2.TargetCentreAndShow(rectTransform, true);						
					}

					// msg explain
					ControllerFtue._pInstance.DisplayFtueMessage(ControllerFtue.eMessageInstance.FLOATING_CHEST_ADVICE);
					ScreenLayerFtue2._OnMsgClose += OnMsgClose;					

					break;
				}

			case eState.DONE:
				{
					break;
				}
		}

		// save the stage
		SaveProgress(true);
	}

	private void UpdateContinueWhenPoss()
	{
		// wait until the screen is clear
		if (ScreenHelper._pHudOnTop == false)
		{
			return;
		}

		// we can wait for something else again
		_continueWhenPoss = false;

		// what stage are we in?
		switch (_stateCurrent)
		{
			// SET PERMISSIONS
			case (eState.SPAWN_CHEST):
				{
					// chest is spawned, start message					
					SwitchToState(eState.DISPLAY_TAP_MSG);

					break;
				}
			case (eState.BOOT_CHECK):
				{
					// if we need to add a note at the end
					if (ControllerFtue._pShowFinalNotes)
					{
						SwitchToState(eState.FINAL_NOTE);
					}
					else
					{
						// otherwise we are all done
						SwitchToState(eState.DONE);
					}
					break;
				}
		}

	}

	//-------------------------------------------
	// Events
	//------------------------------------------
	private void OnChestSpawned()
	{
		// allow the states relative to the spaw of the chest
		_continueWhenPoss = true;
	}

	private void OnChestTapped()
	{
		SwitchToState(eState.WAIT_FOR_SCREEN_CLOSE);
	}

	private void OnRewardGiven(bool largeReward, eEventReasonNomCreate reason, eEventCurrencyType currency, int n = 1)
	{
		// The reward arguments are ignored; any reward after the tap ends the chest part and goes
		// to the final-note choice.
		SwitchToState(eState.BOOT_CHECK);
	}

	private void OnMsgClose()
	{
		// notes finished
		SwitchToState(eState.DONE);
	}
}
