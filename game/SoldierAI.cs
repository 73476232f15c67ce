/*
 * Drives a soldier with a behaviour tree that Init builds once and Update ticks each frame unless
 * paused. The root selector tries its branches in order. A dead role stops there. With a target,
 * the soldier attacks while riding a jump, or stops and attacks in range, or chases, or drops the
 * target. Without a target, it scans while on ground and may return to its tower base. A last
 * branch adopts the jump target as its own. The lambdas use components cached in Init, so Init
 * must run before the first Tick.
 */
using UnityEngine;
using BTAI;

public class SoldierAI : BaseObject
{
    BTAI.Root                        m_Ai = BT.Root();

    Animator                    m_Animator;
    Damageable                  m_Damageable;
    Jump                        m_Jump;
    SoldierBehaviour            m_SoldierBehaviour;
    RoleBehaviour               m_RoleBehaviour;

    public void Init()
    {
        m_SoldierBehaviour = GetComponent<SoldierBehaviour>();
        m_RoleBehaviour    = GetComponent<RoleBehaviour>();
        m_Animator         = GetComponent<Animator>();
        m_Jump             = GetComponent<Jump>();

        m_Ai.OpenBranch (

            BT.Selector(false).OpenBranch(
                // 异常
                BT.Condition(() => {
                    return !m_RoleBehaviour.IsAlive();
                }),

                // 本体出现，“持续”攻击一会
                BT.If(() => {
                    return m_RoleBehaviour.Target != null;
                }).OpenBranch(
                    BT.Selector(false).OpenBranch(
                        // 跳跃出现时，优先
                        BT.If(() => {
                            // In STAY the object is parented to the target, so it only turns and
                            // attacks, with no stop or move step.
                            return m_Jump.JumpState == JumpState.STAY;
                        }).OpenBranch(
                            BT.Call (m_RoleBehaviour.OrientToTarget),
                            BT.Call (m_RoleBehaviour.CheckAttack)
                        ),

                        BT.If(() => {
                            return m_RoleBehaviour.IsInAttRange();
                        }).OpenBranch(
                            BT.Sequence().OpenBranch(
                                BT.Call (m_RoleBehaviour.StopMoving),
                                BT.Call (m_RoleBehaviour.CheckAttack))
                        ),

                        BT.If(CanChaseTarget).OpenBranch(
                            BT.Call (m_SoldierBehaviour.MoveToTarget)
                        ),

                        BT.Call(m_RoleBehaviour.ForgetTarget)
                    )
                ),

                BT.Sequence().OpenBranch(
                    BT.If(OnAnyGround).OpenBranch(
                        BT.Call(m_SoldierBehaviour.ScanTarget)
                    ),

                    BT.Condition(() => {
                        // If ScanTarget found a target, the sequence ends here, so a return to
                        // base only happens while the soldier stays targetless.
                        return m_RoleBehaviour.Target == null;
                    }),

                    BT.If(CanBackToTowerBase).OpenBranch(
                        BT.Call(m_SoldierBehaviour.BackToTowerBase)
                    )
                ),           

                BT.If(() =>
                {
                    // Reached only when the earlier branches didn't settle the tick. The soldier
                    // takes the jump target, so the next tick goes through the target branch.
                    return m_Jump.JumpState == JumpState.STAY;
                }).OpenBranch(
                    BT.Call(SetJumpRoleAsTarget)
                )             
            )
        );       
    }

    bool CanBackToTowerBase()
    {
        // The soldier must have idled on its ground past the timeout and its dispatch must be
        // finished.
        return m_SoldierBehaviour.IsStayGroundOutTimeInIdle() && m_SoldierBehaviour.IsDispatchFinish();
    }

    bool CanChaseTarget()
    {
        // The soldier must be on the target's ground. Beyond that, a dispatched soldier chases
        // even when the target is outside the tower's view.
        return (m_SoldierBehaviour.CheckTargetIsInTowerView () && m_RoleBehaviour.IsOnTargetGround ())
                || (m_SoldierBehaviour.m_SoldierBehaviourState == SoldierBehaviourState.DISPATCH && m_RoleBehaviour.IsOnTargetGround()) ;
    }

    void ToweFarAwayWarnLog()
    {
        PLog.Error(m_SoldierBehaviour.gameObject,"异常离开塔过于远");
    }

    bool OnAnyGround()
    {
        return m_RoleBehaviour.CurrentGroundObj !=null;
    }

    void SetJumpRoleAsTarget()
    {
        m_RoleBehaviour.SetTarget( m_Jump.TargetRoleBehaviour );
    }

    public void WaitDebugBegin()
    {
        PLog.Trace(gameObject, "开始BT.Wait 2s");
    }
    public void WaitDebugEnd()
    {
        PLog.Trace(gameObject, "BT.Wait 2s 已到");
    }
    public void DebugMoveLog()
    {
        PLog.Trace(gameObject, "DebugMoveLog");
    }

    // Update is called once per frame
    void Update ()
    {
	    if (m_IsPause)
	        return;

        // The whole decision is re-evaluated from the root on each tick.
        m_Ai.Tick();
	}
}
