/*
 * Keeps one pool of soldier objects per role name in a static dictionary. GetObjectPool looks up
 * the role config and hands an existing pool straight to the callback. Otherwise it loads the
 * character prefab through Addressables and, on success, builds a new GameObject carrying the
 * pool, fills it and registers it before calling back. A failed load never calls the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;


public class SoldierPool : ObjectPool<SoldierPool, SoldierObject, Vector2>
{
    string m_Name;
    AsyncOperationHandle m_SoldierPrefabHandle;

    /// <summary>
    /// Keyed by role name, so ids whose configs share a name share a pool.
    /// </summary>
    protected static Dictionary<string, SoldierPool> s_PoolInstances = new Dictionary<string, SoldierPool>();

    public void Init(XmlModel.RoleDataConfig roleConfig, GameObject prefab, AsyncOperationHandle handle)
    {
        m_Name = roleConfig.Name;
        m_PoolObjectPrefab = prefab;
        m_SoldierPrefabHandle = handle;

        m_CreatePoolObjID = 1;
        m_PreName = "po";

        // Uses initialPoolCount as it is at this point; GetObjectPool assigns the requested count
        // before Init.
        for (int i = 0; i < initialPoolCount; ++i)
        {
            SoldierObject soldierObject = CreateNewPoolObject();

            // Each pre-created object is stamped with the role's ID.
            soldierObject.m_RoleBehaviour.ID = roleConfig.ID;
            PLog.Debug("初始化SoldierPool：" + soldierObject.instance.name);
            pool.Add(soldierObject);
        }

    }

    void OnDestroy()
    {
        // Destroying any one pool empties the whole registry, so the next request for any role
        // loads a fresh pool.
        s_PoolInstances.Clear();
        Addressables.Release(m_SoldierPrefabHandle);
    }


    public static void GetObjectPool(int id, Action<SoldierPool> action, int initialPoolCount = 10)
    {
        XmlModel.RoleDataConfig roleConfig = XmlModel.XmlDataManager.Instance.GetRoleDataConfig(id);

        SoldierPool objPool = null;

        if (s_PoolInstances.TryGetValue(roleConfig.Name, out objPool))
        {
            action(objPool);
        }
        else
        {
            var charConfig = XmlModel.XmlDataManager.Instance.GetCharConfig(roleConfig.Resource);
            Addressables.LoadAssetAsync<GameObject>(charConfig.ResourcName).Completed += (handle) =>
            {
                if (handle.Status == AsyncOperationStatus.Succeeded)
                {
                    var prefab = handle.Result;
                    GameObject poolGo = new GameObject(prefab.name + "_Pool");
                    objPool = poolGo.AddComponent<SoldierPool>();
                    objPool.m_CharID = charConfig.ID;
                    objPool.initialPoolCount = initialPoolCount;
                    objPool.Init(roleConfig, prefab, handle);
                    // Registered after Init, so later requests reuse the already filled pool.
                    s_PoolInstances[roleConfig.Name] = objPool;
                    action(objPool);
                }
            };
        }
    }
}
