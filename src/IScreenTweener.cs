/// <summary>
/// A screen that tweens itself in and out. ScreenBase starts the automatic tweens when the screen
/// is shown or exits, and ends them after their duration (ForceEndTween finishes one at once).
/// </summary>
public interface IScreenTweener
{
	bool _pIsAutoTweenIn { get; }
	bool _pIsAutoTweenOut { get; }
	float _pAutoTweenInDuration { get; }
	float _pAutoTweenOutDuration { get; }
	/// <summary>
	/// A blocking tween-out holds the next screen of the flow back until it has ended.
	/// </summary>
	bool _pIsAutoTweenOutBlocking { get; }
	bool _pIsTweeningIn { get; }
	bool _pIsTweeningOut { get; }

	void BeginAutoTweenIn();
	void BeginAutoTweenOut();
	void ForceEndTween();
}
