/*
 * Keeps one list of the towers in the current scene, reached through a lazily created singleton.
 * Towers are added and removed by reference. They can be looked up by the ground object stored on
 * them, and on scene exit each one is notified and then all are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
public class TowerManager
{
    private static TowerManager m_Instance;

    public static TowerManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new TowerManager();
            }
            return m_Instance;
        }
    }

    //保存当前场景 所有Tower对象
    private List<TowerBase> m_TowerList;
    private List<TowerBase> m_TowerListHelper;

    private TowerManager()
    {
        m_TowerList = new List<TowerBase>();
        m_TowerListHelper = new List<TowerBase>();
    }

    public void AddTower(TowerBase towerBase)
    {
        // Adding a tower that is already listed does nothing.
        if (m_TowerList.IndexOf(towerBase) == -1)
        {
            m_TowerList.Add(towerBase);
        }
    }
    
    public void RemoveTower(TowerBase towerBase)
    {
        int index = m_TowerList.IndexOf(towerBase);
        if (index != -1)
        {
            PLog.Debug("RemoveTower.RemoveTower {0}", towerBase.name);
            m_TowerList.RemoveAt(index);
        }
    }

    public List<TowerBase> GetTowerListByGround(GameObject go)
    {
        m_TowerListHelper.Clear();
        for (int i = 0; i < m_TowerList.Count; i++)
        {
            if (m_TowerList[i].m_GroundObj == go)
            {
                m_TowerListHelper.Add(m_TowerList[i]);
            }
        }
        // Returns the same shared list on every call and refills it each time, so a caller that
        // keeps the results must copy them first.
        return m_TowerListHelper;
    }

    public void OnLeaveScene()
    {
        foreach (TowerBase tower in m_TowerList)
        {
            tower.OnLeaveScene();
        }
        Clear();
    }

    private void Clear()
    {
        m_TowerList.Clear();
        m_TowerListHelper.Clear();
    }
}
