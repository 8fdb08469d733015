namespace GameDefines
{
	/// <summary>
	/// Rarity of a reward; nomballs of one rarity share their remote-config tuning row ("Rarity" holds the value name).
	/// </summary>
	public enum eRarity
	{
		COMMON,
		UNCOMMON,
		RARE,
		EPIC,
		LEGENDARY
	}
}
