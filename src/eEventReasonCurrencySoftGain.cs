/// <summary>
/// Why coins or dust (soft currency) were gained.
/// </summary>
public enum eEventReasonCurrencySoftGain
{
	GAMEPLAY,
	FTUE_REQUIREMENT,
	SPEED_BOOST,
	TREASURE_CHEST,
	PURCHASE
}
