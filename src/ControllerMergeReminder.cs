/*
 * Shows a repeating shine hint on the slots of the best merge available. Each frame it asks the
 * manager for the highest mergeable level and the slots involved. It restarts its countdowns
 * whenever that level changes. After the first delay, it pulses those slots and then pulses them
 * again after every gap.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerMergeReminder
{
	private int _indexHintCurrent;
	private float _timerBeforeRemind;
	private float _timerBetweenRemind;
	private MergeManager _manager;

	private List<MergeSlot> _slotsForReminder;
	
	private ControllerMergeReminder()
	{
		// dummy
	}

	public ControllerMergeReminder(MergeManager manager)
	{
		_manager = manager;
		// -1 means no hint is active, so the first Update whose level differs from -1 starts the
		// initial countdown.
		_indexHintCurrent = -1;
	}
	
	public void Update()
	{
		if(_manager == null)
		{
			return;
		}
		
		if(GameData._pInstance == null)
		{
			return;
		}
		
			
		// The manager refills _slotsForReminder through ref and returns the level of that pair;
		// the code treats -1 as nothing to merge.
		int highestPairLevel = _manager.FindHighestIndexSlotsToMerge(ref _slotsForReminder);

		// RESET
		if(highestPairLevel != _indexHintCurrent)
		{
			_timerBeforeRemind = GameData._pInstance._pReminderTimerBefore;
			_timerBetweenRemind = 0.0f;
			_indexHintCurrent = highestPairLevel;
		}

		//' IS THERE ANYTHING TO DO
		if (_indexHintCurrent == -1)
		{
			return;
		}
		
		// Update timers
		if(_timerBeforeRemind > 0.0f)
		{
			_timerBeforeRemind -= Time.deltaTime;
		}
		else if(_timerBetweenRemind > 0.0f)
		{
			_timerBetweenRemind -= Time.deltaTime;
		}
		
		// On timer complete, begin highlighting method	
		if(_timerBeforeRemind <= 0.0f && _timerBetweenRemind <= 0.0f)
		{
			// Example: with a delay of 5 and a gap of 3, the first pulse comes after about 5
			// seconds and later pulses every 3 seconds, as long as the level stays the same.
			_timerBetweenRemind = GameData._pInstance._pReminderTimeBetween;
			
			if(_slotsForReminder != null)
			{
				for(int i = 0; i < _slotsForReminder.Count; ++i)
				{
					if(_slotsForReminder[i] == null)
					{
						continue;
					}
					
					_slotsForReminder[i].ShinePulse();
				}
			}
			
		}

	}
}
