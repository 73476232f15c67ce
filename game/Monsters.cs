using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

public class Monsters : MonoBehaviour
{
    /// <summary>
    /// Static pause flags shared by every Monsters instance; set by CameraScript.
    /// </summary>
    public static bool AllPauseMoveAction;
    public static bool AllPauseAttackAction;
    public static bool AllPauseSkillAction;

    /// <summary>
    /// The monster objects, assigned in the scene.
    /// </summary>
    public List<GameObject> AllMonsterObjs = new List<GameObject>();

    void Update()
    {
    }


}
