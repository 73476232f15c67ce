using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Health of a role or a tower. TakeDamage lowers it by the damager's damage and raises
/// OnTakeDamage; the hit that brings it to 0 or below also raises OnDie. Hits on a dead
/// Damageable are ignored, so OnDie comes once until FullHealth or SetHealth refills it.
/// </summary>
public class Damageable : MonoBehaviour
{
    [Serializable]
    public class DamageEvent : UnityEvent<Damager, Damageable>
    {
    }

    [Serializable]
    public class HealthEvent : UnityEvent<Damageable>
    {
    }

    public int startingHealth = 10;
    public DamageEvent OnTakeDamage = new DamageEvent();
    public DamageEvent OnDie = new DamageEvent();
    public HealthEvent OnHealthSet = new HealthEvent();

    private int m_CurrentHealth;
    private bool m_Invulnerable;
    private Vector2 m_DamageDirection;

    public int CurrentHealth
    {
        get { return m_CurrentHealth; }
    }

    /// <summary>
    /// While set, only hits that ignore invincibility count.
    /// </summary>
    public bool Invulnerable
    {
        get { return m_Invulnerable; }
        set { m_Invulnerable = value; }
    }

    public void Init()
    {
        m_CurrentHealth = startingHealth;
    }

    public void FullHealth()
    {
        m_CurrentHealth = startingHealth;
        OnHealthSet.Invoke(this);
    }

    /// <summary>
    /// Sets both the maximum and the current health, so health bars keep a full bar.
    /// </summary>
    public void SetHealth(int health)
    {
        startingHealth = health;
        m_CurrentHealth = health;
        OnHealthSet.Invoke(this);
    }

    public void TakeDamage(Damager damager, bool ignoreInvincible)
    {
        if ((m_Invulnerable && !ignoreInvincible) || m_CurrentHealth <= 0)
        {
            return;
        }
        m_DamageDirection = transform.position - damager.transform.position;
        m_CurrentHealth -= damager.damage;
        OnTakeDamage.Invoke(damager, this);
        if (m_CurrentHealth <= 0)
        {
            OnDie.Invoke(damager, this);
        }
    }

    /// <summary>
    /// The way the last hit travelled, from the damager to this object; x &gt; 0 means it came
    /// from the left.
    /// </summary>
    public Vector2 GetDamageDirection()
    {
        return m_DamageDirection;
    }
}
