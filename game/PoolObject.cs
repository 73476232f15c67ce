using System;
using UnityEngine;

/// <summary>
/// One entry of an ObjectPool: a plain object holding the pooled GameObject (instance), its pool
/// and whether it is free (inPool). Subclasses cache their components in SetReferences and show
/// or hide the instance in WakeUp and Sleep.
/// </summary>
[Serializable]
public abstract class PoolObject<TPool, TObject>
    where TPool : ObjectPool<TPool, TObject>
    where TObject : PoolObject<TPool, TObject>, new()
{
    public bool inPool;
    public GameObject instance;
    public TPool objectPool;

    /// <summary>
    /// Called once by the pool right after the instance is created.
    /// </summary>
    public void SetReferences(TPool pool)
    {
        objectPool = pool;
        SetReferences();
    }

    protected virtual void SetReferences()
    {
    }

    /// <summary>
    /// Called when the entry is taken from the pool.
    /// </summary>
    public virtual void WakeUp()
    {
    }

    /// <summary>
    /// Called when the entry is created and whenever it goes back to the pool.
    /// </summary>
    public virtual void Sleep()
    {
    }

    public virtual void ReturnToPool()
    {
        objectPool.Push((TObject)this);
    }
}

/// <summary>
/// A pool entry woken with an info value (for every pool here, the spawn position).
/// </summary>
[Serializable]
public abstract class PoolObject<TPool, TObject, TInfo> : PoolObject<TPool, TObject>
    where TPool : ObjectPool<TPool, TObject, TInfo>
    where TObject : PoolObject<TPool, TObject, TInfo>, new()
{
    /// <summary>
    /// Called when the entry is taken with Pop(info); by default the same as WakeUp().
    /// </summary>
    public virtual void WakeUp(TInfo info)
    {
        WakeUp();
    }
}
