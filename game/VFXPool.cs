/*
 * Runs one pool of visual effect objects per Addressables asset name, kept in a static registry.
 * GetObjectPool hands a caller the pool, loading the prefab and building the pool the first time.
 * Trigger either shows an effect now or queues it with a start time; Update then returns expired
 * effects to their pool, starts queued ones that are due, and moves parented effects with their
 * parent. Pausing freezes running effects, and unpausing shifts all stored times by the paused
 * span.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class VFXPool : ObjectPool<VFXPool, VFXObject, Vector2>
{
    private string m_Name;
    /// <summary>
    /// Must run before any effect is created, since CreateInstance reads the prefab set here.
    /// </summary>
    public void Init(string assetName, GameObject prefab)
    {
        this.m_Name = assetName;
        this.m_PoolObjectPrefab = prefab;
        for (int i = 0; i < initialPoolCount; i++)
        {
            VFXObject vfxObj = CreateNewPoolObject();
            PLog.Debug("初始化VFXPool：" + vfxObj.instance.name);
            this.pool.Add(vfxObj);
        }
    }

    private void OnDestroy()
    {
        // Removing the entry lets the next GetObjectPool for this name load the asset and build a
        // fresh pool.
        s_PoolInstances.Remove(m_Name);
    }

    protected static Dictionary<string, VFXPool> s_PoolInstances = new Dictionary<string, VFXPool>();
    /// <summary>
    /// With a registered pool the action runs at once; otherwise it runs after the async load, and
    /// never if the loaded prefab is null.
    /// </summary>
    public static void GetObjectPool(string assetName, Action<VFXPool> action, int initialPoolCount = 1)
    {
        VFXPool objPool = null;
        if (s_PoolInstances.TryGetValue(assetName, out objPool))
        {
            action.Invoke(objPool);
        }
        else
        {
            Addressables.LoadAssetAsync<GameObject>(assetName).Completed += (AsyncOperationHandle<GameObject> handle) => {
                GameObject prefab = handle.Result;
                if (prefab != null)
                {
                    // Checked again because another request for the same name may have built the
                    // pool while this load was running; that pool is then reused.
                    if (!s_PoolInstances.TryGetValue(assetName, out objPool))
                    {
                        GameObject go = new GameObject(prefab.name + "_Pool");
                        objPool = go.AddComponent<VFXPool>();
                        // Set before Init, which creates that many objects up front.
                        objPool.initialPoolCount = initialPoolCount;
                        objPool.Init(assetName, prefab);
                        s_PoolInstances[assetName] = objPool;
                    }
                    action.Invoke(objPool);
                }
            };
        }
    }

    PriorityQueue<VFXObject> m_RunningFx = new PriorityQueue<VFXObject>();
    PriorityQueue<PendingVFX> m_PendingFx = new PriorityQueue<PendingVFX>();
   
    public void Trigger(Vector3 position, float startDelay, float time, bool flip, Vector3 rotation, Transform parent, GameObject ground)
    {
        // For example, a delay of 0.5 at time 10 queues the effect with startAt 10.5, and its
        // lifetime counts from when Update creates it.
        if (startDelay > 0)
        {
            m_PendingFx.Push(new PendingVFX()
            {
                position = position,
                startAt = Time.time + startDelay,
                lifetime = time,
                flip = flip,
                rotation = rotation,
                parent = parent,
                ground = ground
            });
        }
        else
        {
            CreateInstance(position, time, flip, rotation, parent, ground);
        }
    }
    private void CreateInstance(Vector3 position, float time, bool flip, Vector3 rotation, Transform parent, GameObject ground)
    {
        VFXObject fx = this.Pop();
        fx.expires = Time.time + time;
        // Flipped from the prefab's scale, since a reused object keeps the flip of its last use.
        Vector3 oldScale = m_PoolObjectPrefab.transform.localScale;
        // Kept as the offset that Update adds to the parent's position each frame.
        fx.m_Position = position;
        Vector3 newScale = new Vector3(flip ? -oldScale.x : oldScale.x, oldScale.y, oldScale.z);
        fx.transform.localScale = newScale;
        if(rotation != Vector3.zero)
        {
            fx.transform.localEulerAngles = rotation;
        }
       
        PLog.Debug("设置特效位置 {0}", position);
        fx.parent = parent;
        fx.SetPosition(position);
        fx.UpdateSortingLayer(ground);
        m_RunningFx.Push(fx);
    }

    /// <summary>
    /// Only running effects are paused; queued ones just have their start times shifted on unpause.
    /// </summary>
    public override void OnPauseGame()
    {
        base.OnPauseGame();
        foreach (var itr in m_RunningFx)
        {
            itr.Pause();
        }
    }

    public override void OnUnPauseGame()
    {
        base.OnUnPauseGame();
        // Each expiry and each pending start moves later by the paused time. For example, paused
        // at 10s and resumed at 13s, an expiry at 12 becomes 15.
        float pausedTime = Time.time - BaseObject.m_PauseTime;
        foreach (var itr in m_RunningFx)
        {
            itr.expires += pausedTime;
        }
        // The same shift for every item keeps the queue's order.
        for (int i = 0; i < m_PendingFx.items.Count; ++i)
        {
            PendingVFX pfx = m_PendingFx.items[i];
            pfx.startAt += pausedTime;
            m_PendingFx.items[i] = pfx;
        }

        foreach (var itr in m_RunningFx)
        {
            itr.UnPause();
        }
    }

    void Update()
    {
        // While paused nothing expires, starts or follows its parent.
        if (m_IsPause) { return; }
        // Stops at the first front item still alive, so an expired item behind it waits until it
        // reaches the front.
        while (!m_RunningFx.Empty && m_RunningFx.First.expires <= Time.time)
        {
            VFXObject fx = m_RunningFx.Pop();
            fx.objectPool.Push(fx);
        }
        while (!m_PendingFx.Empty && m_PendingFx.First.startAt <= Time.time)
        {
            PendingVFX pfx = m_PendingFx.Pop();
            CreateInstance(pfx.position, pfx.lifetime, pfx.flip, pfx.rotation, pfx.parent, pfx.ground);
        }
        List<VFXObject> listVfx = m_RunningFx.items;
        for (int i = 0; i < listVfx.Count; ++i)
        {
            VFXObject fx = listVfx[i];
            // Effects without a parent stay where SetPosition put them.
            if (fx.parent != null)
            {
                fx.transform.position = fx.parent.position + fx.m_Position;
            }
        }
    }

    /// <summary>
    /// Re-sorts running effects attached to the given parent against a new ground; queued effects
    /// keep the ground passed to Trigger.
    /// </summary>
    public void UpdateSortingLayer(Transform parent, GameObject ground)
    {
        
        List<VFXObject> listVfx = m_RunningFx.items;
        for (int i = 0; i < listVfx.Count; ++i)
        {
            VFXObject fx = listVfx[i];
            if (fx.parent == parent)
            {
                fx.UpdateSortingLayer(ground);
            }
        }
    }
}
