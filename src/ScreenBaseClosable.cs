/// <summary>
/// A popup that closes with BtnClose or the device back button, playing the back sound.
/// </summary>
public class ScreenBaseClosable : ScreenBaseProject
{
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
}
