/// <summary>
/// The spinner shown while a store purchase is pending. The purchase's caller ends its flow when the
/// store answers; the back button does nothing meanwhile.
/// </summary>
public class Screen_PurchaseSpinner : ScreenBaseProject
{
	private static Screen_PurchaseSpinner _instance;

	public static Screen_PurchaseSpinner _pInstance
	{
		get { return _instance; }
	}

	#region ScreenBase

	protected override void OnDeviceBackButtonPressed(ref bool isHandled)
	{
		// A pending purchase cannot be backed out of.
		isHandled = true;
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
