using System;
using System.Collections.Generic;
using XmlModel;

/// <summary>
/// Battle state of the current level: city HP, gold, waves started and the kills toward the next
/// bomb. Every change is sent under the property's name (the BattleAttr keys) to each attached
/// EventController, which is how the HUD hears it.
/// </summary>
public class BattleData : INotifyPropChanged
{
    /// <summary>
    /// City HP at the start of a level; passing with all of it left earns 3 stars.
    /// </summary>
    public const int INIT_CITY_HP = 20;

    private List<EventController> m_EventControllers = new List<EventController>();
    private List<Action> m_UnloadCallbacks = new List<Action>();
    private int m_HP;
    private int m_Gold;
    private int m_WaveCounter;
    private int m_KillForBombCounter;

    public int HP
    {
        get { return m_HP; }
        set
        {
            m_HP = value;
            OnPropertyChanged(BattleAttr.HP, value);
        }
    }

    public int Gold
    {
        get { return m_Gold; }
        set
        {
            m_Gold = value;
            OnPropertyChanged(BattleAttr.GOLD, value);
        }
    }

    public int WaveCounter
    {
        get { return m_WaveCounter; }
        set
        {
            m_WaveCounter = value;
            OnPropertyChanged(BattleAttr.MONSTER_WAVE, value);
        }
    }

    public int KillForBombCounter
    {
        get { return m_KillForBombCounter; }
        set
        {
            m_KillForBombCounter = value;
            OnPropertyChanged(BattleAttr.KILL_BOMB_COUNTER, value);
        }
    }

    /// <summary>
    /// Starting gold is the level's, plus the ad bonus when it was earned on the level screen; the
    /// bonus is used up by this level.
    /// </summary>
    public void Init()
    {
        HP = INIT_CITY_HP;
        WaveCounter = 0;
        KillForBombCounter = 0;
        int gold = SceneRoot.Instance.LevelConfig.Gold;
        if (GameRoot.Instance.m_IsAddLevelGold)
        {
            gold += XmlDataManager.Instance.GetCommonValueConfig().IntoLevelAdGold;
            GameRoot.Instance.m_IsAddLevelGold = false;
        }
        Gold = gold;
    }

    public void SetEventController(EventController controller)
    {
        m_EventControllers.Add(controller);
    }

    public void RemoveEventController(EventController controller)
    {
        m_EventControllers.Remove(controller);
    }

    public void OnPropertyChanged<T>(string propertyName, T value)
    {
        foreach (EventController controller in m_EventControllers.ToArray())
        {
            controller.TriggerEvent(propertyName, value);
        }
    }

    public void AddUnloadCallback(Action onUnload)
    {
        m_UnloadCallbacks.Add(onUnload);
    }
}
