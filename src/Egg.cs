namespace Hatchery
{
	/// <summary>
	/// The egg a nomball hatches from; only its shell texture choice is part of this code.
	/// </summary>
	public class Egg
	{
		/// <summary>
		/// Texture on an egg's shell (a nomball's data names the one its egg uses).
		/// </summary>
		public enum eShellTexture
		{
			PLAIN,
			SPOTTED,
			STRIPED,
			ZIGZAG,
			GOLDEN
		}
	}
}
