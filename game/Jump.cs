/*
 * Moves this object along a Bezier-style curve onto a bone of a target role, then rides on that
 * target until the jump is stopped. The jump state goes from NONE to JUMPING in BeginJump, to STAY
 * when ArriveCheck sees the object reach the curve's end point, and back to NONE through Clear.
 * Clear runs through StopJump, through OnSleep, or when a RoleJumpDown event carries this object's
 * hash code. Init must run first: the other methods use the components it caches and the parent it
 * records.
 */
using UnityEngine;
using DragonBones;

public class Jump : BaseObject
{
    public JumpState JumpState
    {
        get { return m_JumpState; }
    }
    
    public RoleBehaviour TargetRoleBehaviour
    {
        get { return m_TargetRoleBehaviour; }
    }
    
    /// <summary>
    /// Fetches the sibling components and sets the curve's distance and speed before the curve's
    /// own Init. It also captures the current parent, which Clear later restores.
    /// </summary>
    public void Init()
    {
        m_CharacterController2D = GetComponent<CharacterController2D>();

        m_BesselCurve = GetComponent<BesselCurve>();
        m_BesselCurve.m_MaxDistance = 1;
        m_BesselCurve.m_Speed = 1;
        m_BesselCurve.Init();

        m_RoleBehaviour = GetComponent<RoleBehaviour>();
        m_JumpState = JumpState.NONE;

        m_OriginParentTransForm = gameObject.transform.parent;
    }
    
    void OnEnable()
    {
        // The listener exists only while the component is enabled, so a disabled object ignores
        // jump-down events.
        EventDispatcher.AddEventListener<int>(SystemEvent.RoleJumpDown,OnJumpDown);
    }
    
    void OnDisable()
    {
        EventDispatcher.RemoveEventListener<int>(SystemEvent.RoleJumpDown, OnJumpDown);
    }

    void OnDestroy()
    {
        m_CharacterController2D = null;
        m_BesselCurve = null;
        m_TargetCollider2D = null;
        m_TargetRoleBehaviour = null;
        m_StarJumpGround = null;
        m_TargetBone = null;
    }

    void OnJumpDown(int hashCode)
    {
        // Every listener receives the event, and the hash-code match makes only the addressed
        // object stop.
        if (gameObject.GetHashCode() == hashCode)
        {
            StopJump();
        }
    }
    
    /// <summary>
    /// If the target has no current ground, the method returns with the state unchanged, so no jump
    /// starts. Otherwise it stores that ground for later IsOnStartJumpGround checks. The curve runs
    /// from the current position to the bone named after the target's damageable collider.
    /// </summary>
    public void BeginJump(RoleBehaviour target)
    {
        PLog.Debug(gameObject, "BeginJump: {0} 跳上子目标名字 {1}", target.gameObject.name, target.m_DamageableCollider.gameObject.name);
        m_TargetRoleBehaviour = target;
        m_StarJumpGround = m_TargetRoleBehaviour.CurrentGroundObj;
        if (m_StarJumpGround == null)
        {
            PLog.Warn(gameObject,"要跳上去的目标 {0} 的地面为空", m_TargetRoleBehaviour.name);
            return;
        }
        
        m_BesselCurve.m_StartPoint   = transform.position;
        m_TargetCollider2D           = target.m_DamageableCollider;
        m_TargetBone                 = target.GetBone(target.m_DamageableCollider.gameObject.name);
        m_BesselCurve.m_EndPoint     = target.GetBonePosition(m_TargetBone);
        // The midpoint x of start and end goes to Reset. For example, a start at x=2 and an end at
        // x=6 give 4.
        float halfValue                = ((transform.position + m_BesselCurve.m_EndPoint) / 2).x;
        m_BesselCurve.Reset(halfValue);
        PLog.Debug(gameObject, "JumpDown BeginJump目标 {0} 的当前所在地面为 {1}", m_TargetRoleBehaviour.tempid, m_TargetRoleBehaviour.CurrentGroundObj);
        // The state is set last, so Update moves the object only after the curve is fully set up.
        m_JumpState                  = JumpState.JUMPING;
    }

    public void StopJump()
    {
        // A call in the NONE state does nothing, so repeated events or calls don't rerun Clear.
        if (m_JumpState != JumpState.NONE)
        {
            if (m_TargetRoleBehaviour != null)
            {
                PLog.Debug(gameObject, "StopJump: {0}", m_TargetRoleBehaviour.gameObject.name);
            }
            else
            {
                PLog.Debug(gameObject,"StopJump");
            }
            Clear();
        }
    }

    /// <summary>
    /// Undoes OnArrive: it reparents the object to its original parent, restores the rigid body and
    /// re-enables the controller. OnSleep calls it in any state.
    /// </summary>
    void Clear()
    {
        m_TargetCollider2D  = null;
        m_TargetRoleBehaviour = null;
        m_JumpState         = JumpState.NONE;
        m_StarJumpGround    = null;
        gameObject.transform.SetParent(m_OriginParentTransForm);
        m_CharacterController2D.AddRigidBody();
        m_CharacterController2D.enabled = true;
    }

    public void OnSleep()
    {
        Clear();
    }

    /// <summary>
    /// Returns true only while the target still stands on the ground it had when the jump began. A
    /// null ground gives false. The target must still be set, so call this only before Clear.
    /// </summary>
    public bool IsOnStartJumpGround()
    {
        if (m_TargetRoleBehaviour.CurrentGroundObj==null)
        {
            PLog.Debug(gameObject,"JumpDown 目标 {0} 的当前所在地面为空", m_TargetRoleBehaviour.tempid);
            return false;
        }
        if (m_TargetRoleBehaviour.CurrentGroundObj!=m_StarJumpGround)
        {
            PLog.Debug(gameObject, "JumpDown 目标 {0} 的当前所在地面为 {1} 与 开始所在地面 {2} 不同",
              m_TargetRoleBehaviour.tempid, m_TargetRoleBehaviour.CurrentGroundObj,m_StarJumpGround);
        }
        return m_TargetRoleBehaviour.CurrentGroundObj == m_StarJumpGround;
    }
    
    void Update()
    {
        if (m_IsPause)
            return;
        
        if (m_TargetCollider2D != null && m_JumpState == JumpState.JUMPING)
        {
            // The end point is re-read from the bone each frame because the target keeps moving,
            // so the curve keeps aiming at it.
            m_BesselCurve.m_EndPoint = m_TargetRoleBehaviour.GetBonePosition(m_TargetBone);
            m_BesselCurve.UpdatePos();
            ArriveCheck();
        }
    }

    void ArriveCheck()
    {
        if (m_JumpState == JumpState.JUMPING)
        {
            Vector2 dst = m_BesselCurve.m_EndPoint;
            // Arrival needs both x and y within IsOnDestPos of the end point.
            if (RoleBehaviour.IsOnDestPos (transform.position.x, dst.x) &&
                RoleBehaviour.IsOnDestPos (transform.position.y, dst.y))
            {
                OnArrive();
            }
        }
    }

    /// <summary>
    /// Parents the object to the target's collider so it is carried along, and turns off its own
    /// physics and controller. It then tells the target's EnemyBehaviour, which the target must
    /// have, to forget this soldier.
    /// </summary>
    void OnArrive()
    {
        m_JumpState = JumpState.STAY;
        PLog.Debug(gameObject, "跳跃到达飞行物物:{0}的目的点", m_TargetRoleBehaviour.name);
        m_RoleBehaviour.UpdateLayerOrder(m_TargetRoleBehaviour.CurrentGroundObj, EntryLayerType.SOLDIER);
        gameObject.transform.SetParent(m_TargetCollider2D.transform);
        m_CharacterController2D.RemoveRigidBody(); 
        m_CharacterController2D.enabled = false;
        m_TargetRoleBehaviour.GetComponent<EnemyBehaviour>().ForgetJumpSoldier(m_RoleBehaviour);     
    }

#region 参数

    CharacterController2D m_CharacterController2D;
    BesselCurve         m_BesselCurve;
    Collider2D          m_TargetCollider2D;
    RoleBehaviour       m_TargetRoleBehaviour;
    RoleBehaviour       m_RoleBehaviour;
    
    JumpState           m_JumpState;
    
    /// <summary>
    /// This is the target's ground at BeginJump, the reference for IsOnStartJumpGround.
    /// </summary>
    GameObject          m_StarJumpGround;
    Vector2             m_MoveVector;
    Bone                m_TargetBone;
    Transform           m_OriginParentTransForm;
#endregion

}
