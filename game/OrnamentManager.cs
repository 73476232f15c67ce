/*
 * Loads ornament prefabs asynchronously and scatters random copies along each ground. Init sets
 * Instance and starts an Addressables load of every GameObject under the key "ornament"; OnLoad
 * keeps the result only on success. CreateOrnament needs that load finished and GroundManager
 * initialized. It walks the ground's spline, drops random points onto the terrain through
 * GroundManager, and instantiates a random prefab there as a child of the ground. It then shifts
 * the ornament sideways if one of its edges overhangs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.U2D;

public class OrnamentManager : MonoBehaviour
{
    private static OrnamentManager m_Instance;

    public static OrnamentManager Instance { get { return m_Instance; } }

    private List<GameObject> m_PrefabList;//prefab集合
    private AsyncOperationHandle<IList<GameObject>> m_Handle;

    public void Init()
    {
        m_Instance = this;
        m_Handle = Addressables.LoadAssetsAsync<GameObject>("ornament", null);
        m_Handle.Completed += OnLoad;//异步加载资源
    }

    public void OnDestroy()
    {
        // Null when the load has not completed or has failed.
        if (m_PrefabList != null)
        {
            m_PrefabList.Clear();
        }
        m_PrefabList = null;
        m_Instance = null;
        // The handle from Init is released here whether or not the load succeeded.
        Addressables.Release(m_Handle);
    }

    private void OnLoad(AsyncOperationHandle<IList<GameObject>> handle)
    {
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            m_PrefabList = (List<GameObject>)handle.Result;
        }
    }

    public void CreateOrnament(GameObject ground)
    {
        // triesPerSegment is 30 divided by the spline point count, plus one. For example, 7 points
        // gives 30/7 = 4, plus 1 is 5 tries on each of 6 segments, 30 tries in all. Tries can be
        // skipped, so this caps the number of ornaments rather than fixing it.
        int ornamentsPerGround = 30;
        var spriteGround = ground.GetComponent<SpriteShapeController>();
        var spline = spriteGround.spline;
        int count = spline.GetPointCount();
        int triesPerSegment = ornamentsPerGround / count;
        triesPerSegment++;
        for (int i = 0; i < count - 1; ++i)
        {
            Vector2 pos = spriteGround.transform.TransformPoint(spline.GetPosition(i));
            Vector2 nextPos = spriteGround.transform.TransformPoint(spline.GetPosition(i + 1));
            for (int j = 0; j < triesPerSegment; ++j)
            {
                GameObject prefab = m_PrefabList[UnityEngine.Random.Range(0, m_PrefabList.Count)];
                
                Vector3 backPos = Vector3.zero;
                // The probe starts at a random x between the two spline points and one unit above
                // the higher one. It then drops onto whichever ground GroundManager hits first,
                // which may not be this ground, and misses are skipped.
                if (!GroundManager.Instance.GetGroundIntersection(new Vector3(
                        UnityEngine.Random.Range(pos.x, nextPos.x), Mathf.Max(pos.y, nextPos.y) + 1, 0),
                        ref backPos))
                {
                    continue;
                }
                // Placed one unit above the hit point and parented to the ground, so it moves and
                // is destroyed with it.
                GameObject ornamentObj = Instantiate(prefab, backPos + Vector3.up, Quaternion.identity, ground.transform);
                Ornament ornament = ornamentObj.GetComponent<Ornament>();
                if (ornament != null)
                {
                    //如果是地面上的装饰物，按照设置的偏移量进行设置位置
                    ornamentObj.transform.position += ornament.upDistance;

                    //需要检查是否会导致其超出边界时
                    if (ornament.CheckBord)
                    {
                        var spr = ornamentObj.GetComponent<SpriteRenderer>();
                        // The edge probes start from the position before the upDistance offset is
                        // added.
                        var tempPos = backPos+Vector3.up;

                        RaycastHit2D infoLeft = Physics2D.Linecast(tempPos + spr.bounds.size.x/2 * Vector3.left,
                                                            tempPos + spr.bounds.size.x/2 * Vector3.left + Vector3.down * 5);
                        if(infoLeft.collider != null)
                        {
                            if(infoLeft.collider.gameObject == ground)
                            {
                                // When the left edge is on this ground, the right edge is probed
                                // the same way, and a miss or another object shifts the ornament
                                // left by half its width. Only one shift is applied, and the new
                                // position is not probed again.
                                RaycastHit2D infoRight = Physics2D.Linecast(tempPos + spr.bounds.size.x / 2 * Vector3.right,
                                                            tempPos + spr.bounds.size.x / 2 * Vector3.right + Vector3.down * 5);
                                if (infoRight.collider != null)
                                {
                                    if (infoRight.collider.gameObject != ground)
                                    {
                                        ornamentObj.transform.position += Vector3.left * spr.bounds.size.x / 2;
                                        PLog.Debug(ornamentObj.gameObject, "往左移！！！");
                                    }
                                }
                                else
                                {
                                    ornamentObj.transform.position += Vector3.left * spr.bounds.size.x / 2;
                                    PLog.Debug(ornamentObj.gameObject, "往左移！！！");
                                }
                            }
                            else
                            {
                                ornamentObj.transform.position += Vector3.right * spr.bounds.size.x / 2;
                                PLog.Debug(ornamentObj.gameObject, "往右移！！！");
                            }
                        }
                        else
                        {
                            ornamentObj.transform.position += Vector3.right * spr.bounds.size.x / 2;
                            PLog.Debug(ornamentObj.gameObject, "往右移！！！");
                        }
                    }
                }
            }
        }
    }
}
