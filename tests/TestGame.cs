using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the tests run it: a temporary persistentDataPath, the stats uploads pointed at a
/// stand-in server on 127.0.0.1, and one boot through Initializer shared by every test.
/// </summary>
static class TestGame
{
    public static StatsServer Stats;

    [ModuleInitializer]
    internal static void Settings()
    {
        string dir = Path.Combine(Path.GetTempPath(), "td-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Stats = new StatsServer(port);
        Environment.SetEnvironmentVariable("STATS_SERVER_URL", Stats.Url);
    }

    private static bool s_Booted;

    /// <summary>Runs the first scene's bootstrap once and the frames it needs to reach scene 0.</summary>
    public static void Boot()
    {
        if (s_Booted)
        {
            return;
        }
        s_Booted = true;
        new GameObject("Initializer").AddComponent<Initializer>();
        StandIn.Run(2f);
    }

    /// <summary>Boots, clears the save slots and plays on a new record, as a click on an empty slot does.</summary>
    public static PlayerRecord UseNewRecord()
    {
        Boot();
        foreach (int id in new System.Collections.Generic.List<int>(PlayerRecordManager.Instance.PlayerRecords.Keys))
        {
            PlayerRecordManager.Instance.DelRecord(id);
        }
        PlayerRecordManager.Instance.UseRecord(PlayerRecordManager.Instance.CreateRecord());
        return PlayerRecordManager.Instance.GetCurrentRecord();
    }

    private static GameObject[] s_Prefabs = new GameObject[0];

    /// <summary>
    /// Plays level 1 on a new record, entered through ScenesManager on a scene holding the least that
    /// SceneRoot.Init needs; with monsters, its spawner gets an AxeMan prefab (and the head marker the
    /// game hangs on it). Returns the city's judge.
    /// </summary>
    public static DestinationJudgeManager EnterLevel1(bool withMonsters)
    {
        UseNewRecord();
        if (withMonsters)
        {
            GameObject monster = new GameObject("AxeMan");
            monster.AddComponent<DragonBones.UnityArmatureComponent>();
            monster.AddComponent<BoxCollider2D>();
            monster.AddComponent<MonsterRoot>();
            GameObject head = new GameObject("HeadObj");
            head.AddComponent<HeadObj>();
            new GameObject("IDText").AddComponent<Text>().transform.SetParent(head.transform);
            GameObject bar = new GameObject("HpBar");
            bar.transform.SetParent(head.transform);
            new GameObject("Bar").AddComponent<Image>().transform.SetParent(bar.transform);
            s_Prefabs = new[] { monster, head };
        }
        foreach (GameObject prefab in s_Prefabs)
        {
            prefab.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(prefab);
            StandInContent.Register(prefab.name, prefab);
        }
        DestinationJudgeManager judge = null;
        StandInContent.RegisterScene(XmlModel.XmlDataManager.Instance.GetLevelConfig(1).Scene, () =>
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            GameObject ground = new GameObject("Ground");
            ground.AddComponent<SpriteShapeController>().spline.InsertPointAt(0, Vector3.zero);
            ground.AddComponent<SpriteRenderer>();
            ground.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-30, 0), new Vector2(30, 0) };
            GameObject city = new GameObject("MainCity") { tag = ProjectDefine.TAG_MAINCITY };
            city.AddComponent<MainCity>();
            judge = city.AddComponent<DestinationJudgeManager>();
            new GameObject("SceneRoot").AddComponent<SceneRoot>();
        });
        GameRoot.Instance.ScenesManager.ChangeScene(1);
        Frames(0.5f);
        return judge;
    }

    /// <summary>Goes home from the level and takes its prefabs and scene content away again.</summary>
    public static void LeaveLevel()
    {
        GameRoot.Instance.ScenesManager.GoHome();
        Frames(0.5f);
        foreach (GameObject prefab in s_Prefabs)
        {
            UnityEngine.Object.Destroy(prefab);
        }
        s_Prefabs = new GameObject[0];
        StandInContent.RegisterScene(XmlModel.XmlDataManager.Instance.GetLevelConfig(1).Scene, () => { });
        Frames(0.1f);
    }

    /// <summary>A new child object of parent, as a prefab's node.</summary>
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>The canvas a form's BaseUIForm looks for: script node, mask and UI camera.</summary>
    public static GameObject UICanvas()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "_TagCanvas";
        Child(canvas, "ScriptManager");
        Child(canvas, "UIMask").AddComponent<Image>();
        GameObject camera = Child(canvas, "UICamera");
        camera.AddComponent<Camera>();
        camera.tag = "_TagUICamera";
        return canvas;
    }

    /// <summary>The level select form with the nodes LevelRecordUI.Awake looks up.</summary>
    public static LevelRecordUI LevelRecordForm(GameObject parent)
    {
        GameObject form = new GameObject("LevelRecordUI");
        if (parent != null)
        {
            form.transform.SetParent(parent.transform, false);
        }
        foreach (string name in new[] { "StartButton", "BackBtn", "QianghuaBtn", "BombBtn", "PanelContext", "Mask" })
        {
            Child(form, name);
        }
        Child(form, "PassPreJinbiBtn").AddComponent<Image>();
        Child(form, "XunzhangValue").AddComponent<Text>();
        Child(form, "LevelPanelScrollRect").AddComponent<ScrollRect>();
        GameObject panel = Child(form, "LevelPanel0");
        panel.tag = "LevelPanel";
        panel.AddComponent<LevelPanel>();
        return form.AddComponent<LevelRecordUI>();
    }

    /// <summary>Advances the stand-in engine by that much game time.</summary>
    public static void Frames(float seconds)
    {
        StandIn.Run(seconds);
    }
}
