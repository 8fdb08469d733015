namespace GameDefines
{
	/// <summary>
	/// What a floating treasure chest gives; GameData picks the next one by the weights in its data.
	/// </summary>
	public enum eChestRewards
	{
		COINS,
		DUST,
		DIAMOND,
		GEMS,
		CRATES
	}
}
