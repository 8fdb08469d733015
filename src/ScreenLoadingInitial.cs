/*
 * Hides the splash screen when this loading screen is shown; its other hooks only defer to the
 * base class.
 */
using UnityEngine;

public class ScreenLoadingInitial : ScreenBaseProject
{
	protected override void Awake ()
	{
		base.Awake();
	}

	protected override void OnShowScreen()
	{
		base.OnShowScreen();
		SplashScreen.Hide();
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
