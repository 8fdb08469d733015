/// <summary>
/// Questions about what the screens show, asked by the game's controllers.
/// </summary>
public static class ScreenHelper
{
	/// <summary>
	/// True when the HUD (ScreenInRoom) is the current screen and no popup flow is open over it.
	/// </summary>
	public static bool _pHudOnTop
	{
		get
		{
			ScreenFacade screenFacade = Facades<ScreenFacade>.Instance;
			if (screenFacade == null)
			{
				return false;
			}

			ScreenBase currentScreen = screenFacade._pCurrentScreen;
			if (currentScreen == null || !(currentScreen is ScreenInRoom))
			{
				return false;
			}

			return !screenFacade._pMoreThanOneFlowActive;
		}
	}
}
