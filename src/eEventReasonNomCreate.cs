/// <summary>
/// How a nommie (or a chest reward that creates one) was paid for.
/// </summary>
public enum eEventReasonNomCreate
{
	FREE,
	ADS,
	HARD_CURRENCY
}
