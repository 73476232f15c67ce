/*
 * Runs a pooled monster's behaviour between wake and sleep. Init caches sibling components and the
 * death animation name. WakeUp subscribes to dispatcher events and the armature's completion
 * event, and Sleep removes those subscriptions. The monster leaves the scene when its death
 * animation completes or when it falls below the scene baseline; both paths remove it from
 * SceneRoleManager and return it through Enemy.ReturnToPool. SetInTowerRange and
 * SetLeaveTowerRange write the tower-range fields, and ScanForMonster reads them to pick a tower
 * target.
 */
using DragonBones;
using frame8.Logic.Misc.Other.Extensions;
using UnityEngine;
using XmlModel;

/// <summary>
/// 游戏中的敌人
/// </summary>
public class EnemyBehaviour : BaseObject
{
    /// <summary>
    /// 角色控制
    /// </summary>
    private CharacterController2D m_CharacterController2D;

    /// <summary>
    /// 角色逻辑
    /// </summary>
    private RoleBehaviour m_RoleBehaviour;

    /// <summary>
    /// 不在寻路的时间，用于找回寻路
    /// </summary>
    private float m_KeepOnWayTimer;

    /// <summary>
    /// Set by Enemy.SetReferences; OnLeaveScene and LeaveScene return the object to the pool
    /// through it.
    /// </summary>
    private Enemy m_Enemy;

    public Enemy Enemy
    {
        get => m_Enemy;
        set => m_Enemy = value;
    }

    /// <summary>
    /// 皮肤组件
    /// </summary>
    private UnityArmatureComponent m_Armature;

    /// <summary>
    /// 角色丢失目标点临界值，小于这个值寻路
    /// </summary>
    private int m_DestinationControllerLost;

    /// <summary>
    /// Filled by LoadRoleConfig from the role config; it keeps its previous value when that config
    /// is missing.
    /// </summary>
    public int DestinationControllerLost
    {
        get { return m_DestinationControllerLost; }
    }

    /// <summary>
    /// 目标塔位置范围
    /// </summary>
    private Tower m_TowerRange;

    /// <summary>
    /// Damageable of the tower base in range, cached so ScanForMonster can check the tower's
    /// health; it is set and cleared together with m_TowerRange.
    /// </summary>
    private Damageable m_TowerDamageable;

    /// <summary>
    /// 怪物动作配置
    /// </summary>
    private ModelActionConfig m_ModelActionConfig;

    /// <summary>
    /// 死亡
    /// </summary>
    private string m_DeadDbActionName;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        m_RoleBehaviour = GetComponent<RoleBehaviour>();
        m_CharacterController2D = GetComponent<CharacterController2D>();
        m_RoleBehaviour.RoleClass = RoleClass.MONSTER;

        m_KeepOnWayTimer = 0;
        m_Armature = GetComponent<UnityArmatureComponent>();
        // Reads CharConfig, which MonsterRoot passes to role.Init before calling this method. When
        // the resource has no model action entry, the default death animation name is used
        // instead.
        m_ModelActionConfig = XmlDataManager.Instance.GetModelActionConfig(m_RoleBehaviour.CharConfig.ResourcName);
        if (m_ModelActionConfig != null)
        {
            m_DeadDbActionName = m_ModelActionConfig.Dead;
        }
        else
        {
            m_DeadDbActionName = DragonAniName.DEAD;
        }

        // The tower finder is optional on the prefab and is initialised only when present.
        var targetTowerFinder = GetComponent<TargetTowerFinder>();
        if (targetTowerFinder)
        {
            targetTowerFinder.Init();
        }
    }

    /// <summary>
    /// 唤醒怪物，执行行为和注册行为事件
    /// </summary>
    public void WakeUp()
    {
        PLog.Debug(gameObject, "{0} WakeUp", m_RoleBehaviour.tempid);
        var rangeAttacker = gameObject.GetComponent<RangeAttacker>();
        // The IsInit guard sets the attackers up once, not again on each wake from the pool.
        if (rangeAttacker && !rangeAttacker.IsInit)
        {
            rangeAttacker.Init();
        }
        var magicAttacker = gameObject.GetComponent<MagicAttacker>();
        if (magicAttacker && !magicAttacker.IsInit)
        {
            magicAttacker.Init();
        }

        // The dispatcher calls every registered listener, so each handler compares the event's
        // hash code with this gameObject's and ignores events meant for other monsters.
        EventDispatcher.AddEventListener<int>(SystemEvent.LandGround, OnGround);
        EventDispatcher.AddEventListener<int>(SystemEvent.MoveMisstep, OnMisstep);
        EventDispatcher.AddEventListener<int>(MonsterEvent.FallDown, OnFallDown);
        EventDispatcher.AddEventListener<int>(RubberEvent.Contact, OnContactRubber);

        EventDispatcher.AddEventListener<GameObject, Tower>(PkEvent.FindTargetTower, OnFindTargetTower);
        // Completion events drive OnAnimationEventHandler, which detects the end of the death
        // animation.
        m_Armature.AddDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);

        m_RoleBehaviour.WakeUp();
        m_CharacterController2D.WakeUp();
    }

    /// <summary>
    /// 睡眠怪物，移除已经注册的行为事件
    /// </summary>
    public void Sleep()
    {
        PLog.Debug(gameObject, "{0} Sleep", m_RoleBehaviour.tempid);
        // Announced first, while the role and the controller are still awake.
        EventDispatcher.TriggerEvent(SystemEvent.EnemyOnSleep, gameObject);

        m_CharacterController2D.Sleep();
        m_RoleBehaviour.Sleep();

        EventDispatcher.RemoveEventListener<int>(SystemEvent.LandGround, OnGround);
        EventDispatcher.RemoveEventListener<int>(SystemEvent.MoveMisstep, OnMisstep);
        EventDispatcher.RemoveEventListener<int>(MonsterEvent.FallDown, OnFallDown);
        EventDispatcher.RemoveEventListener<int>(RubberEvent.Contact, OnContactRubber);
        EventDispatcher.RemoveEventListener<GameObject, Tower>(PkEvent.FindTargetTower, OnFindTargetTower);
        m_Armature.RemoveDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);
        m_KeepOnWayTimer = 0;
    }

    /// <summary>
    /// 怪物的死亡方法
    /// </summary>
    public void OnDie(Damager damager, Damageable damageable)
    {
        // Gold is added before EnemyDie fires, so listeners see the new total; for example, 100
        // gold plus a drop of 15 gives 115.
        SceneRoot.Instance.BattleData.Gold += m_RoleBehaviour.DropGoldOnDie;

        PLog.Debug(gameObject, "死亡，获得金币 {0} -> {1}", m_RoleBehaviour.DropGoldOnDie, SceneRoot.Instance.BattleData.Gold);
        EventDispatcher.TriggerEvent(SystemEvent.EnemyDie, m_RoleBehaviour);

        // A flying monster clears its collider offset and tells others to forget it as a target.
        if (m_RoleBehaviour.m_RoleMoveType == RoleMoveType.FLY_MOVETYPE)
        {
            PLog.Debug(gameObject, "飞行怪物坠毁!!!");
            m_CharacterController2D.ClearBodyColliderOffset();
            EventDispatcher.TriggerEvent(PkEvent.ForgetMe, m_RoleBehaviour);
        }

        if (m_RoleBehaviour.RoleType == RoleType.GIANT_ROLE)
        {
            CameraShaker.Shake(0.25f, 0.8f);
        }

    }

    /// <summary>
    /// 怪物落下事件
    /// </summary>
    /// <param name="hashCode"></param>
    private void OnMisstep(int hashCode)
    {
    }

    private void OnContactRubber(int hashCode)
    {
        if (gameObject.GetHashCode() == hashCode)
        {
            m_RoleBehaviour.ContactRubber();
        }
    }

    private void OnFallDown(int hashCode)
    {
        if (gameObject.GetHashCode() == hashCode)
        {
            // Logs only while movement updates are running.
            if (m_RoleBehaviour.StopMoveUpdate is false)
            {
                PLog.Debug(gameObject, "OnFallDown");
            }
        }
    }

    /// <summary>
    /// 怪物落地事件，移动到橡皮筋并更新显示层级
    /// </summary>
    public void OnGround(int hashCode)
    {
        if (gameObject.GetHashCode() == hashCode)
        {
            m_RoleBehaviour.OnGroundMoveToRubber();
            // The sorting order comes from the ground the controller now stands on, so the monster
            // draws in that ground's monster layer.
            m_Armature.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(m_CharacterController2D.CurrentGround, EntryLayerType.MONSTER);
        }
    }

    /// <summary>
    /// Filter for ScanTargetCheckView. A soldier counts only if it stands on the same ground object
    /// and either has no target or already targets this monster. A soldier on another ground, or
    /// one fighting a different monster, is rejected.
    /// </summary>
    private bool CmpTargetHasInFight(RoleBehaviour roleBehaviour)
    {
        if (roleBehaviour.CurrentGroundObj != m_RoleBehaviour.CurrentGroundObj)
        {
            return false;
        }
        return roleBehaviour.Target == null || roleBehaviour.Target.gameObject == this.gameObject;


    }

    /// <summary>
    /// 当动画播放完成
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventObject"></param>
    private void OnAnimationEventHandler(string type, EventObject eventObject)
    {
        //如果播放的是死亡动作
        if (eventObject.animationState.name == m_DeadDbActionName)
        {
            // 角色对象移除
            SceneRoleManager.Instance.RemoveRole(m_RoleBehaviour);
            // The object returns to the pool only after the death animation ends, so the animation
            // plays in full.
            OnLeaveScene();
        }
    }

    /// <summary>
    /// 读取数据配置
    /// </summary>
    public void LoadRoleConfig()
    {
        // Uses the ID the spawner assigns just before this call, so each spawn picks up the config
        // of its wave's role.
        RoleDataConfig roleConfig = XmlDataManager.Instance.GetRoleDataConfig(m_RoleBehaviour.ID);
        if (roleConfig != null)
        {
            m_DestinationControllerLost = roleConfig.DestinationControllerLost;
            m_RoleBehaviour.LoadRoleConfig(roleConfig);
        }
    }

    /// <summary>
    /// 注销士兵的引用
    /// </summary>
    /// <param name="role"></param>
    public void ForgetJumpSoldier(RoleBehaviour role)
    {
        // The target is dropped only when it is the given soldier; any other target is kept.
        if (m_RoleBehaviour.TargetRoleBehaviour == role)
        {
            m_RoleBehaviour.ForgetTarget();
        }
    }

    public void OnLeaveScene()
    {
        // Stops completion callbacks before the object goes back to the pool.
        m_Armature.RemoveDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);
        m_Enemy.ReturnToPool();
    }

    /// <summary>
    /// 实体更新函数
    /// </summary>
    private void Update()
    {
        // m_IsPause is inherited from BaseObject and halts all the per-frame checks below.
        if (m_IsPause)
        {
            return;
        }

        // If the soldier this monster targets is fighting someone else, the monster lets it go; a
        // soldier with no target is kept.
        if (m_RoleBehaviour.TargetRoleBehaviour != null)
        {
            var target = m_RoleBehaviour.TargetRoleBehaviour.Target;
            if (target != null)
            {

                if (target != transform)
                {
                    PLog.Debug(gameObject, "我的对手选择的攻击目标不是我,所以放弃");
                    m_RoleBehaviour.ForgetTarget();
                }
            }
        }


        // Falling below the scene's base Y removes the role and leaves the scene, the second exit
        // path besides death.
        if (transform.position.y < SceneRoot.Instance.SceneBaseY)
        {
            PLog.Debug(gameObject, "怪物掉出场景基线，删除");
            // 角色对象移除
            SceneRoleManager.Instance.RemoveRole(m_RoleBehaviour);
            LeaveScene();
        }
    }

    /// <summary>
    /// 扫描目标单位
    /// </summary>
    public void ScanForMonster()
    {
        // Roles that deal no damage pick no targets.
        if (m_RoleBehaviour.AttackType == AttackType.NO_DAMAGE)
        {
            return;
        }

        // Searches only while there is no current target.
        if (m_RoleBehaviour.Target == null)
        {

            // A flying monster with a MagicAttacker takes only towers. The tower must be an arrow
            // or soldier tower, its base must have health above zero, and it must sit on the
            // monster's current ground. A flying monster without a MagicAttacker falls through to
            // the soldier scan.
            if (m_RoleBehaviour.m_RoleMoveType == RoleMoveType.FLY_MOVETYPE
                && GetComponent<MagicAttacker>() != null)
            {
                if (m_TowerRange != null)
                {
                    if ((m_TowerRange.TowerBase.TowerType == TowerType.TOWER_ARROW
                        || m_TowerRange.TowerBase.TowerType == TowerType.TOWER_SOLDIER) 
                        && m_TowerDamageable.CurrentHealth > 0 && m_CharacterController2D.CurrentGround == m_TowerRange.TowerBaseGroundObj)
                    {
                        m_RoleBehaviour.SetTowerAsTarget(m_TowerRange);
                    }
                }
            }
            else if (m_RoleBehaviour.RoleType != RoleType.MECHANICS_ROLE)
            {
                // Mechanics roles take no soldier targets here.
                m_RoleBehaviour.ScanTargetCheckView(SceneRoot.Instance.SoldierManager.GetSoldierList(), CmpTargetHasInFight);
            }
        }
    }


    /// <summary>
    /// 设定目标塔的范围
    /// </summary>
    public void SetInTowerRange(Tower tower)
    {
        m_TowerRange = tower;
        // A newly entered tower replaces any earlier one.
        m_TowerDamageable = tower.TowerBase.gameObject.GetComponent<Damageable>();
        PLog.Debug(gameObject, "进入塔{0}的范围", tower.name);
    }

    /// <summary>
    /// 设定目标塔的范围
    /// </summary>
    public void SetLeaveTowerRange(Tower tower)
    {
        // Leaving any tower other than the recorded one is ignored, so after entering tower B,
        // leaving tower A changes nothing.
        if (tower == m_TowerRange)
        {
            PLog.Debug(gameObject, "离开塔{0}的范围", tower.name);
            // The target is dropped only if it is this tower's base.
            if (m_RoleBehaviour.Target == tower.TowerBase.transform)
            {
                PLog.Debug(gameObject, "离开塔{0}的范围，放弃目标 {1}", tower.name, m_RoleBehaviour.Target);
                m_RoleBehaviour.ForgetTarget();
            }

            m_TowerRange = null;
            m_TowerDamageable = null;
        }
    }

    /// <summary>
    /// 判断目标塔位置是否存在
    /// </summary>
    /// <returns></returns>
    public bool IsInTargetTowerRange()
    {
        // Both must be set, though the current target need not be the tower in range.
        if (m_RoleBehaviour.Target == null || m_TowerRange == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 找到目标塔
    /// </summary>
    private void OnFindTargetTower(GameObject go, Tower tower)
    {
        // TargetTowerFinder raises this event for every monster; only the monster it names stores
        // the tower.
        if (go == gameObject)
        {
            m_RoleBehaviour.TargetData.SetData(tower);
        }
    }

    /// <summary>
    /// 离开场景时释放资源
    /// </summary>
    public void LeaveScene()
    {
        // For a flying monster, the role that targets it forgets it before the object goes back to
        // the pool.
        if (m_RoleBehaviour.m_RoleMoveType == RoleMoveType.FLY_MOVETYPE)
        {
            if (m_RoleBehaviour.AsTarget != null)
            {
                m_RoleBehaviour.AsTarget.ForgetTarget();

            }

        }

        m_Armature.RemoveDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);
        m_Enemy.ReturnToPool();
    }

    /// <summary>
    /// 当Enemy对象被销毁
    /// </summary>
    private void OnDestroy()
    {
        // Removes the dispatcher subscriptions so the dispatcher keeps no handlers of a destroyed
        // component.
        EventDispatcher.RemoveEventListener<int>(SystemEvent.LandGround, OnGround);
        EventDispatcher.RemoveEventListener<int>(SystemEvent.MoveMisstep, OnMisstep);
        EventDispatcher.RemoveEventListener<int>(MonsterEvent.FallDown, OnFallDown);
        EventDispatcher.RemoveEventListener<int>(RubberEvent.Contact, OnContactRubber);
        EventDispatcher.RemoveEventListener<GameObject, Tower>(PkEvent.FindTargetTower, OnFindTargetTower);
        m_CharacterController2D = null;
        m_RoleBehaviour = null;
        m_Armature = null;
        m_Enemy = null;
        m_ModelActionConfig = null;
        m_TowerDamageable = null;
    }
}
