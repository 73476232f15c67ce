/*
 * RoleBehaviour drives one game unit. It moves it along grounds by a left/right direction flag,
 * sends it toward a rubber band to climb, chooses and tracks targets, times attacks and flips its
 * DragonBones armature to face the way it goes. Init must run first, because every other method
 * relies on the components, animation controller and target data it creates. WakeUp registers the
 * landing and misstep events and respawns the unit; Sleep removes them and forgets the target.
 * FixedUpdate turns m_GroundMoveDirect into horizontal velocity until a destination X is reached
 * or movement is stopped. Attack animation START and COMPLETE events toggle m_IsAttacking, which
 * holds movement, and broadcast damage enabling and disabling through EventDispatcher.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DragonBones;
using XmlModel;

public class RoleBehaviour : BaseObject
{
    /// <summary>
    /// Shared by all instances: each Init copies the current value into tempid and then increments
    /// it, so the first role gets 10 and the next gets 11.
    /// </summary>
    public static int tempidCreator = 10;
    private int m_ID;
    public int tempid;

    public int ID { get => m_ID; set => m_ID = value; }
    /// <summary>
    /// Default speed; LoadRoleConfig replaces it with the configured MoveSpeed, and FixedUpdate
    /// multiplies it by the direction sign.
    /// </summary>
    public float maxSpeed = 2f;
    /// <summary>
    /// The facing the artwork is drawn in; every flip decision compares against it, and Init
    /// overwrites this default from the CharConfig.
    /// </summary>
    private bool m_SpriteOriginallyFacesLeft = true;
    /// <summary>
    /// Minimum seconds between attacks started through CheckAttack; LoadRoleConfig replaces the
    /// default.
    /// </summary>
    public float m_AttackInterval = 1f;
    /// <summary>
    /// Maximum horizontal distance to the target, inclusive, checked in IsInAttRange;
    /// LoadRoleConfig replaces the default.
    /// </summary>
    public float m_AttackRange = 3f;
    private Vector3 m_lastMoingCheckPos = Vector3.zero;

    private float m_GravityCheckTimer;

    [HideInInspector]
	public Collider2D m_DamageableCollider;

    [HideInInspector]
    private DragonAniController m_AniController;
    public DragonAniController AniController { get => m_AniController; }

    private Vector2 m_MoveVector;
    private CharacterController2D m_CharacterController2D;

    private float m_AttackTimer;
    private AttackType m_AttackType;

    public DragonAniState normalMoveAniState = DragonAniState.WALK;
    private float m_OnGroundWaitTimeForMove;

    private RoleType m_RoleType = RoleType.CLOSE_ROLE;

    // 当触发 rubber 时了设置改标识
	private bool m_IsRubberSend;

    /// <summary>
    /// Zero means no horizontal drive: FixedUpdate then sets no velocity, and IsMoving reports
    /// false unless a rubber climb is under way.
    /// </summary>
    private int m_GroundMoveDirect; // 1 向右， -1 向左; 必须指定向左右，仅有向左右则会按默认朝向走

    /// <summary>
    /// Set by ContactRubber and cleared the first time FixedUpdate sees the head touch ground, so
    /// the upward boost is applied once per contact.
    /// </summary>
    private bool m_CheckHead;

    /// <summary>
    /// Destination of the last MoveTo; m_IsSetDesX enables the arrival check in FixedUpdate and
    /// StopMoving clears it. A null m_DesGround accepts arrival on any ground.
    /// </summary>
    private float m_DesX;
    private bool m_IsSetDesX;
    private GameObject m_DesGround;

    /// <summary>
    /// Set by SetSpringUp; Update clears it after more than 4 seconds, and OnGround clears it on
    /// landing.
    /// </summary>
    private bool m_IsUpSpring;
    private float m_UpSpringTimer;

    /// <summary>
    /// Set by StopMoving and checked first in FixedUpdate; MoveTo, MoveToRubber and Respawn clear
    /// it.
    /// </summary>
    private bool m_StopAct;
    /// <summary>
    /// True between the START and COMPLETE events of an attack animation; FixedUpdate applies no
    /// movement while it is set.
    /// </summary>
    private bool m_IsAttacking;

    private UnityArmatureComponent m_Armature;
    /// <summary>
    /// Only Init and SetFacingData write this vector; SetFace and UpdateFacing change the armature
    /// flip without updating it.
    /// </summary>
    protected Vector2 m_SpriteForward;

    [SerializeField]private TargetData m_TargetData;
    public GameObject CurrentGroundObj {
        get {
            return m_CharacterController2D.CurrentGround;
        }
    }

    public bool IsAttacking {
        get {
            return m_IsAttacking;
        }
    }
    public Transform Target {
        get {
            return m_TargetData.Target;
        }
    }
    public RoleBehaviour TargetRoleBehaviour {
        get {
            return m_TargetData.TargetRoleBehaviour;
        }
    }
    private RoleBehaviour m_AsTarget;
    private float m_StopUpdateMovingCheckTimer;

    private bool m_UseStopUpdateMovingCheckTimer;

    private int m_DropGoldOnDie;

    private Damageable m_Damageable;

    private float m_StayGroundInIdleStateTimer;

    public float m_ViewDistance;
    private AudioSource m_AudioSource;

    /// <summary>
    /// Resolved from the layer name in Init; IsFlyRole compares the GameObject's layer against it.
    /// </summary>
    private int m_FlyLayer;

    public DragonAniState attackWaitAniState;

    /// <summary>
    ///     There is some form of climbing action currently being performed.
    /// </summary>
    public bool IsClimbing {
        get {
            // A role with no ground under it also counts as climbing, so falling and jumping
            // report true too.
            return m_IsRubberSend || CurrentGroundObj == null || m_IsUpSpring;
        }
    }

    /// <summary>
    /// ALIVE after Init and Respawn, DIE after OnDie. The attack COMPLETE handler reads it to
    /// decide whether to return to the wait animation; IsAlive checks health instead.
    /// </summary>
    private RoleAliveState m_RoleAliveState;

    private RoleDataConfig m_RoleDataConfig;

    public RoleMoveType m_RoleMoveType;

    private RoleClass m_RoleClass;

    private DragonAniState m_BeforePauseAniState;

    // 当前在的地面脚本
    private Ground m_CurrentGround;

    // 当前地面的 rubber 脚本
    private RubberBand m_CurrentRubberBand;

    private CharConfig m_CharConfig;

    public HeadObj m_HeadObj;

    public int DropGoldOnDie {
        get {
            return m_DropGoldOnDie;
        }
    }

    /// <summary>
    ///     Is this role on the fly layer?
    /// </summary>
    public bool IsFlyRole {
        get {
            return this.gameObject.layer == m_FlyLayer;
        }
    }
    public bool CanBeJumpOnMe {
        get {
            return m_RoleMoveType == RoleMoveType.FLY_MOVETYPE;
        }
    }

    /// <summary>
    ///     Called once when initiating. Refreshes the damageable variable, armature, animation and move controller, as well as some other variables,
    ///     and registers the animation event listeners.
    /// </summary>
    public void Init(Damageable damageable, CharConfig charConfig)
    {
        // Post-increment: this role takes the current counter value and the next role gets one
        // more.
        tempid = tempidCreator ++;
        m_CharConfig = charConfig;
        m_Armature = GetComponent<UnityArmatureComponent>();

        m_MoveVector = Vector2.zero;

        m_RoleAliveState = RoleAliveState.ALIVE;
        m_CharacterController2D = GetComponent<CharacterController2D>();
        // The controller wraps the armature fetched just above, so this line must stay after that
        // assignment.
        m_AniController = new DragonAniController(this.m_Armature);
        // Computed from the config's original facing, which is copied into m_SpriteOriginallyFacesLeft
        // only further below.
        m_SpriteForward = charConfig.OriginallyFacesLeft ? Vector2.left : Vector2.right;
        // An armature that is already flipped reverses the computed forward; for example, a
        // left-facing config with flipX true ends with Vector2.right.
        if (m_Armature.armature.flipX) {
            m_SpriteForward = -m_SpriteForward;
        }
        m_Damageable = damageable;
        m_TargetData = new TargetData(this);

        m_AudioSource = GetComponent<AudioSource>();

        m_StopAct = false;
        m_OnGroundWaitTimeForMove = 0f;
        m_IsRubberSend = false;
        m_GroundMoveDirect = 0;
        m_CheckHead = false;
		// NameToLayer returns -1 when no layer has that name, and then IsFlyRole is always false.
		m_FlyLayer = LayerMask.NameToLayer("Fly");
        m_IsSetDesX = false;
        m_IsUpSpring = false;
        m_UpSpringTimer = 0f;
        m_StopUpdateMovingCheckTimer = 0f;
        m_UseStopUpdateMovingCheckTimer = false;

        if (m_CharConfig.NormalMoveAni != null) {
            // Enum.Parse throws if the configured string does not match a DragonAniState name; a
            // null string keeps the field's current value.
            normalMoveAniState = (DragonAniState)Enum.Parse(typeof(DragonAniState), m_CharConfig.NormalMoveAni);
        }
        if (m_CharConfig.NormalWaitAni != null) {
            attackWaitAniState = (DragonAniState)Enum.Parse(typeof(DragonAniState), m_CharConfig.NormalWaitAni);
        }

        m_SpriteOriginallyFacesLeft = m_CharConfig.OriginallyFacesLeft;
        // Taken from the Damageable's GameObject; other roles read it through SetTarget to learn
        // which collider to hit.
        m_DamageableCollider = damageable.gameObject.GetComponent<CapsuleCollider2D>();
        // START and COMPLETE go to the same handler, which ignores every animation whose name does
        // not start with the attack name.
        m_Armature.AddDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);
        m_Armature.AddDBEventListener(EventObject.START, OnAnimationEventHandler);
    }

    /// <summary>
    /// Undoes the listeners added in Init, WakeUp and SetTarget, then drops the references;
    /// OnForgetMe checks m_TargetData for null because of this.
    /// </summary>
    private void OnDestroy()
    {
        m_Armature.RemoveDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);
        m_Armature.RemoveDBEventListener(EventObject.START, OnAnimationEventHandler);
        EventDispatcher.RemoveEventListener<int>(SystemEvent.LandGround, this.OnGround);
        EventDispatcher.RemoveEventListener<int>(SystemEvent.MoveMisstep, this.OnMisstep);
        EventDispatcher.RemoveEventListener<RoleBehaviour>(PkEvent.ForgetMe, this.OnForgetMe);

        m_AniController = null;
        m_Armature = null;
        m_CharacterController2D = null;
        m_DamageableCollider = null;
        m_Damageable = null;
        m_AudioSource = null;
        m_TargetData = null;
        m_RoleDataConfig = null;
        m_HeadObj = null;
    }

    /// <summary>
    /// Stops ground driving and forgets the target before detaching the event handlers, so
    /// ForgetTarget's RoleJumpDown and UnSetTargetCollider events still go out.
    /// </summary>
    public void Sleep()
    {
        m_GroundMoveDirect = 0;
        this.ForgetTarget();
        EventDispatcher.RemoveEventListener<int>(SystemEvent.LandGround, this.OnGround);
        EventDispatcher.RemoveEventListener<int>(SystemEvent.MoveMisstep, this.OnMisstep);
        EventDispatcher.RemoveEventListener<RoleBehaviour>(PkEvent.ForgetMe, this.OnForgetMe);
    }

    /// <summary>
    /// The ForgetMe handler is not added here; SetTarget registers it when a role target is chosen.
    /// </summary>
    public void WakeUp()
    {
        EventDispatcher.AddEventListener<int>(SystemEvent.LandGround, this.OnGround);
        EventDispatcher.AddEventListener<int>(SystemEvent.MoveMisstep, this.OnMisstep);
        this.Respawn();
    }

    /// <summary>
    ///     Resets facing, alive state, health and booleans.
    /// </summary>
    public void Respawn()
    {
        // Requires Init to have run, since it uses the animation controller and Damageable.
        ResetStartFacing();
        m_RoleAliveState = RoleAliveState.ALIVE;
        m_AniController.Change(this.attackWaitAniState);
        m_StopAct = false;
        m_Damageable.FullHealth();
        m_IsAttacking = false;
    }

    /// <summary>
    /// Refreshes the cached Ground and RubberBand from the controller's current ground object, and
    /// clears both when airborne; OnGround and OnMisstep call it.
    /// </summary>
    private void SetCurrentGround()
    {
        if ( this.CurrentGroundObj == null ) {
            m_CurrentGround = null;
            m_CurrentRubberBand = null;
            return;
        }
        m_CurrentGround = GroundManager.Instance.GetGround( this.CurrentGroundObj );
        // A ground without rubber bands leaves m_CurrentRubberBand null, which MoveToRubber handles.
        m_CurrentRubberBand = this.m_CurrentGround.GetRubber();
        if (m_CurrentRubberBand) {
            PLog.Debug(this.gameObject, "设置当前 RubberBand: x={0},y={1}", this.m_CurrentRubberBand.transform.position.x, this.m_CurrentRubberBand.transform.position.y);
        }
    }

    /// <summary>
    /// Picks the direction toward the cached rubber band; with none it stops ground driving. Either
    /// way the facing is updated.
    /// </summary>
    public void MoveToRubber()
    {
        if (m_StopAct) {
            m_StopAct = false;
        }
        // 回归到橡皮筋的移动逻辑

        if (m_CurrentRubberBand)
        {
            // Rubber at x=5 with the role at x=3 gives 1 (right); equal x gives -1.
            m_GroundMoveDirect = m_CurrentRubberBand.transform.position.x > this.transform.position.x ? 1 : -1;
        }
        else
        {
            m_GroundMoveDirect = 0;
        }
        this.UpdateFacing();
    }

    /// <summary>
    /// The event carries a GameObject hash code, so every listening role receives it and only the
    /// matching one reacts. Landing ends any rubber climb or spring-up and restarts the idle timer.
    /// </summary>
    public void OnGround(int hashCode) {
        if (this.gameObject.GetHashCode() == hashCode) {
            this.SetCurrentGround();
            m_IsRubberSend = false;
            m_IsUpSpring = false;
            this.ResetIdleStateTimer();
        }
    }

    private void OnMisstep(int hashCode) {
        if (this.gameObject.GetHashCode() == hashCode) {
            this.SetCurrentGround();
            // A role that is climbing or springing up keeps its drive; otherwise losing the ground
            // stops horizontal motion.
            if ( !m_IsRubberSend && !m_IsUpSpring ) {
                m_GroundMoveDirect = 0;
                m_CharacterController2D.SetVelocity(Vector2.zero);
            }
        }
    }

    /// <summary>
    /// Editor-only aid that marks the object's origin with a small black sphere.
    /// </summary>
    private void OnDrawGizmos()
    {
        // 物体坐标原点
        Gizmos.color = Color.black;
        Gizmos.DrawSphere(this.transform.position, 0.06f);

        Gizmos.color = Color.red;
    }

    /// <summary>
    /// 开始上浮效果 
    /// </summary>
    public void SetSpringUp() {
        m_IsUpSpring = true;
        m_UpSpringTimer = 0;
    }

    /// <summary>
    /// Target scanning is suppressed while springing up or being sent by a rubber band.
    /// </summary>
    public bool CanScanTarget() {
        return !m_IsUpSpring && !m_IsRubberSend;
    }

    /// <summary>
    /// For each slot whose name contains leg, body or head, excludes that slot from mesh combining
    /// and asks the armature's UnityCombineMeshs, if present, to combine again; BeginCombineMesh
    /// runs once per matching slot.
    /// </summary>
    public void SplitMeshProcess()
    {
        var allSlots = m_Armature.armature.GetSlots();
        foreach (var slot in allSlots)
        {
            if ( slot.name.Contains("leg") || slot.name.Contains("body") || slot.name.Contains("head")) {
                slot.DisallowCombineMesh();
                UnityCombineMeshs combineMeshes = ((slot.armature.proxy as UnityArmatureComponent)).GetComponent<UnityCombineMeshs>();
                if (combineMeshes != null)
                {
                    combineMeshes.BeginCombineMesh();
                }
            }
        }
    }

    public float StayGroundInIdleStateTimer {
        get {
            // Requires the IDLE state registered in the controller to be an IDleAni; otherwise the
            // cast gives null and the property access throws.
            return ( this.m_AniController.GetState(DragonAniState.IDLE) as IDleAni ).Timer;
        }
    }
    public void ResetIdleStateTimer() {
        ( this.m_AniController.GetState(DragonAniState.IDLE) as IDleAni ).ResetTimer();
    }

    /// <summary>
    /// 重置为起始朝向
    /// </summary>
    public void ResetStartFacing() {
        this.UpdateFacing(m_SpriteOriginallyFacesLeft);
    }

    public bool FaceFlipX {
        get {
            return m_Armature.armature.flipX;
        }
    }
    /// <summary>
    /// Accepts only -1 (left) and 1 (right); any other value changes nothing. Unlike UpdateFacing,
    /// it also updates m_SpriteForward.
    /// </summary>
    public void SetFacingData ( int facing) {

        // With left-drawn art, facing left means no flip; with right-drawn art it means flipping.
        if ( facing == -1 ) {
            // 朝向左边
            this.m_Armature.armature.flipX = !this.m_SpriteOriginallyFacesLeft;
            this.m_SpriteForward = Vector2.left;
            return;
        }

        if ( facing == 1 ) {
            // 朝向右边
            this.m_Armature.armature.flipX = this.m_SpriteOriginallyFacesLeft;
            this.m_SpriteForward = Vector2.right;
            return;
        }
    }

    /// <summary>
    /// Zero direction counts as facing right, because only a negative value means left.
    /// </summary>
    public void UpdateFacing() 
    {
        bool faceLeft = m_GroundMoveDirect < 0;
        this.SetFace( faceLeft );
    }

    /// <summary>
    /// Ends with flipX equal to faceLeft XOR m_SpriteOriginallyFacesLeft, the same result as
    /// UpdateFacing(bool), but writes flipX only when it has to change.
    /// </summary>
    private void SetFace (bool faceLeft)
    {
        bool isFlipped = m_Armature.armature.flipX;
        if (faceLeft)
        {
            if (!m_SpriteOriginallyFacesLeft)
            {
                if (!isFlipped)
                {
                    m_Armature.armature.flipX = true;
                }
            }
            else if (isFlipped)
            {
                m_Armature.armature.flipX = false;
            }
        }
        else if (m_SpriteOriginallyFacesLeft)
        {
            if (!isFlipped)
            {
                m_Armature.armature.flipX = true;
            }
        }
        else if (isFlipped)
        {
            m_Armature.armature.flipX = false;
        }
    }

    /// <summary>
    /// Moves the role instantly through the character controller instead of setting a velocity.
    /// </summary>
    private void GoTo(Vector3 pos) {
        m_CharacterController2D.Teleport(pos);
    }

    /// <summary>
    /// Base handling runs first, then the current animation state is frozen; Update and FixedUpdate
    /// also skip work while m_IsPause is set.
    /// </summary>
    public override void OnPauseGame () {
        base.OnPauseGame();

        m_AniController.State.Pause();
    }

    public override void OnUnPauseGame () {
        base.OnUnPauseGame();

        m_AniController.State.UnPause();
    }

    private void Update()
    {
        if (m_IsPause) return;
        // Keeps counting between attacks, so a role whose interval has passed attacks on the first
        // CheckAttack call.
        m_AttackTimer += Time.deltaTime;
        m_AniController.OnTick();
        if (m_IsUpSpring) {
            m_UpSpringTimer += Time.deltaTime;
            // The spring-up phase expires after more than 4 seconds without a landing.
            if ( m_UpSpringTimer > 4 ) {
                m_IsUpSpring = false;
            }
        }

        if (m_OnGroundWaitTimeForMove > 0 )
        {
            // The timer may go slightly below zero; every check uses > 0, so that counts as
            // expired.
            m_OnGroundWaitTimeForMove -= Time.deltaTime;
        }
    }

    /// <summary>
    ///  r 地面移动检测时间
    /// </summary>
    public bool IsMoving()
    {
        // A rubber climb counts as moving even when no ground direction is set.
        return m_GroundMoveDirect != 0 || m_IsRubberSend;
    }

    /// <summary>
    /// Guards run in this order: pause, post-pickup wait, stopped, mid-attack. Ground driving
    /// happens only when not being sent by a rubber band, and the head check runs in both cases.
    /// </summary>
    private void FixedUpdate()
    {
        if (m_IsPause) return;

        if (m_OnGroundWaitTimeForMove > 0)
        {
            // 优化拾取奖励待机时间
            return;
        }

        if ( m_StopAct) return;

        if (m_IsAttacking) {
            return;
        }

        if (!this.m_IsRubberSend) {
            // Arrival means within 0.2 on either side of m_DesX; for example, a target of 5.0 with
            // the role at 4.85 stops it. When a destination ground was given, the role must also
            // stand on that ground, or it keeps walking.
            if ( m_IsSetDesX && RoleBehaviour.IsOnDestPos(transform.position.x, m_DesX)) {
                if ( m_DesGround) {
                    if ( m_DesGround == this.CurrentGroundObj ) {
                        this.StopMoving();
                        return;
                    }
                } else {
                    this.StopMoving();
                    return;
                }
            }

            if (m_GroundMoveDirect != 0)
            {
                // 按照方向移动
                m_MoveVector = Vector2.zero;
                // Only x is set; the vector passed on has y = 0.
                m_MoveVector.x = m_GroundMoveDirect * maxSpeed;

                m_CharacterController2D.SetVelocity(m_MoveVector);
                this.m_AniController.Change (this.normalMoveAniState);
            }
        }

        // 碰到头重置 rubber height 速度
        if (m_CheckHead && m_CharacterController2D.CheckHeadGround()) {
            // Upward speed comes from the controller using the config's RubberHeightCoefficient;
            // the role then switches to its wait animation.
            m_MoveVector = Vector2.up *  m_CharacterController2D.GetSpeedY(m_CharConfig.RubberHeightCoefficient);
            PLog.Debug(this.gameObject, "计算RubberSend 向上速度为 {0}", m_MoveVector.y);
            m_CheckHead = false;
            m_CharacterController2D.SetVelocity(m_MoveVector);
            this.m_AniController.Change (this.attackWaitAniState);
        }
    }

    /// <summary>
    /// Climbs the rubber.
    /// </summary>
    public void ContactRubber()
    {
        // Ground driving stops here: FixedUpdate skips it while m_IsRubberSend is set, and
        // OnGround clears that flag on landing.
        m_CheckHead = true;
        this.m_IsRubberSend = true;
        m_CharacterController2D.SetVelocity(Vector2.zero);
    }

    public RoleType RoleType
    {
        get
        {
            return m_RoleType;
        }
    }

    public bool IsRubberSend {
        get {
            return m_IsRubberSend;
        }
    }
    public Damageable Damageable {
        get {
            return m_Damageable;
        }
    }

    public bool StopMoveUpdate {
        get {
            return this.m_StopAct;
        }
    }

    public bool IsUpSpring {
        get { 
            return m_IsUpSpring;
        }
    }

    public CharConfig CharConfig {
        get { 
            return m_CharConfig;
        }
    }

    public CharacterController2D CharacterController2D
    {
        get {
            return m_CharacterController2D;
        }
    }

    public RoleBehaviour AsTarget
    {
        get {
            return m_AsTarget;
        }
        set {
            m_AsTarget = value;
        }
    }

    public AttackType AttackType {
        get {
            return m_AttackType;
        }
    }

    public TargetData TargetData
    {
        get {
            return m_TargetData;
        }
    }

    public RubberBand CurrentRubberBand {
        get {
            return m_CurrentRubberBand;
        }
    }

    public RoleClass RoleClass
    {
        get => m_RoleClass;
        set => m_RoleClass = value;
    }

    public int GroundMoveDirect {
        get {
            return m_GroundMoveDirect;
        }
    }

    /// <summary>
    /// Judged by health alone, so a role can be reported alive before or after its alive state
    /// changes.
    /// </summary>
    public bool IsAlive()
    {
        return m_Damageable.CurrentHealth > 0;
    }

    public void OnGroundMoveToRubber () {
        // For 1 second FixedUpdate returns early, so the new direction and facing are set but no
        // velocity is applied until the wait ends.
        m_OnGroundWaitTimeForMove = 1f;
        MoveToRubber();
    }
    /// <summary>
    /// Check enemy
    /// </summary>
    /// <param name="enemies"></param>
    /// <param name="towerGround"></param>
    public void FindTargetCheck(List<RoleBehaviour> enemies, GameObject towerGround)
    {
        // When no living enemy is found, target stays null, and SetTarget then keeps the previous
        // target.
        RoleBehaviour closest = null;
        RoleBehaviour closestTowerGroundTarget = null;

        // This starting zero is never compared, because the first living enemy takes the closest
        // == null branch and sets the real distance.
        var closestDistanceSqr = 0f;

        foreach (var enemy in enemies)
        {
            if (enemy.IsAlive())
            {
                if (closest == null)
                {
                    closest = enemy;
                    closestDistanceSqr = (enemy.transform.position - this.transform.position).sqrMagnitude;
                    if ( enemy.CurrentGroundObj == towerGround ) {
                        closestTowerGroundTarget = enemy;
                    }
                }
                else
                {
                    Vector3 offset = enemy.transform.position - this.transform.position;
                    if (offset.sqrMagnitude < closestDistanceSqr)
                    {
                        closest = enemy;
                        closestDistanceSqr = offset.sqrMagnitude;

                        // Only an enemy that becomes the new closest, the first living one included,
                        // can be marked as on the tower ground, so a tower-ground enemy seen before a
                        // closer one is still preferred over it, but one found later and farther is not.
                        if ( enemy.CurrentGroundObj == towerGround ) {
                            // 优先塔地面目标
                            closestTowerGroundTarget = enemy;
                        }
                    }
                }
            }
        }
        RoleBehaviour target = null;
        // An enemy on the tower ground wins even if a closer one appears later; for example, a
        // tower-ground enemy at 4 units still wins over a ground enemy found later at 2 units.
        if (closestTowerGroundTarget != null)
        {
            target = closestTowerGroundTarget;
        }
        else
        {
            target = closest;
        }

        this.SetTarget(target);
    }


    /// <summary>
    /// A null target is ignored. Otherwise the target data is cleared and refilled, the target's
    /// collider is broadcast for this role, and the ForgetMe handler is removed and added again.
    /// </summary>
    public void SetTarget (RoleBehaviour target) {
        if (target != null)
        {
            this.m_TargetData.Reset();
            this.m_TargetData.SetData(target.transform, target.Damageable, target.m_DamageableCollider, target);
            EventDispatcher.TriggerEvent<GameObject, Collider2D>(PkEvent.SetTargetCollider, this.gameObject, this.m_TargetData.TargetDamageableCollider);
            EventDispatcher.RemoveEventListener<RoleBehaviour>(PkEvent.ForgetMe, this.OnForgetMe);
            EventDispatcher.AddEventListener<RoleBehaviour>(PkEvent.ForgetMe, this.OnForgetMe);
        }
    }

    /// <summary>
    /// Unlike SetTarget, this sets tower data without a Reset, a collider broadcast or a ForgetMe
    /// registration.
    /// </summary>
    public void SetTowerAsTarget( Tower tower) {
        m_TargetData.SetData(tower);
    }

    /// <summary>
    /// Each role hears every ForgetMe broadcast; only a role whose current target is the named one
    /// drops it and stops listening.
    /// </summary>
    private void OnForgetMe(RoleBehaviour target) {
        if ( m_TargetData == null) {
            PLog.Debug("OnForgetMe m_TargetData == null");
            return;
        }

        if ( m_TargetData.TargetRoleBehaviour == target ) {
            this.ForgetTarget();
            EventDispatcher.RemoveEventListener<RoleBehaviour>(PkEvent.ForgetMe, this.OnForgetMe);
        }
    }

    /// <summary>
    /// 检测 view distance 距离内的目标
    /// </summary>
    /// <param name="enemies"></param>
    /// <param name="cmp">检测的角色满足条件方法</param> 
    public void ScanTargetCheckView(List<RoleBehaviour> enemies, Func<RoleBehaviour, bool> cmp) {
        // A role with no ground scans nothing. An enemy is kept only when its squared distance is
        // strictly under the squared view distance; with a view distance of 3, an enemy exactly 3
        // away is left out.
        if ( enemies.Count == 0 || this.CurrentGroundObj == null ) {
            return;
        }
        List<RoleBehaviour> enemiesInView = new List<RoleBehaviour>();
        foreach ( RoleBehaviour enemy in enemies) {
            if ( ( enemy.transform.position - this.transform.position ).sqrMagnitude < m_ViewDistance * m_ViewDistance) {
                // A null predicate accepts every enemy in view; dead ones are filtered later in
                // FindTargetCheck.
                if ( cmp != null ) {
                    if ( cmp(enemy) ) {
                        enemiesInView.Add( enemy );
                    }
                } else {
                    enemiesInView.Add( enemy ); 
                }
            }
        }

        if ( enemiesInView.Count > 0) {
            // The role's own ground is passed as the preferred ground, so enemies on the same
            // ground take priority.
            FindTargetCheck(enemiesInView, this.CurrentGroundObj);
        }
    }

    /// <summary>
    /// Gets whether the current target hasn't been destroyed yet.
    /// </summary>
    /// <returns><c>true</c>, if target is alive was checked, <c>false</c> otherwise.</returns>
    public bool TargetIsAlive()
    {
        return m_TargetData.TargetIsAlive();
    }

    /// <summary>
    /// 判断当前是否在目标的地面
    /// </summary>
    /// <returns></returns>
    public bool IsOnTargetGround() {
        // Compares this role's ground with the target's ground; it is false while airborne or with
        // no target.
        if ( CurrentGroundObj == null ) {
            return false;
        }
        if (m_TargetData.Target == null ) {
            return false;
        }
        return this.m_TargetData.GetTargetGroundObj() == CurrentGroundObj;
    }

    /// <summary>
    /// Moves towards the current target unit if any is found.
    /// </summary>
    public void MoveToTarget()
    {
        // Moves only toward a target that is standing on some ground, and never during a rubber
        // climb.
        if (this.m_TargetData.Target == null) {
            return;
        }
        if ( this.m_TargetData.GetTargetGroundObj() == null ) {
            return;
        }
        if (m_IsRubberSend) {
            return;
        }
        PLog.Debug(this.gameObject, "MoveToTarget {0}, pos({1},{2})", this.Target.name, Target.transform.position.x, Target.transform.position.y);
        Debug.DrawRay(this.transform.position, this.m_TargetData.Target.transform.position - transform.position, Color.black);
        MoveTo( this.m_TargetData.Target.position.x );
    }

    /// <summary>
    /// Clears a previous stop, records the destination that FixedUpdate checks, and sets direction
    /// from the x comparison, where equal x gives -1. The facing turns at once, and velocity
    /// follows on the next FixedUpdate.
    /// </summary>
    public void MoveTo(float x, GameObject ground = null) {

        if ( m_StopAct ) {
            m_StopAct = false;
        }

        m_IsSetDesX = true;
        m_DesX = x;
        this.m_DesGround = ground;
        m_GroundMoveDirect = x > transform.position.x ? 1 : -1;

        this.UpdateFacing();
    }

    /// <summary>
    /// The interval is open, 0.2 on each side; for desPos 5, position 4.8 is out and 4.81 is in.
    /// </summary>
    public static bool IsOnDestPos(float pos, float desPos) {
        var atRange = 0.2f;
        if ( pos > desPos - atRange && pos < desPos + atRange ) {
            return true;
        } else {
            return false;
        }
    }

    public bool IsInAttRange()
    {
        if (m_TargetData.Target == null)
        {
            return false;
        }
        bool inAttackRange = false;
        // Remote and magic attackers compare horizontal distance only. Others must also share the
        // target's ground, so a close-combat role above its target is out of range.
        if ( m_AttackType == AttackType.REMOTE_ATTACK || m_AttackType == AttackType.MAGIC_ATTACK) {
            inAttackRange = Mathf.Abs(m_TargetData.Target.position.x - this.transform.position.x) <= m_AttackRange;
        }
        else if (this.IsOnTargetGround()) {
            inAttackRange = Mathf.Abs(m_TargetData.Target.position.x - this.transform.position.x) <= m_AttackRange;
        }

        return inAttackRange;
    }

    /// <summary>
    /// A target with no health is forgotten instead of attacked. Otherwise an attack starts only
    /// when the interval has passed; for example, with an interval of 1, a timer at 0.6 waits.
    /// </summary>
    public void CheckAttack()
    {
        if (m_TargetData.Target == null)
        {
            return;
        }
        if (m_TargetData.TagetDamageable.CurrentHealth <= 0) {
            PLog.Debug(this.gameObject, "的目标 {0} 血量为0", m_TargetData.Target.gameObject);
            ForgetTarget();
            return;
        }
        if (m_AttackTimer < m_AttackInterval)
        {
            return;
        }
        m_AttackTimer = 0;
        this.AttackAct();
    }

    /// <summary>
    /// Unlike CheckAttack, this does not wait for the attack interval.
    /// </summary>
    public void Attack()
    {
        if (m_TargetData.Target == null)
        {
            return;
        }
        if ( m_TargetData.TagetDamageable.CurrentHealth <= 0 ) {
            ForgetTarget();
            return;
        }
        this.AttackAct();
    }

    /// <summary>
    /// Only starts the animation; m_IsAttacking becomes true when the animation's START event
    /// arrives.
    /// </summary>
    private void AttackAct () {
        this.m_AniController.Change( DragonAniState.ATTACK );
        m_AttackTimer = 0;
    }

    private void OnAnimationEventHandler(string type, EventObject eventObject)
    {
        // Matched by name prefix, so every animation whose name starts with the attack name counts
        // as an attack.
        if ( !eventObject.animationState.name.StartsWith(DragonAniName.ATTACK) ) {
            return;
        }
        this.OnAttackAniPlay(type);

        if (type == EventObject.START)
        {
            m_IsAttacking = true;
        }
        else if (type == EventObject.COMPLETE)
        {
            // COMPLETE releases movement and turns damage off; a role that died mid-swing stays on
            // its death animation.
            m_IsAttacking = false;
            EventDispatcher.TriggerEvent(PkEvent.DisableDamage, this.gameObject);
            if (m_RoleAliveState == RoleAliveState.ALIVE)
            {
                this.m_AniController.Change(attackWaitAniState);
            }
            else
            {
                PLog.Debug(this.gameObject, "tempid: {0} 攻击动作播完时已处在死亡状态", this.tempid);
            }
        }
    }

    public void OnAttackAniPlay(string aniType) {
        // Sent for both START and COMPLETE, with the event type and this role's target data.
        EventDispatcher.TriggerEvent(PkEvent.RangeStartAttack, this.gameObject, aniType, m_TargetData);

        if (aniType == EventObject.START) {
            EventDispatcher.TriggerEvent ( PkEvent.EnableDamage, gameObject );
        }
    }

    /// <summary>
    /// 朝向左边， 则 faceLeft = true
    /// </summary>
    /// <param name="faceLeft"></param>
    public void UpdateFacing(bool faceLeft)
    {
        if (faceLeft)
        {
            m_Armature.armature.flipX = !m_SpriteOriginallyFacesLeft;
        }
        else
        {
            m_Armature.armature.flipX = m_SpriteOriginallyFacesLeft;
        }
    }

    /// <summary>
    /// Makes the unit flip around in order to face the current target, if it has one.
    /// </summary>
    public void OrientToTarget()
    {
        if (m_TargetData.Target == null)
        {
            return;
        }
        // A target at exactly the same x counts as being to the right.
        bool faceLeft = m_TargetData.Target.position.x < base.transform.position.x;
        this.SetFace(faceLeft);
    }

    /// <summary>
    /// Does nothing without a target. Otherwise it clears the target data, broadcasts RoleJumpDown
    /// with this GameObject's hash code and UnSetTargetCollider, and returns to the wait animation.
    /// </summary>
    public void ForgetTarget()
    {
        if (m_TargetData.Target != null)
        {
            m_TargetData.ForgetTarget();
            EventDispatcher.TriggerEvent (SystemEvent.RoleJumpDown, this.gameObject.GetHashCode() );
            EventDispatcher.TriggerEvent<GameObject>(PkEvent.UnSetTargetCollider, this.gameObject);
            if (null != m_AniController)
            {
                this.m_AniController.Change( attackWaitAniState);
            }
            else
            {
                PLog.Error(this.gameObject, "m_AniController 为null");
            }
        }
    }

    public void OnHit(Damager damager, Damageable damageable)
    {
        PLog.Debug( "{0}被{1}攻击,剩余hp{2} 是否在无敌状态 {3}", this.name, damager.gameObject.name,  damageable.CurrentHealth,
            damageable.Invulnerable
            );

        // No blood effect is shown for hits from an Arrow or for flying roles.
        if ( !damager.GetComponent<Arrow>() && m_RoleMoveType != RoleMoveType.FLY_MOVETYPE) {
            // The pool arrives through the callback, so the effect is placed when the pool is
            // delivered, with a null pool logged as an error.
            VFXPool.GetObjectPool("GreenBloodSplatDirectional2D", delegate (VFXPool pool) {
                if (pool != null)
                {
                    PLog.Debug (gameObject,  "OnHit transform {0}", transform);
                    var hitGoRight = damageable.GetDamageDirection().x > 0;
                    PLog.Debug("模型高度为： {0}", m_CharacterController2D.CharHeight);
                    // The effect sits twice the character height above the transform, and its y
                    // rotation of +90 or -90 follows the horizontal sign of the damage direction.
                    pool.Trigger(m_CharacterController2D.CharHeight * 2 * Vector3.up, 0.2f, 0.8f, false, new Vector3(0, hitGoRight ? 90 : - 90, 90), transform, this.CurrentGroundObj);
                }
                else
                {
                    PLog.Error(this.gameObject, "获取GreenBloodSplatDirectional2D效果 资源失败");
                }
            }, 1);
        }
    }

    /// <summary>
    /// Alive state is set first. StopMoving and ForgetTarget each switch to the wait animation, so
    /// DEAD is set last to be the animation that stays.
    /// </summary>
    public void OnDie ( Damager damager, Damageable damageable ) {
        if ( damager ) {
            PLog.Trace (
                gameObject,
                "{0} 杀死了 {1}", damager.name, gameObject.name);
        }

        m_RoleAliveState = RoleAliveState.DIE;
        this.StopMoving();
        this.ForgetTarget();
        m_AniController.Change(DragonAniState.DEAD);
    }
    /// <summary>
    /// The wait animation is set on every call, but the stop flags and the log only on the first
    /// call after movement resumes.
    /// </summary>
    public void StopMoving() {
        this.m_AniController.Change (attackWaitAniState);
        if ( !m_StopAct ) {
            PLog.Debug("停止移动");
            // 设置后转变为 true
            m_StopAct = true;
            m_IsSetDesX = false;
        }

    }

    /// <summary>
    /// 加载配置数据
    /// </summary>
    /// <param name="roleDataConfig"></param>
    public void LoadRoleConfig(RoleDataConfig roleDataConfig)
    {
        PLog.Debug(this.gameObject, "LoadRoleConfig ID:{0} hp: {1} att:{2}", this.ID, roleDataConfig.HP, roleDataConfig.Att);

        m_ViewDistance = roleDataConfig.ViewDistance;

        m_AttackInterval = roleDataConfig.AttInterval;

        m_AttackRange = roleDataConfig.AttDistance;

        m_AttackType = (AttackType)roleDataConfig.AttackType;

        EventDispatcher.TriggerEvent<GameObject, int>(PkEvent.SetDamageValue, this.gameObject, roleDataConfig.Att);

        m_RoleMoveType = (RoleMoveType)roleDataConfig.MoveType;

        maxSpeed = roleDataConfig.MoveSpeed;

        m_Damageable.startingHealth = roleDataConfig.HP;
        m_Damageable.FullHealth();

        m_DropGoldOnDie = roleDataConfig.Jinbi;

        m_RoleType = (RoleType)roleDataConfig.Type;

        PLog.Debug(this.gameObject, "LoadRoleConfig 掉落金币:{0}", m_DropGoldOnDie);
    }

    /// <summary>
    /// 依据 ID 加载配置数据
    /// </summary>
    public void LoadRoleConfig()
    {
        // ID must be assigned before this call, because the lookup uses it.
        var roleData = XmlDataManager.Instance.GetRoleDataConfig(this.ID);
        if (roleData != null)
        {
            LoadRoleConfig(roleData);
        }
        else
        {
            PLog.Error("RoleBehaviour {0} 加载配置数据，查找失败", this.ID);
        }
    }

    /// <summary>
    /// 获取 bone 骨骼
    /// 调用方，可以用之缓存，因为该类是每次 new 的;
    /// </summary>
    /// <param name="boneName"></param>
    /// <returns></returns>
    public Bone GetBone (string boneName) {
        return m_Armature.armature.GetBone(boneName);
    }

    /// <summary>
    /// 根据骨头计算坐标
    /// </summary>
    /// <param name="bone"></param>
    /// <returns></returns>
    public Vector3 GetBonePosition(Bone bone) {
        // The bone's global x and y are in the armature's local space; with z set to 0, they are
        // converted to world space through the armature's transform.
        return this.m_Armature.transform.TransformPoint( new Vector3(bone.global.x, bone.global.y));
    }

    /// <summary>
    /// 根据骨头名称计算坐标，找不到骨头时返回 false
    /// </summary>
    /// <param name="boneName"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public bool GetBonePosition(string boneName, out Vector3 position) {
        // Position stays zero when the bone is not found, so callers must check the return value.
        position = Vector3.zero;
        Bone bone = GetBone(boneName);
        if ( bone != null ) {
            position = this.m_Armature.transform.TransformPoint( new Vector3(bone.global.x, bone.global.y));
            return true;
        }
        return false;
    }

    /// <summary>
    /// 依据层级顺序，更新角色显示顺序
    /// </summary>
    /// <param name="ground"></param>
    /// <param name="layerType"></param>
    public void UpdateLayerOrder(GameObject ground, EntryLayerType layerType) {
        // A null ground leaves the sorting order unchanged; otherwise the order comes from
        // EntryLayerManager for that ground and layer type.
        if ( ground != null) {
            this.m_Armature.sortingOrder =  EntryLayerManager.Instance.GetLayerOrderByType(ground, layerType);
        }
    }
}
