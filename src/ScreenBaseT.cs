using UnityEngine;

/// <summary>
/// A screen with a static instance of its own type, set when it wakes.
/// </summary>
public class ScreenBase<T> : ScreenBase where T : ScreenBase<T>
{
	private static T _instance;

	public static T _pInstance
	{
		get { return _instance; }
	}

	#region MonoBehaviour

	protected override void Awake()
	{
		_instance = (T)this;

		base.Awake();
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	#endregion
}
