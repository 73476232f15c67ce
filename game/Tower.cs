/*
 * Represents one built tower on a TowerBase. Init links it to its base, ground and config, sets up
 * a 37-point LineRenderer circle for the attack range, and creates a 30-slot overlap buffer. On
 * every tenth unpaused frame, Update copies the previous target list, rebuilds it from a Physics2D
 * circle query on the monster and flying layers, then tells EnemyBehaviour components which roles
 * left and which entered. TowerArcher and TowerArcherArmy read TargetObjList, TowerWidth,
 * TowerHeight and TowerDataConfig from here, so Init must have run first. Selection, build
 * completion, freezing and teardown are driven from outside through the public methods and the
 * build callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UIFrame;
using XmlModel;
using Lean.Touch;

/// <summary>
/// 提供攻击范围，士官生成，炮口朝向
/// </summary>
public class Tower : BaseObject
{
    /// <summary>
    /// 炮塔基础建设土地
    /// </summary>
    private GameObject m_GroundObj;

    private BoxCollider2D m_BoxCollider2D;
    /// <summary>
    /// 攻击范围
    /// </summary>
    public float m_AttRadius = 2f;
    /// <summary>
    /// 攻击范围线绘制组件
    /// </summary>
    private LineRenderer m_LineRenderer;
    /// <summary>
    /// 目标对象列表
    /// </summary>
    private List<RoleBehaviour> m_TargetObjList;
    private List<RoleBehaviour> m_LastTargetObjList;
    /// <summary>
    /// 怪物的层级
    /// </summary>
    private LayerMask m_EnemyLayerMask;
    /// <summary>
    /// 塔基础
    /// </summary>
    private TowerBase m_TowerBase;

    /// <summary>
    /// 炮塔图表
    /// </summary>
    private SpriteRenderer m_SpriteRenderer;


    /// <summary>
    /// Init copies this from the TowerBase, and CheckMonsterInRange compares each role's current
    /// ground against it.
    /// </summary>
    public GameObject TowerBaseGroundObj { get => m_GroundObj; set => m_GroundObj = value; }
    public TowerBase TowerBase => m_TowerBase;


    public float AttRadius => m_AttRadius;
    private Collider2D[] m_Collider2Ds;
    private int m_FrameCheckCount;
    private uint m_HideRangeTimerID;

    private float m_TowerWidth;
    private float m_TowerHeight;
    private TowerDataConfig m_TowerDataConfig;

    public float TowerWidth => m_TowerWidth;
    /// <summary>
    /// Rebuilt in place every tenth frame by CheckMonsterInRange. TowerArcher reads it each time it
    /// picks or keeps a target, so replacing the list through the setter changes what the archers
    /// see.
    /// </summary>
    public List<RoleBehaviour> TargetObjList { get => m_TargetObjList; set => m_TargetObjList = value; }
    public float TowerHeight => m_TowerHeight;
    public TowerDataConfig TowerDataConfig => m_TowerDataConfig;

    public float levelUpAddattRange = 1.0f;

    /// <summary>
    /// True when the TowerBase's Tower property points at this instance.
    /// </summary>
    public bool IsFirstFloor()
    {
        return m_TowerBase.Tower == this;
    }


    public List<RoleBehaviour> GetCanInTowerRangeAllTarget()
    {
        return m_TowerBase.GetTowerTargetList(this);
    }

    public Vector3 TowerBasePostion()
    {
        return m_TowerBase.transform.position;
    }

    /// <summary>
    /// Must run before Update, OnSelected or any archer reads this tower, because it creates the
    /// target lists, the collider buffer and the size values those use.
    /// </summary>
    public void Init(TowerBase towerBase,TowerDataConfig towerDataConfig)
    {
        PLog.Debug(gameObject, "Tower::Init");

        m_TowerBase = towerBase;
        this.m_GroundObj = towerBase.m_GroundObj;
        m_BoxCollider2D = UnityHelper.GetComponent<BoxCollider2D>(gameObject, "Tower");
        m_BoxCollider2D.isTrigger = true;
        m_TowerDataConfig = towerDataConfig;
        m_AttRadius = m_TowerDataConfig.TowerRange;
        m_LineRenderer = GetComponent<LineRenderer>();
        m_LineRenderer.useWorldSpace = false;
        m_LineRenderer.loop = true;
        m_LineRenderer.positionCount = 37;
        m_LineRenderer.startWidth = 0.03f;
        m_LineRenderer.endWidth = 0.03f;
        // The material is assigned only when the asynchronous load completes, so a circle drawn
        // before then shows without it.
        Addressables.LoadAssetAsync<Material>("TowerAttRangeLine").Completed += handle =>
        {
            m_LineRenderer.material = handle.Result;
        };
        m_TargetObjList = new List<RoleBehaviour>();
        m_LastTargetObjList = new List<RoleBehaviour>();
        // Each NameToLayer index becomes one bit, and the next line ORs in the flying layer's bit,
        // so the overlap query matches both monsters and flyers.
        m_EnemyLayerMask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_MONSTER);
        m_EnemyLayerMask = m_EnemyLayerMask | 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_FLY);

        m_SpriteRenderer = UnityHelper.GetComponent<SpriteRenderer>(gameObject, "Tower");
        m_SpriteRenderer.sortingLayerID = SortingLayer.NameToID(ProjectDefine.SORTING_LAYER_ROLE);
        // Sorting order is the ground's base order plus 113. TowerArcher gives its armature the
        // base order plus 112, so this sprite sorts one step above the archers.
        m_SpriteRenderer.sortingOrder = EntryLayerManager.Instance.GetGroundBaseLayerOrder(m_GroundObj) + 100 + 13;

        // Collider size, not sprite size. TowerArcherArmy offsets archers by a third of this width
        // and lifts them by 0.65 of this height.
        m_TowerWidth = m_BoxCollider2D.bounds.size.x;
        m_TowerHeight = m_BoxCollider2D.bounds.size.y;
        // OverlapCircleNonAlloc returns no more than the buffer holds, so at most 30 colliders are
        // considered per check.
        m_Collider2Ds = new Collider2D[30];
    }

    private void OnDestroy()
    {
        m_TowerBase = null;
        m_GroundObj = null;
        m_BoxCollider2D = null;
        m_LineRenderer = null;
        m_TargetObjList = null;
        m_LastTargetObjList = null;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(transform.position,0.06f);
        Gizmos.color = Color.blue;
        BoxCollider2D boxCollider2D = UnityHelper.GetComponent<BoxCollider2D>(gameObject, "Tower");
        SpriteRenderer spriteRenderer = UnityHelper.GetComponent<SpriteRenderer>(gameObject, "Tower");
        // The second marker sits half the sprite's height below the pivot, which is the sprite's
        // bottom edge when the pivot is centred.
        Gizmos.DrawSphere(new Vector3(transform.position.x, transform.position.y - spriteRenderer.bounds.size.y / 2, transform.position.z), 0.04f);
    }

    /// <summary>
    /// Makes the Tower sprite ignore sprite masks and deactivates the Mask child, so the whole
    /// sprite shows once building ends.
    /// </summary>
    private void RemoveBuildMask()
    {
        GameObject towerObj = UnityHelper.FindGameObjectByName(gameObject, "Tower").gameObject;
        if (towerObj)
        {
            towerObj.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
            GameObject maskobj = UnityHelper.FindGameObjectByName(gameObject, "Mask").gameObject;
            if (maskobj)
            {
                maskobj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The int is cast to TowerType. The mask is removed for every value, but only the four listed
    /// types attach extra behaviour.
    /// </summary>
    private void OnBuildAnimationComplete(int towerType)
    {
        PLog.Debug("OnBuildAnimationComplete: {0} ",towerType);
        RemoveBuildMask();
        switch ((TowerType)towerType)
        {
            case TowerType.TOWER_SOLDIER:
                // 兵塔
                gameObject.AddComponent<SoldierArmy>().Init();
                // The flag takes the sorting order Init gave the tower sprite, so the two draw at
                // the same level.
                UnityHelper.GetComponent<SpriteRenderer>(gameObject, "SoldierFlag").sortingOrder = m_SpriteRenderer.sortingOrder;
                break;
            case TowerType.TOWER_SPRING:
                // 泉水塔
                SetSpringTower();
                break;
            case TowerType.TOWER_ARROW:
                // 弩箭塔
                gameObject.AddComponent<TowerArcherArmy>().Init();
                break;
            case TowerType.TOWER_CLOUD:
                // 云牛塔 
                SetHourGlassTower();
                break;
        }
    }

    private void SetSpringTower()
    {
        Addressables.LoadAssetAsync<GameObject>("TowerSpring").Completed += handle => {

            GameObject prafeb = handle.Result;
            if (prafeb)
            {
                // Spawned 1.2 units above the collider's centre and then parented. SetParent keeps
                // the world position by default, so the offset survives the reparenting.
                GameObject towerSpringGo = GameObject.Instantiate<GameObject>(prafeb, m_BoxCollider2D.bounds.center + Vector3.up * 1.2f, Quaternion.identity);
                TowerSpring towerSpring = towerSpringGo.GetComponent<TowerSpring>();
                towerSpring.Init();
                towerSpringGo.transform.SetParent(transform);
            }
        };
       
    }

    private void SetHourGlassTower()
    {
        Addressables.LoadAssetAsync<GameObject>("TowerHourGlass").Completed += handle => {
            GameObject prafeb = handle.Result;
            if (prafeb)
            {
                GameObject towerHourGlassGo = GameObject.Instantiate<GameObject>(prafeb, m_BoxCollider2D.bounds.center + Vector3.up * 1.2f, Quaternion.identity);
                TowerHourGlass towerHourGlass = towerHourGlassGo.GetComponent<TowerHourGlass>();
                towerHourGlass.Init();
                towerHourGlassGo.transform.SetParent(transform);
            }
        };
    }
    
    /// <summary>
    /// Sprite height, which can differ from TowerHeight, since that value comes from the collider.
    /// </summary>
    public float GetHeight()
    {
        return m_SpriteRenderer.bounds.size.y;
    }

    public void OnSelected()
    {
        // A hide still pending from the last deselect would hide the circles drawn here.
        TimerHeap.DelTimer(m_HideRangeTimerID);
        m_TowerBase.DrawAllTowerAttRange();
        m_TowerBase.ShowHpBar();
        // This timer's ID is not stored, so the LevelUpTowerUI form closes 5000 ms after each
        // selection, even if the tower is selected again.
        TimerHeap.AddTimer(5000, 0, () => {
            UIManager.GetInstance().CloseUIForm(UIDefine.LevelUpTowerUI);
        });
        MessageCenter.SendMessage(UICmd.Tower, UIParam.SelectTowerBase, m_TowerBase);
    }

    public void OnUnSelected()
    {
        // Hiding waits 2000 ms. The ID is stored so OnSelected can cancel it, and the null check
        // covers a tower destroyed in the meantime, since OnDestroy clears m_TowerBase.
        m_HideRangeTimerID = TimerHeap.AddTimer(2000, 0, () => {
            if (m_TowerBase != null)
            {
                m_TowerBase.HideAllTowerAttRange();
            }
           
        });
    }

    /// <summary>
    /// Fills all 37 positions: 36 segments plus a final point at 360° that lands back on the start.
    /// Sine gives x and cosine gives y, so i = 0 is (0, r) straight up and i = 9 is (r, 0). With r
    /// = 2 the circle spans 4 units. Points are local to the tower because Init turned off world
    /// space, and z stays at -3.1.
    /// </summary>
    public void DrawTowerAttRange()
    {
        m_LineRenderer.enabled = true;
        float x, y;
        int _segments = 36;
        for (int i = 0; i < _segments + 1; i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * 360 * i / _segments) * m_AttRadius;
            y = Mathf.Cos(Mathf.Deg2Rad * 360 * i / _segments) * m_AttRadius;
            m_LineRenderer.SetPosition(i, new Vector3(x, y, -3.1f));
        }
    }

    public void NotDrawTowerAttRange()
    {
        if (m_LineRenderer.enabled)
        {
            m_LineRenderer.enabled = false;
        }    
    }

    /// <summary>
    /// Must run before CheckMonsterInRange, which clears the current list. This copy is the
    /// baseline that both notify methods compare against.
    /// </summary>
    private void SaveCurrentTargetList()
    {
        m_LastTargetObjList.Clear();
        m_LastTargetObjList.AddRange(m_TargetObjList);
    }

    private void CheckMonsterInRange()
    {
        m_TargetObjList.Clear();
        // Centred on the tower's own position with the configured radius. Results fill the 30-slot
        // buffer, and count says how many slots are valid for this call.
        int count = Physics2D.OverlapCircleNonAlloc(transform.position, m_AttRadius, m_Collider2Ds, m_EnemyLayerMask);
        for (int i = 0; i < count; i++)
        {
            RoleBehaviour roleBehaviour = m_Collider2Ds[i].GetComponent<RoleBehaviour>();
            if (roleBehaviour != null && roleBehaviour.IsAlive())
            {


                // Keeps living roles that stand on no ground or on this tower's ground, so a role
                // on another ground is ignored even inside the circle. Contains stops a role with
                // several colliders from being added twice.
                if (roleBehaviour.CurrentGroundObj == null || roleBehaviour.CurrentGroundObj == m_GroundObj)
                {
                    if (!m_TargetObjList.Contains(roleBehaviour))
                    {
                        m_TargetObjList.Add(roleBehaviour);
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Reports only new arrivals: roles in the current list with no reference match in the previous
    /// one. For example, previous {A,B} and current {B,C} notifies only C. Roles without an
    /// EnemyBehaviour are skipped.
    /// </summary>
    private void NotifyMonstIntoTowerRange()
    {
        foreach (var item in m_TargetObjList)
        {
            bool bFind = false;
            foreach (var lastTarget in m_LastTargetObjList)
            {
                if (lastTarget == item)
                {
                    bFind = true;
                }
            }

            if (!bFind)
            {
                var enemyBehaviour = item.GetComponent<EnemyBehaviour>();
                if(enemyBehaviour != null)
                {
                     enemyBehaviour.SetInTowerRange(this);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of the arrival check: with previous {A,B} and current {B,C}, only A gets
    /// SetLeaveTowerRange. A role that died is missing from the rebuilt list, so it is also
    /// reported as leaving.
    /// </summary>
    private void CheckOutRangeMonster()
    {
        foreach (var item in m_LastTargetObjList)
        {
            bool bFind = false;
            foreach (var currentTarget in m_TargetObjList)
            {
                if (currentTarget == item)
                {
                    bFind = true;
                }
            }

            if (!bFind)
            {
                var enemyBehaviour = item.GetComponent<EnemyBehaviour>();
                if (enemyBehaviour != null)
                {
                    enemyBehaviour.SetLeaveTowerRange(this);
                }
            }
        }
    }

    private void Update()
    {
        if(m_IsPause)
        {
            return;
        }
        m_FrameCheckCount++;
        // Counts 1 to 10 and then resets, so the range scan runs once every ten unpaused frames;
        // paused frames do not advance the count. Leavers are reported before newcomers.
        if ( m_FrameCheckCount == 10 )
        {
            m_FrameCheckCount = 0;
            SaveCurrentTargetList();
            CheckMonsterInRange();
            CheckOutRangeMonster();
            NotifyMonstIntoTowerRange();
        }
    }

    public void OnCollapse()
    {
        // Adds a freeze effect, which RemoveTowerEff later takes off when OnRebuild or Clear runs.
        IceFreezeState iceFreezeState = gameObject.AddComponent<IceFreezeState>();
        iceFreezeState.Init();
        iceFreezeState.OnAdd();
    }

    public void OnRebuild()
    {
        RemoveTowerEff();
    }

    private void RemoveTowerEff()
    {
        IceFreezeState iceFreezeState = gameObject.GetComponent<IceFreezeState>();
        if (iceFreezeState != null)
        {
            // Calls OnRemove while the component still exists, then destroys it. With no
            // IceFreezeState present, nothing happens.
            iceFreezeState.OnRemove();
            Destroy(iceFreezeState);
        }
    }

    public void Clear()
    {
        // Raises the leave-scene event with this tower and the destroy event with its transform,
        // removes the freeze effect, then returns each soldier that SoldierManager lists for this
        // tower to its pool.
        EventDispatcher.TriggerEvent<Tower>(SoldierEvent.LeaveScene, this);
        EventDispatcher.TriggerEvent<Transform>(TowerEvent.TowerDestory,transform);
        RemoveTowerEff();

        foreach (var item in SceneRoot.Instance.SoldierManager.GetSoldiersByTower(this))
        {
            item.GetComponent<SoldierBehaviour>().m_SoldierPoolObject.ReturnToPool();
        }
    }
}
