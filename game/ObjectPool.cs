/*
 * Adds a Pop that passes an info value to the object it wakes.
 */
using UnityEngine;
using System.Runtime;

public abstract class ObjectPool<TPool, TObject, TInfo>: ObjectPool<TPool, TObject> where TPool : ObjectPool<TPool, TObject, TInfo> where TObject : PoolObject<TPool, TObject, TInfo>,new()
{
    /// <summary>
    /// 唤起一个空闲的对象 ，必要参数通过传进的info对象
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public virtual TObject Pop(TInfo info)
    {
        // Linear scan in which the first object still flagged inPool is reused; the pool grows
        // only when none is free, by one new object appended to the list.
        for(int i = 0; i < pool.Count; i++)
        {
            if (pool[i].inPool)
            {
                pool[i].inPool = false;
                pool[i].WakeUp(info);
                return pool[i];
            }
        }
        TObject newPoolObject = CreateNewPoolObject();
        pool.Add(newPoolObject);
        newPoolObject.inPool = false;
        newPoolObject.WakeUp(info);
        return newPoolObject;
    }
}
