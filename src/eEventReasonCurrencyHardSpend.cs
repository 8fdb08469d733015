/// <summary>
/// Why gems (hard currency) were spent.
/// </summary>
public enum eEventReasonCurrencyHardSpend
{
	NOMMIES,
	OPENING_CHEST
}
