/// <summary>
/// What a screen flow's running transition offers to the screens exiting in it: exit jobs, and
/// block jobs that hold the next screen back until they end.
/// </summary>
public interface IScreenTransitionManager
{
	void BeginExitScreenJob();
	void EndExitScreenJob();
	void BeginBlockNextScreenJob();
	void EndBlockNextScreenJob();
}
