/*
 * Drives one archer unit on a Tower. It keeps a current target, bends its DragonBones skeleton
 * toward it, and periodically fires pooled arrows at the target's damage collider. TowerArcherAI,
 * added in Init, picks and drops targets through ScanForCurrentTarget, ClearTarget and
 * TargetIsInAncherRange. It prefers roles from the tower's TargetObjList and otherwise falls back
 * to a nearby role at similar height. Each unpaused frame aims first, then shoots. A
 * TowerIceActive event for its own tower freezes attacks and animation, and pressing on the archer
 * shows its own range circle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using DragonBones;
using Lean.Touch;


/// <summary>
/// 弩箭塔
/// </summary>
public class TowerArcher : BaseObject
{
    /// <summary>
    /// 箭发射器
    /// </summary>
    private ArrowPool m_ArrowPool;
    /// <summary>
    /// 攻击目标
    /// </summary>
    private RoleBehaviour m_Target;
    /// <summary>
    /// 目标受损
    /// </summary>
    private Damageable m_TargetDamageable;
    /// <summary>
    /// 目标碰撞体
    /// </summary>
    private Collider2D m_TargetDamageableCollider;
    /// <summary>
    /// 射击间隔
    /// </summary>
    public float m_ShootInterval = 2.0f;
    /// <summary>
    /// 塔内部攻击范围
    /// </summary>
    private float m_ArcherAttackRange = 4f;

    /// <summary>
    /// Shot interval from the tower config. ScanForCurrentTarget resets m_ShootInterval to this
    /// value and then adjusts it per target.
    /// </summary>
    private float m_ShootIntervalConfig;
    public RoleBehaviour Target { get => m_Target; }
    public bool CanAttack => m_CanAttack;

    private Tower m_Tower;
    private bool m_CanAttack;
    ////////////////////////////////////////////////////////////////////////
    /// 动画
    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 射击计时
    /// </summary>
    protected float m_Timer;
    /// <summary>
    /// 动画效果
    /// </summary>
    private UnityArmatureComponent m_Ancher;
    /// <summary>
    /// 身体
    /// </summary>
    private Bone m_Body;
    /// <summary>
    /// 骨骼
    /// </summary>
    private Bone m_Bow;
    /// <summary>
    /// 朝向
    /// </summary>
    private int m_FaceDir;
    /// <summary>
    /// 瞄准角度
    /// </summary>
    private float m_AimRadian;
    /// <summary>
    /// Set once UpdateAim has rotated the body, so a later frame with no target resets the body
    /// rotation to 0.
    /// </summary>
    private bool m_IsBend;

    /// <summary>
    /// Milliseconds equal to 70% of the attack clip's duration, computed in Init.
    /// </summary>
    private uint m_ArrowDelayTime;
    /// <summary>
    /// 攻击范围线
    /// </summary>
    private LineRenderer m_LineRenderer;


    private uint m_TimerID;
    /// <summary>
    /// Five-slot buffer used only by the fallback scan outside the tower's list.
    /// </summary>
    private Collider2D[] m_TargetColliders;


    public void Init(Tower tower)
    {
        // Requests a pool of 10 arrows asynchronously; m_ArrowPool stays null until the callback
        // runs.
        ArrowPool.GetObjectPool("Arrow", (ArrowPool pool) =>{
            
            m_ArrowPool = pool;
        }, 10);
        m_IsBend = false;

        
        m_Timer = 0;

        m_Tower = tower;
        m_ShootIntervalConfig = m_ShootInterval = tower.TowerDataConfig.AttInterval;
        m_Ancher = GetComponent<UnityArmatureComponent>();
        m_Ancher.AddDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);
        // For example, a 0.5 s attack clip gives 0.5 × 0.7 × 1000 = 350 ms.
        m_ArrowDelayTime = (uint)(m_Ancher.animation.animations["attack"].duration * 0.7f * 1000);
        // Scale is the shot interval divided by the clip duration, for example 2.0 / 0.5 = 4.
        float animationDurationScale = m_ShootInterval / m_Ancher.animation.animations["attack"].duration;
        m_Ancher.animation.animations["attack"].scale = animationDurationScale;

        EventDispatcher.AddEventListener<Tower, bool>(TowerEvent.TowerIceActive, IceActive);

        GetComponent<UnityArmatureComponent>().sortingOrder = EntryLayerManager.Instance.GetGroundBaseLayerOrder(m_Tower.TowerBaseGroundObj) + 100 +12;

        // The AI's Init finds this component with GetComponent, which works because this
        // TowerArcher is already attached. The AI's first Tick happens in a later Update, after
        // m_CanAttack is set below.
        gameObject.AddComponent<TowerArcherAI>().Init();

        m_LineRenderer = gameObject.AddComponent<LineRenderer>();
        m_LineRenderer.useWorldSpace = false;
        m_LineRenderer.loop = true;
        m_LineRenderer.positionCount = 37;
        m_LineRenderer.startWidth = 0.03f;
        m_LineRenderer.endWidth = 0.03f;
        Addressables.LoadAssetAsync<Material>("TowerAttRangeLine").Completed += handle =>
        {
            m_LineRenderer.material = handle.Result;
        };
        // Pressing on the archer draws its circle and releasing hides it. Both handlers ignore the
        // finger argument.
        LeanSelectable leanSelectable = gameObject.AddComponent<LeanSelectable>();
        leanSelectable.OnSelectUp.AddListener(NotDrawTowerAttRange);
        leanSelectable.OnSelect.AddListener(DrawTowerAttRange);
        m_TargetColliders = new Collider2D[5];

        m_CanAttack = true;
    }

    private void OnDestroy()
    {
        // Unsubscribes the animation and ice handlers, and cancels the stored timer when its ID is
        // non-zero.
        m_Ancher.RemoveDBEventListener(EventObject.COMPLETE, OnAnimationEventHandler);

        EventDispatcher.RemoveEventListener<Tower, bool>(TowerEvent.TowerIceActive, IceActive);
        if (m_TimerID != 0)
        {
            TimerHeap.DelTimer(m_TimerID);
        }
        m_LineRenderer = null;

    }

    /// <summary>
    /// Events for other towers are ignored. Freezing disables attacks, drops the target and sets
    /// timeScale to 0. Thawing restores both, and because CanAttack is true again, the AI can find
    /// a new target.
    /// </summary>
    private void IceActive(Tower tower, bool isActive)
    {
        if (tower == m_Tower)
        {
            if (isActive)
            {
                m_CanAttack = false;
                ClearTarget();
                m_Ancher.animation.timeScale = 0;
            }
            else
            {
                m_CanAttack = true;
                m_Ancher.animation.timeScale = 1;
            }
        }
    }


    /// <summary>
    /// Only a different target resets state. The shot timer restarts at a random 0–0.1 s, so the
    /// first shot at a new target comes after almost a full interval, and the damage handle and
    /// collider are cached for UpdateShoot. Setting the same target again leaves the timer running.
    /// </summary>
    public void SetTarget(RoleBehaviour target)
    {
        if (m_Target != target)
        {
            m_Timer = Random.Range(0, 0.1f);
            m_Target = target;
            m_TargetDamageable = target.Damageable;
            m_TargetDamageableCollider = target.m_DamageableCollider;
        }
    }


    public void ClearTarget()
    {
        m_Target = null;
        m_TargetDamageable = null;
        m_TargetDamageableCollider = null;
    }
    
    /// <summary>
    /// 从塔内获取目标
    /// </summary>
    public void ScanForCurrentTarget()
    {
        // Picks a random role from the tower's list. The interval grows when the target is lower:
        // with config 2.0, radius 2, archer at y 3 and target at y 1, heightOff is 1 and the
        // interval is 2 + 0.2 × 1 = 2.2. A target 2 units higher gives 1.8.
        List<RoleBehaviour> targets = m_Tower.TargetObjList;
        if (targets.Count > 0)
        {
            //get random target
            int targetIndex = Random.Range(0, targets.Count);
            m_ShootInterval = m_ShootIntervalConfig;
            float heightOff = (transform.position.y - targets[targetIndex].transform.position.y) / m_Tower.AttRadius;
            m_ShootInterval += m_ShootIntervalConfig / 10 * heightOff;
            SetTarget(targets[targetIndex]);
        }
        else
        {
            // 从塔外获取
            int monsterLayerMask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_MONSTER);
            monsterLayerMask |= 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_FLY);
            // Fallback used only when the tower's list is empty. It searches half the archer
            // range, so radius 2 when the range is 4.
            int count = Physics2D.OverlapCircleNonAlloc(transform.position, m_ArcherAttackRange / 2, m_TargetColliders, monsterLayerMask);
            for (int i = 0; i < count; i++)
            {
                RoleBehaviour roleBehaviour = m_TargetColliders[i].GetComponent<RoleBehaviour>();
                // Only the first collider carrying a RoleBehaviour is examined. It becomes the
                // target, at the base interval, if it is within 1 unit vertically; otherwise the
                // loop stops with no target.
                if (roleBehaviour != null)
                {
                    if ( Mathf.Abs(roleBehaviour.transform.position.y - transform.position.y) < 1.0f)
                    {
                        m_ShootInterval = m_ShootIntervalConfig;
                        SetTarget(roleBehaviour);
                        return;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// When an attack clip finishes and no target remains, idle is played with a play count of 0.
    /// </summary>
    private void OnAnimationEventHandler(string type, EventObject eventObject)
    {
        if(eventObject.animationState.name == "attack")
        {

            if(m_Target == null)
            {
                m_Ancher.animation.Play("idle", 0);
            }
        }
    }

    /// <summary>
    /// Compares squared distances to avoid a square root: with range 4, a target passes when its
    /// squared distance is below 16.
    /// </summary>
    private bool TargetIsInAttackRange()
    {
        Vector3 dist = transform.position - m_Target.transform.position;
        return dist.sqrMagnitude < m_ArcherAttackRange * m_ArcherAttackRange;
    }

    private bool TargetIsInTowerRange()
    {
        return m_Tower.TargetObjList.Contains(m_Target);
    }

    /// <summary>
    /// The Unity bool test also rejects a destroyed target. A target is kept while it is in the
    /// tower's list or within the full 4-unit range, which is wider than the 2-unit fallback radius
    /// used to acquire it.
    /// </summary>
    public bool TargetIsInAncherRange()
    {
        if (!m_Target)
            return false;
        return TargetIsInTowerRange() || TargetIsInAttackRange();
    }

    /// <summary>
    /// Stop(null) halts the armature's animations, and OnUnPauseGame's Play() restarts them.
    /// </summary>
    public override void OnPauseGame()
    {
        base.OnPauseGame();
        m_Ancher.animation.Stop(null);
    }

    public override void OnUnPauseGame()
    {
        base.OnUnPauseGame();
        m_Ancher.animation.Play();
    }


    /// <summary>
    /// Same 37-point circle as Tower.DrawTowerAttRange, but with this archer's attack range as the
    /// radius.
    /// </summary>
    public void DrawTowerAttRange( LeanFinger leanFinger)
    {
        m_LineRenderer.enabled = true;
        float x, y;
        int _segments = 36;
        for (int i = 0; i < _segments + 1; i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * 360 * i / _segments) * m_ArcherAttackRange;
            y = Mathf.Cos(Mathf.Deg2Rad * 360 * i / _segments) * m_ArcherAttackRange;
            m_LineRenderer.SetPosition(i, new Vector3(x, y, -3.1f));
        }
    }
    public void NotDrawTowerAttRange( LeanFinger leanFinger)
    {
        if (m_LineRenderer.enabled)
        {
            m_LineRenderer.enabled = false;
        }
    }

    /// <summary>
    /// UpdateAim must run before UpdateShoot. It fetches the bow bone the first time a target
    /// exists, and UpdateShoot reads that bone for the arrow's start point.
    /// </summary>
    public void Update()
    {
        if (m_IsPause)
        {
            return;
        }
        UpdateAim();
        UpdateShoot();
    }

    private void UpdateShoot()
    {
        m_Timer += Time.deltaTime;
        // Fires only when the timer has reached the interval, a target exists and its health is
        // above zero. The timer restarts at 0 with each shot.
        if (m_Timer >= m_ShootInterval && m_Target != null && m_TargetDamageable.CurrentHealth > 0)
        {
            m_Timer = 0;
            m_Ancher.animation.Play("attack",1);
            // The bow bone's global coordinates are in armature space; TransformPoint converts
            // them to the world position where the arrow is popped.
            Vector3 start = m_Ancher.transform.TransformPoint(new Vector3(m_Bow.global.x, m_Bow.global.y));
            var arrowObj = m_ArrowPool.Pop(start);
            if(arrowObj != null)
            {
                // Each arrow carries the tower config's Att as damage and targets the collider
                // cached in SetTarget.
                arrowObj.m_Arrow.Damager.damage = m_Tower.TowerDataConfig.Att;
                arrowObj.m_Arrow.SetTarget(m_TargetDamageableCollider);
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(m_Ancher.transform.position, 0.08f);
        if (m_Target != null)
        {
            Gizmos.color = Color.grey;
            Gizmos.DrawSphere(m_Target.transform.position, 0.08f);
        }

    }

    /// <summary>
    /// Rotates the Spine bone toward the target and flips the armature to face it.
    /// </summary>
    private void UpdateAim()
    {
        if (m_Target == null)
        {
            if (m_IsBend)
            {
                m_Body.offset.rotation = 0;
            }
            return;
        }
        if (m_Body == null || m_Bow == null)
        {
            m_Body = m_Ancher.armature.GetBone("Spine");
            m_Bow = m_Ancher.armature.GetBone("jian");
        }
       
        Vector3 ancherPosition = m_Ancher.transform.position;
        int offsetV = 0;
        
        if (m_Target.transform.position.x > m_Ancher.transform.position.x)
        {
            m_FaceDir = 1;
        }
        else
        {
            m_FaceDir = -1;
        }

        // flipX is true when the target is to the right.
        m_Ancher.armature.flipX = (m_FaceDir > 0);

        if (m_FaceDir > 0)
        {
            // Atan2 of the negated vertical offset and the horizontal offset. Facing right, a
            // target 1 up and 1 right gives -π/4. Facing left the angle is mirrored: a target 1 up
            // and 1 left gives π − (−3π/4) = 7π/4, which is wrapped below to −π/4, so both sides
            // bend by the same angle.
            m_AimRadian = Mathf.Atan2(-(m_Target.transform.position.y - ancherPosition.y - offsetV), m_Target.transform.position.x - ancherPosition.x);
        }
        else
        {
            m_AimRadian = Mathf.PI - Mathf.Atan2(-(m_Target.transform.position.y - ancherPosition.y - offsetV), m_Target.transform.position.x - ancherPosition.x);
            if(m_AimRadian > Mathf.PI)
            {
                m_AimRadian -= Mathf.PI*2;
            }
            
        }

        m_Body.offset.rotation = m_AimRadian;
        m_IsBend = true;
    }
}
