/*
 * Wraps one pooled soldier instance. SetReferences caches its transform and behaviours once and
 * links the SoldierBehaviour back to this wrapper. WakeUp places and activates it and registers
 * its RoleBehaviour with the soldier manager and the scene role manager. Sleep removes it from the
 * soldier manager and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class SoldierObject : PoolObject<SoldierPool, SoldierObject, Vector2>
{
    public Transform transform;
    public SoldierBehaviour m_SoldierBehaviour;
    public RoleBehaviour m_RoleBehaviour;

    AsyncOperationHandle<GameObject> m_SoldierPrefabHandle;

    protected override void SetReferences()
    {
        //名字在SoldierPool中CreateNewPoolObject时已经设置好了，不需要再设置
        transform = instance.transform;
        // Every object from one pool is set up with that pool's character ID.
        instance.GetComponent<SoldierRoot>().Init(objectPool.CharID);
        m_SoldierBehaviour = instance.GetComponent<SoldierBehaviour>();
        m_SoldierBehaviour.m_SoldierPoolObject = this;

        m_RoleBehaviour = instance.GetComponent<RoleBehaviour>();
    }

    /// <summary>
    /// 唤醒时记录引用
    /// </summary>
    public override void WakeUp(Vector2 info)
    {
        SceneRoot.Instance.SoldierManager.Add(m_RoleBehaviour);
        // The Vector2 converts with z set to 0.
        instance.transform.position = info;
        Debug.LogFormat("SoldierObject WakeUp:{0}, x:{1},y{2}", instance.GetHashCode(), info.x, info.y);
        instance.SetActive(true);
        m_SoldierBehaviour.WakeUp();
        SceneRoleManager.Instance.AddRole(m_RoleBehaviour);
    }

    /// <summary>
    /// 睡眠时清空引用
    /// </summary>
    public override void Sleep()
    {
        SceneRoot.Instance.SoldierManager.Remove(m_RoleBehaviour);
        m_SoldierBehaviour.Sleep();
        instance.SetActive(false);
    }
}
