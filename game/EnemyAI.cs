/*
 * Runs an enemy's decisions as a BTAI behaviour tree that Init builds once and Update ticks every
 * frame while the object is not paused. The tree reads and drives the RoleBehaviour and
 * EnemyBehaviour on the same object. It stops at the dead check, chases and attacks a living
 * target or drops a lost one, and otherwise scans for monsters from its current ground and may
 * move to the rubber.
 */
using BTAI;
using UnityEngine;

public class EnemyAI : BaseObject, IBTDebugable
{
	private Root m_Ai = BT.Root();

	private EnemyBehaviour m_EnemyBehaviour;

	private RoleBehaviour m_RoleBehaviour;

	public Root GetAIRoot()
	{
		return m_Ai;
	}

	public void Init()
	{
		// The components are fetched before the tree is built because the method-group nodes bind
		// to these instances when they are created.
		m_EnemyBehaviour = GetComponent<EnemyBehaviour>();
		m_RoleBehaviour = GetComponent<RoleBehaviour>();

		// The top selector tries its children in order: the dead check, then target handling, then
		// scanning from the current ground. A target in range gets stop, face and attack;
		// otherwise the role moves toward it.
		m_Ai.OpenBranch(new BTNode[1]
        {
        BT.Selector(false).OpenBranch(new BTNode[3]
            {
            BT.Condition(() => !m_RoleBehaviour.IsAlive()),
            BT.If(() => m_RoleBehaviour.Target != null).OpenBranch(new BTNode[2]{
                    BT.If(m_RoleBehaviour.TargetIsAlive).OpenBranch(new BTNode[1]{
                        BT.Selector(false).OpenBranch(new BTNode[2]
                            {
                            BT.If(m_RoleBehaviour.IsInAttRange).OpenBranch(new BTNode[3]
                                {
                                BT.Call(m_RoleBehaviour.StopMoving),
                                BT.Call(m_RoleBehaviour.OrientToTarget),
                                BT.Call(m_RoleBehaviour.CheckAttack)
                                }),
                            BT.Call(m_RoleBehaviour.MoveToTarget)//优先判断可否进入攻击的Ai
                            })
                        }),
                    BT.If(IsNeedForgetTarget).OpenBranch(new BTNode[1]{
                        BT.Call(m_RoleBehaviour.ForgetTarget)
                        })
                    }),
            BT.If(() => m_RoleBehaviour.CurrentGroundObj != null).OpenBranch(new BTNode[2]//ScanForMonster
                {
                BT.Call(m_EnemyBehaviour.ScanForMonster),
                BT.If(CanMoveToRubber).OpenBranch(new BTNode[1]
                    {
                    BT.Call(m_RoleBehaviour.MoveToRubber)
                    })
                })
            })
        });
	}

	private void OnLeaveTowerForgetTarget()
	{
        PLog.Debug(gameObject,  "怪物活着离开了塔的攻击范围，需要放弃目标");
		m_RoleBehaviour.ForgetTarget();
	}

	private bool IsNeedForgetTarget()
	{
		// True when the role has left the target's ground or the target has died, which makes the
		// target branch drop it.
		return !m_RoleBehaviour.IsOnTargetGround() || !m_RoleBehaviour.TargetIsAlive();
	}

	private bool CanMoveToRubber()
	{
		// True only when the role is not climbing and has no target; it is checked after
		// ScanForMonster runs in the same pass.
		return !m_RoleBehaviour.IsClimbing && m_RoleBehaviour.Target == null;
	}

	private void Update()
	{
		// m_IsPause comes from BaseObject; while it is set the tree is not ticked at all.
		if (!m_IsPause)
		{
			m_Ai.Tick();
		}
	}
}
