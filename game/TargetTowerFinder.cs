using UnityEngine;

/// <summary>
/// 寻找目标塔物件
/// </summary>
public class TargetTowerFinder : MonoBehaviour
{
    /// <summary>
    /// 角色逻辑
    /// </summary>
    private RoleBehaviour m_RoleBehaviour;

    /// <summary>
    /// 远程攻击组件
    /// </summary>
    private RangeAttacker m_RangeAttacker;

    /// <summary>
    /// 计时器
    /// </summary>
    private float m_FindTargetIntervalTimer;

    public void Init()
    {
        // Init must run before the first Update, which dereferences m_RoleBehaviour without a null
        // check.
        m_RoleBehaviour = GetComponent<RoleBehaviour>();
        m_RangeAttacker = GetComponent<RangeAttacker>();
        m_FindTargetIntervalTimer = 0;
    }

    private Tower FindTarget()
    {
        // While IsRubberSend is set, no tower is picked.
        if (m_RoleBehaviour.IsRubberSend)
        {
            return null;
        }

        if (!m_RoleBehaviour.Target)
        {
            foreach (TowerBase towerBase in TowerManager.Instance.GetTowerListByGround(m_RoleBehaviour.CurrentGroundObj))
            {
                // Only horizontal distance is compared, so a tower counts as in range whatever its
                // height on the same ground.
                if (Mathf.Abs(towerBase.transform.position.x - transform.position.x) < m_RoleBehaviour.m_AttackRange)
                {
                    // The angle is taken between the direction to the current rubber band and the
                    // direction to the tower, so the monster only picks towers on the side it is
                    // heading towards.
                    var v1 = (m_RoleBehaviour.CurrentRubberBand.transform.position - transform.position).normalized;
                    var v2 = (towerBase.transform.position - transform.position).normalized;
                    // The dot product of two unit vectors is the angle's cosine; for example, a
                    // dot of 0.5 gives 60 degrees and is accepted, while a dot of -0.5 gives 120
                    // degrees and is skipped. Rounding can push the dot just past 1, so it is
                    // capped there.
                    var deg = Mathf.Acos(Mathf.Min(Vector3.Dot(v1, v2), 1f)) * Mathf.Rad2Deg;
                    PLog.Debug(gameObject, "TargetTowerFinder: 夹角 {0}", deg);
                    if (deg < 90)
                    {
                        return towerBase.Tower;
                    }
                }
            }
        }

        return null;
    }

    private void Update()
    {
        m_FindTargetIntervalTimer += Time.deltaTime;
        // Searches run at most about twice a second. The timer resets to zero rather than
        // subtracting 0.5, so any leftover time is dropped.
        if (m_FindTargetIntervalTimer > 0.5f)
        {
            m_FindTargetIntervalTimer = 0;
            var target = m_RoleBehaviour.TargetData.Target;
            if (target == null)
            {
                var tower = FindTarget();
                if (tower)
                {
                    // The tower is passed on by event, not set here; only the EnemyBehaviour on
                    // this same gameObject accepts it.
                    EventDispatcher.TriggerEvent<GameObject, Tower>(PkEvent.FindTargetTower, gameObject, tower);
                }
            }
        }
    }
}
