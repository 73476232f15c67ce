/*
 * Keeps one arrow pool per addressable asset name in a static map, created lazily. GetObjectPool
 * answers from the map at once; otherwise it loads the prefab asynchronously, builds a GameObject
 * carrying the pool, prewarms it and hands it to the callback. The pool owns the load handle and
 * releases it when destroyed, also removing its map entry. If the prefab loads as null the
 * callback is never invoked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class ArrowPool : ObjectPool<ArrowPool, ArrowObject, Vector2>
{
    protected static Dictionary<string, ArrowPool> s_PoolInstances = new Dictionary<string, ArrowPool>();
    private string m_Name;
    public string Name => m_Name;
    public AsyncOperationHandle m_Handle;

    public void Init(string assetName, GameObject prefab, AsyncOperationHandle handle)
    {
        m_Name = assetName;
        m_PoolObjectPrefab = prefab;
        m_Handle = handle;
        // Prewarms initialPoolCount instances; GetObjectPool sets that count before calling Init.
        for (int i = 0; i < initialPoolCount; i++)
        {
            var armPoolObj = CreateNewPoolObject();
            PLog.Debug("初始化ArrowPool：" + armPoolObj.instance.name);
            pool.Add(armPoolObj);
        }
    }

    private void OnDestroy()
    {
        s_PoolInstances.Remove(m_Name);
        Addressables.Release(m_Handle);
    }

    public static void GetObjectPool(string assetName, System.Action<ArrowPool> action, int initialPoolCount = 10)
    {
        ArrowPool objPool = null;
        if(s_PoolInstances.TryGetValue(assetName, out objPool))
        {
            // A cached pool is handed to the callback synchronously, before GetObjectPool returns.
            action(objPool);
            return;
        }

        var loadHandle = Addressables.LoadAssetAsync<GameObject>(assetName);
        loadHandle.Completed += (handle) =>
        {
            var prefab = handle.Result;
            if (prefab != null)
            {
                // Checked again because two requests for the same name can both start a load
                // before either completes; the second reuses the first pool and drops its handle.
                if (s_PoolInstances.TryGetValue(assetName, out objPool))
                {
                    Addressables.Release(handle);
                    action(objPool);
                    return;
                }
                var pool = new GameObject(prefab.name + "_Pool");
                objPool = pool.AddComponent<ArrowPool>();
                objPool.initialPoolCount = initialPoolCount;
                objPool.Init(assetName, prefab, handle);
                // Registered before the callback runs, so requests arriving afterwards reuse this
                // pool.
                s_PoolInstances[assetName] = objPool;
                action(objPool);
            }
        };
    }
}
