/// <summary>
/// The level themes (season and time of day). Each value's number is the index of that theme in
/// ControllerEnviroMill's theme list, which is how the mill turns a hosted theme name into a scene
/// theme.
/// </summary>
public enum eEnviroTheme
{
    SUMMER_DAY = 0,
    SUMMER_NIGHT = 1,
    AUTUMN_DAY = 2,
    AUTUMN_NIGHT = 3,
    WINTER_DAY = 4,
    WINTER_NIGHT = 5
}
