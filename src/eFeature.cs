/// <summary>
/// Game features that can be switched on and off (GameFeaturePermissions); the FTUE opens them up.
/// </summary>
public enum eFeature
{
	SPAWN_FRUIT,
	SHOP_OPEN,
	SHOP_PURCHASE,
	SHOP_PREMIUM,
	CUSTOMISATION,
	DAILY_PRESENT,
	FLOATING_CHEST,
	FREE_GIFTS,
	NURSERY
}
