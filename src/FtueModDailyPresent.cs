using UnityEngine;

/// <summary>
/// Daily present tutorial step: once the timed-chest unlock is reached, it grants the daily present
/// permission and finishes.
/// </summary>
public class FtueModDailyPresent : FtueModBase
{
	//-------------------------------------------
	// Const
	//------------------------------------------
	private const string DEBUG_LOG_PREFIX = "FtueModDailyPresent - ";

	//-------------------------------------------
	// Save
	//------------------------------------------
	private const string PREFS_KEY_MOD_STATE = "FMDP2";

	//-------------------------------------------
	// States
	//------------------------------------------
	private enum eState
	{
		BOOT_CHECK,					// always called once when mod starts, allows for situations where we need to wait
		SET_PERMISSION,				// allow the first daily present
		DONE,
	}

	//-------------------------------------------
	// Constants
	//------------------------------------------
	private const float TIME_AFTER_NOM_LEVEL_TO_ALLOW_START = 5f;					// a little wait unti they reach the magic nom lvl


	//-------------------------------------------
	// Member Vars
	//------------------------------------------
	private float _stateTimer;
	private eState _stateCurrent;
	private eState _stateToStart;
	private bool _continueWhenPoss;
	/// <summary>
	/// Builds up only while the unlock condition holds and is never reset, so short interruptions
	/// do not restart the wait.
	/// </summary>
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

		// After LoadProgress this is BOOT_CHECK or DONE, since every other saved state is turned
		// back into BOOT_CHECK.
		SwitchToState(_stateToStart);
	}

	public override void OnFinishMod()
	{
		// finish
		base.OnFinishMod();

		Debug.Log(DEBUG_LOG_PREFIX + "FINISHING Module");
	}

	//-------------------------------------------
	// Override Mod Progress
	//------------------------------------------
	public override void ForceComplete()
	{
		// hit the timer jump straight to done (ftue is complete)
		_stateCurrent = eState.DONE;

		// and save progress
		SaveProgress(true);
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
			if (!ControllerPlayerLevel._pInstance._pIsFeatureUnlocked_24HourChest)
			{
				return;
			}
		}
		else
		{
			// wait for the magic nom
			if (ControllerLevel._pHighestMonsterIndexSeen < (GameData._pInstance._timedChestLevelStartNom - 1))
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
			// States before DONE are not resumed, so the permission is always set again through
			// BOOT_CHECK.
			_stateToStart = (eState)PlayerPrefsFacade._pInstance.GetInt(PREFS_KEY_MOD_STATE, 0);
			// are we at the start of our journey?
			if (_stateToStart != eState.DONE)
			{
				// start extra add on big save, less chance of errors but can add in more checks to bypass what we have already done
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
			_stateToStart = eState.BOOT_CHECK;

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
			case eState.BOOT_CHECK:
				{
					break;
				}

			// SET_PERMISSION lasts one frame: the permission is granted when the state is entered,
			// then the next Update moves it to DONE.
			case eState.SET_PERMISSION:
				{
					// permission given, all done
					SwitchToState(eState.DONE);
					break;
				}
		}
	}

	//-------------------------------------------
	// State Machine
	//------------------------------------------
	private void SwitchToState(eState nextState)
	{
		// set the state
		_stateCurrent = nextState;
		_stateTimer = 0f;

		Debug.Log(DEBUG_LOG_PREFIX + "Changed To State: " + _stateCurrent.ToString());

		// switch into next state
		switch (_stateCurrent)
		{
			case eState.BOOT_CHECK:
				{
					_continueWhenPoss = true;

					break;
				}

			case eState.SET_PERMISSION:
				{
					// allow the first daily present
					GameFeaturePermissions.SetPermission(eFeature.DAILY_PRESENT, true);		
					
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
			case (eState.BOOT_CHECK):
				{
					// here we can complete an ftue state if we need to, but otherwise nothing to do once setup so moving on
					SwitchToState(eState.SET_PERMISSION);					

					break;
				}
		}
	}
}
