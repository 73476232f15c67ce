/*
 * Moves the attached camera toward a requested point at a fixed speed each frame, with Lean touch
 * pan and zoom switched off until it arrives. SetMoveDest stores the target and callback and
 * disables input. Update then steps toward the target. On arrival it re-enables both components,
 * clears the target and invokes the callback. Vector3.zero marks "no pending move", so the world
 * origin cannot be used as a target.
 */
using DG.Tweening;
using Lean.Touch;
using System;
using UnityEngine;
/// <summary>
/// 自动移动相机到指定位置
/// </summary>
public class AutoMoveCamera : MonoBehaviour
{
    LeanCameraMove m_LeanCameraMove;
    LeanCameraZoom m_LeanCameraZoom;
    Vector3 m_DestPos;//目标位置
    Action m_MoveCB;//移动回调
    float m_CameraMoveSpeed;
    void Awake()
    {
        m_LeanCameraMove = GetComponent<LeanCameraMove>();
        m_LeanCameraZoom = GetComponent<LeanCameraZoom>();
        m_DestPos = Vector3.zero;
        m_CameraMoveSpeed = 8f;
    }
    /// <summary>
    /// 设置相机移动目的地
    /// </summary>
    /// <param name="des"></param>
    public void SetMoveDest(Vector3 des,Action action)
    {
        m_DestPos = des;
        m_MoveCB = action;
        //禁止相机缩放和移动
        m_LeanCameraZoom.enabled = false;
        m_LeanCameraMove.enabled = false;
    }

    /// <summary>
    /// 相机移动
    /// </summary>
    void Update()
    {
        // Zero doubles as the idle flag, so nothing moves until SetMoveDest supplies a non-zero
        // point.
        if(m_DestPos!=Vector3.zero)
        {
            // MoveTowards never overshoots, so the exact equality below is eventually reached; at
            // 8 units per second and 60 frames it advances about 0.133 per frame.
            transform.position = Vector3.MoveTowards(transform.position, m_DestPos, m_CameraMoveSpeed * Time.deltaTime);
            if(transform.position==m_DestPos)
            {
                m_LeanCameraZoom.enabled = true;
                m_LeanCameraMove.enabled = true;
                // Cleared before the callback so a callback that calls SetMoveDest again keeps its
                // new target.
                m_DestPos = Vector3.zero;
                if(m_MoveCB!=null)
                {
                    m_MoveCB();
                }
            }
        }
    }
}
