using UnityEngine;

/// <summary>
/// Moves a role through its Rigidbody2D (the engine's physics gives gravity and lands it on
/// grounds from above) and watches the ground under its body collider. It broadcasts, with
/// gameObject.GetHashCode(): SystemEvent.LandGround on reaching a ground, SystemEvent.MoveMisstep
/// on walking off one, MonsterEvent.FallDown when an airborne role starts to fall, and
/// SystemEvent.MoveBumpHead when a rising role's head meets a ground.
/// </summary>
public class CharacterController2D : MonoBehaviour
{
    /// <summary>
    /// How far above and below the feet a ground still counts as stood on.
    /// </summary>
    const float GROUND_PROBE = 0.1f;

    private Rigidbody2D m_Rigidbody2D;
    private Collider2D m_BodyCollider;
    private GameObject m_CurrentGround;
    private int m_GroundLayerMask;
    private bool m_IsFalling;
    private bool m_HasBumpedHead;
    private float m_HeadGroundHeight;
    private RaycastHit2D[] m_FoundHits = new RaycastHit2D[1];

    /// <summary>
    /// The ground stood on; null while airborne.
    /// </summary>
    public GameObject CurrentGround
    {
        get { return m_CurrentGround; }
    }

    public float CharHeight
    {
        get { return m_BodyCollider.bounds.size.y; }
    }

    public void Init()
    {
        m_GroundLayerMask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_GROUND);
        m_BodyCollider = GetComponent<Collider2D>();
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        AddRigidBody();
        m_CurrentGround = null;
    }

    /// <summary>
    /// Forgets the ground, so the next landing is reported again.
    /// </summary>
    public void WakeUp()
    {
        SetVelocity(Vector2.zero);
        m_CurrentGround = null;
    }

    public void Sleep()
    {
        SetVelocity(Vector2.zero);
        m_CurrentGround = null;
    }

    public void Teleport(Vector2 position)
    {
        transform.position = position;
    }

    /// <summary>
    /// Without a rigid body (riding or carried) the role is not moved by its controller.
    /// </summary>
    public void SetVelocity(Vector2 velocity)
    {
        if (m_Rigidbody2D != null)
        {
            m_Rigidbody2D.velocity = velocity;
        }
    }

    public void AddRigidBody()
    {
        if (m_Rigidbody2D == null)
        {
            m_Rigidbody2D = gameObject.AddComponent<Rigidbody2D>();
        }
    }

    public void RemoveRigidBody()
    {
        if (m_Rigidbody2D != null)
        {
            Destroy(m_Rigidbody2D);
            m_Rigidbody2D = null;
        }
    }

    /// <summary>
    /// A dead flyer's body collider goes back under its model, so the body falls to the ground.
    /// </summary>
    public void ClearBodyColliderOffset()
    {
        m_BodyCollider.offset = Vector2.zero;
    }

    /// <summary>
    /// Whether a ground lies anywhere above the head; its height over the feet is kept for
    /// GetSpeedY.
    /// </summary>
    public bool CheckHeadGround()
    {
        Bounds body = m_BodyCollider.bounds;
        if (Physics2D.RaycastNonAlloc(new Vector2(body.center.x, body.center.y + body.extents.y), Vector2.up, m_FoundHits, float.PositiveInfinity, m_GroundLayerMask) == 0)
        {
            return false;
        }
        m_HeadGroundHeight = m_FoundHits[0].point.y - (body.center.y - body.extents.y);
        return true;
    }

    /// <summary>
    /// The upward speed that lifts the feet to the ground found by CheckHeadGround, times the
    /// coefficient; above 1 the role rises past the ground and lands on it.
    /// </summary>
    public float GetSpeedY(float heightCoefficient)
    {
        return Mathf.Sqrt(2 * -Physics2D.gravity.y * m_HeadGroundHeight) * heightCoefficient;
    }

    private void FixedUpdate()
    {
        if (m_Rigidbody2D == null)
        {
            return;
        }
        Vector2 velocity = m_Rigidbody2D.velocity;
        Bounds body = m_BodyCollider.bounds;
        int hashCode = gameObject.GetHashCode();
        if (velocity.y > 0)
        {
            // Rising, for example launched by a spring: grounds are passed through from below.
            m_CurrentGround = null;
            m_IsFalling = false;
            if (!m_HasBumpedHead && Physics2D.RaycastNonAlloc(new Vector2(body.center.x, body.center.y + body.extents.y), Vector2.up, m_FoundHits, velocity.y * Time.fixedDeltaTime + GROUND_PROBE, m_GroundLayerMask) > 0)
            {
                m_HasBumpedHead = true;
                EventDispatcher.TriggerEvent<int>(SystemEvent.MoveBumpHead, hashCode);
            }
            return;
        }

        GameObject ground = null;
        if (Physics2D.RaycastNonAlloc(new Vector2(body.center.x, body.center.y - body.extents.y + GROUND_PROBE), Vector2.down, m_FoundHits, 2 * GROUND_PROBE, m_GroundLayerMask) > 0)
        {
            ground = m_FoundHits[0].collider.gameObject;
        }
        if (ground != null)
        {
            m_IsFalling = false;
            m_HasBumpedHead = false;
            if (ground != m_CurrentGround)
            {
                m_CurrentGround = ground;
                EventDispatcher.TriggerEvent<int>(SystemEvent.LandGround, hashCode);
            }
            return;
        }
        if (m_CurrentGround != null)
        {
            m_CurrentGround = null;
            EventDispatcher.TriggerEvent<int>(SystemEvent.MoveMisstep, hashCode);
        }
        if (!m_IsFalling && velocity.y < 0)
        {
            m_IsFalling = true;
            EventDispatcher.TriggerEvent<int>(MonsterEvent.FallDown, hashCode);
        }
    }
}
