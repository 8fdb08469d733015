/*
 * Registers itself as the static instance and caches the scene's UICamera camera in Awake; its
 * show, exit and update hooks only defer to the base class.
 */
using UnityEngine;

public class ScreenLoading : ScreenBaseProject
{
	private static ScreenLoading _instance = null;

	Camera _uiCamera = null;

	public static ScreenLoading _pInstance { get { return _instance; } }

	protected override void Awake ()
	{
		_instance = this;

		base.Awake();

		_uiCamera = GameObject.Find ("UICamera").GetComponent<Camera>();
	}
	
	protected override void OnShowScreen()
	{
		base.OnShowScreen();
	}

	protected override void OnExitScreen()
	{
		base.OnExitScreen();
	}
	
	protected override void Update ()
	{
		base.Update();
	}
}
