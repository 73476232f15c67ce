/*
 * Drives one pooled tower soldier. It binds to a tower and picks melee targets from the tower's
 * target list or from enemies on its own ground. It also handles a dispatch mode: the soldier is
 * parented to a carrier, dropped, then returned to NORMAL by a config-defined timer. Init must run
 * first because later calls use its cached components. WakeUp registers global event listeners and
 * joins the tower base, and Sleep undoes both. When the death animation ends, or the soldier falls
 * below the scene base line, it requests a SoldierSpawn for its tower and returns to its pool.
 */
using DragonBones;
using UnityEngine;
using UIFrame;
using System.Collections.Generic;

public class SoldierBehaviour : BaseObject {
    public SoldierObject m_SoldierPoolObject;
    public Tower Tower {
        get {
            return m_Tower;
        }
    }
    public SoldierBehaviourState SoldierBehaviourState {
        get {
            return m_SoldierBehaviourState;
        }
    }

    private CharacterController2D m_CharacterController2D;
    private RoleBehaviour m_RoleBehaviour;

    private Tower m_Tower = null;
    /// <summary>
    /// NORMAL is patrol. DISPATCH is set by SetDispatch and falls back to NORMAL when the dispatch
    /// timer runs out or on Sleep.
    /// </summary>
    public SoldierBehaviourState m_SoldierBehaviourState = SoldierBehaviourState.NORMAL;
    /// <summary>
    /// Reused candidate buffer, cleared at the start of each ScanTarget so scans do not allocate a
    /// new list.
    /// </summary>
    private List<RoleBehaviour> m_TargetRoleBehaviourListHelper;
    private UnityArmatureComponent m_Armature;
    /// <summary>
    /// Parent at Init time; EnableDrop reattaches here after SetDispatch moved the soldier under
    /// its carrier.
    /// </summary>
    private Transform m_OriginParentTransForm;
    /// <summary>
    /// Seconds left in dispatch, with 0 meaning not running. Set from the DispatchTime config in
    /// StartDispatchTimer and counted down in Update.
    /// </summary>
    private float m_DispatchTimer = 0;
    private Damager m_Damager;

    public void Init() {
        m_RoleBehaviour = GetComponent<RoleBehaviour>();
        m_CharacterController2D = GetComponent<CharacterController2D>();

        m_SoldierBehaviourState = SoldierBehaviourState.NORMAL;
        m_RoleBehaviour.RoleClass = RoleClass.SOLIDER;
        m_TargetRoleBehaviourListHelper = new List<RoleBehaviour>();

        m_Damager = GetComponent<Damager>();
        m_Armature = GetComponent<UnityArmatureComponent>();
        // Only COMPLETE is listened to, and the handler acts only when the finished animation is
        // DEAD.
        m_Armature.AddDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);
        m_DispatchTimer = 0;

        m_OriginParentTransForm = gameObject.transform.parent;
    }

    void OnDestroy() {
        m_RoleBehaviour = null;
        m_CharacterController2D = null;
        m_Tower = null;
        m_TargetRoleBehaviourListHelper = null;

        // These listeners are removed here as well as in Sleep, so none remain if the object is
        // destroyed while awake.
        m_Armature.RemoveDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);
        EventDispatcher.RemoveEventListener<int>(SystemEvent.LandGround, OnGround);
        EventDispatcher.RemoveEventListener<int>(SystemEvent.MoveBumpHead, OnMoveBumpHead);
        EventDispatcher.RemoveEventListener<Tower, bool>(TowerEvent.TowerIceActive, IceActive);
        EventDispatcher.RemoveEventListener<RoleBehaviour>(SystemEvent.EnemyDie, OnEnemyDie);
    }

    public void WakeUp() {
        m_CharacterController2D.enabled = true;
        m_SoldierBehaviourState = SoldierBehaviourState.NORMAL;
        m_RoleBehaviour.WakeUp();
        name = m_SoldierPoolObject.instance.name;

        // WakeUp re-registers with the tower base only if a tower is still set; SetTower alone
        // does not add the soldier.
        if (m_Tower != null) {
            m_Tower.TowerBase.AddSoldier(m_RoleBehaviour);
        }

        // Listeners are global, so every soldier receives every event; each handler filters by
        // this object's hash code or by its tower.
        EventDispatcher.AddEventListener<int>(SystemEvent.LandGround, OnGround);
        EventDispatcher.AddEventListener<int>(SystemEvent.MoveBumpHead, OnMoveBumpHead);
        EventDispatcher.AddEventListener<Tower, bool>(TowerEvent.TowerIceActive, IceActive);
        EventDispatcher.AddEventListener<RoleBehaviour>(SystemEvent.EnemyDie, OnEnemyDie);
    }

    public void Sleep() {
        // Sleep clears the tower, so a recycled soldier needs SetTower again before ScanTarget
        // does anything.
        if (m_Tower != null) {
            m_Tower.TowerBase.RemoveSoldier(m_RoleBehaviour);
            m_Tower = null;
        }

        m_CharacterController2D.Sleep();
        m_RoleBehaviour.Sleep();

        EventDispatcher.RemoveEventListener<int>(SystemEvent.LandGround, OnGround);
        EventDispatcher.RemoveEventListener<int>(SystemEvent.MoveBumpHead, OnMoveBumpHead);
        EventDispatcher.RemoveEventListener<Tower, bool>(TowerEvent.TowerIceActive, IceActive);
        EventDispatcher.RemoveEventListener<RoleBehaviour>(SystemEvent.EnemyDie, OnEnemyDie);

        SimpleTimerCD cd = UnityHelper.GetComponent<SimpleTimerCD>(gameObject, "DispatchTimer");
        if (cd) {
            cd.ClearCD();
        }

        // Cancels an unfinished dispatch so the pooled soldier comes back in NORMAL.
        if (m_DispatchTimer > 0) {
            m_DispatchTimer = 0;
            m_SoldierBehaviourState = SoldierBehaviourState.NORMAL;
        }

    }

    private void OnEnemyDie(RoleBehaviour role) {
        // Only a kill of this soldier's own target while dispatched counts. With a configured
        // KillForBombCounter of 3, the third such kill resets the counter to 0. It then adds a
        // bomb and notifies the tower list UI, but only if the record allows another bomb.
        if (m_RoleBehaviour.TargetData.TargetRoleBehaviour == role && m_SoldierBehaviourState == SoldierBehaviourState.DISPATCH) {
            SceneRoot.Instance.BattleData.KillForBombCounter++;
            PLog.Debug(gameObject, "KillForBombCounter  {0}", SceneRoot.Instance.BattleData.KillForBombCounter);
            if (SceneRoot.Instance.BattleData.KillForBombCounter >= XmlModel.XmlDataManager.Instance.GetCommonValueConfig().KillForBombCounter) {
                SceneRoot.Instance.BattleData.KillForBombCounter = 0;
                PlayerRecord record = PlayerRecordManager.Instance.GetCurrentRecord();
                if (record.CanAddNewBomb()) {
                    record.AddWebBomb();
                    MessageCenter.SendMessage(UIMsg.TowerList.Cmd, UIMsg.TowerList.AddNewBomb, null);
                }
            }
        }

    }

    private void OnAnimationEventHandler(string type, EventObject eventObject) {
        // The soldier leaves the scene when its death animation finishes, not at the moment of
        // death.
        if (eventObject.animationState.name == DragonAniName.DEAD) {
            if (m_Tower != null)
                EventDispatcher.TriggerEvent(SoldierEvent.SoldierSpawn, m_Tower.GetHashCode());
            else {
                PLog.Error(gameObject, "死亡动作结束时 m_Tower == null");
            }
            SceneRoleManager.Instance.RemoveRole(m_RoleBehaviour);
            OnLeaveScene();
        }
    }

    private void IceActive(Tower tower, bool isActive) {
        PLog.Debug(gameObject, "IceActive: {0}, tower: {1}, cur: {2}", isActive, tower.GetHashCode(), m_Tower.GetHashCode());
        // Freeze and thaw reach only soldiers of the signalled tower that are in NORMAL. They must
        // also be on the base ground within double attack range, or have no current ground, where
        // the range check returns false.
        if (tower == m_Tower && m_SoldierBehaviourState == SoldierBehaviourState.NORMAL && !IsOutOfTowerRangeDouble()) {
            if (isActive) {
                OnIceFreeze();
            }
            else {
                OnThaw();
            }
        }
    }

    public void SetTower(Tower tower) {
        m_Tower = tower;
        //士兵出生的时候放到塔的正前方
        if (m_Tower.IsFirstFloor()) {
            PLog.Debug(gameObject, "出生在塔 {0}, Tower {1},{2} 自己{3},{4}", m_Tower.name, m_Tower.transform.position.x, m_Tower.transform.position.y, transform.position.x, transform.position.y);
            m_CharacterController2D.enabled = true;
            m_Armature.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(m_Tower.TowerBaseGroundObj, EntryLayerType.SOLDIER);
        }
        SetTowerConfigData();

    }

    public void SetTowerConfigData() {
        // Every soldier loads the same SOLDIER_ID role config, whatever its tower.
        m_RoleBehaviour.ID = (int)RoleConfigBaseID.SOLDIER_ID;
        m_RoleBehaviour.LoadRoleConfig();
    }

    public void ScanTarget() {
        // Unity's bool test on the Tower component, so a destroyed tower also stops scanning.
        if (!m_Tower) {
            return;
        }
        m_TargetRoleBehaviourListHelper.Clear();

        if (m_SoldierBehaviourState == SoldierBehaviourState.NORMAL) { //正常巡逻状态
            // On the tower's base ground and within half the tower width of its base, targets come
            // from the tower's list; anywhere else they are same-ground enemies.
            if (m_RoleBehaviour.CurrentGroundObj == m_Tower.TowerBaseGroundObj && IsOnTowerBaseLocation()) { //如果是在塔下
                SearchTargetInTowerRange();         //在塔的范围内找目标
            }
            else {                  //如果不在塔下，在可以actGround上面找
                SearchTargetOutOfTowerBase();
            }
        }
        else {
            SearchTargetOutOfTowerBase();
        }

        // Flying targets turn IsDamageBonus on and other targets turn it off; with no target the
        // flag keeps its last value.
        if (m_RoleBehaviour.TargetData.TargetRoleBehaviour != null) {
            if (m_RoleBehaviour.TargetData.TargetRoleBehaviour.m_RoleMoveType  == RoleMoveType.FLY_MOVETYPE) {
                m_Damager.IsDamageBonus = true;
            }
            else {
                m_Damager.IsDamageBonus = false;
            }
        }

    }

    private void SearchTargetInTowerRange() {
        foreach (RoleBehaviour role in m_Tower.TargetObjList) {
            m_TargetRoleBehaviourListHelper.Add(role);
        }
        // Unlike the out-of-base search, the view check is skipped when the tower list is empty.
        if (m_TargetRoleBehaviourListHelper.Count > 0) {
            m_RoleBehaviour.ScanTargetCheckView(m_TargetRoleBehaviourListHelper, CmpTargetHasInFight);
        }
    }

    private void SearchTargetOutOfTowerBase() {
        foreach (RoleBehaviour role in SceneRoleManager.Instance.GetEnemyList()) {
            // Only non-flying enemies standing on the very same ground object are candidates.
            if (role.CurrentGroundObj == m_RoleBehaviour.CurrentGroundObj && role.m_RoleMoveType != RoleMoveType.FLY_MOVETYPE) {
                m_TargetRoleBehaviourListHelper.Add(role);
            }
        }
        m_RoleBehaviour.ScanTargetCheckView(m_TargetRoleBehaviourListHelper, CmpTargetHasInFight);

    }

    /// <summary>
    /// Filter passed to ScanTargetCheckView, applied in order. A target on another ground or a
    /// flier is rejected, and giants and mechanics are always accepted. Any other enemy passes only
    /// if it is not engaged with another object, either as that object's target or by targeting it.
    /// </summary>
    private bool CmpTargetHasInFight(RoleBehaviour roleBehaviour) {
        if (roleBehaviour.CurrentGroundObj != m_RoleBehaviour.CurrentGroundObj) {
            return false;
        }
        if (roleBehaviour.RoleType == RoleType.FLY_ROLE) {
            return false;
        }
        if (roleBehaviour.RoleType == RoleType.GIANT_ROLE || roleBehaviour.RoleType == RoleType.MECHANICS_ROLE) {
            return true;
        }
        if (roleBehaviour.AsTarget != null && roleBehaviour.AsTarget != m_RoleBehaviour) {
            return false;
        }
        if (roleBehaviour.Target != null && roleBehaviour.Target.gameObject != gameObject) {
            return false;
        }
        return true;
    }

    public bool CheckTargetStillInTowerRange() {
        RoleBehaviour target = m_RoleBehaviour.TargetRoleBehaviour;
        if (target != null) {
            // A target no longer among those reachable in tower range is forgotten and the method
            // returns false. Having no target also returns false.
            if (m_Tower.GetCanInTowerRangeAllTarget().IndexOf(target) == -1) {
                m_RoleBehaviour.ForgetTarget();
                return false;
            }
            return true;
        }
        return false;
    }

    public void BackToTowerBase() {
        // On another ground the soldier walks to that ground's base x. On the base ground it walks
        // to a random point within 0.5 units either side of the tower's x.
        if (m_RoleBehaviour.CurrentGroundObj != m_Tower.TowerBaseGroundObj)
            m_RoleBehaviour.MoveTo(m_Tower.TowerBaseGroundObj.transform.position.x, m_Tower.TowerBaseGroundObj);
        else
            m_RoleBehaviour.MoveTo(m_Tower.transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), null);
    }

    public bool IsFirstFloor() {
        return m_Tower.IsFirstFloor();
    }

    void Update() {
        // Paused soldiers neither count down dispatch nor check for falling out of the scene.
        if(m_IsPause){
            return;
        }
        if (m_DispatchTimer > 0) {
            m_DispatchTimer -= Time.deltaTime;
            // The timer can stop below zero; IsDispatchFinish treats any value <= 0 as finished.
            if (m_DispatchTimer < 0) {
                m_SoldierBehaviourState = SoldierBehaviourState.NORMAL;
            }
        }

        // Falling below the scene base line is handled like a death: a replacement is requested
        // and the soldier returns to its pool.
        if (transform.position.y < SceneRoot.Instance.SceneBaseY) {
            PLog.Debug(gameObject, "塔兵掉出场景基线，删除");
            EventDispatcher.TriggerEvent(SoldierEvent.SoldierSpawn, m_Tower.GetHashCode());
            SceneRoleManager.Instance.RemoveRole(m_RoleBehaviour);
            OnLeaveScene();
        }
    }


    public void MoveToTarget() {
        m_RoleBehaviour.MoveToTarget();
    }



    public void OnGround(int hashCode) {
        if (gameObject.GetHashCode() == hashCode) {
            // Landing moves the soldier to the new ground's soldier layer. A dispatched soldier
            // then starts its dispatch countdown, while a normal one stops moving.
            m_Armature.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(m_CharacterController2D.CurrentGround, EntryLayerType.SOLDIER);
            if (m_SoldierBehaviourState == SoldierBehaviourState.DISPATCH) {
                StartDispatchTimer();
            }
            else {
                m_RoleBehaviour.StopMoving();
            }

        }
    }

    private void OnMoveBumpHead(int hashCode) {
        if (gameObject.GetHashCode() == hashCode) {
            PLog.Debug(gameObject, "撞头后开始返回塔下");
            // After bumping its head the soldier drops its target and, unless already over the
            // tower base, walks back to it.
            m_RoleBehaviour.ForgetTarget();

            if (!IsOnTowerBaseLocation()) {
                BackToTowerBase();
            }
        }
    }

    public void SetDispatch(Transform changeToTrans, int carryNum) {
        m_SoldierBehaviourState = SoldierBehaviourState.DISPATCH;
        m_RoleBehaviour.StopMoving();
        m_RoleBehaviour.ForgetTarget();
        EventDispatcher.TriggerEvent<RoleBehaviour>(PkEvent.ForgetMe, m_RoleBehaviour);

        // Carried soldiers line up 0.3 units apart to the right. For example, carryNum 1 sits at
        // the carrier's position and carryNum 3 at +0.6.
        Vector3 pos = changeToTrans.position + Vector3.right * (carryNum - 1) * 0.3f;
        transform.position = pos;
        // Parenting, removing the rigid body and disabling the controller let the carrier's
        // transform move the soldier. EnableDrop reverses all three steps.
        transform.SetParent(changeToTrans);
        m_RoleBehaviour.CharacterController2D.RemoveRigidBody();
        m_RoleBehaviour.CharacterController2D.enabled = false;

    }

    public void EnableDrop() {
        transform.SetParent(m_OriginParentTransForm);
        m_CharacterController2D.AddRigidBody();
        m_CharacterController2D.enabled = true;
    }

    public void StartDispatchTimer() {
        // Also shows the countdown on the DispatchTimer widget that SoldierRoot adds, when it
        // exists.
        m_DispatchTimer = XmlModel.XmlDataManager.Instance.GetCommonValueConfig().DispatchTime;
        SimpleTimerCD cd = UnityHelper.GetComponent<SimpleTimerCD>(gameObject, "DispatchTimer");
        if (cd) {
            cd.SetCD(m_DispatchTimer);
        }

    }

    public bool IsDispatchFinish() {
        // NORMAL counts as finished. While still carried, the timer is 0, so this also reads
        // finished until StartDispatchTimer runs on landing.
        if (m_SoldierBehaviourState == SoldierBehaviourState.NORMAL)
            return true;
        return m_DispatchTimer <= 0;
    }

    #region 挂钩实现
    public void OnDie(Damager damager, Damageable damageable) {}
    public void OnHit(Damager damager, Damageable damageable) {
        // Faces right when the damage direction has a positive x.
        m_RoleBehaviour.UpdateFacing(damageable.GetDamageDirection().x > 0);
    }
    #endregion

    public bool CheckTargetIsInTowerView() {
        return m_Tower.TargetObjList.Contains(m_RoleBehaviour.TargetRoleBehaviour);
    }

    public bool IsOnRoadGround() {
        return m_RoleBehaviour.CurrentGroundObj != null;
    }

    public bool IsOnTowerBaseLocation() {
        // A zero or negative width counts as off base. Otherwise the test is half the width: width
        // 4 with base x 10 accepts x from 8 to 12.
        float towerBaseWidth = m_Tower.TowerWidth;
        if (towerBaseWidth <= 0) {
            return false;
        }

        if (Mathf.Abs(transform.position.x - m_Tower.TowerBasePostion().x) <= towerBaseWidth / 2) {
            return true;
        }
        return false;
    }

    public bool IsStayGroundOutTimeInIdle() {
        // True when on some ground and idle there for more than 2 seconds.
        return IsOnRoadGround() && m_RoleBehaviour.StayGroundInIdleStateTimer > 2;
    }

    /// <summary>
    /// Returns true on any ground other than the tower base, or on it more than twice AttRadius
    /// from the base x. Dispatched or airborne soldiers return false.
    /// </summary>
    public bool IsOutOfTowerRangeDouble() {
        if (m_SoldierBehaviourState == SoldierBehaviourState.DISPATCH) {
            return false;
        }
        if (m_CharacterController2D.CurrentGround == null) {
            return false;
        }
        if (m_CharacterController2D.CurrentGround != m_Tower.TowerBaseGroundObj) {
            return true;
        }
        else {
            float x = Mathf.Abs(transform.position.x - m_Tower.TowerBasePostion().x);
            if (x > m_Tower.AttRadius * 2) {
                return true;
            }
        }
        return false;
    }

    public void BeginJump() {
        //转向攻击目标
        if (m_RoleBehaviour.TargetRoleBehaviour != null) {
            m_RoleBehaviour.OrientToTarget();
            m_RoleBehaviour.AniController.Change(DragonAniState.JUMP);
        }
    }

    /// <summary>
    /// Freezing disables movement, AI and damage and stops the animation, then plays the ice effect
    /// on this transform for ICE_FREEZE_TIME. OnThaw re-enables them but does not touch the effect.
    /// </summary>
    public void OnIceFreeze() { //冰冻
        m_RoleBehaviour.enabled = false;
        m_CharacterController2D.enabled = false;
        GetComponent<SoldierAI>().enabled = false;
        GetComponent<Damager>().enabled = false;
        m_Armature.animation.timeScale = 0;
        VFXPool.GetObjectPool("LittleIce", (pool) => {
            if (pool != null) {
                pool.Trigger(Vector3.zero, 0, ProjectDefine.ICE_FREEZE_TIME, false, new Vector3(-90, 0, 180), transform, m_Tower.TowerBaseGroundObj);
            }
            else {
                PLog.Error(gameObject, "获取冰冻效果 资源失败");
            }
        }, 1);
    }

    public void OnThaw() { //解冻
        m_RoleBehaviour.enabled = true;
        m_CharacterController2D.enabled = true;
        GetComponent<SoldierAI>().enabled = true;
        GetComponent<Damager>().enabled = true;
        m_Armature.animation.timeScale = 1;

    }

    public void OnLeaveScene() {
        // Leaving the scene only returns the object to its pool; Sleep is expected to run through
        // the pool.
        m_SoldierPoolObject.ReturnToPool();
    }
}
