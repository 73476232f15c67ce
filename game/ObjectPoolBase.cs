using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of one prefab (m_PoolObjectPrefab), created under the pool's object. The
/// pool starts empty: subclasses create the first initialPoolCount entries once they have the
/// prefab. Pop takes a free entry or creates one; Push puts it back.
/// </summary>
public abstract class ObjectPool<TPool, TObject> : BaseObject
    where TPool : ObjectPool<TPool, TObject>
    where TObject : PoolObject<TPool, TObject>, new()
{
    public List<TObject> pool = new List<TObject>();
    public GameObject m_PoolObjectPrefab;
    public int initialPoolCount = 10;

    /// <summary>
    /// Number appended to m_PreName in the next instance's name.
    /// </summary>
    public int m_CreatePoolObjID = 0;

    /// <summary>
    /// Name prefix of the instances; when null they keep the name Instantiate gives.
    /// </summary>
    public string m_PreName;

    public int m_CharID;
    public int m_RoleID;

    public int CharID { get { return m_CharID; } }
    public int RoleID { get { return m_RoleID; } }

    /// <summary>
    /// Instantiates the prefab under the pool and returns it asleep and free. The caller adds it
    /// to pool.
    /// </summary>
    protected TObject CreateNewPoolObject()
    {
        TObject newPoolObject = new TObject();
        newPoolObject.instance = Instantiate(m_PoolObjectPrefab, transform);
        if (m_PreName != null)
        {
            newPoolObject.instance.name = m_PreName + m_CreatePoolObjID;
        }
        m_CreatePoolObjID++;
        newPoolObject.inPool = true;
        newPoolObject.SetReferences((TPool)this);
        newPoolObject.Sleep();
        return newPoolObject;
    }

    /// <summary>
    /// Wakes the first free entry, or a new one if none is free.
    /// </summary>
    public virtual TObject Pop()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].inPool)
            {
                pool[i].inPool = false;
                pool[i].WakeUp();
                return pool[i];
            }
        }
        TObject newPoolObject = CreateNewPoolObject();
        pool.Add(newPoolObject);
        newPoolObject.inPool = false;
        newPoolObject.WakeUp();
        return newPoolObject;
    }

    public virtual void Push(TObject poolObject)
    {
        poolObject.inPool = true;
        poolObject.Sleep();
    }
}
