/// <summary>
/// The fruit a level spawns, by index into GameData's enemy table (GetEnemyPrefabName(index, false)).
/// </summary>
public enum eControllerEnemyType
{
    SMALL_BLUEBERRY = 0,
    BIG_BLUEBERRY = 1,
    CARROT = 2,
    BIG_CARROT = 3,
    SMALL_WATERMELON = 4,
    BIG_WATERMELON = 5,
    SMALL_PINEAPPLE = 6,
}
