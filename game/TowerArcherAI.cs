/*
 * Ticks a behaviour tree each unpaused frame to manage the sibling TowerArcher's target. When a
 * target exists, it is cleared if dead or out of range. When none exists and the archer can
 * attack, ScanForCurrentTarget picks one. The tree is built once in Init.
 */
using UnityEngine;
using BTAI;

public class TowerArcherAI : BaseObject
{
    private Root m_Ai = BT.Root();
    private Tower m_Tower;
    private TowerArcher m_TowerArcher;
    public void Init()
    {
        PLog.Debug("TowerArcherAI Start........................");

        m_Tower = GetComponent<Tower>();
        m_TowerArcher = GetComponent<TowerArcher>();

        m_Ai.OpenBranch
        (

            BT.If(() => m_TowerArcher.Target != null).OpenBranch(
                BT.Sequence().OpenBranch(
                    BT.Condition(TargetIsDie),
                    BT.Call(m_TowerArcher.ClearTarget)
                ),
                BT.Sequence().OpenBranch(
                    BT.Condition(OutofRange),
                    BT.Call(m_TowerArcher.ClearTarget)
                )
            ),
            BT.If(CanFindTarget).OpenBranch(
                    BT.Call(m_TowerArcher.ScanForCurrentTarget)
                )

        );
    }

    private bool OutofRange()
    {
        return !m_TowerArcher.TargetIsInAncherRange();
    }

    private bool TargetIsDie()
    {
        // Only reached inside the If branch that requires Target to be non-null.
        return !m_TowerArcher.Target.IsAlive();
    }

    private bool CanFindTarget()
    {
        return (m_TowerArcher.Target == null) && m_TowerArcher.CanAttack;
    }

    private void Update()
    {
        if (m_IsPause)
        {
            return;
        }

        m_Ai.Tick();
    }
}
