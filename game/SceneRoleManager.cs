/*
 * Keeps a process-wide registry of scene roles in two lists: every registered role, and the subset
 * carrying an EnemyBehaviour component. AddRole and RemoveRole keep both lists in step, and
 * callers query enemies either in total or per ground object. OnLeaveScene lets monsters react
 * before both lists are emptied.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏主框架程序集中游戏角色管理器
/// </summary>
    public class SceneRoleManager
    {
        static SceneRoleManager m_SceneRoleManager;

        /// <summary>
        /// 单例
        /// </summary>
        public static SceneRoleManager Instance
        {
            get
            {
                // Created lazily on first access and kept for the whole run. The lists therefore
                // outlive scene changes and are emptied only through Clear or OnLeaveScene.
                if (m_SceneRoleManager == null) {
                    m_SceneRoleManager = new SceneRoleManager();
                }
                return m_SceneRoleManager;
            }
        }
        List<RoleBehaviour> m_RoleList;

        List<RoleBehaviour> m_EnemyRoleList;

        /// <summary>
        /// 构造函数，初始化相关属性 
        /// </summary>
        private SceneRoleManager() 
        {
            m_RoleList = new List<RoleBehaviour>();
            m_EnemyRoleList = new List<RoleBehaviour>();
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="roleBehaviour"></param>
        public void AddRole(RoleBehaviour roleBehaviour) 
        {
            // The linear IndexOf check makes repeated AddRole calls harmless, so each role appears
            // at most once in each list.
            if (m_RoleList.IndexOf(roleBehaviour) == -1) {
                m_RoleList.Add(roleBehaviour);
            }

            // Enemy membership is decided once, at add time, from whether the component is present
            // then. A component added later does not move the role into the enemy list.
            if (null != roleBehaviour.GetComponent<EnemyBehaviour>() 
                && -1 == m_EnemyRoleList.IndexOf(roleBehaviour)) {
                m_EnemyRoleList.Add(roleBehaviour);
            } 
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="roleBehaviour"></param>
        public void RemoveRole(RoleBehaviour roleBehaviour) 
        {
            int index = m_RoleList.IndexOf(roleBehaviour);
            if (index != -1) {
                m_RoleList.RemoveAt(index);
            }
            // Removed from the enemy list even when its EnemyBehaviour is already gone.
            index = m_EnemyRoleList.IndexOf(roleBehaviour);
            if (-1 != index) {
                m_EnemyRoleList.RemoveAt(index);
            }
        }

        /// <summary>
        /// 获取敌方角色列表
        /// </summary>
        /// <returns></returns>
        public List<RoleBehaviour> GetEnemyList() 
        {
            // The live list is returned, not a copy. Callers see later additions and removals, and
            // any change a caller makes alters the registry itself.
            return m_EnemyRoleList;
        }
        /// <summary>
        /// 清除所有角色
        /// </summary>
        public void Clear() 
        {
            m_RoleList.Clear();
            m_EnemyRoleList.Clear();
        }
        public void OnLeaveScene() {
            foreach (RoleBehaviour rb in m_RoleList) {
                // Each monster's EnemyBehaviour gets OnLeaveScene while the lists are still
                // intact. Clear runs only after the loop.
                if (rb.RoleClass == RoleClass.MONSTER) {
                    rb.GetComponent<EnemyBehaviour>().OnLeaveScene();
                }
            }
            Clear();
        }
        /// <summary>
        /// 获取地面对象上的敌将列表
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        public List<RoleBehaviour> GetEnemyListByGround(GameObject gameObject) 
        {
            List<RoleBehaviour> enemyList = new List<RoleBehaviour>();
            foreach (RoleBehaviour rb in m_EnemyRoleList) {
                // Ground matching compares each enemy's current ground object with the argument by
                // reference.
                if (rb.CurrentGroundObj == gameObject) {
                    enemyList.Add(rb);
                }
            }
            return enemyList;
        }
    }
