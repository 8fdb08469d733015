using System;
using UnityEngine;

/// <summary>
/// The premium (gem) shop. Its list can be snapped to an element before it opens through
/// _OnSnapToElementIndex; it closes with BtnClose or the back button.
/// </summary>
public class Screen_PremiumShop : ScreenBaseClosable
{
	private const string DEBUG_LOG_PREFIX = "[Screen_PremiumShop] ";

	/// <summary>
	/// Snaps the shop's list to the element of that index; the shop listens while it exists.
	/// </summary>
	public static Action<int> _OnSnapToElementIndex;

	private static Screen_PremiumShop _instance;

	private Camera _uiCamera = null;

	public static Screen_PremiumShop _pInstance
	{
		get { return _instance; }
	}

	public Camera _pUiCamera
	{
		get { return _uiCamera; }
	}

	#region Private_Methods

	private void SnapToElementIndex(int index)
	{
		Debug.Log(DEBUG_LOG_PREFIX + "Snap to element " + Mathf.Max(0, index));
	}

	#endregion

	#region MonoBehaviour

	protected override void Awake()
	{
		_instance = this;

		base.Awake();

		GameObject uiCamera = GameObject.Find("UICamera");
		if (uiCamera != null)
		{
			_uiCamera = uiCamera.GetComponent<Camera>();
		}

		_OnSnapToElementIndex -= SnapToElementIndex;
		_OnSnapToElementIndex += SnapToElementIndex;
	}

	private void OnDestroy()
	{
		_OnSnapToElementIndex -= SnapToElementIndex;

		if (_instance == this)
		{
			_instance = null;
		}
	}

	#endregion
}
