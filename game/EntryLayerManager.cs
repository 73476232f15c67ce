/*
 * Assigns sprite sorting orders per ground platform. EntryLayerManager.Init finds every
 * SpriteShapeController in the scene, sorts them by height and gives each a band of 1000 orders,
 * with lower grounds in higher bands and so drawn in front. It also renumbers each ground's
 * children into that band and records a GroundLayer per ground. Callers then ask for an order for
 * an entry type on a given ground, and GroundLayer hands out a rising per-type counter inside a
 * 100-order slot of that band. Init must run before the query methods, and Clear empties the map
 * until Init runs again.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.U2D;

public class GroundLayer
{
    /// <summary>
    /// Last offset handed out per entry type; a type has no entry until it is first requested.
    /// </summary>
    private Dictionary<EntryLayerType, int> m_EntryLayerDic;
    private int m_BaseOrder;

    public int BaseOrder
    {
        get { return m_BaseOrder; }
    }

    private readonly int m_TopOrder = 99;

    public GroundLayer(int baseOrder)
    {
        m_BaseOrder = baseOrder;
        m_EntryLayerDic = new Dictionary<EntryLayerType, int>();
    }

    public int GetLayerOrderByType(EntryLayerType entryLayerType)
    {
        // Each type owns a 100-order slot above the band base: with base 2000 and a type whose
        // integer value is 1, the first call returns 2101 and the next 2102.
        int baseLayerOrder = m_BaseOrder + (int)entryLayerType * 100;
        
        int typeOffsetOrder = 1; //保证层级排序从1开始  
       
        if (entryLayerType == EntryLayerType.GROUND)
        {
            typeOffsetOrder = 15;
        }

        if (m_EntryLayerDic.ContainsKey(entryLayerType))
        {
            typeOffsetOrder = m_EntryLayerDic[entryLayerType];
            typeOffsetOrder++;
            // The counter wraps modulo 99, so after 98 the next offset is 0. Offsets therefore
            // stay below m_TopOrder, which leaves base + type*100 + 99 above every order handed
            // out for that type.
            typeOffsetOrder %= m_TopOrder;
        }

        m_EntryLayerDic[entryLayerType] = typeOffsetOrder;

        return baseLayerOrder + typeOffsetOrder;
    }

    public int GetLayerTopOrder(EntryLayerType entryLayerType)
    {
        return m_BaseOrder + (int) entryLayerType * 100 + m_TopOrder;
    }
}

public class EntryLayerManager : MonoBehaviour
{
    private GameObject m_LowestGround;
    public GameObject LowestGround
    {
        get { return m_LowestGround; }
    }
    private static EntryLayerManager m_Instance;

    public static EntryLayerManager Instance
    {
        get { return m_Instance; }
    }

    private Dictionary<GameObject, GroundLayer> m_GroundLayerDic;

    private void Awake()
    {
        m_Instance = this;
    }

    public void Init()
    {
        m_GroundLayerDic = new Dictionary<GameObject, GroundLayer>();
        var spriteShapeControllers = GameObject.FindObjectsOfType<SpriteShapeController>();

        PLog.Debug("EntryLayerManager获取Ground数量： " + spriteShapeControllers.Length);

        List<GameObject> groundList = new List<GameObject>();
        for (int i = 0; i < spriteShapeControllers.Length; i++)
        {
            groundList.Add(spriteShapeControllers[i].gameObject);
        }

        //y轴排序，格斗场底的地图不在这里面，y轴就不用考虑当前玩家的位置，然后就能知道当前玩家站在第几层
        groundList.Sort((g0,g1) => g0.transform.position.y.CompareTo(g1.transform.position.y));

        // Index 0 is the lowest ground after the ascending sort; with no SpriteShapeController in
        // the scene this index throws.
        m_LowestGround = groundList[0];
        
        SceneRoot.Instance.SceneBaseY = m_LowestGround.transform.position.y-8;   //最底层地面位置下8米为基础值，作为下方范围限制的大概值                                                              

        for (int i = 0; i < groundList.Count; i++)
        {
            var ground = groundList[i];
            PLog.Debug("EntryLayerManager ground 排序： " + ground.name);
            var renderer = ground.GetComponent<Renderer>();
            // With three grounds, the lowest (i = 0) gets 3104, the middle 2104 and the highest
            // 1104.
            renderer.sortingOrder = ((groundList.Count - i) * 1000)+100+4;
            renderer.sortingLayerID = SortingLayer.NameToID(ProjectDefine.SORTING_LAYER_ROLE);
            //设置地面和子物体的渲染层级
            
            foreach (Transform child in ground.transform)
            {
                var childRenderer = child.GetComponent<SpriteRenderer>();
                if (childRenderer != null)
                {
                    childRenderer.sortingLayerID = renderer.sortingLayerID;

                    var ornamentComponent = child.GetComponent<Ornament>();
                    if (ornamentComponent != null && ornamentComponent.BackGround)
                    {
                        // Child orders are added to, not replaced, so each child keeps its own
                        // order as an offset: background ornaments start at band+101, other
                        // sprites at band+105 and armatures at band+100.
                        childRenderer.sortingOrder += ((groundList.Count - i) * 1000)+100 + 1;
                    }
                    else
                    {
                        childRenderer.sortingOrder += ((groundList.Count - i) * 1000)+100 + 5;
                    }
                }
                else
                {
                    var unityArmature = child.GetComponent<UnityArmatureComponent>();
                    if (unityArmature != null)
                    {
                        unityArmature.sortingOrder += ((groundList.Count - i) * 1000)+100;
                    }
                }
            }
            

            // The GroundLayer base equals this ground's 1000-band, so its orders land in the same
            // band as the ground's renderer.
            m_GroundLayerDic[ground] = new GroundLayer((groundList.Count-i)*1000);
        }
    }

    public int GetLayerOrderByType(GameObject ground, EntryLayerType entryLayerType)
    {
        // A null or unregistered ground yields 0 instead of throwing.
        if (ground == null) return 0;
        GroundLayer groundLayer = null;
        if (m_GroundLayerDic.TryGetValue(ground, out groundLayer))
        {
            return groundLayer.GetLayerOrderByType(entryLayerType);
        }

        return 0;
    }

    public int GetLowestGroundTopOrder(EntryLayerType entryLayerType)
    {
        return GetLayerTopOrder(m_LowestGround, entryLayerType);
    }

    public int GetLayerTopOrder(GameObject ground, EntryLayerType entryLayerType)
    {
        GroundLayer groundLayer = null;
        // There is no null check here, so TryGetValue throws ArgumentNullException for a null
        // ground; an unregistered ground yields 0.
        if (m_GroundLayerDic.TryGetValue(ground, out groundLayer))
        {
            return groundLayer.GetLayerTopOrder(entryLayerType);
        }

        return 0;
    }

    public int GetGroundBaseLayerOrder(GameObject ground)
    {
        GroundLayer groundLayer = null;
        if (m_GroundLayerDic.TryGetValue(ground, out groundLayer))
        {
            return groundLayer.BaseOrder;
        }

        return 0;
    }
    public void Clear()
    {
        m_GroundLayerDic.Clear();
    }
}
