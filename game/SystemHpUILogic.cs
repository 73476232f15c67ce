/*
 * Connects the battle data in SceneRoot.BattleData to the HUD through MessageCenter. Init reads
 * the kill-for-bomb counter from config and sets BattleData as the bound source. It then binds HP,
 * gold, wave and kill-counter changes to callbacks that send the messages SystemHpUI listens for.
 */
using UIFrame;
using UnityEngine;
using XmlModel;
public class SystemHpUILogic : UILogicBase
{
    int m_KillEnemyForBombCounterConfigValue;
    private static SystemHpUILogic m_Instance;

    public static SystemHpUILogic Instance 
    { 
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new SystemHpUILogic();
            }
            return m_Instance;
        }
    }

    public void Init()
    {
        // This value is the divisor for the bomb ratio below.
        m_KillEnemyForBombCounterConfigValue = XmlDataManager.Instance.GetCommonValueConfig().KillForBombCounter;
        ItemSource = SceneRoot.Instance.BattleData;
    
        SetBinding(BattleAttr.HP, SetHp);
        SetBinding(BattleAttr.GOLD, SetGold);
        SetBinding(BattleAttr.MONSTER_WAVE, (int wave)=>{
            // For wave 3 with BoCi 10, the text is "3/10".
            string waveText = wave.ToString() +"/"+ SceneRoot.Instance.LevelDataConfig.BoCi.ToString();
            MessageCenter.SendMessage(UICmd.Game, UIParam.MonsterWave, waveText);
        });

        SetBinding(BattleAttr.KILL_BOMB_COUNTER, (int count) => {
            // The float cast keeps the fraction, so 4 kills with a config of 8 gives 0.5. A config
            // value of 0 makes the float division produce infinity or NaN.
            MessageCenter.SendMessage(UIMsg.SystemHp.Cmd, UIMsg.SystemHp.KillEnemyForBomb, (float)count/ m_KillEnemyForBombCounterConfigValue);
        });

        UpdateUI();
    }

    public void SetHp(int hp)
    {
        MessageCenter.SendMessage(UICmd.Game, UIParam.CampHp, hp);
    }

    public void SetGold(int gold)
    {
        PLog.Debug("SystemHpUILogic 收到金币变化消息：{0}", gold);
        MessageCenter.SendMessage(UICmd.Game, UIParam.CampGold, gold);
    }

}
