/// <summary>
/// The customisation popup, where the character's unlocked hats are chosen. It closes with BtnClose or
/// the back button.
/// </summary>
public class Screen_Customise : ScreenBaseProject
{
	private static Screen_Customise _instance;

	public static Screen_Customise _pInstance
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
