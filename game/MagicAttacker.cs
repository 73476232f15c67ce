/*
 * Drives a role's magic attack. Init looks up the role, the damager and the "DragonIce" particle
 * effect, then subscribes to two dispatcher events. When a RangeStartAttack event for this object
 * arrives, damage is dealt at once and the effect plays 800 ms later. The damage value comes from
 * the first SetDamageValue event for this object. Pausing and resuming the game also pauses and
 * resumes that effect.
 */
using UIFrame;
using UnityEngine;

public class MagicAttacker : BaseObject
{
    public Transform m_ShotPos;

    private VFXPool m_MagicPool;
    
    private RoleBehaviour m_RoleBehaviour;

    private Damager m_Damager;

    /// <summary>
    /// Set only at the end of Init, so callers can check IsInit before relying on the looked-up
    /// components.
    /// </summary>
    private bool m_IsInit = false;

    public bool IsInit { get { return m_IsInit; } }
    
    private ParticleSystem m_AttackEff;


    private int m_AttackDamageValue;
    
    public void Init()
    {
        m_RoleBehaviour = GetComponent<RoleBehaviour>();
        m_Damager = GetComponent<Damager>();
        m_AttackEff = UnityHelper.GetComponent<ParticleSystem>(this.gameObject, "DragonIce");
        
        EventDispatcher.AddEventListener<GameObject, string, TargetData>(PkEvent.RangeStartAttack, OnStartAttack);
        EventDispatcher.AddEventListener<GameObject,int >(PkEvent.SetDamageValue, OnSetDamageValue);

        m_IsInit = true;
    }
    
    private void OnDestroy()
    {
        // Removes the listeners Init added, so the dispatcher stops calling into this destroyed
        // component.
        EventDispatcher.RemoveEventListener<GameObject, string, TargetData>(PkEvent.RangeStartAttack, OnStartAttack);
        EventDispatcher.RemoveEventListener<GameObject,int >(PkEvent.SetDamageValue, OnSetDamageValue);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(m_ShotPos.position, 0.06f);
    }
    private void OnSetDamageValue(GameObject go, int value)
    {
        if (go == this.gameObject)
        {
            m_AttackDamageValue = value;
            // The listener is dropped after the first value for this object, so later
            // SetDamageValue events no longer change m_AttackDamageValue.
            EventDispatcher.RemoveEventListener<GameObject, int>(PkEvent.SetDamageValue, OnSetDamageValue);
        }        
    }

    private void OnStartAttack(GameObject go, string aniType, TargetData targetData)
    {
        if (go == this.gameObject)
        {
            StarAttack(aniType, targetData.TagetDamageable);
        }
    }
    
    public void StarAttack(string aniType, Damageable target)
    {        
        if(target!=null)
        {
            // Only the "start" phase attacks; any other phase returns, and a null target skips
            // everything.
            if (aniType != "start")
            {
                return;
            }

            UpdateSortingLayer(m_RoleBehaviour.CurrentGroundObj);
            // The effect starts 800 ms after the hit; Unity's overloaded this != null check skips
            // Play when the component was destroyed during the wait.
            TimerHeap.AddTimer(800, 0, delegate ()
            {
                if(this!=null)
                    m_AttackEff.Play();
            });

            // Damage is written onto the Damager right before the hit, so it carries the current
            // m_AttackDamageValue.
            m_Damager.damage = m_AttackDamageValue;
            target.TakeDamage(m_Damager, false);
        }

    }

    public void UpdateSortingLayer(GameObject ground)
    {
        Renderer attackEffRender = m_AttackEff.GetComponent<Renderer>();
        if (attackEffRender != null)
        {
            attackEffRender.sortingLayerID = SortingLayer.NameToID(ProjectDefine.SORTING_LAYER_ROLE);
            // With no ground object, the sort order comes from the object tagged as bottom ground.
            if (ground != null)
            {
                attackEffRender.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(ground, EntryLayerType.VFX);
            }
            else
            {
                attackEffRender.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(GameObject.FindGameObjectWithTag(ProjectDefine.BOTTOM_GROUND_TAG), EntryLayerType.VFX);
            }
        }
    }

    public  override void OnPauseGame()
    {
        base.OnPauseGame();

        // Only a playing effect is paused, and OnUnPauseGame only resumes a paused one, so
        // resuming never starts an effect that was idle.
        if (m_AttackEff && m_AttackEff.isPlaying)
        {
            m_AttackEff.Pause();
        }
    }

    public override void OnUnPauseGame()
    {
        base.OnUnPauseGame();

        if (m_AttackEff && m_AttackEff.isPaused)
        {
            m_AttackEff.Play();
        }
    }

}
