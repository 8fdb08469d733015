/// <summary>
/// What an enemy drops when damage kills it; NONE drops nothing.
/// </summary>
public enum DropType
{
    NONE = 0,
}
