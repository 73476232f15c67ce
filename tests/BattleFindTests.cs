/*
 * Runs battle scenarios through TestGame and checks what the game does at their edges: a level
 * lost as its enemies reach the city, monster enhancement from a configured wave, reuse of a
 * pooled arrow, a tower destroyed just after placement, and loading of a soldier pool. Each test
 * enters level 1, changes shared singletons or config objects, advances simulated time with
 * TestGame.Frames, and asserts on the state found afterwards. Every finally block calls
 * TestGame.LeaveLevel, and tests that edit a shared config object or create objects undo the edit
 * or destroy the objects there, so a failed assertion does not spill into later tests.
 */
using System.Collections.Generic;
using UnityEngine;
using XmlModel;
using Xunit;

public class BattleFindTests
{
    [Fact]
    public void ALevelLostWhenTheLastEnemyReachesTheCityStaysLost()
    {
        DestinationJudgeManager judge = TestGame.EnterLevel1(true);
        PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
        try
        {
            SceneRoot.Instance.BattleData.HP = 1;
            // The loop runs once per wave of level 1 (BoCi of config 1) and spawns each wave
            // immediately, so every enemy exists before any of them reaches the city.
            for (int wave = 0; wave < XmlDataManager.Instance.GetLevelDataConfig(1).BoCi; wave++)
            {
                SceneRoot.Instance.WaveMonstersImmediately();
            }
            TestGame.Frames(3.5f);
            GameObject city = GameObject.Find("MainCity");
            // A copy is iterated so the loop does not depend on whether the city's trigger
            // handling changes the live enemy list.
            foreach (RoleBehaviour enemy in new List<RoleBehaviour>(SceneRoleManager.Instance.GetEnemyList()))
            {
                // Each enemy gets the NPC tag and is then handed to the city's OnTriggerEnter2D
                // through SendMessage, as if it had walked into the city's trigger.
                enemy.gameObject.tag = ProjectDefine.TAG_NPC;
                city.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
            }
            TestGame.Frames(2.5f);

            // Lost means the judge sees the level as ended, awards zero stars, and the record has
            // no entry for level 2.
            Assert.True(judge.LevelIsEnd());
            Assert.Equal(0, judge.GetPassStarNum());
            Assert.Null(record.GetLevel(2));
        }
        finally
        {
            TestGame.LeaveLevel();
        }
    }

    [Fact]
    public void MonstersAreEnhancedFromTheConfiguredWave()
    {
        TestGame.EnterLevel1(true);
        LevelDataConfig pass = XmlDataManager.Instance.GetLevelDataConfig(1);
        // Enhancement starts at wave 2 and adds 1 to the role ID, so the first wave's enemy keeps
        // ID 1401 and the second wave's enemy becomes 1402.
        pass.MonsterEnhanceWave = 2;
        pass.MonsterEnhanceRoleIDAdd = 1;
        try
        {
            SceneRoot.Instance.WaveMonstersImmediately();
            TestGame.Frames(0.5f);
            SceneRoot.Instance.WaveMonstersImmediately();
            TestGame.Frames(0.5f);

            Assert.Equal(new[] { 1401, 1402 }, SceneRoleManager.Instance.GetEnemyList().ConvertAll(role => role.ID));
            // 90 is the expected current health of the second enemy, role 1402, right after it
            // spawns.
            Assert.Equal(90, SceneRoleManager.Instance.GetEnemyList()[1].GetComponent<Damageable>().CurrentHealth);
        }
        finally
        {
            // Both fields are reset because the LevelDataConfig comes from the shared
            // XmlDataManager, and later tests would otherwise see enhanced monsters.
            pass.MonsterEnhanceWave = 0;
            pass.MonsterEnhanceRoleIDAdd = 0;
            TestGame.LeaveLevel();
        }
    }

    [Fact]
    public void AReusedArrowKeepsNoReturnTimerNorTargetOfItsLastFlight()
    {
        TestGame.EnterLevel1(true);
        SceneRoot.Instance.WaveMonstersImmediately();
        GameObject prefab = new GameObject("TestArrow");
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<BoxCollider2D>();
        prefab.AddComponent<Damager>();
        prefab.AddComponent<BesselCurve>();
        Arrow template = prefab.AddComponent<Arrow>();
        // The template is set up so it is not removed for leaving the view and so ground
        // collisions count, which lets a flight end by landing on Ground.
        template.destroyWhenOutOfView = false;
        template.timeBeforeAutodestruct = 0;
        template.m_CollisionGroundDamagerEnable = true;
        // The prefab stays inactive and is registered under its name with StandInContent, the same
        // name ArrowPool.GetObjectPool is asked for.
        prefab.SetActive(false);
        StandInContent.Register(prefab.name, prefab);
        ArrowPool pool = null;
        // The pool is only delivered through the callback; the 1 s of frames at the start of the
        // try block comes before pool is first used.
        ArrowPool.GetObjectPool(prefab.name, p => pool = p, 1);
        GameObject ground = GameObject.Find("Ground");
        ground.layer = LayerMask.NameToLayer(ProjectDefine.LAYER_GROUND);
        try
        {
            TestGame.Frames(1f);
            // Lands on its ground and stays there for some frames before its return timer fires.
            Arrow arrow = pool.Pop(new Vector2(0, 0.2f)).m_Arrow;
            arrow.SetTarget(ground, new Vector3(0, 0.2f, 0));
            TestGame.Frames(0.15f);
            // 0.15 s after landing the arrow is back in the pool, and the next Pop returns that
            // same instance, so the rest of the test reuses one arrow.
            Assert.False(arrow.gameObject.activeSelf);
            Assert.Same(arrow, pool.Pop(new Vector2(0, 5)).m_Arrow);
            // Aimed far off at (5, 5), the reused arrow must still be flying 0.15 s later, so no
            // return timer left over from its first landing may deactivate it.
            arrow.SetTarget(ground, new Vector3(5, 5, 0));
            TestGame.Frames(0.15f);
            Assert.True(arrow.gameObject.activeSelf);

            // Chased a monster, then is aimed at a position.
            arrow.SetTarget(Object.FindObjectOfType<EnemyBehaviour>().GetComponent<Collider2D>());
            arrow.ReturnToPool();
            // The pop returns the same arrow again, and its curve must end at the new position
            // (-5, 5, 0) rather than at the monster it chased last.
            pool.Pop(new Vector2(0, 5)).m_Arrow.SetTarget(ground, new Vector3(-5, 5, 0));
            TestGame.Frames(0.02f);
            Assert.Equal(new Vector3(-5, 5, 0), arrow.GetComponent<BesselCurve>().m_EndPoint);
        }
        finally
        {
            Object.Destroy(pool.gameObject);
            Object.Destroy(prefab);
            TestGame.LeaveLevel();
        }
    }

    [Fact]
    public void AnArrowTowerDestroyedSoonAfterPlacementSpawnsNoArcher()
    {
        TestGame.EnterLevel1(false);
        TowerBase towerBase = new GameObject("TowerBase").AddComponent<TowerBase>();
        towerBase.m_GroundObj = GameObject.Find("Ground");
        GameObject towerObject = new GameObject("ArrowTower");
        towerObject.AddComponent<LineRenderer>();
        GameObject body = new GameObject("Tower");
        body.transform.SetParent(towerObject.transform, false);
        body.AddComponent<BoxCollider2D>();
        body.AddComponent<SpriteRenderer>();
        Tower tower = towerObject.AddComponent<Tower>();
        // The tower is tied to a fresh TowerBase on the level's Ground and initialised with the
        // config of the arrow tower type.
        tower.Init(towerBase, XmlDataManager.Instance.GetTowerDataConfig(TowerBase.GetTowerIDByType(TowerType.TOWER_ARROW)));
        var exceptions = new List<string>();
        // Exceptions raised during frames arrive as log messages, so the test collects messages of
        // type Exception instead of expecting a throw.
        Application.LogCallback onLog = (message, stack, type) =>
        {
            if (type == LogType.Exception) exceptions.Add(message);
        };
        Application.logMessageReceived += onLog;
        try
        {
            // The archer army is initialised and its tower destroyed in the same frame; the
            // following second of frames runs whatever the army scheduled, and none of it may log
            // an exception.
            towerObject.AddComponent<TowerArcherArmy>().Init();
            Object.Destroy(towerObject);
            TestGame.Frames(1f);

            Assert.Empty(exceptions);
        }
        finally
        {
            // The handler is removed first so that log messages from later tests do not land in
            // this list.
            Application.logMessageReceived -= onLog;
            Object.Destroy(towerBase.gameObject);
            TestGame.LeaveLevel();
        }
    }

    [Fact]
    public void ASoldierPoolIsLoadedOnceForARoleNamedApartFromItsChar()
    {
        TestGame.EnterLevel1(false);
        RoleDataConfig role = XmlDataManager.Instance.GetRoleDataConfig(1001);
        GameObject prefab = new GameObject("Soldier");
        prefab.AddComponent<DragonBones.UnityArmatureComponent>();
        prefab.AddComponent<BoxCollider2D>();
        prefab.AddComponent<Damager>();
        prefab.AddComponent<SoldierRoot>();
        prefab.SetActive(false);
        StandInContent.Register(prefab.name, prefab);
        string name = role.Name;
        // The test covers a role whose Name differs from its char, made here by prefixing Name; it
        // is put back in finally because the config object is shared.
        role.Name = "Barracks" + name;
        var pools = new List<SoldierPool>();
        try
        {
            // Two requests for role 1001, each followed by frames for loading, must both call
            // back, and with one and the same pool.
            SoldierPool.GetObjectPool(1001, pools.Add, 1);
            TestGame.Frames(0.1f);
            SoldierPool.GetObjectPool(1001, pools.Add, 1);
            TestGame.Frames(0.1f);

            Assert.Equal(2, pools.Count);
            Assert.Same(pools[0], pools[1]);
        }
        finally
        {
            role.Name = name;
            pools.ForEach(pool => Object.Destroy(pool.gameObject));
            Object.Destroy(prefab);
            TestGame.LeaveLevel();
        }
    }
}
