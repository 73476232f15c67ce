using System;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// A terrain piece whose child RubberBands serve as its spawn points.
/// </summary>
public class Ground : MonoBehaviour
{
    private RubberBand[] m_RubberBands;


    public void Init()
    {
        m_RubberBands = GetComponentsInChildren<RubberBand>();
        PLog.Debug(gameObject, "初始化 m_RubberBands :{0}", m_RubberBands.Length);
    }


    /// <summary>
    /// Returns null before Init or when the ground has no bands; with several bands one is chosen
    /// at random each call.
    /// </summary>
    public RubberBand GetRubber()
    {
        if (m_RubberBands != null && m_RubberBands.Length > 0)
        {
            if (m_RubberBands.Length == 1)
            {
                return m_RubberBands[0];
            }
            else
            {
                int i = UnityEngine.Random.Range(0, m_RubberBands.Length);
                PLog.Debug(gameObject, "GetRubber m_RubberBands :{0}, Random i: {1}", m_RubberBands.Length, i);
                return m_RubberBands[i];
            }
        }

        return null;
    }
}
