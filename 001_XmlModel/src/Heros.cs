using UnityEngine;
using UnityEngine.Profiling;

public class Heros : MonoBehaviour
{

    /// <summary>
    /// Static, so one flag pauses every Heros instance; CameraScript sets them.
    /// </summary>
    public static bool AllPauseMoveAction;
    public static bool AllPauseAttackAction;
    public static bool AllPauseSkillAction;

    void Update()
    {
    }
}
