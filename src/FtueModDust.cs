using System;
using UnityEngine;

/// <summary>
/// Nursery tutorial step: it tops dust up to the price of one standard egg, points at the dust bar,
/// and unlocks the nursery when the message closes.
/// </summary>
public class FtueModDust : FtueModBase
{
	//-------------------------------------------
	// Const
	//------------------------------------------
	private const string DEBUG_LOG_PREFIX = "FtueModAdGiftBar - ";

	//-------------------------------------------
	// Save
	//------------------------------------------
	private const string PREFS_KEY_MOD_STATE = "FMDAN";

	//-------------------------------------------
	// States
	//------------------------------------------
	private enum eState
	{
		BOOT_CHECK,					// always called once when mod starts, allows for situations where we need to wait
		SHOW_DUST,					// point at dust bar
		DONE,
	}

	//-------------------------------------------
	// Constants
	//------------------------------------------
	private const float TIME_AFTER_LEVEL_TO_ALLOW_START = 3f;					// wait a moment before opening a new panel


	//-------------------------------------------
	// Member Vars
	//------------------------------------------
	private float _stateTimer;
	private eState _stateCurrent;
	private eState _stateToStart;
	private bool _continueWhenPoss;
	private float _timeSinceCorrectLevel = 0f;

	private bool _wasAllowedNaturesGift = false;
	private bool _wasAllowedShop = false;
	private bool _wasAllowedAchis = false;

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

			// are double ad mode?
			if (MergeManager._pInstance != null && MergeManager._pInstance._rewardDoubleAds == true)
			{
				return false;
			}

			// are used nom level
			if (GameData._pInstance._pUsePlayerLevelFeature)
		    {
                // With the player-level feature off, this check is skipped here and the level gate
                // lives only in UpdateShouldStart.
                if (ControllerPlayerLevel._pInstance._pIsFeatureUnlocked_Nursery == false)
                {
                    return false;
                }				
		    }

            // wait until we have been at level for a bit so we don't spam
            if (_timeSinceCorrectLevel < TIME_AFTER_LEVEL_TO_ALLOW_START)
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

		// top up dust to nursery prict
		if (ControllerCurrency._pDusts < (ulong)GameData._pInstance._pDustCostEggStandard)
		{
		    ControllerCurrency.DustsAdd(((ulong)GameData._pInstance._pDustCostEggStandard - ControllerCurrency._pDusts), eEventReasonCurrencySoftGain.FTUE_REQUIREMENT, eEventCurrencyType.DUST);
		}

		SwitchToState(_stateToStart);
	}

	public override void OnFinishMod()
	{
		// finish
		base.OnFinishMod();

		Debug.Log(DEBUG_LOG_PREFIX + "FINISHING Module");

		GameFeaturePermissions.SetPermission(eFeature.NURSERY, true);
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

		// wait for the player level controller
		if (ControllerPlayerLevel._pInstance == null)
		{
			return;
		}		

		// wait until the shop stage is complete (the first nom purchase)
		if (ControllerFtue.HasStageCompleted(ControllerFtue.eFtueStage.SHOP) == false)
		{
			return;
		}

		// if using the new lvl system
		if (GameData._pInstance._pUsePlayerLevelFeature)
		{
            if (ControllerPlayerLevel._pInstance._pIsFeatureUnlocked_Nursery == false)
            {
                // dont start, interrupt timer
                _timeSinceCorrectLevel = 0f;
                return;
            }			
		}
		else
		{
            // wait for the magic nom before starting the timer
            if (ControllerLevel._pHighestMonsterIndexSeen < (GameData._pInstance._nommieLevelToGainNursery - 1))
            {
                // dont start, interrupt timer
                _timeSinceCorrectLevel = 0f;
                return;
            }
		}		

		// we have reached the nom, do the start timer wait
		_timeSinceCorrectLevel += Time.deltaTime;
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
			if ((int)_stateToStart <= (int)eState.SHOW_DUST)
			{
				// we canceled, do a normal start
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
			case eState.SHOW_DUST:
				{
					// hide the hand and box highlight
					ScreenLayerFtue2.TargetHide();

					// allow teh user to nurture
					GameFeaturePermissions.SetPermission(eFeature.NURSERY, true);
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

			case eState.SHOW_DUST:
				{
					// point out dust
					RectTransform rectTransform = LookUpHook(ControllerFtue.eScreenHook.DUST);
					if (rectTransform != null)
					{
						ScreenLayerFtue2.TargetCentreAndShow(rectTransform, true);
					}

					// msg explain
					ControllerFtue._pInstance.DisplayFtueMessage(ControllerFtue.eMessageInstance.DUST_SHOW);
					// Closing the message is the only way out of SHOW_DUST; OnMsgClose
					// unsubscribes before switching so the handler runs once.
					ScreenLayerFtue2._OnMsgClose += OnMsgClose;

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
					// msg user that they can view the dust bar
					SwitchToState(eState.SHOW_DUST);
					break;
				}
		}

	}

	//-------------------------------------------
	// Events
	//------------------------------------------	
	private void OnMsgClose()
	{
		ScreenLayerFtue2._OnMsgClose -= OnMsgClose;

		SwitchToState(eState.DONE);
	}
}
