using System;
using UnityEngine;

/// <summary>
/// The popup of a floating chest that holds a free reward. Closing it (or any chest reward screen)
/// raises _OnChestRewardScreenClosed.
/// </summary>
public class Screen_Chest : ScreenBaseProject
{
	/// <summary>
	/// Raised when a chest reward screen closes.
	/// </summary>
	public static Action _OnChestRewardScreenClosed;

	private static Screen_Chest _instance;

	public static Screen_Chest _pInstance
	{
		get { return _instance; }
	}

	#region Public_Methods

	public void BtnClose()
	{
		if (SoundFacade._pExists)
		{
			SoundFacade._pInstance.PlayOneShotSFX("GuiBack");
		}

		EndFlow();
	}

	#endregion

	#region ScreenBase

	protected override void OnExitScreen()
	{
		base.OnExitScreen();

		if (_OnChestRewardScreenClosed != null)
		{
			_OnChestRewardScreenClosed();
		}
	}

	protected override void OnDeviceBackButtonPressed(ref bool isHandled)
	{
		if (isHandled)
		{
			return;
		}

		isHandled = true;
		BtnClose();
	}

	#endregion

	#region MonoBehaviour

	protected override void Awake()
	{
		_instance = this;

		base.Awake();
	}

	#endregion
}
