/// <summary>
/// How currency was paid for or where it came from, reported with each currency change.
/// FREE: given by the game; ADVERT: earned by watching an advert; DUST: dust as the currency;
/// PAID: gems bought with real money; MIXED: a gem spend that used free and bought gems together.
/// </summary>
public enum eEventCurrencyType
{
	FREE,
	ADVERT,
	DUST,
	PAID,
	MIXED
}
