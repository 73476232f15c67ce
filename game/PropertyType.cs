/// <summary>
/// Property ids 1 to 5, with MAX = 6 one past the last id.
/// </summary>
public enum PropertyType
{
    TOWER_SOLDIER_NUM = 1,
    SPRING_RANGE = 2,
    TOWER_ARCHER_NUM = 3,
    CLOUD_LOAD_NUM = 4,
    BUILDING_DEF= 5,

    MAX=6
}
