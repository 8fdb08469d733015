/*
 * Plays an intro video once and then sends the game to the merge-game location. Showing the screen
 * does one of two things. It skips straight to the finish when game data turns the video off, or
 * when the video was already seen and no replay was requested. Otherwise it starts playback, and
 * Update finishes when playback stops, while skip and the device back button finish early.
 * Finishing records a seen flag in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Video;
using TMPro;

public class ScreenIntroVid : ScreenBaseProject {
	private const string PREFS_KEY_HAS_SEEN_INTRO_VID = "HSIV";

	/// <summary>
	/// Set true from outside to replay the video even after it has been seen; every finish clears
	/// it.
	/// </summary>
	public static bool _playingByRequest = false;

	[SerializeField] private VideoPlayer _player = null;
	[SerializeField] private VideoClip _vidNormal = null;
	[SerializeField] private VideoClip _vidLowRes = null;

	private bool _started;

	protected override void Awake() {
		base.Awake();
	}

	protected override void Update() {
		base.Update();

		if (_player != null) {
			// Finishing waits until isPlaying has been true once. Without this, the frames before
			// playback reports as started would end the video at once.
			if (!_started) {
				_started = _player.isPlaying;
				return;
			}

			if (!_player.isPlaying) {
				_started = false;
				OnVidFinished();
			}
		}
	}

	protected override void OnShowScreen() {
		base.OnShowScreen();

		if (GameData._pInstance != null && !GameData._pInstance._pShowIntroVideo) {
			OnVidFinished();
			return;
		}
		if (!_playingByRequest && PlayerPrefs.HasKey(PREFS_KEY_HAS_SEEN_INTRO_VID)) {
			OnVidFinished();
			return;
		}

		_started = false;

		if (SoundFacade._pExists) {
			SoundFacade._pInstance.FadeMusicOut(1f);
		}

		if (_player != null) {
			if (Facades<ScreenFacade>.Instance != null && Facades<ScreenFacade>.Instance._pMainUICamera != null) {
				_player.targetCamera = Facades<ScreenFacade>.Instance._pMainUICamera;
			}

			// The low-res clip replaces the assigned clip only when the fidelity facade exists,
			// reports low fidelity and a low-res clip is set.
			if (FidelityFacade._pExists && FidelityFacade._pInstance._pIsLowFidelity && _vidLowRes != null) {
				_player.clip = _vidLowRes;
			}
			_player.Play();
		}
	}

	protected override void OnDeviceBackButtonPressed(ref bool isHandled) {
		if (isHandled) {
			return;
		}

		BtnSkipPressed();

		isHandled = true;
	}

	public void BtnSkipPressed() {
		if (_player != null) {
			_player.Stop();
		}
		OnVidFinished();

		if (SoundFacade._pExists) {
			SoundFacade._pInstance.PlayOneShotSFX("GuiSelect");
		}
	}
	private void OnVidFinished(bool save = true) {
		_playingByRequest = false;
		// Every shown call uses the default save of true, so the skip paths in OnShowScreen also
		// mark the video as seen.
		if (save && !PlayerPrefs.HasKey(PREFS_KEY_HAS_SEEN_INTRO_VID)) {
			PlayerPrefs.SetInt(PREFS_KEY_HAS_SEEN_INTRO_VID, 1);
		}

		ControllerLocation._pInstance.RequestChangeToLocation(ControllerLocation.eLocation.MERGE_GAME);
	}
}
