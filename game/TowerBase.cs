/*
 * Runs one tower plot. Init wires its Damageable so that death and hits drive collapse, rebuild
 * and smoke effects, and applies the saved building-defence health. It also starts async loads of
 * an outline material, a head display and a smoke pool. ShowTower charges gold from the battle
 * data, then spawns the configured tower prefab as a child and adds it to m_TowerList, which
 * collapse, rebuild, range drawing, sleep handling and destruction all walk. Sell refunds gold and
 * destroys the plot, and OnLeaveScene cancels any pending rebuild timer before destroying it. Init
 * must run before the other methods, since it creates the lists and fetches the components they
 * use.
 */
using Lean.Touch;
using System;
using System.Collections.Generic;
using UIFrame;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// 塔基
/// </summary>
public class TowerBase : MonoBehaviour
{
    /// <summary>
    /// Starts at 1, and in this class it is only read, by Level and by Sell's refund formula.
    /// </summary>
    private int m_Level = 1;
    public int Level
    {
        get
        {
            return m_Level;
        }
    }

    /// <summary>
    /// 塔
    /// </summary>
    private Tower m_Tower;
    /// <summary>
    /// Latest tower built on this plot. It stays null until ShowTower's prefab load completes, and
    /// GetTowerTargetList reads its targets.
    /// </summary>
    public Tower Tower { get { return m_Tower; } }

    /// <summary>
    /// 士兵列表
    /// </summary>
    private List<RoleBehaviour> m_SoldierList;

    public List<RoleBehaviour> SoldierList { get { return m_SoldierList; } }

    private TowerType m_TowerType;
    /// <summary>
    /// 塔ID
    /// </summary>
    private int m_TowerID;

    /// <summary>
    /// 塔ID
    /// </summary>
    public int TowerID
    {
        get
        {
            return m_TowerID;
        }
    }

    /// <summary>
    /// 塔类型
    /// </summary>
    public TowerType TowerType
    {
        get
        {
            return m_TowerType;
        }
    }



    /// <summary>
    /// 地板
    /// </summary>
    public GameObject m_GroundObj;

    /// <summary>
    /// Every tower spawned on this plot. ShowTower appends to it, and collapse, rebuild, range
    /// drawing, target sleep and destruction iterate it.
    /// </summary>
    List<Tower> m_TowerList;

    /// <summary>
    /// Reused buffer that GetTowerTargetList returns, so each call overwrites the list the previous
    /// caller received.
    /// </summary>
    List<RoleBehaviour> m_TowerTargetListHelper;

    Damageable m_Damageable;

    string m_TowerName;

    /// <summary>
    /// 倒塌定时器id, 用于取消上个触发过程
    /// </summary>
    uint m_CollapseTimerID;

    VFXPool m_SmokeEffectPool;

    SpriteRenderer m_Renderer;

    HeadObj m_HeadObj;

    /// <summary>
    /// m_OldMaterail is the renderer's material captured in Init and restored by ResetMaterial.
    /// m_OutLineMaterial is an instance of the loaded asset, so setting its properties leaves the
    /// shared asset untouched.
    /// </summary>
    private Material m_OutLineMaterial, m_OldMaterail;

    /// <summary>
    /// The handles are kept so that OnDestroy can release both loaded assets.
    /// </summary>
    private AsyncOperationHandle<Material> m_OutLineMaterialHandle;
    private AsyncOperationHandle<GameObject> m_HeadObjHandle;

    public void Init()
    {
        // An ID of 0 means no tower is built yet; GetTowerIDByType also yields 0 for unmapped
        // types.
        m_TowerID = 0;
        m_TowerList = new List<Tower>();
        m_TowerTargetListHelper = new List<RoleBehaviour>();
        m_SoldierList = new List<RoleBehaviour>();
        m_Damageable = gameObject.GetComponent<Damageable>();
        m_Damageable.Init();
        // Death routes to OnCollapse and every hit routes to OnHit.
        m_Damageable.OnDie.AddListener(OnCollapse);
        m_Damageable.OnTakeDamage.AddListener(OnHit);
        m_CollapseTimerID = 0;

        // Health is overridden by the upgrade value for the player's BUILDING_DEF level only when
        // both the property and its config exist; otherwise it is left as it is.
        PlayerProperty playerProperty = PlayerRecordManager.Instance.GetCurrentRecord().GetPropery(PropertyType.BUILDING_DEF);
        if (null != playerProperty)
        {
            var propertyUpgradeConfig = XmlModel.XmlDataManager.Instance.GetPropertyUpgradeConfig(playerProperty.Prop, playerProperty.Level);
            if (null != propertyUpgradeConfig)
            {
                m_Damageable.SetHealth((int)propertyUpgradeConfig.Value);
            }
        }

        m_Renderer = UnityHelper.GetComponent<SpriteRenderer>(gameObject, "Front");
        // Reading renderer.material gives this renderer its own material instance. It is captured
        // before any outline swap so that ResetMaterial has something to restore.
        m_OldMaterail = m_Renderer.material;

        m_OutLineMaterialHandle = Addressables.LoadAssetAsync<Material>(ProjectDefine.SPRITE_MATERIAL_OUTLINE_SHINE);
        // m_OutLineMaterial stays null until this completes, and SetOutLineShine reads its name,
        // so that method relies on the load having finished.
        m_OutLineMaterialHandle.Completed += handle =>
         {
             m_OutLineMaterial = Instantiate(handle.Result);
             m_OutLineMaterial.SetInt("_OutlineShine", 8);
             m_OutLineMaterial.SetColor("_OutlineColor", Color.red);

         };

        m_HeadObjHandle = Addressables.LoadAssetAsync<GameObject>("HeadObj");
        // The head display is spawned half a unit below the plot and parented to it. It is
        // subscribed to damage and health-set events so that its bar follows the Damageable.
        m_HeadObjHandle.Completed += handle =>
        {
            GameObject asset = handle.Result;
            if (asset)
            {
                GameObject headGo = Instantiate(asset, transform.position + Vector3.down * 0.5f, Quaternion.identity);
                m_HeadObj = headGo.GetComponent<HeadObj>();
                m_HeadObj.Init(transform);
                headGo.transform.SetParent(transform);

                m_Damageable.OnTakeDamage.AddListener(m_HeadObj.OnHit);
                m_Damageable.OnHealthSet.AddListener(m_HeadObj.OnSetHealth);
            }
        };


        // The pool arrives through a callback; OnHit uses it to play smoke.
        VFXPool.GetObjectPool(ProjectDefine.SMOKE_EFFECT, (pool) =>
        {
            m_SmokeEffectPool = pool;
        });


    }

    private void OnDestroy()
    {
        // Unregisters the plot from TowerManager, which the build ghost queries per ground for its
        // spacing checks.
        TowerManager.Instance.RemoveTower(this);

        m_Damageable.OnDie.RemoveListener(OnCollapse);

        m_TowerList = null;
        m_TowerTargetListHelper = null;
        m_SoldierList = null;

        // The outline material is a copy made by Instantiate, so it is destroyed here, while the
        // handles are released separately to free the loaded assets.
        Destroy(m_OutLineMaterial);
        m_OutLineMaterial = null;
        Addressables.Release(m_OutLineMaterialHandle);
        Addressables.Release(m_HeadObjHandle);

        m_SmokeEffectPool = null;

    }

    /// <summary>
    /// 获取塔目标列表
    /// </summary>
    /// <returns></returns>
    public List<RoleBehaviour> GetTowerTargetList(Tower tower)
    {
        // Merges the given tower's targets with m_Tower's and skips duplicates found by IndexOf.
        // For example, [A,B] and [B,C] give [A,B,C].
        m_TowerTargetListHelper.Clear();
        m_TowerTargetListHelper.AddRange(tower.TargetObjList);
        for (int i = 0; i < m_Tower.TargetObjList.Count; i++)
        {
            if (m_TowerTargetListHelper.IndexOf(m_Tower.TargetObjList[i]) == -1)
            {
                m_TowerTargetListHelper.Add(m_Tower.TargetObjList[i]);
            }
        }
        return m_TowerTargetListHelper;
    }


    public void AddSoldier(RoleBehaviour soldier)
    {
        // A soldier already in the list is not added twice.
        if (m_SoldierList.IndexOf(soldier) == -1)
        {
            m_SoldierList.Add(soldier);
        }
    }

    public void RemoveSoldier(RoleBehaviour soldier)
    {
        int index = m_SoldierList.IndexOf(soldier);
        if (index != -1)
        {
            m_SoldierList.RemoveAt(index);
        }
    }

    /// <summary>
    /// 目标进入睡眠态
    /// </summary>
    /// <param name="enemy"></param>
    public void OnTargetSleep(GameObject enemy)
    {
        // A target that goes to sleep is removed from every tower's target list on this plot.
        // Objects without a RoleBehaviour are ignored.
        RoleBehaviour targetObj = enemy.GetComponent<RoleBehaviour>();
        if (targetObj != null)
            {
            foreach (var item in m_TowerList)
            {
                int index = item.TargetObjList.IndexOf(targetObj);
                if (index != -1)
                {
                    item.TargetObjList.RemoveAt(index);
                }
            }


        }
    }

    public void OnSelect(LeanFinger leanFinger)
    {
        // Opens the build UI one unit above the plot and broadcasts this plot as the selected one.
        UIManager.GetInstance().ShowUIForm(UIDefine.BuildTowerUI, transform.position + Vector3.up);
        MessageCenter.SendMessage(UICmd.Tower, UIParam.SelectTowerBase, gameObject);
        // 通知引导
        EventDispatcher.TriggerEvent<GameObject>(SystemEvent.GuideTrigger, gameObject);
    }

    /// <summary>
    /// 建塔消除军费
    /// </summary>
    /// <param name="gold"></param>
    /// <returns></returns>
    bool BuilidTowerRemoveGold(int gold)
    {
        // Gold is deducted only when it covers the full cost. With 120 gold and a cost of 100, 20
        // is left and the result is true; with 80 gold a tip is shown and gold is unchanged.
        if (SceneRoot.Instance.BattleData.Gold >= gold)
        {
            SceneRoot.Instance.BattleData.Gold -= gold;
            return true;
        }
        else
        {
            TipsManager.Instance.AddTips(Vector2.zero, LanguageMgr.Instance.Get("tip", 1));
            return false;
        }
    }


    public static int GetTowerIDByType(TowerType towerType)
    {
        // Static so that the build ghost can resolve the same config for its range preview. Types
        // not listed here map to 0.
        switch (towerType)
        {
            case TowerType.TOWER_ARROW:
                return (int)TowerIDEnum.ARROW_TOWER_ID;
            case TowerType.TOWER_SOLDIER:
                return (int)TowerIDEnum.SOLDIER_TOWER_ID;
            case TowerType.TOWER_SPRING:
                return (int)TowerIDEnum.SPRING_TOWER_ID;
            case TowerType.TOWER_CLOUD:
                return (int)TowerIDEnum.CLOUD_TOWER_ID;
            case TowerType.TOWER_TURRET:
                return (int)TowerIDEnum.TURRET_TOWER_ID;

            default:
                return 0;
        }
    }


    /// <summary>
    /// 显示出塔
    /// </summary>
    /// <param name="towerType"></param>
    public void ShowTower(TowerType towerType)
    {
        // ID and type are stored only after payment, so a build refused for lack of gold changes
        // neither.
        int towerID = GetTowerIDByType(towerType);
        XmlModel.TowerDataConfig towerDataConfig = XmlModel.XmlDataManager.Instance.GetTowerDataConfig(towerID);
        // 花费
        if (!BuilidTowerRemoveGold(towerDataConfig.Cost))
        {
            return;
        }
        m_TowerID = towerID;
        m_TowerType = towerType;


        // The tower appears only once this async load completes, after the gold is already spent.
        // If the loaded asset is null, nothing is spawned.
        Addressables.LoadAssetAsync<GameObject>(towerDataConfig.Resource).Completed += handle =>
        {
            GameObject asset = handle.Result;
            if (asset)
            {
                m_TowerName = towerDataConfig.Name;
                // Placed at a fixed offset from the plot and then parented to it.
                GameObject towerObject = Instantiate(asset, new Vector3(transform.position.x + 0.13f, transform.position.y + 0.47f, transform.position.z), Quaternion.identity);
                if (towerObject != null)
                {
                    m_Tower = towerObject.GetComponent<Tower>();
                    if (m_Tower != null)
                    {
                        m_Tower.Init(this, towerDataConfig);
                        // Only an object carrying a Tower component joins m_TowerList, which every
                        // group operation walks.
                        m_TowerList.Add(m_Tower);
                        towerObject.transform.SetParent(transform);
                    }
                    else
                    {
                        PLog.Error("预制体{0}上没有找到Tower组件，建塔失败", towerDataConfig.Resource);
                    }
                }
            }
        };


    }

    /// <summary>
    /// 绘制所有塔的范围
    /// </summary>
    public void DrawAllTowerAttRange()
    {
        foreach (var tower in m_TowerList)
        {
            tower.DrawTowerAttRange();
        }
    }

    public void HideAllTowerAttRange()
    {
        foreach (var tower in m_TowerList)
        {
            tower.NotDrawTowerAttRange();
        }
    }

    /// <summary>
    /// 离开战场
    /// </summary>
    public void OnLeaveScene()
    {
        PLog.Debug(gameObject, "TowerBase OnLeaveScene");
        // Cancelling the rebuild timer first keeps its callback from running after the plot is
        // gone.
        DelCollapse();
        DestoryTower();
    }

    /// <summary>
    /// 塔出售
    /// </summary>
    public void Sell()
    {
        XmlModel.TowerDataConfig towerDataConfig = XmlModel.XmlDataManager.Instance.GetTowerDataConfig(m_TowerID);
        // If no config exists for the current ID, nothing is refunded and the plot is kept.
        if (towerDataConfig == null)
        {
            PLog.Warn(gameObject, "获取塔 {0}配置失败", m_TowerID);
            return;
        }
        // The refund is half of cost times level, using integer division. A cost of 75 gives 37 at
        // level 1 and 75 at level 2.
        int sellGold = (towerDataConfig.Cost * m_Level) / 2;
        PLog.Debug("出售塔 {3} 单价 {0} 等级 {1} 总计 {2}", towerDataConfig.Cost, m_Level, sellGold, m_TowerID);
        SceneRoot.Instance.BattleData.Gold += sellGold;

        DestoryTower();
    }

    /// <summary>
    /// 删除倒塌定时器
    /// </summary>
    private void DelCollapse()
    {
        // An ID of 0 means no timer is pending. Resetting it to 0 after deleting makes a repeated
        // call do nothing.
        if (m_CollapseTimerID != 0)
        {
            TimerHeap.DelTimer(m_CollapseTimerID);
            m_CollapseTimerID = 0;
        }
    }

    /// <summary>
    /// 销毁
    /// </summary>
    private void DestoryTower()
    {
        // The null check covers a list already cleared by OnDestroy. Destroying the plot object
        // later runs OnDestroy, which unregisters it.
        if (m_TowerList != null)
        {
            foreach (var tower in m_TowerList)
            {
                tower.Clear();
                Destroy(tower.gameObject);
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// 倒塌
    /// </summary>
    public void OnCollapse(Damager damager, Damageable damageable)
    {
        // If the killer is a catapult stone, the plot is destroyed for good, and any other Arrow
        // does nothing here. A killer without an Arrow collapses every tower and schedules their
        // rebuild.
        Arrow arrow = damager.gameObject.GetComponent<Arrow>();
        if (arrow != null)
        {
            if (arrow.AssetName.Equals(ProjectDefine.CATAPULT_STONE))
            {
                DestoryTower();
                return;
            }
        }
        else
        {

            foreach (var tower in m_TowerList)
            {
                tower.OnCollapse();
            }
            // Cancels any earlier timer, so repeated collapses keep only the latest rebuild.
            DelCollapse();
            // The delay is ICE_FREEZE_TIME multiplied by 1000. The callback re-checks the list
            // because the plot may be destroyed before the timer fires.
            m_CollapseTimerID = TimerHeap.AddTimer(ProjectDefine.ICE_FREEZE_TIME * 1000, 0, () =>
            {
                if (m_TowerList != null)
                {
                    foreach (var tower in m_TowerList)
                    {
                        tower.OnRebuild();
                    }
                }
            });
        }


    }

    private void OnHit(Damager damager, Damageable damageable)
    {
        // Only catapult stones produce smoke, and only while health stays above zero. Smoke plays
        // 0.8 units below the plot against the ground object.
        Arrow arrow = damager.gameObject.GetComponent<Arrow>();
        if (arrow != null)
        {
            if (arrow.AssetName.Equals(ProjectDefine.CATAPULT_STONE))
            {
                if (damageable.CurrentHealth <= 0)
                {

                }
                else
                {
                    m_SmokeEffectPool.Trigger(Vector2.down * 0.8f, 0, 5, false, new Vector3(-90, -90, 90), transform, m_GroundObj);
                }



            }
        }
    }
    /// <summary>
    /// Both counters only number the debug log lines.
    /// </summary>
    int m_OutLineShineCount;
    public void SetOutLineShine()
    {
        // The name is checked with Contains because, after assignment, renderer.material returns
        // an instance whose name carries an added suffix. The build ghost calls this method to
        // flag plots that are too close.
        if (!m_Renderer.material.name.Contains(m_OutLineMaterial.name))
        {
            PLog.Debug(gameObject, " SetOutLineShine: {0}, m: {1}", m_OutLineMaterial.name, m_OutLineShineCount++);
            m_Renderer.material = m_OutLineMaterial;
        }

    }
    int m_ResetMaterialCount;
    public void ResetMaterial()
    {
        // Restores the material captured in Init whenever a different one is showing.
        if (m_Renderer.material != m_OldMaterail)
        {
            PLog.Debug(gameObject, " ResetMaterial: {0}, n: {1}", m_OldMaterail.name, m_ResetMaterialCount++);
            m_Renderer.material = m_OldMaterail;
        }

    }

    private void LevelUpTower()
    {
        foreach (var tower in m_TowerList)
        {
        }
    }

    public void ShowHpBar()
    {
        // Relies on the head display load having completed.
        m_HeadObj.ShowHpBar();
    }
}
