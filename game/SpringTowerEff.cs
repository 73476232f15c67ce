/*
 * Runs a draggable effect object spawned by a spring tower. While selected it follows finger drags
 * with camera dragging turned off, and its trigger tracks roles that were on ground when they
 * entered its circle. On deselect, or when the owning tower's destruction event arrives, Act
 * launches those roles. If a role on the fly layer lies inside the circle, grounded soldiers that
 * are not jumping jump toward it; otherwise roles get a random upward velocity. After deselect the
 * tower receives the SpringEffCD cooldown and the effect destroys itself.
 */
using Lean.Touch;
using System;
using System.Collections.Generic;
using UIFrame;
using UnityEngine;

public class SpringTowerEff : MonoBehaviour
{
    public float Speed { get; set; }

    private CircleCollider2D m_RangeCollider;
    /// <summary>
    /// Roles that had a ground object on entry. Exit removes them and Act empties the list.
    /// </summary>
    private List<RoleBehaviour> m_RoleBehaviourList;
    /// <summary>
    /// Scratch list rebuilt on each Act, holding only the soldier-class roles.
    /// </summary>
    private List<RoleBehaviour> m_RoleHelper;

    private LeanSelectable m_Selectable;
    private LeanCameraMove m_LeanCameraMove;
    SpriteRenderer m_SpriteRenderer;

    TowerSpring m_TowerSpring;

    float m_CDValue;

    void Awake()
    {
        this.m_RangeCollider = this.GetComponent<CircleCollider2D>();
        this.m_SpriteRenderer = this.GetComponent<SpriteRenderer>();
        // Must follow fetching m_SpriteRenderer, because the scaling goes through that renderer's
        // transform, which is this object's own transform. The trigger radius therefore grows with
        // the upgrade.
        LoadUpgradeProperty();

        this.m_TowerSpring = null;
        this.m_RoleBehaviourList = new List<RoleBehaviour>();
        this.m_RoleHelper = new List<RoleBehaviour>();
        this.m_LeanCameraMove = Camera.main.GetComponent<LeanCameraMove>();
        EventDispatcher.AddEventListener<GameObject>(TowerEvent.TowerEffDestory, OnTowerDestory);
        m_CDValue = XmlModel.XmlDataManager.Instance.GetCommonValueConfig().SpringEffCD;
    }

    private void OnTowerDestory(GameObject go)
    {
        // Every spring effect hears this event, so only the one bound to the destroyed tower
        // launches its roles.
        if(m_TowerSpring != null && m_TowerSpring.gameObject == go)
        {
            Act();
            EventDispatcher.RemoveEventListener<GameObject>(TowerEvent.TowerEffDestory, OnTowerDestory);
        }
    }

    private void LoadUpgradeProperty()
    {
        PlayerProperty upgradeProperty = PlayerRecordManager.Instance.GetCurrentRecord().GetPropery(PropertyType.SPRING_RANGE);
        if (upgradeProperty != null)
        {
            XmlModel.PropertyUpgradeConfig config = XmlModel.XmlDataManager.Instance.GetPropertyUpgradeConfig(upgradeProperty.Prop, upgradeProperty.Level);
            if (config != null)
            {
                // A value of 1.5 gives a scale of (1.5, 1.5, 0), since the Vector2 converts with z
                // 0. GetJumpRole reads the x part.
                m_SpriteRenderer.transform.localScale = Vector2.one * config.Value;
            }
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<GameObject>(TowerEvent.TowerEffDestory, OnTowerDestory);
        this.m_Selectable.OnDeselect.RemoveListener(this.OnDeselect);
        this.m_RangeCollider = null;
        this.m_RoleBehaviourList.Clear();
        this.m_RoleBehaviourList = null;
        this.m_Selectable = null;
        this.m_LeanCameraMove = null;
        this.m_TowerSpring = null;
    }

    public void SetSelectable(LeanSelectable lean, TowerSpring towerSpring)
    {
        m_Selectable = lean;
        this.m_LeanCameraMove.enabled = false;
        this.m_TowerSpring = towerSpring;
        m_Selectable.OnDeselect.AddListener(OnDeselect);
    }

    private void OnDeselect()
    {
        this.m_LeanCameraMove.enabled = true;

        // Launches use the list as it stands at release, before the cooldown starts and the effect
        // is destroyed.
        Act();
        m_TowerSpring.SetCD(m_CDValue);

        Destroy(gameObject);
    }

    private void Update()
    {
        Vector2 screenDelta = LeanGesture.GetScreenDelta(LeanSelectable.GetFingers(false, false, 0, m_Selectable));

        if (screenDelta != Vector2.zero)
        {
            this.Translate(screenDelta);
        }
    }

    private void Translate(Vector2 screenDelta)
    {
        {
            Camera camera = LeanTouch.GetCamera(Camera.main, this.gameObject);

            if (camera != null)
            {
                Vector3 screenPoint = camera.WorldToScreenPoint(this.transform.position);

                screenPoint += (Vector3)screenDelta;

                this.transform.position = camera.ScreenToWorldPoint(screenPoint);
            }
            else
            {
                Debug.LogError("拖动获取相机失败");
            }

            return;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        RoleBehaviour rb = collision.GetComponent<RoleBehaviour>();
        if (null != rb)
        {
            // Roles that are airborne on entry are never added, so they are not launched unless
            // they enter again while grounded.
            if (null == rb.CurrentGroundObj)
            {
                return;
            }
            PLog.Debug("弹簧范围添加： {0}", rb.name);

            m_RoleBehaviourList.Add(rb);
        }
    }


    private void OnTriggerExit2D(Collider2D collision)
    {
        RoleBehaviour rb = collision.GetComponent<RoleBehaviour>();
        if (rb != null)
        {
            // IndexOf finds the first match only, so a role added twice stays once after one exit.
            int index = m_RoleBehaviourList.IndexOf(rb);
            if (index != -1)
            {
                PLog.Debug("弹簧范围移除： {0}", rb.name);

                m_RoleBehaviourList.RemoveAt(index);
            }
        }
    }

    void JustJumpNoTarget(bool backWard = false)
    {
        foreach (RoleBehaviour roleB in m_RoleBehaviourList)
        {
            Rigidbody2D ridigbody = roleB.GetComponent<Rigidbody2D>();
            if (ridigbody)
            {
                // Direction is read before the role stops. With a positive direction the backward
                // draw is negated, so a draw of 3 becomes -3 and the role flies against its walk.
                int dirMove = roleB.GroundMoveDirect;
                roleB.StopMoving();
                roleB.ForgetTarget();
                EventDispatcher.TriggerEvent(PkEvent.ForgetMe, roleB);
                if (backWard)
                {
                    XmlModel.CommonValue value = XmlModel.XmlDataManager.Instance.GetCommonValueConfig();

                    float velocityX = UnityEngine.Random.Range(value.SpringBackWardMin, value.SpringBackWardMax);
                    if (dirMove > 0)
                    {
                        velocityX *= -1;
                    }
                    // Backward launch: x comes from the configured SpringBackWardMin to
                    // SpringBackWardMax range and y from 1 to 5.
                    float velocityY = UnityEngine.Random.Range(1f, 5f);
                    ridigbody.velocity = new Vector2(velocityX, velocityY);
                }
                else
                {
                    // Plain launch: x is drawn from -2 to 2 and y from 3 to 7, so roles rise
                    // higher and scatter sideways.
                    float velocityX = UnityEngine.Random.Range(-2.0f, 2.0f);
                    float velocityY = UnityEngine.Random.Range(3f, 7f);
                    ridigbody.velocity = new Vector2(velocityX, velocityY);
                }
                roleB.SetSpringUp();

            }
        }
    }

    void JumpToTarget(RoleBehaviour target)
    {
        // On this path only soldiers move; non-soldier roles in range are left alone. Soldiers
        // mid-jump or without ground are skipped.
        if (m_RoleHelper.Count > 0)
        {
            foreach (var soldier in m_RoleHelper)
            {
                Jump jump = soldier.GetComponent<Jump>();
                if (jump && jump.JumpState == JumpState.NONE)
                {
                    if (null == soldier.CurrentGroundObj)
                    {
                        continue;
                    }
                    soldier.StopMoving();
                    soldier.SetSpringUp();
                    soldier.ForgetTarget();
                    jump.BeginJump(target);
                    PLog.Debug("TestSpring");
                }
            }
        }
        else
        {
            JustJumpNoTarget(true);
        }
    }

    //释放能力
    public void Act()
    {
        // There are three outcomes. With a target and soldiers, the soldiers jump to it. With
        // soldiers but no target, every role in range gets a plain launch, so two soldiers and one
        // enemy all fly up. With no soldiers, every role is launched backward.
        m_RoleHelper.Clear();
        foreach (var rb in m_RoleBehaviourList)
        {
            if (rb.RoleClass == RoleClass.SOLIDER)
            {
                m_RoleHelper.Add(rb);
            }
        }
        RoleBehaviour target = GetJumpRole();
        if (target)
        {
            JumpToTarget(target);
        }
        else if (m_RoleHelper.Count > 0)
        {
            JustJumpNoTarget();
        }
        else
        {
            JustJumpNoTarget(true);
        }
        // Both lists are emptied, so a repeated Act launches nothing until roles enter again.
        m_RoleBehaviourList.Clear();
        m_RoleHelper.Clear();
    }

    RoleBehaviour GetJumpRole()
    {
        // NameToLayer returns a layer index, and the shift turns it into a single-layer mask.
        int mask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_FLY);
        // The collider radius is in local units and is scaled by x of localScale to match the
        // world circle, so a radius of 2 at scale 1.5 searches 3 units.
        float radius = m_RangeCollider.radius * transform.localScale.x;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(gameObject.transform.position, radius, mask);
        // Returns the first hit carrying a RoleBehaviour, in the order OverlapCircleAll reports
        // them.
        foreach (var c in colliders)
        {
            RoleBehaviour rb = c.GetComponent<RoleBehaviour>();
            if (rb)
            {
                return rb;
            }
        }
        return null;
    }
}
