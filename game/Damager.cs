using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Deals damage to one target collider. Melee roles drive it through the PkEvent messages that
/// RoleBehaviour broadcasts (each handler keeps only those for this object): target set and unset,
/// damage value, enable when an attack starts and disable when it ends. Arrows call it directly.
/// While enabled, the first physics step in which one of this object's colliders overlaps the
/// target hits the target's Damageable once and disables the damage again.
/// </summary>
public class Damager : MonoBehaviour
{
    [Serializable]
    public class NonDamageableEvent : UnityEvent<Damager>
    {
    }

    public int damage = 1;
    public Damageable.DamageEvent OnDamageableHit = new Damageable.DamageEvent();
    public NonDamageableEvent OnNonDamageableHit = new NonDamageableEvent();

    private bool m_CanDamage;
    private bool m_IsDamageBonus;
    private Collider2D m_TargetCollider2D;

    /// <summary>
    /// The only collider this damager may hit.
    /// </summary>
    public Collider2D TargetCollider2D
    {
        get { return m_TargetCollider2D; }
        set { m_TargetCollider2D = value; }
    }

    /// <summary>
    /// Set by soldiers while their target flies.
    /// </summary>
    public bool IsDamageBonus
    {
        get { return m_IsDamageBonus; }
        set { m_IsDamageBonus = value; }
    }

    public void Init()
    {
        m_CanDamage = false;
        m_TargetCollider2D = null;
        EventDispatcher.AddEventListener<GameObject, Collider2D>(PkEvent.SetTargetCollider, OnSetTargetCollider);
        EventDispatcher.AddEventListener<GameObject>(PkEvent.UnSetTargetCollider, OnUnSetTargetCollider);
        EventDispatcher.AddEventListener<GameObject>(PkEvent.EnableDamage, OnEnableDamage);
        EventDispatcher.AddEventListener<GameObject>(PkEvent.DisableDamage, OnDisableDamage);
        EventDispatcher.AddEventListener<GameObject, int>(PkEvent.SetDamageValue, OnSetDamageValue);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<GameObject, Collider2D>(PkEvent.SetTargetCollider, OnSetTargetCollider);
        EventDispatcher.RemoveEventListener<GameObject>(PkEvent.UnSetTargetCollider, OnUnSetTargetCollider);
        EventDispatcher.RemoveEventListener<GameObject>(PkEvent.EnableDamage, OnEnableDamage);
        EventDispatcher.RemoveEventListener<GameObject>(PkEvent.DisableDamage, OnDisableDamage);
        EventDispatcher.RemoveEventListener<GameObject, int>(PkEvent.SetDamageValue, OnSetDamageValue);
    }

    public void EnableDamage()
    {
        m_CanDamage = true;
    }

    public void DisableDamage()
    {
        m_CanDamage = false;
    }

    private void OnSetTargetCollider(GameObject go, Collider2D targetCollider)
    {
        if (go == gameObject)
        {
            m_TargetCollider2D = targetCollider;
        }
    }

    private void OnUnSetTargetCollider(GameObject go)
    {
        if (go == gameObject)
        {
            m_TargetCollider2D = null;
        }
    }

    private void OnEnableDamage(GameObject go)
    {
        if (go == gameObject)
        {
            EnableDamage();
        }
    }

    private void OnDisableDamage(GameObject go)
    {
        if (go == gameObject)
        {
            DisableDamage();
        }
    }

    private void OnSetDamageValue(GameObject go, int value)
    {
        if (go == gameObject)
        {
            damage = value;
        }
    }

    private void FixedUpdate()
    {
        if (!m_CanDamage || m_TargetCollider2D == null || !m_TargetCollider2D.isActiveAndEnabled || !TouchesTarget())
        {
            return;
        }
        m_CanDamage = false;
        Damageable damageable = m_TargetCollider2D.GetComponent<Damageable>();
        if (damageable != null)
        {
            damageable.TakeDamage(this, false);
            OnDamageableHit.Invoke(this, damageable);
        }
        else
        {
            OnNonDamageableHit.Invoke(this);
        }
    }

    /// <summary>
    /// Whether the bounds of one of this object's enabled colliders meet the target's bounds.
    /// </summary>
    private bool TouchesTarget()
    {
        Bounds target = m_TargetCollider2D.bounds;
        foreach (Collider2D own in GetComponents<Collider2D>())
        {
            Bounds bounds = own.bounds;
            if (own.isActiveAndEnabled
                && Mathf.Abs(bounds.center.x - target.center.x) <= bounds.extents.x + target.extents.x
                && Mathf.Abs(bounds.center.y - target.center.y) <= bounds.extents.y + target.extents.y)
            {
                return true;
            }
        }
        return false;
    }
}
