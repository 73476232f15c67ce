/*
 * Enums describing roles: kind, class, movement, alive state, config base ids, attack type,
 * contact surface, dragon animation states and soldier behaviour.
 */
using UnityEngine;

public enum RoleType
{
    CLOSE_ROLE=1,
    REMOTE_ROLE = 2,
    FLY_ROLE = 3,
    GIANT_ROLE=4,
    MECHANICS_ROLE=5
}

public enum RoleClass
{
    PLAYER=0,
    SOLIDER,
    MONSTER    
}

public enum RoleMoveType
{
    GROUND_MOVETYPE,
    FLY_MOVETYPE
}

public enum RoleAliveState
{
    ALIVE=0,
    DIE
}

public enum RoleConfigBaseID
{
    /// <summary>
    /// Ids are not listed in ascending order: ICE_DRAGON 1301 falls between HEADHUNT_ID 1201 and
    /// AXE_MAN_ID 1401.
    /// </summary>
    SOLDIER_ID = 1001,
    HEADHUNT_ID = 1201,
    AXE_MAN_ID = 1401,
    ICE_DRAGON = 1301,
    GAINT = 1501,
    CATAPULT = 1601 
}

public enum AttackType
{
    NO_DAMAGE = 0,
    SHORT_RANGE=1,
    REMOTE_ATTACK =2,
    MAGIC_ATTACK=3,
}

public enum TouchGroundType
{
    GROUND=0,
    CEILING =1
}

public enum DragonAniState
{
    IDLE = 0,
    WALK = 1,
    RUN=2,
    JUMP=3,
    ATTACK=4,
    DEAD=5,
    CLIMB=6,
    FLY=7,
    SKILL=8
}

public enum SoldierBehaviourState
{
    NORMAL=0,
    DISPATCH
}
