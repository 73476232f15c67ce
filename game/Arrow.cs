/*
 * Pooled projectile that flies along a BesselCurve toward either a fixed point or a target
 * collider, re-aiming at that collider's center each frame while chasing. Init caches components
 * and must run before SetTarget, WakeUp or Update; ArrowObject calls it once and links the arrow
 * back to its pool entry. Each Update advances the curve, then returns the arrow to its pool when
 * it leaves the camera viewport, outlives its timer, or lands on the target's ground. Damage is
 * enabled at wake-up or only on landing, depending on m_CollisionGroundDamagerEnable, and Sleep
 * clears the per-flight state.
 */
using UnityEngine;

public class Arrow : BaseObject
{
    public bool destroyWhenOutOfView = true;
    public float timeBeforeAutodestruct = 1f;
    public float m_ArrowSpeed = 0.5f;
    public bool m_ChaseTarget = true;
    public ArrowObject m_ArrowPoolObject = null;
    public bool m_CollisionGroundDamagerEnable;
    Collider2D m_TargetCollider2D;
    private GameObject m_TargetGround;
    BesselCurve m_BesselCurve;
    Collider2D m_Collider2D;
    [HideInInspector]
    public Camera mainCamera;
    protected SpriteRenderer m_SpriteRenderer;
    Damager m_Damager;
    /// <summary>
    /// Viewport margin: the arrow still counts as on screen until a viewport coordinate goes 0.01
    /// past the 0..1 range, e.g. x = -0.005 is still visible.
    /// </summary>
    const float k_OffScreenError = .01f;
    int m_GroundLayer = 0;
    /// <summary>
    /// RaycastNonAlloc fills at most three hits, so only the first three ground colliders below the
    /// arrow are compared with the target ground.
    /// </summary>
    RaycastHit2D[] m_FoundHits = new RaycastHit2D[3];
    protected float m_Timer = 0;
    private string m_AssetName;
    private bool m_IsExplosive;
    /// <summary>
    /// Zero means no landing return is scheduled; Update uses it to arm only once per flight, and
    /// Sleep cancels the timer and resets it.
    /// </summary>
    private uint m_ReturnTimerID;
    public string AssetName => m_AssetName;

    public Damager Damager => m_Damager;

    public void Init(string assetName)
    {
        m_AssetName = assetName;
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_Damager = GetComponent<Damager>();
        m_Damager.Init();
        m_Timer = 0;
        m_SpriteRenderer.sortingLayerID = SortingLayer.NameToID(ProjectDefine.SORTING_LAYER_ROLE);
        m_TargetCollider2D = null;
        m_Collider2D = GetComponent<Collider2D>();
        m_BesselCurve = GetComponent<BesselCurve>();
        // The curve speed is copied from m_ArrowSpeed here, so changing m_ArrowSpeed after Init
        // does not affect flight.
        m_BesselCurve.m_MaxDistance = 1f;
        m_BesselCurve.m_Speed = m_ArrowSpeed;
        m_BesselCurve.Init();
        // Arrows start disarmed; WakeUp or a landing in Update enables the damager.
        DisableDamage();
        // Bit mask for the raycast filter: layer index 8 becomes 1 << 8 = 256.
        m_GroundLayer = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_GROUND);
        mainCamera = Camera.main;
    }

    private void OnDestroy()
    {
        m_SpriteRenderer = null;
        m_Damager = null;
        m_TargetCollider2D = null;
        m_Collider2D = null;
        m_BesselCurve = null;
        mainCamera = null;
    }

    public void ReturnToPool()
    {
        m_ArrowPoolObject.ReturnToPool();
    }

    public void SetTarget(GameObject ground, Vector3 position)
    {
        m_TargetGround = ground;
        m_SpriteRenderer.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(ground, EntryLayerType.SYSOBJ);
        m_BesselCurve.m_EndPoint = position;
        // Only the x of the start/end midpoint reaches Reset, e.g. a flight from (0,0) to (4,2)
        // passes x = 2.
        var middle = (transform.position + m_BesselCurve.m_EndPoint) / 2f;
        m_BesselCurve.Reset(middle.x);
    }
    /// <summary>
    /// Prefers the RoleBehaviour on the collider's own object when it has a ground; otherwise falls
    /// back to the parent search, whose ground may itself be null.
    /// </summary>
    private GameObject GetTargetGround(Collider2D targetCollider)
    {
        var role = targetCollider.gameObject.GetComponent<RoleBehaviour>();
        if (role != null && role.CurrentGroundObj != null)
        {
            return role.CurrentGroundObj;
        }
        role = targetCollider.gameObject.GetComponentInParent<RoleBehaviour>();
        if (role != null)
        {
            return role.CurrentGroundObj;
        }
        return null;
    }
    /// <summary>
    /// A null ground sends the arrow straight back to the pool instead of flying, because landing
    /// is checked against that ground.
    /// </summary>
    private void SetTarget(GameObject ground, Collider2D targetCollider)
    {
        m_TargetGround = ground;
        if (m_TargetGround != null)
        {
            m_SpriteRenderer.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(m_TargetGround, EntryLayerType.SYSOBJ);
            m_TargetCollider2D = targetCollider;
            m_Damager.TargetCollider2D = m_TargetCollider2D;

            // Aims at the collider's bounds center at call time; Update keeps refreshing this
            // while m_ChaseTarget is set.
            m_BesselCurve.m_EndPoint = m_TargetCollider2D.bounds.center;
            var middle = (transform.position + m_BesselCurve.m_EndPoint) / 2f;
            m_BesselCurve.Reset(middle.x);
        }
        else
        {
            m_ArrowPoolObject.ReturnToPool();
        }

    }

    public void SetTarget(Collider2D targetCollider)
    {
        SetTarget(GetTargetGround(targetCollider), targetCollider);
    }
    public void SetTarget(TargetData targetData)
    {
        SetTarget(targetData.GetTargetGroundObj(), targetData.TargetDamageableCollider);
    }
    //监测箭飞行是否落在可以攻击目标
    protected bool CheckGrounded()
    {
        // Casts from the collider center down half its height, so only ground touching the lower
        // half of the arrow registers.
        Vector2 center = m_Collider2D.bounds.center;
        Vector2 size = m_Collider2D.bounds.size;
        Debug.DrawRay(new Vector2(center.x, center.y), Vector2.down * size.y / 2f, Color.black);

        int totalHits = Physics2D.RaycastNonAlloc(new Vector2(center.x, center.y), Vector2.down, m_FoundHits, size.y / 2, m_GroundLayer);

        for (int i = 0; i < totalHits; i++)
        {
            // Ground other than the one chosen by SetTarget is ignored, so the arrow passes over
            // other platforms.
            if (m_FoundHits[i].collider.gameObject == m_TargetGround)
            {
                return true;
            }
        }
        return false;
    }

    void Update()
    {
        // While paused the arrow neither moves nor ages toward its lifetime limit.
        if (m_IsPause)
        {
            return;
        }
        //有目标对象 不断矫正箭的目标位置
        if (m_ChaseTarget && m_TargetCollider2D != null)
        {
            m_BesselCurve.m_EndPoint = m_TargetCollider2D.bounds.center;
        }
        m_BesselCurve.UpdatePos();

        if (destroyWhenOutOfView)
        {
            // In viewport coordinates z > 0 means the point is in front of the camera; points
            // behind it count as off screen.
            var screenPos = mainCamera.WorldToViewportPoint(transform.position);
            var onScreen = screenPos.z > 0 && screenPos.x > -k_OffScreenError && screenPos.x < 1 + k_OffScreenError && screenPos.y > -k_OffScreenError && screenPos.y < 1 + k_OffScreenError;
            if (!onScreen)
            {
                m_ArrowPoolObject.ReturnToPool();
            }
        }

        // A timeBeforeAutodestruct of zero or less turns the lifetime limit off.
        if (timeBeforeAutodestruct > 0)
        {
            m_Timer += Time.deltaTime;

            if (m_Timer > timeBeforeAutodestruct)
            {
                m_ArrowPoolObject.ReturnToPool();
            }
        }

        // Explosive arrows and arrows without ground damage never arm on landing. Landing arms the
        // damager and schedules one return after 100 timer units.
        if (CheckGrounded() && m_CollisionGroundDamagerEnable && !m_IsExplosive && m_ReturnTimerID == 0)
        {
            EnableDamage();
            m_ReturnTimerID = TimerHeap.AddTimer(100, 0, () =>
            {
                // Unity's overloaded null check makes the callback do nothing if the arrow was
                // destroyed before the timer fired.
                if (this != null)
                {
                    ReturnToPool();
                }
            });
        }
    }

    /// <summary>
    /// ArrowObject.WakeUp sets the position first, so the curve starts where the arrow was placed;
    /// arrows not set to arm on landing are armed here for the whole flight.
    /// </summary>
    public void WakeUp()
    {
        m_Timer = 0;
        if (!m_CollisionGroundDamagerEnable)
        {
            EnableDamage();
        }
        m_BesselCurve.m_StartPoint = transform.position;
    }

    /// <summary>
    /// Cancelling the landing timer keeps a pending callback from returning this arrow after it is
    /// reused.
    /// </summary>
    public void Sleep()
    {
        DisableDamage();
        m_TargetCollider2D = null;
        TimerHeap.DelTimer(m_ReturnTimerID);
        m_ReturnTimerID = 0;
        m_IsExplosive = false;
    }
    /// <summary>
    /// Any damageable hit ends the flight by returning the arrow to its pool.
    /// </summary>
    public void OnHitDamageable(Damager origin, Damageable damageable)
    {
        PLog.Debug("{0} 命中 {1}", origin.name, damageable.name);
        ReturnToPool();
    }
    public void OnHitNonDamageable(Damager origin)
    {
    }
    
    private void EnableDamage()
    {
        m_Damager.EnableDamage();
    }

    private void DisableDamage()
    {
        // Guarded so that a call before Init has cached the Damager does nothing.
        if (m_Damager != null)
        {
            m_Damager.DisableDamage();
            m_Damager.TargetCollider2D = null;
        }
    }
}
