/// <summary>
/// The popup telling the player that no video advert is available right now. It closes with
/// BtnClose or the back button.
/// </summary>
public class Screen_NoAdvert : ScreenBaseClosable
{
	private static Screen_NoAdvert _instance;

	public static Screen_NoAdvert _pInstance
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
