/*
 * Scene-wide game state held in a BaseManager singleton: the teaching flag, the map line of each
 * hero and monster, and cached references to the Heros, Monsters, CameraScript and game-over
 * components. The Heros, Monsters and CameraScript getters look up scene objects by name on first
 * use, or again once the cached reference compares equal to null. CameraScript and GameOverScript
 * register themselves on Start. StrExtension removes spaces from the source string before it
 * searches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UIFrame;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

public class GameManager : BaseManager {

    public bool debugMode;

    public static GameManager GetInstance()
    {
        return BaseManager.Get<GameManager>();
    }

    private Heros hero_scripts;
    private Monsters monster_scripts;
    private CameraScript camera_script;
    public GameOverScript gameover_script;

    private GameObject _treasureBox;

    /// <summary>
    /// TeachingCheckPoint reads this flag and sets it false once the teaching screen opens.
    /// </summary>
    [HideInInspector]
    public bool NeedTeach;

    /// <summary>
    /// Map line of each hero and monster, rebuilt by SubAreaLogicScript.
    /// </summary>
    public static List<int> HeroCurSubLine = new List<int>();
    /// <summary>
    /// Same layout as HeroCurSubLine, indexed like Monsters.AllMonsterObjs.
    /// </summary>
    public static List<int> monsterCurSubLine = new List<int>();

    /// <summary>
    /// The prototype's timer access; the game's timers all live in TimerHeap.
    /// </summary>
    public static class TimerMgr
    {
        public static void PauseAllTimer()
        {
            TimerHeap.Pause(true);
        }
    }

    public Heros HeroScripts
    {
        get
        {
            if(hero_scripts == null)
            {
                // Looked up by the object name "Heros" and then cached; a destroyed object
                // compares equal to null in Unity, so after a scene change the next access looks
                // it up again.
                hero_scripts = GameObject.Find("Heros").GetComponent<Heros>();
            }
            return hero_scripts;
        }
    }

    public Monsters MonsterScripts
    {
        get
        {
            if(monster_scripts == null)
            {
                monster_scripts = GameObject.Find("Monsters").GetComponent<Monsters>();
            }
            return monster_scripts;
        }
    }

    public CameraScript CameraScript
    {
        set
        {
            camera_script = value;
        }
        get
        {
            if(camera_script == null)
            {
                // Used when the camera has not registered itself yet; it is found by the object
                // name "Main Camera".
                camera_script = GameObject.Find("Main Camera").GetComponent<CameraScript>();
            }
            return camera_script;
        }
    }

}

public static class StrExtension
{
    public static bool Contains(this string source, string other_str)
    {
        // Only spaces in source are removed and other_str is searched as given, so "a b c" becomes
        // "abc", which contains "bc" but not "b c".
        source = source.Replace(" ", "");
        return source.Contains(other_str);
    }
}
