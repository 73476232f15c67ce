/*
 * Pools GameObjects per Addressables asset name. GetObjectPool hands back the shared EntryPool for
 * a name; on the first request it loads the prefab asynchronously and builds a pool GameObject.
 * Each EntryObject wraps one instance and its Entry component. WakeUp activates the instance,
 * places it at a Vector2 and calls Entry.OnWake, while Sleep calls OnSleep and then deactivates
 * it. The static dictionary is shared by all EntryPools, and each pool removes its own name when
 * destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class Entry : MonoBehaviour
{
    public EntryObject m_EntryPoolObj;
    public void Init()
    {

    }
    void OnDestroy()
    {
        m_EntryPoolObj = null;
    }
    public void OnWake()
    {

    }
    public void OnSleep()
    {

    }
}
public class EntryObject : PoolObject<EntryPool, EntryObject, Vector2>
{
    public Transform transform;
    public Entry m_Entry;
    protected override void SetReferences()
    {
        transform = instance.transform; // cache the transform for quick access;
        m_Entry = transform.GetComponent<Entry>();
        m_Entry.Init();
        // Back-reference so the Entry component can reach the pool object that owns it; OnDestroy
        // clears it again.
        m_Entry.m_EntryPoolObj = this;
    }
    public override void WakeUp(Vector2 info)
    {
        instance.SetActive(true);
        // The Vector2 converts to a Vector3 with z set to 0, so (3, 4) places the instance at (3,
        // 4, 0).
        instance.transform.position = info;
        Debug.LogFormat("Entry WakeUp:{0}, x:{1},y{2}", instance.GetHashCode(),info.x,info.y);
        m_Entry.OnWake();
    }
    public override void Sleep()
    {
        m_Entry.OnSleep();
        instance.SetActive(false);
    }
}
public class EntryPool : ObjectPool<EntryPool, EntryObject, Vector2>
{
    string m_Name;
    protected static Dictionary<string, EntryPool> s_PoolInstances = new Dictionary<string, EntryPool>();
    public void Init(string assetName, GameObject _prefab)
    {
        m_Name = assetName;
        m_PoolObjectPrefab = _prefab;
        if (m_PoolObjectPrefab != null)
        {
            // initialPoolCount must already be set, as GetObjectPool does before calling Init;
            // with the default of 3, three instances are created here.
            for(int i= 0; i < initialPoolCount; ++i)
            {
                EntryObject entryObj = CreateNewPoolObject();
                PLog.Debug("初始化EntryPool：" + entryObj.instance.name);
                pool.Add(entryObj);
            }
        }
    }
    private void OnDestroy()
    {
        s_PoolInstances.Remove(m_Name);
    } 

    /// <summary>
    /// The callback runs at once when the name is already registered, and otherwise after the load
    /// completes; initialPoolCount only matters for the request that creates the pool.
    /// </summary>
    public static void GetObjectPool(string assetName, Action<EntryPool> action, int initialPoolCount = 3)
    {
        EntryPool objPool = null;
        if (s_PoolInstances.TryGetValue(assetName, out objPool))
        {
            action(objPool);
            return;
        }

        // Checked again on completion, because requests made before the first load completes each
        // start a load, and the later ones must reuse the first pool.
        Addressables.LoadAssetAsync<GameObject>(assetName).Completed += handle => {
            var assetObject = handle.Result;
            if (!s_PoolInstances.TryGetValue(assetName, out objPool))
            {
                var obj = new GameObject(assetObject.name + "_Pool");
                objPool = obj.AddComponent<EntryPool>();
                objPool.initialPoolCount = initialPoolCount;
                objPool.Init(assetName, assetObject);
                s_PoolInstances[assetName] = objPool;
            }
            action(objPool);
        };
    }
}
