/*
 * Checks combat and battle data: hits from a Damager on a Damageable driven through
 * EventDispatcher events, the gold paid when an enemy in level 1 dies, and HP and gold changes
 * passed to MessageCenter listeners while SystemHpUILogic is initialised. Each test sets up only
 * what it needs, advances time with TestGame.Frames where the game acts per frame, and asserts on
 * the values seen.
 */
using System;
using System.Collections.Generic;
using UIFrame;
using UnityEngine;
using XmlModel;
using Xunit;
using Object = UnityEngine.Object;

public class BattleTests
{
    [Fact]
    public void MeleeHitsLowerHealthAndDeathIsRaisedOnce()
    {
        TestGame.Boot();
        var attacker = new GameObject("Attacker");
        attacker.AddComponent<BoxCollider2D>();
        attacker.AddComponent<Damager>().Init();
        var target = new GameObject("Target");
        var body = target.AddComponent<BoxCollider2D>();
        var health = target.AddComponent<Damageable>();
        health.startingHealth = 5;
        health.Init();
        int deaths = 0;
        health.OnDie.AddListener((damager, damageable) => deaths++);
        // The attacker is aimed at the target's collider and given 3 damage per hit, both through
        // PkEvent events rather than by setting fields.
        EventDispatcher.TriggerEvent<GameObject, Collider2D>(PkEvent.SetTargetCollider, attacker, body);
        EventDispatcher.TriggerEvent(PkEvent.SetDamageValue, attacker, 3);

        var seen = new List<string>();
        // Three hits, each enabled by EnableDamage and given 0.04 s of frames: 5 to 2 with no
        // death, 2 to -1 with one death, then no change, so a dead target takes no more damage and
        // OnDie is raised once.
        for (int i = 0; i < 3; i++)
        {
            EventDispatcher.TriggerEvent(PkEvent.EnableDamage, attacker);
            TestGame.Frames(0.04f);
            seen.Add(health.CurrentHealth + "/" + deaths);
        }
        Object.Destroy(attacker);
        Object.Destroy(target);

        Assert.Equal(new[] { "2/0", "-1/1", "-1/1" }, seen);
    }

    [Fact]
    public void AnEnemysDeathPaysItsGoldIntoBattleData()
    {
        TestGame.EnterLevel1(true);
        try
        {
            SceneRoot.Instance.WaveMonstersImmediately();
            TestGame.Frames(0.1f);
            var health = Object.FindObjectOfType<EnemyBehaviour>().GetComponent<Damageable>();
            var killer = new GameObject("Killer").AddComponent<Damager>();
            // 1000 damage kills the enemy on the first hit; the second TakeDamage checks that a
            // dead enemy does not pay its gold again.
            killer.damage = 1000;
            int before = SceneRoot.Instance.BattleData.Gold;

            health.TakeDamage(killer, false);
            health.TakeDamage(killer, false);

            Assert.Equal(before + XmlDataManager.Instance.GetRoleDataConfig(1401).Jinbi, SceneRoot.Instance.BattleData.Gold);
        }
        finally
        {
            TestGame.LeaveLevel();
        }
    }

    [Fact]
    public void BattleDataChangesReachTheBoundHud()
    {
        TestGame.EnterLevel1(false);
        var got = new List<string>();
        Action<object> onHp = value => got.Add("hp " + value);
        Action<object> onGold = value => got.Add("gold " + value);
        MessageCenter.AddMsgListener(UICmd.Game, UIParam.CampHp, onHp);
        MessageCenter.AddMsgListener(UICmd.Game, UIParam.CampGold, onGold);
        try
        {
            BattleData data = SceneRoot.Instance.BattleData;
            // Init must push the current HP and gold once, then each change while bound, and
            // nothing after Release, so Gold = 100 after Release must not reach the listeners.
            string start = "hp " + data.HP + ",gold " + data.Gold;
            SystemHpUILogic.Instance.Init();
            data.Gold = 250;
            data.HP = 19;
            SystemHpUILogic.Instance.Release();
            data.Gold = 100;

            Assert.Equal(start + ",gold 250,hp 19", string.Join(",", got));
        }
        finally
        {
            MessageCenter.RemoveMsgListener(UICmd.Game, UIParam.CampHp, onHp);
            MessageCenter.RemoveMsgListener(UICmd.Game, UIParam.CampGold, onGold);
            TestGame.LeaveLevel();
        }
    }
}
