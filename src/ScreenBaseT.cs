/// <summary>
/// A screen typed by its own class.
/// </summary>
public class ScreenBase<T> : ScreenBase where T : ScreenBase<T>
{
}
