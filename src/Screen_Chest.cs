using System;
using UnityEngine;

/// <summary>
/// The popup of a floating chest that holds a free reward. Closing it (or any chest reward screen)
/// raises _OnChestRewardScreenClosed.
/// </summary>
public class Screen_Chest : ScreenBaseClosable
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

	#region ScreenBase

	protected override void OnExitScreen()
	{
		base.OnExitScreen();

		if (_OnChestRewardScreenClosed != null)
		{
			_OnChestRewardScreenClosed();
		}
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
