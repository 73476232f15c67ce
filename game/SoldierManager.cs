/*
 * Keeps a duplicate-free registry of soldier roles. It answers queries through one shared helper
 * list that each query clears and refills, so the next GetSoldierList or GetSoldiersByTower call
 * overwrites any list returned earlier. Init must run before any other method.
 */
using System.Collections.Generic;

public class SoldierManager {
    private List<RoleBehaviour> m_SoldierList;
    private List<RoleBehaviour> m_HelperList;

    public void Init() {
        m_HelperList = new List<RoleBehaviour>();
        m_SoldierList = new List<RoleBehaviour>();
    }

    public void Add(RoleBehaviour roleBehaviour) {
        if (!m_SoldierList.Contains(roleBehaviour)) {
            m_SoldierList.Add(roleBehaviour);
        }
    }

    public void Remove(RoleBehaviour roleBehaviour) {
        int index = m_SoldierList.IndexOf(roleBehaviour);
        if (index != -1) {
            m_SoldierList.RemoveAt(index);
        }
    }

    public List<RoleBehaviour> GetSoldierList() {
        m_HelperList.Clear();
        foreach (RoleBehaviour role in m_SoldierList) {
            if (role.IsAlive()) {
                m_HelperList.Add(role);
            }
        }
        return m_HelperList;
    }

    public List<RoleBehaviour> GetSoldiersByTower(Tower tower) {
        m_HelperList.Clear();
        foreach (RoleBehaviour role in m_SoldierList) {
            // Unlike GetSoldierList, dead soldiers are included here; every registered role must
            // carry a SoldierBehaviour.
            if (role.GetComponent<SoldierBehaviour>().Tower == tower) {
                m_HelperList.Add(role);
            }
        }
        return m_HelperList;
    }

    public void OnLeaveScene() {
        m_HelperList.Clear();
        m_SoldierList.Clear();
    }
}
