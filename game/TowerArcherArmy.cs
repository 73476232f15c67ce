/*
 * Spawns the archer units for an arrow tower. The count comes from the player's TOWER_ARCHER_NUM
 * upgrade value and defaults to 1. After the TowerArcher prefab loads, each archer is instantiated
 * under the tower on a staggered timer, initialised with the tower, and placed in two columns.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

public class TowerArcherArmy : MonoBehaviour
{


    private int m_PlayerLayer;
    /// <summary>
    /// 士兵数量
    /// </summary>
    private int m_SoldierNum = 1;
    private uint m_SpawnTimerID;
    private Tower m_Tower;
    private TowerArcher[] m_TowerArchers;
    private GameObject m_AncherPrefab;
    public void Init()
    {
        m_Tower = gameObject.GetComponent<Tower>();

        PlayerProperty playerProperty = PlayerRecordManager.Instance.GetCurrentRecord().GetPropery(PropertyType.TOWER_ARCHER_NUM);
        if (playerProperty != null)
        {
            XmlModel.PropertyUpgradeConfig propertyUpgradeConfig = XmlModel.XmlDataManager.Instance.GetPropertyUpgradeConfig(playerProperty.Prop, playerProperty.Level);
            if (propertyUpgradeConfig != null)
            {
                m_SoldierNum = (int)propertyUpgradeConfig.Value;
            }
        }

        // Tower level 1 gives 1001 and level 2 gives 1002; the value is only logged here.
        int currentSoldierID = m_Tower.TowerBase.Level + 1001 - 1;
        PLog.Debug("TowerArcherArmy Init。 m_Tower.TowerBase.Level={0} currentSoldierID={1}", m_Tower.TowerBase.Level, currentSoldierID);

        m_PlayerLayer = LayerMask.NameToLayer(ProjectDefine.SORTING_LAYER_ROLE);
        m_TowerArchers = new TowerArcher[m_SoldierNum];
        Addressables.LoadAssetAsync<GameObject>("TowerArcher").Completed += handle =>
        {
            m_AncherPrefab = handle.Result;
            int row = 0;
            for (uint i = 0; i < m_SoldierNum; i++)
            {
                // Archer i appears after i × 400 ms, so three archers appear at 0, 400 and 800 ms.
                // The index is passed as the callback argument.
                TimerHeap.AddTimer(i * 400, 0, (int index) =>
                {
                    // The tower may be destroyed before the timer fires.
                    if (this == null)
                    {
                        return;
                    }
                    GameObject anchergGo = GameObject.Instantiate<GameObject>(m_AncherPrefab, m_Tower.transform);
                    TowerArcher towerArcher = anchergGo.AddComponent<TowerArcher>();
                    towerArcher.Init(m_Tower);
                    m_TowerArchers[index] = towerArcher;
                    row = index / 2;
                    float xpos = 0;
                    // Even indices sit a third of the tower width to the left unless they are the
                    // last archer, and odd ones a third to the right. Each pair sits 0.8 higher
                    // than the one before, starting at 0.65 of the tower height. With three
                    // archers, 0 is left and 1 is right on row 0, and 2 is centred on row 1.
                    if (index % 2 == 0)
                    {
                        if (index + 1 != m_SoldierNum)
                        {
                            xpos = -m_Tower.TowerWidth / 3;
                        }
                    }
                    else
                    {
                        xpos = m_Tower.TowerWidth / 3;
                    }

                    Vector3 pos = transform.position + m_Tower.TowerHeight * 0.65f * Vector3.up + row * 0.8f * Vector3.up;
                    pos.x += xpos;
                    anchergGo.transform.position = pos;

                }, (int)i);
            }
        };
        
    }

    private void OnDestroy()
    {
        m_Tower = null;
        m_TowerArchers = null;
        // Releases the prefab loaded in Init, passing the loaded asset itself.
        Addressables.Release(m_AncherPrefab);
    }
}
