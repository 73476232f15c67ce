/*
 * Drives the drag-to-place ghost used to build a tower. Init pauses the game, caches components
 * and starts loading the outline and range-line materials; SetSelectable then disables camera
 * panning. On deselect, it unpauses the game and either builds the plot or discards the ghost.
 * Each Update raycasts down for ground, redraws the range circle and moves the ghost by the
 * selected finger's screen delta, then finds where a vertical line through the ghost crosses the
 * ground edge and tints the outline green or red. Building needs that crossing point, no existing
 * plot on the same ground horizontally within the spacing limit, and no overlap with a PoisonGas
 * trigger.
 */
using Lean.Touch;
using System;
using System.Collections.Generic;
using UIFrame;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// 建塔可移动对象
/// </summary>
public class TowerForBuildMove : MonoBehaviour
{

    /// <summary>
    /// Base build angle: GetTowerBuildDegree returns it for most types and four times it, 40, for
    /// soldier and cloud towers.
    /// </summary>
    private readonly float MAX_DEGREE = 10;

    /// <summary>
    /// 两座塔能建的最近距离
    /// </summary>
    private readonly float MAX_TOWER_SPACE = 5;

    /// <summary>
    /// 地面层
    /// </summary>
    private int m_GroundMask;

    private SpriteRenderer m_Renderer;

    /// <summary>
    /// 原始颜色
    /// </summary>
    private Color m_OriginalColor;

    /// <summary>
    /// 选择器
    /// </summary>
    private LeanSelectable m_Selectable;

    /// <summary>
    /// 接触到的地面
    /// </summary>
    private GameObject m_Ground;

    /// <summary>
    /// 前一次接触的地面
    /// </summary>
    private GameObject m_LastGround;

    /// <summary>
    /// 碰撞器
    /// </summary>
    private CapsuleCollider2D m_Collider2D;

    /// <summary>
    /// Fixed buffer reused by RaycastNonAlloc; only the first hit is read.
    /// </summary>
    RaycastHit2D[] m_FoundHits = new RaycastHit2D[3];

    LeanFingerDown m_FingerDown;

    LeanCameraMove m_LeanCameraMove;

    /// <summary>
    /// Hold, in world space, the last ground segment tested by AdjustTowerBasePosition2.
    /// </summary>
    Vector3 m_LineBegin;
    Vector3 m_LineEnd;
    private Material m_OutLineMaterial, m_OldMaterail;

    /// <summary>
    /// Ground crossing point below the ghost. Vector3.zero means none was found, and CreateTower
    /// refuses that value.
    /// </summary>
    Vector3 m_Seg;
    private EdgeCollider2D m_GroundCollider2D;
    /// <summary>
    /// Recomputed only while dragging over ground, and cleared whenever the ghost leaves the
    /// ground.
    /// </summary>
    private bool m_IsTowerSpaceOk;

    TowerType m_TowerType;
    LineRenderer m_TowerRangeLineRender;

    /// <summary>
    /// Set and cleared by entering and leaving PoisonGas triggers.
    /// </summary>
    bool m_OverPoisonGas;

    public void Init(TowerType towerType)
    {
        m_TowerType = towerType;
        // Mask with only the ground layer's bit set; for example, layer 8 gives 256.
        m_GroundMask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_GROUND);
        m_OverPoisonGas = false;

        m_Renderer = GetComponent<SpriteRenderer>();
        m_OriginalColor = m_Renderer.color;
        m_Collider2D = GetComponent<CapsuleCollider2D>();

        m_FingerDown = SceneRoot.Instance.LeanFingerDown;
        m_Ground = null;

        m_LeanCameraMove = Camera.main.GetComponent<LeanCameraMove>();

        m_OldMaterail = m_Renderer.material;

        // A private copy is made so that the per-frame colour changes affect only this ghost. It
        // stays null until loaded.
        Addressables.LoadAssetAsync<Material>(ProjectDefine.SPRITE_MATERIAL_OUTLINE).Completed += handle =>
        {
            m_OutLineMaterial = Instantiate(handle.Result);

        };

        float lineWidth = 0.1f;
        m_TowerRangeLineRender = gameObject.AddComponent<LineRenderer>();
        m_TowerRangeLineRender.startWidth = lineWidth;
        m_TowerRangeLineRender.endWidth = lineWidth;
        m_TowerRangeLineRender.useWorldSpace = false;
        m_TowerRangeLineRender.loop = true;
        // 37 points make 36 segments, and the last point repeats the 0-degree point at 360
        // degrees.
        m_TowerRangeLineRender.positionCount = 37;//间隔 比如要／36， 分子那边就得 +1
        Addressables.LoadAssetAsync<Material>("TowerAttRangeLine").Completed += handle =>
         {
             m_TowerRangeLineRender.material = handle.Result;
         };

        // The game stays paused until the deselect listener unpauses it.
        GameRoot.Instance.PauseGame(true, true);
    }

    private void OnDestroy()
    {
        if (m_Selectable != null)
        {
            if (m_Selectable.OnDeselect != null)
            {
                // Removes every OnDeselect listener, including the one SetSelectable added.
                m_Selectable.OnDeselect.RemoveAllListeners();
            }
            else
            {
                PLog.Error("TowerForBuildMove m_Selectable.OnDeselect ==null");
            }
        }
        else
        {
            PLog.Error("TowerForBuildMove m_Selectable ==null");
        }

        m_FingerDown.IgnoreStartedOverGui = true;
        // The outline material is this ghost's own copy, so it goes with the ghost.
        if (m_OutLineMaterial != null)
        {
            Destroy(m_OutLineMaterial);
        }
        m_OutLineMaterial = null;

        NotDrawTowerAttRange();
        m_TowerRangeLineRender = null;
    }




    /// <summary>
    /// 绘制攻击范围
    /// </summary>
    private void DrawTowerAttRange()
    {
        // The radius comes from the same config that TowerBase will build from.
        int towerID = TowerBase.GetTowerIDByType(m_TowerType);
        XmlModel.TowerDataConfig towerDataConfig = XmlModel.XmlDataManager.Instance.GetTowerDataConfig(towerID);
        m_TowerRangeLineRender.enabled = true;
        float x;
        float y;

        int segments = 36;
        var radius = towerDataConfig.TowerRange / 2.6f;
        // 阿基米德画圆 sin(360/36*i))
        for (int i = 0; i < (segments + 1); i++)
        {
            // 360 * i / segments is integer arithmetic, and it is exact because 36 divides 360.
            // For i = 9 the angle is 90 degrees, so x = radius and y = 0. Points are local, with a
            // fixed z.
            x = Mathf.Sin(360 * i / segments * Mathf.Deg2Rad) * radius;
            y = Mathf.Cos(360 * i / segments * Mathf.Deg2Rad) * radius;
            m_TowerRangeLineRender.SetPosition(i, new Vector3(x, y, -3.1f));//设置定点的位置
        }
    }

    private void NotDrawTowerAttRange()
    {
        if (m_TowerRangeLineRender.enabled)
        {
            m_TowerRangeLineRender.enabled = false;
        }

    }




    private void Update()
    {
        // The ground check runs first so that m_Ground is current for dragging and for the
        // crossing below.
        CheckGrounded();
        DrawTowerAttRange();
        // Raw 原始未经平滑过滤的
        Vector2 screenDelta = LeanGesture.GetScreenDelta(LeanSelectable.GetFingers(false, false, 0, m_Selectable));
        if (screenDelta != Vector2.zero)
        {
            Translate(screenDelta);
        }

        if (m_Ground != null)
        {
            // The crossing point is recomputed each frame while the ghost is grounded.
            m_Seg = AdjustTowerBasePosition2();
            m_LineBegin.z = -5;
            m_LineEnd.z = -5;
            // Outline turns green only when spacing is fine and the ghost is clear of poison gas;
            // there is none to colour until its material has loaded.
            if (m_OutLineMaterial != null)
            {
                if (!m_OverPoisonGas && m_IsTowerSpaceOk)
                {
                    m_OutLineMaterial.SetColor("_OutlineColor", Color.green);
                }
                else
                {
                    m_OutLineMaterial.SetColor("_OutlineColor", Color.red);
                }
            }

        }
    }

    private void CheckGrounded()
    {
        // Switching ground takes two frames. Moving from A to B, UnContactGround nulls m_Ground on
        // the first frame, so ContactGround is skipped; on the next frame the last ground is null
        // and the hit on B calls ContactGround.
        m_LastGround = m_Ground;
        Vector3 center = m_Collider2D.bounds.center;

        Vector3 size = m_Collider2D.bounds.size;
        Debug.DrawRay(new Vector2(center.x, center.y), Vector2.down * size.y / 2, Color.black);
        // The ray is half the collider height long, so ground only counts when it lies within the
        // lower half of the ghost.
        int count = Physics2D.RaycastNonAlloc(new Vector2(center.x, center.y), Vector2.down, m_FoundHits, size.y / 2, m_GroundMask);
        if (count > 0)
        {
            // 设置当前接触的地面
            m_Ground = m_FoundHits[0].collider.gameObject;
            if (m_LastGround && m_Ground && (m_LastGround != m_Ground))
            {
                UnContactGround();
            }
            if (!m_LastGround)
            {
                ContactGround();
            }
        }
        else
        {
            if (m_LastGround)
            {
                UnContactGround();
            }

        }
    }

    /// <summary>
    /// 塔接触到地面
    /// </summary>
    private void ContactGround()
    {
        PLog.Debug("塔接触地面{0}", m_Ground);
        // Half alpha marks the ghost as over ground.
        m_Renderer.color = new Color(m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, 0.5f);
        // Before the outline material has loaded the ghost keeps its own.
        if (m_OutLineMaterial != null)
        {
            m_Renderer.material = m_OutLineMaterial;
        }
        // AdjustTowerBasePosition2 needs this edge collider; without one, the crossing point stays
        // zero.
        m_GroundCollider2D = m_Ground.GetComponent<EdgeCollider2D>();

    }

    /// <summary>
    /// 塔离开地面
    /// </summary>
    private void UnContactGround()
    {
        PLog.Debug("塔离开地面{0}", m_LastGround);
        m_Renderer.color = m_OriginalColor;
        // ResetTowerMaterial reads m_LastGround, so it clears the highlight on the plots of the
        // ground being left.
        ResetTowerMaterial();
        m_Ground = null;
        m_IsTowerSpaceOk = false;
        m_Renderer.material = m_OldMaterail;
        m_GroundCollider2D = null;
    }

    /// <summary>
    /// 拖动
    /// </summary>
    /// <param name="screenDelta"></param>
    private void Translate(Vector2 screenDelta)
    {
        // Converts the position to the screen, adds the delta, and converts back. The screen z
        // from WorldToScreenPoint keeps the ghost at the same camera depth.
        var camera = LeanTouch.GetCamera(Camera.main, gameObject);
        if (camera != null)
        {
            // touch坐标
            Vector3 screenPoint = camera.WorldToScreenPoint(transform.position);
            // 偏移
            screenPoint += (Vector3)screenDelta;
            transform.position = camera.ScreenToWorldPoint(screenPoint);
            PLog.Debug("Translate {0}", transform.position);
            if (m_Ground != null)
            {
                // m_Seg here is the previous frame's value, because Update recomputes it only
                // after dragging. CheckTowerSpace returns true when a plot is too close, hence the
                // negation.
                m_IsTowerSpaceOk = !CheckTowerSpace();
            }

        }
        else
        {
            Debug.LogError("拖动获取相机失败");
        }
    }

    /// <summary>
    /// debug
    /// </summary>
    private void OnDrawGizmos()
    {
        float radius = 0.04f;
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(m_Collider2D.bounds.center, radius);
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(m_Seg, radius);

    }

    /// <summary>
    /// 获取建塔的最大角度
    /// </summary>
    /// <param name="towerType"></param>
    /// <returns></returns>
    private float GetTowerBuildDegree(TowerType towerType)
    {
        switch (towerType)
        {
            case TowerType.TOWER_SOLDIER:
                return MAX_DEGREE * 4;
            case TowerType.TOWER_CLOUD:
                return MAX_DEGREE * 4;
            default:
                return MAX_DEGREE;
        }

    }

    /// <summary>
    /// 检查塔之间位置
    /// </summary>
    private bool CheckTowerSpace()
    {
        // Counts plots on the same ground within MAX_TOWER_SPACE horizontally, highlighting those
        // and resetting the rest. With m_Seg.x = 10, a plot at 13 is too close (3 < 5) while one
        // at 16 is clear.
        List<TowerBase> towerBases = TowerManager.Instance.GetTowerListByGround(m_Ground);
        int existNum = 0;
        foreach (TowerBase towerBase in towerBases)
        {
            if (Mathf.Abs(m_Seg.x - towerBase.transform.position.x) < MAX_TOWER_SPACE)
            {
                existNum++;
                towerBase.SetOutLineShine();

            }
            else
            {
                towerBase.ResetMaterial();
            }
        }
        return existNum > 0;
    }

    /// <summary>
    /// 重置塔基材质
    /// </summary>
    private void ResetTowerMaterial()
    {
        List<TowerBase> towerBases = TowerManager.Instance.GetTowerListByGround(m_LastGround);
        PLog.Debug("ResetTowerMaterial towerBases.count {0}", towerBases.Count);
        foreach (TowerBase towerBase in towerBases)
        {
            towerBase.ResetMaterial();
        }
    }

    /// <summary>
    /// 创建塔
    /// </summary>
    private void CreateTower()
    {
        // The placement checks run inside the load callback, so they read the state at completion,
        // not at the moment of deselect.
        Addressables.LoadAssetAsync<GameObject>("TowerBase").Completed += handle =>
         {
             GameObject asset = handle.Result;
             if (asset != null)
             {
                 // Rejects a build when spacing fails, no crossing was found, or the ghost is over
                 // gas.
                 if (
                 !m_IsTowerSpaceOk
                 || m_Seg == Vector3.zero
                 || m_OverPoisonGas
                 )
                 {
                     Destroy(this.gameObject);
                     return;
                 }
                 // x comes from the ghost, y from the ground crossing plus a fixed lift, and z
                 // from the ground.
                 Vector3 pos = new Vector3(transform.position.x, m_Seg.y + 0.75f, m_Ground.transform.position.z);
                 GameObject towerBaseObj = Instantiate(asset, pos, Quaternion.identity);
                 TowerBase towerBase = towerBaseObj.GetComponent<TowerBase>();
                 if (towerBase != null)
                 {
                     GameObject parentRoot = GameObject.FindGameObjectWithTag(ProjectDefine.TAG_TOWERROOT);
                     towerBase.transform.SetParent(parentRoot.transform);

                     // Registering the plot makes later spacing checks on this ground include it.
                     TowerManager.Instance.AddTower(towerBase);
                     towerBase.m_GroundObj = m_Ground;

                     SpriteRenderer sprite = UnityHelper.GetComponent<SpriteRenderer>(towerBaseObj, "Front");
                     sprite.sortingLayerID = SortingLayer.NameToID(ProjectDefine.SORTING_LAYER_ROLE);
                     // Sorting is set relative to the ground's base layer order.
                     sprite.sortingOrder = EntryLayerManager.Instance.GetGroundBaseLayerOrder(m_Ground) + 100 + 14;

                     // ShowTower charges the cost; if gold is short, no tower spawns, but the plot
                     // stays registered.
                     towerBase.ShowTower(m_TowerType);
                 }
                 // Once the asset is non-null, the ghost is destroyed whichever way the build
                 // goes.
                 Destroy(this.gameObject);
             }
         };
    }

    /// <summary>
    /// 设置可选择对象
    /// </summary>
    /// <param name="lean"></param>
    public void SetSelectable(LeanSelectable lean)
    {
        // Call after Init, since m_LeanCameraMove is fetched there.
        m_Selectable = lean;
        m_LeanCameraMove.enabled = false;
        m_Selectable.OnDeselect.AddListener(() =>
        {
            GameRoot.Instance.PauseGame(false, true);
            m_LeanCameraMove.enabled = true;
            PLog.Debug("TowerForBuildMove OnDeselect m_Ground {0}, towerType:{1}", m_Ground, m_TowerType);
            // Being grounded only leads to an attempt; CreateTower still applies the full checks.
            if (m_Ground != null)
            {
                m_FingerDown.IgnoreStartedOverGui = true;
                CreateTower();
            }
            else
            {
                Destroy(this.gameObject);
            }
        });
    }



    /// <summary>
    /// 调整塔的位置 （通过点和线,获取法线交点）
    /// </summary>
    private Vector3 AdjustTowerBasePosition2()
    {
        // Walks consecutive edge points as world-space segments and intersects each with a
        // vertical segment reaching one unit beyond the collider's top and bottom. It returns the
        // first non-zero intersection; four points give three segments to test.
        if (m_GroundCollider2D == null)
        {
            return Vector3.zero;
        }
        int pointCount = m_GroundCollider2D.pointCount;
        Vector2[] points = m_GroundCollider2D.points;
        for (int i = 0; i < pointCount - 1; i++)
        {
            m_LineBegin = m_GroundCollider2D.transform.TransformPoint(points[i]);
            m_LineEnd = m_GroundCollider2D.transform.TransformPoint(points[i + 1]);
            Vector3 flectionJoint = LineUtil.GetIntersection(
                        m_LineBegin,
                        m_LineEnd,
                        m_Collider2D.bounds.center + Vector3.up * (m_Collider2D.bounds.size.y / 2 + 1),
                        m_Collider2D.bounds.center + Vector3.down * (m_Collider2D.bounds.size.y / 2 + 1));
            if (flectionJoint != Vector3.zero)
            {
                return flectionJoint;
            }

        }

        return Vector3.zero;
    }





    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only objects tagged PoisonGas affect placement.
        if (collision.gameObject.tag == "PoisonGas")
        {
            m_OverPoisonGas = true;
        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "PoisonGas")
        {
            m_OverPoisonGas = false;
        }
    }



}
