/*
 * Holds one role's current target, which is either another role or a tower's base, along with its
 * damageable, collider and ground object. The two SetData overloads fill the data and set the
 * type. For a role target they also set the target's AsTarget to the owner, and ForgetTarget
 * clears that only while it still points at the owner. Reset empties everything except the owner.
 */
using UnityEngine;

public class TargetData
{

    private Transform m_Target;
    public Transform Target
    {
        get { return m_Target; }
        set { m_Target = value; }
    }

    /// <summary>
    /// Damageable:罗德，箭塔，火塔，英雄也是可伤害的（只要要碰撞体即可）
    /// </summary>
    private Damageable m_TagetDamageable;
    public Damageable TagetDamageable
    {
        get { return m_TagetDamageable; }
        set { m_TagetDamageable = value; }
    }


    /// <summary>
    /// 目标的碰撞体
    /// </summary>
    private Collider2D m_TargetDamageableCollider;
    public Collider2D TargetDamageableCollider
    {
        get { return m_TargetDamageableCollider; }
        set { m_TargetDamageableCollider = value; }
    }
    private RoleBehaviour m_TargetRoleBehaviour;
    public RoleBehaviour TargetRoleBehaviour
    {
        get { return m_TargetRoleBehaviour; }
        set { m_TargetRoleBehaviour = value; }
    }

    private GameObject m_TowerGroundObj;

    private RoleBehaviour m_AsTarget;

    private RoleBehaviour m_RoleSelf;

    private TargetType m_TargetType = TargetType.NONE;

    /// <summary>
    /// The owner is fixed here and survives Reset.
    /// </summary>
    public TargetData(RoleBehaviour roleBehaviour)
    {
        m_RoleSelf = roleBehaviour;
        Reset();
    }

    public void Reset()
    {
        m_Target = null;
        m_TagetDamageable = null;
        m_TargetDamageableCollider = null;
        m_TargetRoleBehaviour = null;
        m_TowerGroundObj = null;
        m_TargetType = TargetType.NONE;
    }

    public void SetData(Transform target, Damageable damageable, Collider2D collider2D, RoleBehaviour roleBehaviour)
    {
        m_TargetType = TargetType.ROLE;
        m_Target = target;
        m_TagetDamageable = damageable;
        m_TargetDamageableCollider = collider2D;
        m_TargetRoleBehaviour = roleBehaviour;
        // Tells the target role which role is attacking it; ForgetTarget undoes this.
        m_TargetRoleBehaviour.AsTarget = m_RoleSelf;

        // Only logs; the data is kept even when the target role has no damageable collider.
        if (m_TargetRoleBehaviour.m_DamageableCollider == null)
        {
            PLog.Error(roleBehaviour.tempid + "获取伤害碰撞体未空");
        }

        PLog.Debug(m_RoleSelf.gameObject, "{0} 设置当前目标:{1},{2}", m_RoleSelf.tempid, m_Target.name, m_TargetRoleBehaviour.tempid);
    }

    public void SetData(Tower tower)
    {
        m_TargetType = TargetType.TOWER;
        // Tower targets store the base's ground object here, and GetTargetGroundObj returns it for
        // towers.
        m_TowerGroundObj = tower.TowerBaseGroundObj;
        m_Target = tower.TowerBase.transform;
        m_TagetDamageable = tower.TowerBase.GetComponent<Damageable>();
        m_TargetDamageableCollider = tower.TowerBase.GetComponent<Collider2D>();
        if (m_TargetDamageableCollider == null)
        {
            PLog.Debug(tower.gameObject, "设置目标为塔，没有碰撞体");
        }
    }

    /// <summary>
    /// 目标仍然在世
    /// </summary>
    public bool TargetIsAlive()
    {
        // False when no damageable is set or its health is 0 or below.
        return m_TagetDamageable != null && m_TagetDamageable.CurrentHealth > 0;
    }
    public GameObject GetTargetGroundObj()
    {
        // Roles report their current ground, towers the stored tower ground, and a target of type
        // NONE gives null.
        if (m_TargetType == TargetType.ROLE)
        {
            return m_TargetRoleBehaviour.CurrentGroundObj;
        }
        if (m_TargetType == TargetType.TOWER)
        {
            return m_TowerGroundObj;
        }

        return null;
    }
    /// <summary>
    /// 目标丢失
    /// </summary>
    public void ForgetTarget()
    {
        // The mark is cleared only if no other attacker has replaced it since, so another role's
        // claim on the target is left alone.
        if (m_TargetType == TargetType.ROLE && m_TargetRoleBehaviour.AsTarget == m_RoleSelf)
        {
            m_TargetRoleBehaviour.AsTarget = null;
        }
        Reset();
    }
}
