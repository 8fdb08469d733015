namespace GameDefines
{
	/// <summary>
	/// Stages of a nomball, in order; the value is the index of its sprite in Nomball._iconSprites.
	/// </summary>
	public enum eNomballState
	{
		EGG,
		BALL,
		MAX_LEVEL
	}
}
