/*
 * Keeps a tower's garrison of soldiers. Init reads the TOWER_SOLDIER_NUM upgrade, fetches the
 * shared soldier pool and pops that many soldiers beside the tower, binding each to the tower and
 * its base. Afterwards a SoldierSpawn event carrying this tower's hash code starts a timer that
 * pops one replacement. A LeaveScene event for this tower cancels the stored timer and stops
 * listening for spawns. Both handlers use m_Tower, which Init assigns before registering them.
 */
using UnityEngine;
using XmlModel;

public class SoldierArmy : MonoBehaviour
{
    /// <summary>
    /// Initial garrison size, replaced by the upgrade value when one is configured.
    /// </summary>
    int m_SoldierNum = 2;

    int m_PlayerLayer;
    /// <summary>
    /// Id of the last replacement timer, where 0 means none has started.
    /// </summary>
    uint m_SpawnTimerID;

    Tower m_Tower;
    SoldierPool m_SoldierPool;

    public void Init()
    {
        m_Tower = gameObject.GetComponent<Tower>();
        PlayerProperty upgradeProperty = PlayerRecordManager.Instance.GetCurrentRecord().GetPropery(PropertyType.TOWER_SOLDIER_NUM);

        if (upgradeProperty != null)
        {
            XmlModel.PropertyUpgradeConfig config = XmlModel.XmlDataManager.Instance.GetPropertyUpgradeConfig(upgradeProperty.Prop, upgradeProperty.Level);
            if (config != null)
            {
                m_SoldierNum = (int)config.Value;
            }
        }


        int currentSoldierID = (int)RoleConfigBaseID.SOLDIER_ID;

        PLog.Debug("SoldierArmy Init。 m_Tower.TowerBase.Level={0} currentSoldierID={1}", m_Tower.TowerBase.Level, currentSoldierID);

        m_PlayerLayer = LayerMask.NameToLayer(ProjectDefine.SORTING_LAYER_ROLE);

       // The callback runs at once when the pool already exists, otherwise only after its prefab
       // load succeeds.
       SoldierPool.GetObjectPool(currentSoldierID, delegate (SoldierPool p) {
            m_SoldierPool = p;

            float towerWidth = m_Tower.TowerWidth;

            for (int i = 0; i < m_SoldierNum; ++i)
            {
                // Random.Range with reversed bounds still yields a value between them, so soldiers
                // spread over ±TowerWidth and are raised half a unit.
                Vector3 popPos = transform.position + transform.right * Random.Range(towerWidth, -towerWidth) + Vector3.up * .5f;
                SetSoldierTower(m_SoldierPool.Pop(popPos));
            }
        });
        m_SpawnTimerID = 0;

        EventDispatcher.AddEventListener<int>(SoldierEvent.SoldierSpawn, OnSoldierSpawn);
        EventDispatcher.AddEventListener<Tower>(SoldierEvent.LeaveScene, OnLeaveScene);
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<int>(SoldierEvent.SoldierSpawn, OnSoldierSpawn);
        EventDispatcher.RemoveEventListener<Tower>(SoldierEvent.LeaveScene, OnLeaveScene);

        m_Tower = null;
        m_SoldierPool = null;
    }

    public void OnSoldierSpawn(int hashCode)
    {
        // The event carries a hash code rather than the tower, so each army compares it against
        // its own tower.
        if(m_Tower.GetHashCode() == hashCode)
        {
            StartSpawnTimer();
        }
    }

    public float GetTowerBaseWidth()
    {
        return m_Tower.TowerWidth;
    }

    void PopSoldier()
    {
        PLog.Debug(gameObject, "开始重生");
        // Replacements use half the width. A tower width of 2 gives an offset in [-1, 1] instead
        // of [-2, 2].
        var towerWidth = m_Tower.TowerWidth / 2;
        Vector3 popPos = transform.position + transform.right * UnityEngine.Random.Range(towerWidth, -towerWidth);
        SetSoldierTower(m_SoldierPool.Pop(popPos));
    }

    void SetSoldierTower(SoldierObject soldierObject)
    {
        // A null pop binds nothing.
        if (soldierObject == null)
        {
            return;
        }
        SoldierBehaviour behaviour = soldierObject.instance.GetComponent<SoldierBehaviour>();
        if (behaviour != null)
        {
            PLog.Debug(gameObject, "设置所在塔为{0}", m_Tower.name);
            behaviour.SetTower(m_Tower);
            RoleBehaviour roleBehaviour = soldierObject.instance.GetComponent<RoleBehaviour>();
            if (roleBehaviour != null)
            {
                m_Tower.TowerBase.AddSoldier(roleBehaviour);
            }
            else
            {
                PLog.Error(soldierObject.instance, "重生后未找到RoleBehaviour组件 ");
            }
        }
    }

    public void StartSpawnTimer()
    {
        PLog.Debug(gameObject, "重生倒计时");
        m_SpawnTimerID = TimerHeap.AddTimer(20000, 0, delegate () {
            // Unity's destroyed-object comparison makes a callback that fires after the army is
            // gone log a warning instead of popping.
            if (this != null)
            {
                PopSoldier();
            }else
            {
                PLog.Warn("重生后，关卡已结束");
            }
        });
    }

    public void OnLeaveScene(Tower tower)
    {
        // Reference comparison, so other towers' leave events are ignored. Only the most recently
        // stored timer id is cancelled.
        if(tower == m_Tower)
        {
            PLog.Debug(gameObject, "SoldierArmy OnLeaveScene 需要删除重生倒计时");
            if (m_SpawnTimerID != 0)
            {
                PLog.Debug(gameObject, "停止重生倒计时");
                TimerHeap.DelTimer(m_SpawnTimerID);
            }
            EventDispatcher.RemoveEventListener<int>(SoldierEvent.SoldierSpawn, OnSoldierSpawn);
        }
    }

}
