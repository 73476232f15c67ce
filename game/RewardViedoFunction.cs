/*
 * Reward video uses, counting up from NONE = 0 to BOMB_DRY = 3.
 */
using UnityEngine;

internal enum RewardViedoFunction { 
    NONE =0,
    //过关副本翻倍
    PASS_LEVEL_XUNZHANG,
    //过关增加金币
    PASS_ADD_START_GOLD,
    //远程炸药采矿
    BOMB_DRY
}
