/// <summary>
/// Why coins or dust (soft currency) were spent.
/// </summary>
public enum eEventReasonCurrencySoftSpend
{
	NOMMIES
}
