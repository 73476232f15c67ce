/*
 * Wraps one pooled monster instance for the EnemySpawner pool. SetReferences wires the instance
 * once; WakeUp places it, shows it and registers it with the scene role list; Sleep hides it. Both
 * WakeUp and Sleep rely on the components that SetReferences caches.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 一个游戏对象池中创建的实体
/// </summary>
public class Enemy : PoolObject<EnemySpawner, Enemy, Vector2>
{
    /// <summary>
    /// 角色对象
    /// </summary>
    public RoleBehaviour m_RoleBehaviour;

    /// <summary>
    /// 敌方对象
    /// </summary>
    public EnemyBehaviour m_EnemyBehaviour;

    /// <summary>
    /// 回收动画播放后到回归池中的等待时间
    /// </summary>
    protected WaitForSeconds m_RemoveWait;

    protected override void SetReferences()
    {
        // MonsterRoot.Init adds the RoleBehaviour and EnemyBehaviour components, so it has to run
        // before the lookups below.
        instance.GetComponent<MonsterRoot>().Init(this.objectPool.CharID);

        m_RoleBehaviour = instance.GetComponent<RoleBehaviour>();
        m_EnemyBehaviour = instance.GetComponent<EnemyBehaviour>();
        //配置赋值
        m_RoleBehaviour.ID = objectPool.RoleID;
        // Created once per instance and reused on each delayed return; the spawner sets this delay
        // to one second.
        m_RemoveWait = new WaitForSeconds(objectPool.RemovalDelay);
        // Back-reference that lets EnemyBehaviour hand this object back to the pool.
        m_EnemyBehaviour.Enemy = this;
    }

    public override void WakeUp(Vector2 info)
    {
        instance.transform.position = info;
        PLog.Debug("WakeUp:" + instance.GetHashCode().ToString());
        instance.SetActive(true);

        m_EnemyBehaviour.WakeUp();
        SceneRoleManager.Instance.AddRole(m_RoleBehaviour);
    }

    /// <summary>
    /// 回收到池中的对象
    /// </summary>
    public override void Sleep()
    {
        m_EnemyBehaviour.Sleep();
        instance.SetActive(false);
    }


    /// <summary>
    /// 从场景移除并返回到对象池
    /// </summary>
    protected void ReturnToPoolEvent()
    {
        this.objectPool.StartCoroutine(ReturnToPoolAfterDelay());
    }

    /// <summary>
    /// 返回对象池的延时
    /// </summary>
    /// <returns></returns>
    protected IEnumerator ReturnToPoolAfterDelay()
    {
        yield return m_RemoveWait;
        ReturnToPool();
    }
}
