/*
 * Runs the level-complete screen. Each time it is shown, it resets its fade, writes the level
 * number into the banner and fills up to two goal slots: unclaimed daily missions go first, then
 * the most-complete available achievements. It then chooses between the goals panel and a
 * keep-playing message. Update fades the canvas in until the exit button or device back button
 * sets the exit flag, waits out the button animation, fades out, then ends the flow once and asks
 * the wave controller to start the next level. A character transform is also given a
 * squash-and-stretch scale every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class ScreenLevelComplete : ScreenBaseProject
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance and exposed through _pInstance.
	/// </summary>
	private static ScreenLevelComplete _instance = null;

	[Header("Screen Level Complete")]
	[SerializeField] CanvasGroup _canvasGroup = null;
	[SerializeField] DailyGoalsSlot[] _dailyGoalsSlots = null;
	[SerializeField] TextMeshProUGUI _textBanner = null;
	[SerializeField] TextMeshProUGUI _textKeepPlaying = null;
	[SerializeField] GameObject _gameObjectGoals = null;
	[SerializeField] GameObject _gameObjectKeepPlaying = null;
	[SerializeField] Animation _animation = null;
	[SerializeField] Transform _transformOmNomm = null;
	[SerializeField] Animation _animationBtnNextLevel = null;

	Camera _uiCamera = null;
	float _screenAlpha = 0f;
	/// <summary>
	/// Set by onBtnExit; it switches Update from fading in to waiting out _fadeDelay and then
	/// fading out.
	/// </summary>
	bool _exit = false;
	/// <summary>
	/// Seconds left before fade-out begins, taken from the next-level button animation and counted
	/// down in Update.
	/// </summary>
	float _fadeDelay = 0f;
	/// <summary>
	/// Limits EndFlow and StartNextLevel to one call per showing, because Update keeps running
	/// after alpha reaches zero.
	/// </summary>
	bool _finished = false;
	/// <summary>
	/// Level number put into the banner. OnShowScreen reads it, so set it before the screen is
	/// shown.
	/// </summary>
	int _level = 0;

	public static ScreenLevelComplete _pInstance { get { return _instance; } }
	public Camera _pUiCamera { get { return _uiCamera; } }
	public int _pLevel { get { return _level; } set { _level = value;} }

	protected virtual void Start()
	{
		
	}

	protected override void Awake ()
	{
		_instance = this;

		base.Awake();

		// Needs a scene object named UICamera that has a Camera component.
		_uiCamera = GameObject.Find ("UICamera").GetComponent<Camera>();

		_exit = false;
		_finished = false;
		_screenAlpha = 0f;
		if (_canvasGroup != null)
		{
			_canvasGroup.alpha = _screenAlpha;
		}
	}

	protected override void OnShowScreen()
	{
		base.OnShowScreen();

		// Clears state from any earlier showing so the screen fades in from transparent again.
		_exit = false;
		_finished = false;
		_screenAlpha = 0f;
		_animation?.Play();
		if (_canvasGroup != null)
		{
			_canvasGroup.alpha = _screenAlpha;
		}

		// Localisation Stuff
		string bannerString = LocalisationFacade.Instance?.GetString("LEVELCOMPLETE_TITLE");
		if (!string.IsNullOrEmpty(bannerString))
		{
			// For example, a title of "Level (A)" with _level 7 becomes "Level 7".
			_textBanner?.SetText(bannerString.Replace("(A)", _level.ToString()));
		}

		// Number of goal slots to fill; the loop further down hides any of these slots left
		// unused.
		int numberToSelect = 2;
		bool allComplete = false;
		if (ControllerDailyMissions._pInstance != null && ControllerAchievements._pInstance != null)
		{
			//Daily Missions
			int totalSlotsIndex = 0;
			// Each unclaimed daily mission takes the next slot, storing its mission index and the
			// daily flag.
			for (int i = 0; i < ControllerDailyMissions._pNumDailyMissionsActive; i++)
			{
				if (!ControllerDailyMissions._pInstance.GetMissionClaimed((ControllerDailyMissions.eDmType)i))
				{
					_dailyGoalsSlots[totalSlotsIndex].gameObject.SetActive(true);
					_dailyGoalsSlots[totalSlotsIndex]._pIndex = i;
					_dailyGoalsSlots[totalSlotsIndex]._pIsDaily = true;

					totalSlotsIndex++;
				}
			}

			//Achievements

			List<int> usedAchievementIndexes = new List<int>();

			// Continues from the slot where the daily missions stopped. Each pass picks one
			// achievement not yet shown, so with one unclaimed mission only one achievement is
			// added.
			for (; totalSlotsIndex < numberToSelect; totalSlotsIndex++)
			{
				int bestIndex = -1;
				// Starts below every possible ratio, so the first available achievement wins its
				// first comparison.
				float bestCompletionRatio = float.MinValue;

				for (int i = 0; i < ControllerAchievements._pInstance._pNumAchievements; i++)
				{
					if (!usedAchievementIndexes.Contains(i))
					{
						bool available = true;

						Achievement a = GameData._pInstance.GetAchievement(i);
						
						if (a != null)
						{ 
							//Dependency check
							int dependencyId = a._pDependencyId;
							// Dependency ids are one-based and zero means none, so an id of 3
							// requires achievement index 2 to be complete.
							if (dependencyId > 0)
							{
								if (!ControllerAchievements._pInstance.GetAchievementComplete(dependencyId - 1))
								{
									available = false;
								}
							}
						}

						//Claimed check
						if (ControllerAchievements._pInstance.GetAchievementClaimed(i))
						{
							available = false;
						}

						if (available)
						{
							float amount = ControllerAchievements._pInstance.GetAchievementCount(i);
							float max = a._pCount;
							// An achievement with a count of zero scores 1 if complete and 0 if
							// not. Others score progress over count, so 3 of 4 gives 0.75.
							float completionRatio = (max != 0) ? amount / max : 1f;

							//Check Count
							if (a._pCount == 0)
							{
								//count is 0 so we can use 0 or 1 as the bool
								if (ControllerAchievements._pInstance.GetAchievementComplete(i))
								{
									completionRatio = 1f;
								}
								else
								{
									completionRatio = 0f;
								}
							}
							else
							{
								//Count is greater than 0 so we can check it normally
								completionRatio = amount / max;
							}

							// The comparison is strict, so on a tie the lower index is kept.
							if (completionRatio > bestCompletionRatio)
							{
								bestCompletionRatio = completionRatio;
								bestIndex = i;
							}
						}
					}
				}

				// No available achievement is left, so the remaining slots stay empty and are
				// hidden below.
				if (bestIndex == -1)
				{
					break;
				}

				usedAchievementIndexes.Add(bestIndex);

				_dailyGoalsSlots[totalSlotsIndex].gameObject.SetActive(true);
				_dailyGoalsSlots[totalSlotsIndex]._pIndex = bestIndex;
				_dailyGoalsSlots[totalSlotsIndex]._pIsDaily = false;
			}

			// Hides the slots left unfilled so entries from an earlier showing do not stay
			// visible.
			for (int i = totalSlotsIndex; i < numberToSelect; i++)
			{
				_dailyGoalsSlots[i].gameObject.SetActive(false);
			}

			// Check if completed all
			if (totalSlotsIndex == 0)
			{
				// No slot was filled, which switches the screen to the all-complete message below.
				allComplete = true;
			}
		}

		// If the user has already completed the goals for today then the 'Keep Playing'
		// message should be displayed instead of 'Goals'.
		if (GameData._pInstance != null)
		{
			bool showGoals = true;
			// Goals are hidden only when no slot was filled, and the keep-playing object is shown
			// in their place.
			if (showGoals && allComplete) showGoals = false;

			if (_gameObjectGoals != null && _gameObjectGoals.activeSelf != showGoals)
			{
				_gameObjectGoals.SetActive(showGoals);
			}

			if (_gameObjectKeepPlaying != null && _gameObjectKeepPlaying.activeSelf != !showGoals)
			{
			_gameObjectKeepPlaying.SetActive(!showGoals);
			}

			// Localisation Stuff
			string keepPlayingString = LocalisationFacade.Instance?.GetString(allComplete ? "LEVELCOMPLETE_ALLCOMPLETE" : "LEVELCOMPLETE_KEEPPLAYING");
			if (_textKeepPlaying != null)
			{
				// The text key depends only on allComplete; the object itself is visible only when
				// goals are hidden.
				_textKeepPlaying.text = keepPlayingString;
			}
		}
	}

	protected override void OnExitScreen()
	{
		base.OnExitScreen();
	}

	protected override void Update ()
	{
		base.Update();
		UpdateOmNomm();

		if (_exit)
		{
			// Counts the button animation delay down to zero before the fade-out starts.
			_fadeDelay = Mathf.Max(_fadeDelay - Time.deltaTime, 0f);
			if (_fadeDelay == 0f)
			{
				// At four per second, a fully visible screen reaches zero in a quarter second.
				_screenAlpha -= Time.deltaTime * 4f;
				
				if (_screenAlpha < 0f)
				{
					_screenAlpha = 0f;

					if (!_finished)
					{
						EndFlow(null);
						_finished = true;

						if (ControllerWaves._pInstance != null)
						{
							ControllerWaves._pInstance.StartNextLevel(true);
						}
					}
				}
			}
		}
		else
		{
			// Fades in to full opacity over a quarter second, clamped at one.
			_screenAlpha = MathProject.Clamp01(_screenAlpha + Time.deltaTime * 4f);
		}

		if (_canvasGroup != null)
		{
			_canvasGroup.alpha = _screenAlpha;
		}
	}

	void UpdateOmNomm()
	{
		float time = Time.time * 4f;

		// scaleX swings between 1 and 1.1 while scaleY, half a cycle behind, swings between 0.95
		// and 1.05. When X is widest, Y is shortest, and one cycle lasts about 1.57 seconds.
		float scaleX = (Mathf.Sin(time) + 1f) * 0.05f + 1f;
		float scaleY = Mathf.Sin(time + Mathf.PI) * 0.05f + 1f;

		if(_transformOmNomm != null)
		{
			_transformOmNomm.localScale = new Vector3(scaleX, scaleY, 1f);
		}
	}

	public void onBtnExit()
	{
		// Repeated presses are ignored once exit has started.
		if(!_exit)
		{
			_exit = true;

			if(SoundFacade._pExists)
			{
				SoundFacade._pInstance.PlayOneShotSFX("GuiSelect", 0f, null, null, "SoundSpawnBehaviourBase");
			}

			// The value returned for the button animation becomes the wait before the fade-out.
			_fadeDelay = PlayButtonAnimation(_animationBtnNextLevel);

			// An interstitial ad is requested alongside the fade, and the analytics event is
			// recorded only if the ad reports success.
			Yodo1SdkManager.instance.ShowAdInterstitial((AdvertState) =>
			{
				if (AdvertState == Yodo1AdvertState.SUCCESSFUL)
				{
					AnalyticsManager.OnInterstitialWatched("stage_complete", "ingame");
				}
			});
		}
	}

	protected override void OnDeviceBackButtonPressed(ref bool isHandled)
	{
		// Leaves the press alone if another handler already took it; otherwise it claims the press
		// and acts like the exit button.
		if (isHandled)
		{
			return;
		}

		isHandled = true;
		
		onBtnExit();
	}
}
