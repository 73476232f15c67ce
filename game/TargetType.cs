/*
 * Values run NONE = 0, ROLE = 1 and TOWER = 2.
 */
using UnityEngine;

/*
 * 目标类型枚举
 */
internal enum TargetType
{
    NONE =0,
    ROLE,
    TOWER
}
