/*
 * Shared enums: entry layer ids from GROUND = 1, per-layer draw orders, top particle orders and
 * jump states.
 */
using UnityEngine;
    /// <summary>
    /// 图层id
    /// </summary>
    public enum EntryLayerType
    {
        GROUND=1,
        MONSTER,
        SOLDIER,
        SYSOBJ,
        PLAYER,
        VFX
    }

    public enum GroundStaticEntryOrder
    {
        BUILDING,
        BACK_PLANT,  
        /// <summary>
        /// Values skip 2, 3 and 6 to 10, so TOWER is 13 and GROUND_STATIC_MAX 15.
        /// </summary>
        GROUND=4,
        PLANT=5,
        TOWER_BASE_BACK=11,     
        TOWER_ANCHER=12,     
        TOWER,
        TOWER_BASE_FRONT,
        GROUND_STATIC_MAX
    }

    public enum SystemObjEntryOrder
    {
        STONE=1
    }

    public enum TopParticlOrder
    {
        WIND = 20000,
        ARROW = 20001
    }

    public enum JumpState
    {
        NONE,
        JUMPING,
        STAY
    }
