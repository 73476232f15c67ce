/*
 * Level progress states: INIT is 0, PALYING 1, WAIT_LEAVEL 2.
 */
using UnityEngine;

internal enum LevelPassState
{
    INIT = 0,
    PALYING,
    WAIT_LEAVEL
}
