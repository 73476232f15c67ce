/*
 * Runs a draggable effect object spawned by an hourglass tower. While the player holds it, finger
 * drags move it and the main camera's LeanCameraMove stays off. Soldiers that enter its circle
 * trigger, standing on road ground and not mid-jump, are collected up to m_DispatchNum, and each
 * is sent to dock at the "Position" child. On deselect, Act lets every collected soldier drop, the
 * tower gets the CloudEffCD cooldown and the effect destroys itself. If the tower's
 * TowerEffDestory event arrives first, the soldiers are released the same way.
 */
using Lean.Touch;
using System.Collections.Generic;
using UIFrame;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class HourGlassTowerEff : MonoBehaviour
{
    /// <summary>
    /// Seat count for carried soldiers. It is 2 unless LoadUpgradeProperty reads a CLOUD_LOAD_NUM
    /// upgrade, and it is also passed to the panel's Init.
    /// </summary>
    private int m_DispatchNum = 2;

    private CircleCollider2D m_RangeCollider;
    /// <summary>
    /// Soldiers carried now, in arrival order. Its Count is the capacity check in OnTriggerEnter2D
    /// and the dock index when there is no panel, and Act empties it.
    /// </summary>
    private List<SoldierBehaviour> m_SoldierBehaviourList;

    private LeanSelectable m_Selectable;
    private LeanCameraMove m_LeanCameraMove;
    SpriteRenderer m_SpriteRenderer;

    CloudMemberPanel m_CloudMemberPanel;
    /// <summary>
    /// Owning tower. It is null until SetSelectable and is reset to null after its destruction is
    /// handled, so OnDeselect then skips Act and SetCD.
    /// </summary>
    TowerHourGlass m_TowerHourGlass;
    Transform m_Transform;
    float m_CDValue;
    AsyncOperationHandle<GameObject> m_PanelHandle;

    void Awake()
    {
        this.m_RangeCollider = this.GetComponent<CircleCollider2D>();
        this.m_SpriteRenderer = this.GetComponent<SpriteRenderer>();
        this.m_TowerHourGlass = null;
        // Runs before the panel load below, so the panel's Init receives the upgraded seat count.
        LoadUpgradeProperty();
        m_Transform = UnityHelper.GetComponent<Transform>(gameObject, "Position");
        this.m_SoldierBehaviourList = new List<SoldierBehaviour>();
        this.m_LeanCameraMove = Camera.main.GetComponent<LeanCameraMove>();
        this.m_SpriteRenderer.sortingOrder = EntryLayerManager.Instance.GetLowestGroundTopOrder(EntryLayerType.MONSTER);
        // Removed in OnTowerDestory once this effect's own tower is gone, or in OnDestroy.
        EventDispatcher.AddEventListener<GameObject>(TowerEvent.TowerEffDestory, OnTowerDestory);

        // The panel arrives asynchronously, so m_CloudMemberPanel stays null until this completes;
        // soldiers entering the trigger before then are carried without being shown on it.
        m_PanelHandle = Addressables.LoadAssetAsync<GameObject>("CloudMemberPanel");
        m_PanelHandle.Completed += (handle) =>
        {
            if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
            {
                GameObject panel = GameObject.Instantiate(handle.Result);
                // Position is set before SetParent with worldPositionStays false, so (-0.6, -0.7)
                // becomes the offset local to this effect and moves with it.
                panel.transform.position = new Vector3(-0.6f, -0.7f, 0);
                panel.transform.SetParent(transform, false);
                panel.transform.localScale = new Vector3(0.005f, 0.005f, 1f);
                m_CloudMemberPanel = panel.AddComponent<CloudMemberPanel>();
                m_CloudMemberPanel.Init(m_DispatchNum);
            }
        };

        m_CDValue = XmlModel.XmlDataManager.Instance.GetCommonValueConfig().CloudEffCD;
    }

    private void OnTowerDestory(GameObject go)
    {
        // Every effect hears this event, so only the one bound to the destroyed tower reacts.
        if(m_TowerHourGlass != null && m_TowerHourGlass.gameObject == go)
        {
            Act();
            this.m_LeanCameraMove.enabled = true;
            // Clearing the tower means a later deselect only restores the camera and destroys the
            // effect.
            this.m_TowerHourGlass = null;
            EventDispatcher.RemoveEventListener<GameObject>(TowerEvent.TowerEffDestory, OnTowerDestory);
        }
    }

    private void LoadUpgradeProperty()
    {
        PlayerProperty upgradeProperty = PlayerRecordManager.Instance.GetCurrentRecord().GetPropery(PropertyType.CLOUD_LOAD_NUM);

        if (upgradeProperty != null)
        {
            XmlModel.PropertyUpgradeConfig config = XmlModel.XmlDataManager.Instance.GetPropertyUpgradeConfig(upgradeProperty.Prop, upgradeProperty.Level);
            if (config != null)
            {
                // Truncates the configured value, so 3.7 gives 3 seats.
                m_DispatchNum = (int)config.Value;
            }
        }
    }

    private void OnDestroy()
    {
        this.m_RangeCollider = null;
        EventDispatcher.RemoveEventListener<GameObject>(TowerEvent.TowerEffDestory, OnTowerDestory);
        this.m_Selectable.OnDeselect.RemoveListener(this.OnDeselect);
        this.m_SoldierBehaviourList.Clear();
        this.m_SoldierBehaviourList = null;
        this.m_Selectable = null;
        this.m_LeanCameraMove = null;
        this.m_CloudMemberPanel = null;
        this.m_Transform = null;
        this.m_TowerHourGlass = null;
        // The panel built from it is a child of this effect and goes with it.
        Addressables.Release(m_PanelHandle);
    }

    public void SetSelectable(LeanSelectable lean, TowerHourGlass towerHourGlass)
    {
        m_Selectable = lean;
        this.m_LeanCameraMove.enabled = false;
        this.m_TowerHourGlass = towerHourGlass;
        m_Selectable.OnDeselect.AddListener(OnDeselect);
    }

    private void OnDeselect()
    {
        this.m_LeanCameraMove.enabled = true;

        // Null here means OnTowerDestory already released the soldiers.
        if(null != m_TowerHourGlass)
        {
            Act();
            this.m_TowerHourGlass.SetCD(m_CDValue);
        }

        // Destroying the effect runs OnDestroy, which unhooks the listeners and releases the panel
        // load.
        Destroy(gameObject);
    }

    private void Update()
    {
        // Only fingers selecting m_Selectable count, so drags elsewhere on screen do not move the
        // effect.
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
                // The move happens in screen space and is converted back at the same depth. A
                // delta of (10, 0) moves the effect ten pixels right without changing its distance
                // from the camera.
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
        Jump jump = collision.GetComponent<Jump>();
        if (jump)
        {
            // Soldiers already in a jump pass through untouched.
            if (jump.JumpState != JumpState.NONE)
            {
                return;
            }

            // Once every seat is taken, for example 2 of 2, further soldiers pass through.
            if(m_SoldierBehaviourList.Count >= m_DispatchNum)
            {
                return;
            }

            SoldierBehaviour sb = collision.GetComponent<SoldierBehaviour>();

            if(sb.IsOnRoadGround())
            {
                m_SoldierBehaviourList.Add(sb);
                // 获取到水滴士兵
                // The panel is null until its load completes, or when it fails; the soldier is
                // carried all the same, counted by the list instead.
                if (m_CloudMemberPanel != null)
                {
                    m_CloudMemberPanel.AddMember();
                }
                // 设置士兵停靠的塔
                sb.SetDispatch(m_Transform, m_CloudMemberPanel != null ? m_CloudMemberPanel.CurrentCarryNum : m_SoldierBehaviourList.Count);
               
            }
           
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {

    }

    //释放能力
    public void Act()
    {
        // Each carried soldier may drop again, and the list is emptied so a repeated call releases
        // nothing twice.
        foreach(SoldierBehaviour sb in m_SoldierBehaviourList)
        {
            sb.EnableDrop();
        }
        m_SoldierBehaviourList.Clear();
    }
}
