/// <summary>
/// The blend pieces placed between two themes during a level change. Each value's number is the
/// index of that piece in ControllerEnviroMill's blend list.
/// </summary>
public enum eEnviroBlends
{
    SUMMER_DAY_DAY = 0,
    SUMMER_DAY_NIGHT = 1,
    SUMMER_NIGHT_NIGHT = 2,
    SUMMER_TO_AUTUMN = 3,
    AUTUMN_DAY_DAY = 4,
    AUTUMN_DAY_NIGHT = 5,
    AUTUMN_NIGHT_NIGHT = 6,
    AUTUMN_TO_WINTER = 7,
    WINTER_DAY_DAY = 8,
    WINTER_DAY_NIGHT = 9,
    WINTER_NIGHT_NIGHT = 10,
    WINTER_TO_SUMMER = 11
}
