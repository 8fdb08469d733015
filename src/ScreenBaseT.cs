/// <summary>
/// A screen typed by its own class (the files' screens declare themselves as ScreenBase&lt;T&gt;).
/// </summary>
public class ScreenBase<T> : ScreenBase where T : ScreenBase<T>
{
}
