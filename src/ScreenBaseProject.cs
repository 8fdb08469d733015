using UnityEngine;

/// <summary>
/// The game's own screen base, with the helpers its popups share.
/// </summary>
public class ScreenBaseProject : ScreenBase
{
	private const string DEBUG_LOG_PREFIX = "[ScreenBaseProject] ";

	#region Public_Methods

	/// <summary>
	/// Plays a pressed button's animation from its start and returns the length of its clip in
	/// seconds, the time callers wait before fading the screen out (0 without an animation).
	/// </summary>
	public float PlayButtonAnimation(Animation buttonAnimation)
	{
		if (buttonAnimation == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "No button animation on " + _pScreenName);
			return 0.0f;
		}

		buttonAnimation.Stop();
		buttonAnimation.Rewind();
		buttonAnimation.Play();

		return buttonAnimation.clip != null ? buttonAnimation.clip.length : 0.0f;
	}

	#endregion
}
