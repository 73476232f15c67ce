/*
 * Tower config ids and tower kinds; their numberings are unrelated, so casting between them gives
 * no match.
 */
using UnityEngine;

public enum TowerIDEnum
{
    ARROW_TOWER_ID = 5000,
    SOLDIER_TOWER_ID  = 5010,
    STORM_TOWER_ID = 5020,
    CLOUD_TOWER_ID= 5025,
    TURRET_TOWER_ID=6000,
    SPRING_TOWER_ID=6020
}

public enum TowerType
{
    NONE = 0,
    TOWER_SOLDIER = 1,
    TOWER_SPRING = 2,
    TOWER_ARROW = 3,
    TOWER_CLOUD = 4,
    TOWER_TURRET = 5
}
