using UnityEngine;

/// <summary>
/// Customisation tutorial step: once a hat has been unlocked for a few seconds on a clear home
/// screen, it grants the customisation permission and finishes at once.
/// </summary>
public class FtueModCustomisation : FtueModBase
{
	//-------------------------------------------
	// Const
	//------------------------------------------
	private const string DEBUG_LOG_PREFIX = "FtueModCustomisation - ";

	//-------------------------------------------
	// Save
	//------------------------------------------
	private const string PREFS_KEY_MOD_STATE = "FMC";

	//-------------------------------------------
	// States
	//------------------------------------------
	private enum eState
	{
		BOOT_CHECK,					// always called once when mod starts, allows for situations where we need to wait
		SHOW_BUTTON,				// point at the shop button
		DONE,
	}

	//-------------------------------------------
	// Constants
	//------------------------------------------
	private const float TIME_AFTER_NEW_HAT_TO_SHOW_FTUE = 3f; // wait for nom animation


	//-------------------------------------------
	// Member Vars
	//------------------------------------------
	private float _stateTimer;
	private eState _stateCurrent;
	private eState _stateToStart;
	private bool _continueWhenPoss;
	/// <summary>
	/// Counts up only while a hat is unlocked and the home screen is clear; it is never reset, so
	/// time adds up across interruptions.
	/// </summary>
	private float _timeSinceNewHat = 0f;

	//-------------------------------------------
	// Properties
	//------------------------------------------
	public override bool _pModFinished
	{
		get { return (_stateCurrent == eState.DONE); }
	}

	/// <summary>
	/// Checked repeatedly; it turns true only after the hat timer has reached
	/// TIME_AFTER_NEW_HAT_TO_SHOW_FTUE, e.g. 3 seconds on the home screen.
	/// </summary>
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

			// wait until we have had a new hat for a bit so we don't spam
			if (_timeSinceNewHat < TIME_AFTER_NEW_HAT_TO_SHOW_FTUE)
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

		// permissions
		GameFeaturePermissions.SetPermission(eFeature.CUSTOMISATION, true);

		// Goes straight to DONE, so BOOT_CHECK and SHOW_BUTTON are never entered from here and the
		// stored start state is not used.
		SwitchToState(eState.DONE);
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

		if (OmNomController._pInstance == null)
		{
			return;
		}

		// wait for a new hat
		if (!OmNomController._pInstance.IsAnyHatUnlocked())
		{
			return;
		}

		// do the timer
		_timeSinceNewHat += Time.deltaTime;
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
			// Any saved value other than DONE ends up as BOOT_CHECK, so only a finished module
			// carries over between sessions.
			_stateToStart = (eState)PlayerPrefsFacade._pInstance.GetInt(PREFS_KEY_MOD_STATE, 0);
			// done?
			if (_stateToStart == eState.DONE)
			{
				// set done to delete
				_stateCurrent = _stateToStart;
			}
			// else we have lost a save state, still start but on boot state - just in case we CBF to be sure
			_stateToStart = eState.BOOT_CHECK;

			Debug.Log(DEBUG_LOG_PREFIX + "Progress Found: " + _stateToStart.ToString());
		}
		else
		{
			// else starting afresh on boot check to be sure that we shouldn't skip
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
			// Leaving SHOW_BUTTON must remove the hand, highlight, message and shop listener, or
			// they stay on screen and the handler stays subscribed.
			case eState.SHOW_BUTTON:
				{
					// hide the hand and box highlight
					ScreenLayerFtue2.TargetHide();
					ScreenLayerFtue2.ClickHide();
					ScreenLayerFtue2.MessageHide();

					// detach from shop button stuff
					ScreenInRoom._OnShopButtonPressed -= OnShopPressed;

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
			case eState.BOOT_CHECK:
				{
					_continueWhenPoss = true;

					break;
				}

			case eState.SHOW_BUTTON:
				{
					// allow shop to open
					GameFeaturePermissions.SetPermission(eFeature.SHOP_OPEN, true);
					
					// show a hand pointing at the shop button
					RectTransform buttonTransform = LookUpHook(ControllerFtue.eScreenHook.SHOP_BUTTON);
					if (buttonTransform != null)
					{
						ScreenLayerFtue2.TargetCentreAndShow(buttonTransform, false);
						// The hand is drawn rotated 180 degrees from the button's centre.
						ScreenLayerFtue2.ClickCentreAndShow(buttonTransform, true, 180f);
					}

					// msg explain
					ControllerFtue._pInstance.DisplayFtueMessage(ControllerFtue.eMessageInstance.SHOW_SHOP_BUTTON);

					// listen for shop opened
					ScreenInRoom._OnShopButtonPressed += OnShopPressed;

					break;
				}
		}

		// save the stage
		SaveProgress(true);
	}

	/// <summary>
	/// Runs each frame while _continueWhenPoss is set, and moves on only once no panel covers the
	/// HUD, so the next state never opens under another screen.
	/// </summary>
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
					SwitchToState(eState.SHOW_BUTTON);

					break;
				}
		}

	}

	//-------------------------------------------
	// Events
	//------------------------------------------	
	private void OnShopPressed()
	{
	}

	private void OnNomPurchased(int nom)
	{
	}

	private void OnShopClosed()
	{
	}

	private void OnMsgClose()
	{
	}
}
