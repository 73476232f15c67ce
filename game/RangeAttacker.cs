/*
 * Fires pooled projectiles for a role when a RangeStartAttack event for its object carries the
 * "start" phase. Init finds the "ShootPos" point, requests an arrow pool for m_BulletName and
 * subscribes to the attack and damage-value events. A catapult stone is released 800 ms after the
 * start, and only if the target's collider is still active; other bullets leave at once. Each
 * projectile gets the current damage value and the TargetData before it flies.
 */
using System;
using UIFrame;
using UnityEngine;

public class RangeAttacker : MonoBehaviour
{
    public Transform m_ShotPos;

    /// <summary>
    /// 弓箭存储池
    /// </summary>
    private ArrowPool m_ArrowPool;
    private RoleBehaviour m_RoleBehaviour;
    public int m_AttackDamageValue;
    public string m_BulletName;

    private bool m_IsInit = false;

    public bool IsInit { get { return m_IsInit; } }
    public void Init()
    {
        // m_IsInit is set before the lookups and the pool request, and m_ArrowPool is assigned
        // only when the pool callback runs.
        m_IsInit = true;
        m_RoleBehaviour = GetComponent<RoleBehaviour>();
        m_ShotPos = UnityHelper.FindGameObjectByName(this.gameObject, "ShootPos");
        ArrowPool.GetObjectPool(m_BulletName, delegate (ArrowPool p)
        {
            m_ArrowPool = p;
        }, 10);
        
        EventDispatcher.AddEventListener<GameObject, string, TargetData>(PkEvent.RangeStartAttack, OnStartAttack);
        EventDispatcher.AddEventListener<GameObject,int >(PkEvent.SetDamageValue, OnSetDamageValue);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<GameObject, string, TargetData>(PkEvent.RangeStartAttack, OnStartAttack);
        EventDispatcher.RemoveEventListener<GameObject,int >(PkEvent.SetDamageValue, OnSetDamageValue);
    }

    private void OnSetDamageValue(GameObject go, int value)
    {
        if (go == this.gameObject)
        {
            m_AttackDamageValue = value;
            // Only the first damage value for this object is kept; the listener is removed right
            // after.
            EventDispatcher.RemoveEventListener<GameObject, int>(PkEvent.SetDamageValue, OnSetDamageValue);
        }
        
    }
    private void OnStartAttack(GameObject go,string aniType, TargetData targetData)
    {
        if (go == this.gameObject)
        {
            StarAttack(aniType, targetData);
        }
    }
    
    private void StarAttack(string aniType, TargetData targetData)
    {
        //放投石车在创建时候选择了目标，中途目标可能死亡
        if (m_BulletName.Equals(ProjectDefine.CATAPULT_STONE))
        {
            if (aniType == "start")
            {
                //目标伤害碰撞体如果为空，则可能被删除了
                if (targetData.Target == null)
                {
                    PLog.Debug("动作开始起效时目标已销毁");
                    return;
                }
                /// 0.8秒后才出手
                /// 计算伤害时有用：当目标死亡，石头落地时，再给伤害。
                TimerHeap.AddTimer(800, 0, delegate ()
                {
                    // By release time the catapult may be gone or the target may have died. A missing
                    // shoot point, or an inactive or missing collider, means nothing is fired.
                    if (m_ShotPos == null || targetData.TargetDamageableCollider == null || targetData.TargetDamageableCollider.isActiveAndEnabled == false)
                    {
                        return;
                    }
                    //创建一个箭对象,并将目标设置为该对象
                    var arrowObject = m_ArrowPool.Pop(m_ShotPos.position);
                    if (arrowObject != null)
                    {
                        // Damage is set before SetTarget, so the projectile already carries it
                        // when aimed.
                        arrowObject.m_Arrow.Damager.damage = m_AttackDamageValue;
                        arrowObject.m_Arrow.SetTarget(targetData);
                    }
                });
            }
        }
        else
        {
            // Non-catapult bullets are popped and aimed at once, with no delay and no check on the
            // target.
            if (aniType == "start")
            {
                //创建一个箭对象,并将目标设置为该对象
                var arrowObject = m_ArrowPool.Pop(m_ShotPos.position);
                if (arrowObject != null)
                {
                    arrowObject.m_Arrow.Damager.damage = m_AttackDamageValue;
                    arrowObject.m_Arrow.SetTarget(targetData);
                }
                else
                {
                    // Logged against this object when the pool returns no projectile; nothing is
                    // fired in that case.
                    PLog.Error(this.gameObject, "矛");
                }
            }
        }
    }
}
