/*
 * Exercises the two messaging hubs. EventDispatcher is keyed by event, and its listeners take zero
 * to three typed arguments; MessageCenter is keyed by a command and parameter pair and carries one
 * object. Each test adds listeners, fires, removes them and fires again, then checks that only the
 * first round reached them, in order.
 */
using System;
using System.Collections.Generic;
using UIFrame;
using UnityEngine;
using Xunit;

public class MessagingTests
{
    [Fact]
    public void EventsReachTheirListenersWithTheirArgumentsUntilRemoved()
    {
        // got keeps delivery order, and each listener appends a string built from its arguments.
        var got = new List<string>();
        Action onWave = () => got.Add("wave");
        Action<int> onContact = hash => got.Add("contact " + hash);
        Action<GameObject, int> onDamage = (go, value) => got.Add(go.name + " " + value);
        Action<GameObject, string, TargetData> onRange = (go, ani, target) => got.Add(go.name + " " + ani + " " + target.Target.name);
        EventDispatcher.AddEventListener(MonsterEvent.WaveLastMonster, onWave);
        EventDispatcher.AddEventListener(RubberEvent.Contact, onContact);
        EventDispatcher.AddEventListener(PkEvent.SetDamageValue, onDamage);
        EventDispatcher.AddEventListener(PkEvent.RangeStartAttack, onRange);
        var role = new GameObject("Archer");
        var target = new TargetData(null) { Target = new GameObject("Giant").transform };

        // Each trigger passes the argument types its listener was registered with.
        EventDispatcher.TriggerEvent(MonsterEvent.WaveLastMonster);
        EventDispatcher.TriggerEvent(RubberEvent.Contact, 7);
        EventDispatcher.TriggerEvent(PkEvent.SetDamageValue, role, 12);
        EventDispatcher.TriggerEvent(PkEvent.RangeStartAttack, role, "attack", target);
        EventDispatcher.RemoveEventListener(MonsterEvent.WaveLastMonster, onWave);
        EventDispatcher.RemoveEventListener(RubberEvent.Contact, onContact);
        EventDispatcher.RemoveEventListener(PkEvent.SetDamageValue, onDamage);
        EventDispatcher.RemoveEventListener(PkEvent.RangeStartAttack, onRange);
        // These triggers come after removal, so they must add nothing and got stays at four
        // entries.
        EventDispatcher.TriggerEvent(MonsterEvent.WaveLastMonster);
        EventDispatcher.TriggerEvent(RubberEvent.Contact, 7);
        EventDispatcher.TriggerEvent(PkEvent.SetDamageValue, role, 12);
        EventDispatcher.TriggerEvent(PkEvent.RangeStartAttack, role, "attack", target);
        UnityEngine.Object.Destroy(role);
        UnityEngine.Object.Destroy(target.Target.gameObject);

        Assert.Equal(new[] { "wave", "contact 7", "Archer 12", "Archer attack Giant" }, got);
    }

    [Fact]
    public void MessagesRouteByCommandAndParameterUntilRemoved()
    {
        var got = new List<object>();
        Action<object> onHp = data => got.Add(data);
        MessageCenter.AddMsgListener(UICmd.Game, UIParam.CampHp, onHp);

        MessageCenter.SendMessage(UICmd.Game, UIParam.CampHp, 17);
        // The same command with another parameter, and another command entirely, must both miss
        // the CampHp listener.
        MessageCenter.SendMessage(UICmd.Game, UIParam.CampGold, 300);
        MessageCenter.SendMessage(UICmd.StartGame, UIParam.UILoadingBarProcess, 0.5f);
        MessageCenter.RemoveMsgListener(UICmd.Game, UIParam.CampHp, onHp);
        // This is sent after removal, so 16 must not appear.
        MessageCenter.SendMessage(UICmd.Game, UIParam.CampHp, 16);

        Assert.Equal(new object[] { 17 }, got);
    }
}
