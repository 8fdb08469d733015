/// <summary>
/// The customisation popup, where the character's unlocked hats are chosen. It closes with BtnClose or
/// the back button.
/// </summary>
public class Screen_Customise : ScreenBaseClosable
{
	private static Screen_Customise _instance;

	public static Screen_Customise _pInstance
	{
		get { return _instance; }
	}

	#region MonoBehaviour

	protected override void Awake()
	{
		_instance = this;

		base.Awake();
	}

	#endregion
}
