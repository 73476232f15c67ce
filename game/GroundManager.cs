/*
 * Wraps every SpriteShapeController in the scene as a Ground and finds where a point would land on
 * the terrain below it. Init must run before any other call, since it builds both lists and sets
 * Instance. CreateOrnames hands each ground to OrnamentManager, which projects points back through
 * GetGroundIntersection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class GroundManager : MonoBehaviour
{

    private static GroundManager m_Instance;

    public static GroundManager Instance { get { return m_Instance; } }

    private List<Ground> m_GroundList;

    private List<EdgeCollider2D> m_GroundColliderList;

    public void Init()
    {
        m_Instance = this;
        m_GroundList = new List<Ground>();
        m_GroundColliderList = new List<EdgeCollider2D>();
        foreach (SpriteShapeController item in FindObjectsOfType<SpriteShapeController>())
        {
            Ground g = item.gameObject.AddComponent<Ground>();
            g.Init();
            m_GroundList.Add(g);
        }

        // Sorted by world y, lowest first. The reversed loop below then fills the collider list
        // from the highest ground to the lowest.
        m_GroundList.Sort((Ground g0, Ground g1) =>
        {
            return g0.transform.position.y.CompareTo(g1.transform.position.y);
        });

        for (int i = m_GroundList.Count-1; i>=0; --i)
        {
            var g = m_GroundList[i];
            m_GroundColliderList.Add(g.GetComponent<EdgeCollider2D>());
        }
    }

    public Ground GetGround(GameObject obj)
    {
        for (int i = 0; i < m_GroundList.Count; i++)
        {
            if (m_GroundList[i].gameObject == obj)
            {
                return m_GroundList[i];
            }
        }

        return null;
    }

    private void OnDestroy()
    {
        m_GroundList.Clear();
        m_GroundList = null;
        m_GroundColliderList.Clear();
        m_GroundColliderList = null;
        m_Instance = null;
    }

    public void CreateOrnames()
    {
        foreach(var it in m_GroundList)
        {
            OrnamentManager.Instance.CreateOrnament(it.gameObject);
        }
    }

    public bool GetGroundIntersection(Vector3 pos, ref Vector3 outPos)
    {
        // Colliders are tried from the highest transform y down, and the first hit wins.
        // Vector3.zero is read as no intersection.
        foreach (var it in m_GroundColliderList)
        {
            var res = GetIntersectionByPos(it, pos);
            if(res != Vector3.zero)
            {
                outPos = res;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each pair of neighbouring collider points, taken in world space, is tested against a
    /// vertical line from pos down 10 units, and the first segment that intersects gives the
    /// result. Fewer than two points give Vector3.zero.
    /// </summary>
    private Vector3 GetIntersectionByPos(EdgeCollider2D groundCollider, Vector3 pos)
    {
        int count = groundCollider.pointCount;
        Vector2[] Points = groundCollider.points;
        Vector3 start;
        for (int j = 0; j < count - 1; j++)
        {
            start = groundCollider.transform.TransformPoint(Points[j]);
            Vector3 end = groundCollider.transform.TransformPoint(Points[j + 1]);
            var res = LineUtil.GetIntersection(start, end, pos, pos + Vector3.down * 10f);
            if(res != Vector3.zero)
            {
                return res;
            }
        }

        return Vector3.zero;
    }
}
