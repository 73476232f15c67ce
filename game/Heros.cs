/*
 * Holds the scene's hero objects and three static pause flags, for move, attack and skill, shared
 * by every Heros instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

public class Heros : MonoBehaviour
{

    public static bool AllPauseMoveAction;
    public static bool AllPauseAttackAction;
    public static bool AllPauseSkillAction;

    /// <summary>
    /// The hero objects, assigned in the scene.
    /// </summary>
    public List<GameObject> AllHeroObjs = new List<GameObject>();

    /// <summary>
    /// Sets move, attack and skill together, which TeachingCheckPoint uses to freeze the heroes.
    /// </summary>
    public void ChangePauseState(bool pause)
    {
        AllPauseMoveAction = pause;
        AllPauseAttackAction = pause;
        AllPauseSkillAction = pause;
    }

    void Update()
    {
    }
}
