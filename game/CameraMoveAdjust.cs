/*
 * Keeps the main orthographic camera's view rectangle inside the bounds of the tagged map
 * background sprite. Awake reads the sprite's world position and size, then installs the instance
 * ViewMoveAdjust as the main camera's LeanCameraMove adjust hook. The static overload clamps a
 * given position the same way and returns the result without moving the camera. Both take the
 * half-height from orthographicSize and the half-width from that times the project's fixed
 * ASPECT_RATIO, not the camera's own aspect.
 */
using Lean.Touch;
using UnityEngine;

/// <summary>
/// 视野移动到范围时进行调整
/// </summary>
public class CameraMoveAdjust : MonoBehaviour
{
    //地图尺寸
    Vector2 m_MapSize;
    //地图位置
    Vector2 m_MapPos;
    //主相机
    Camera m_MainCamera;
    void Awake()
    {
        m_MainCamera = Camera.main;
        //查找地图背景图
        GameObject mapBackground = GameObject.FindGameObjectWithTag(ProjectDefine.MAP_BACKIMAGE_TAG);
        if(mapBackground!=null)
        {
            
            // The edges are computed as this position plus or minus half the size, which matches
            // the sprite only when its pivot is centred.
            m_MapPos = mapBackground.transform.position;
            // Renderer bounds are in world units and already include scale, so they can be
            // compared directly with camera coordinates.
            m_MapSize = mapBackground.GetComponent<SpriteRenderer>().bounds.size;
            PLog.Debug("size: "+ m_MapSize.x.ToString()+","+ m_MapSize.y.ToString());
            LeanCameraMove _cameraMove = m_MainCamera.GetComponent<LeanCameraMove>();
            if(_cameraMove!=null)
            {
                // The hook is only installed when both the background and a LeanCameraMove exist;
                // otherwise the camera is never clamped.
                _cameraMove.CameraMoveAdjust = ViewMoveAdjust;
            }
        }
        else
        {
            PLog.Error("相机范围调整组件未找到地图背景图");
        }
    }
    /// <summary>
    /// 视野移动时调整
    /// </summary>
    void ViewMoveAdjust()
    {
        Vector3 cameraPos = m_MainCamera.transform.position;
        // With an orthographicSize of 5 and a ratio of 1.6, for example, the half extents are 8
        // wide and 5 high.
        float width = m_MainCamera.orthographicSize * ProjectDefine.MapDefine.ASPECT_RATIO;
        float height = m_MainCamera.orthographicSize;
        // Right edge: with the map at x 0 and 20 wide the edge is 10, so a camera at x 5 with
        // half-width 8 (reaching 13) is pulled back to x 2.
        if(cameraPos.x+width>m_MapPos.x+m_MapSize.x/2)
        {
            float x = m_MapPos.x + m_MapSize.x / 2;
            m_MainCamera.transform.position = new Vector3(x-width,cameraPos.y,cameraPos.z);
            // Re-read so the later checks test the already clamped x.
            cameraPos = m_MainCamera.transform.position;
        }
        // Runs after the right check, so when the map is narrower than the view the left edge wins
        // and the view overhangs on the right; the vertical pair behaves the same, favouring the
        // bottom.
        if(cameraPos.x-width< m_MapPos.x - m_MapSize.x / 2)
        {
            float x = m_MapPos.x - m_MapSize.x / 2;
            m_MainCamera.transform.position = new Vector3(x+width, cameraPos.y, cameraPos.z);
            cameraPos = m_MainCamera.transform.position;
        }
        if(cameraPos.y + height > m_MapPos.y + m_MapSize.y / 2)
        {
            float y = m_MapPos.y + m_MapSize.y / 2;
            m_MainCamera.transform.position = new Vector3(cameraPos.x, y - height, cameraPos.z);
            cameraPos = m_MainCamera.transform.position;
        }
        if (cameraPos.y - height < m_MapPos.y - m_MapSize.y / 2)
        {
            float y = m_MapPos.y - m_MapSize.y / 2;
            m_MainCamera.transform.position = new Vector3(cameraPos.x, y + height, cameraPos.z);
        }
    }
    /// <summary>
    /// 视野移动时调整
    /// </summary>
    public static Vector3 ViewMoveAdjust(Vector3 cameraPos,Vector2 mapPos,Vector2 mapSize)
    {
        // Reads Camera.main on every call, so a main camera must exist when this runs.
        Camera _maincamera = Camera.main;
        float width = _maincamera.orthographicSize * ProjectDefine.MapDefine.ASPECT_RATIO;
        float height = _maincamera.orthographicSize;
        if (cameraPos.x + width > mapPos.x + mapSize.x / 2)
        {
            float x = mapPos.x + mapSize.x / 2;
            cameraPos = new Vector3(x - width, cameraPos.y, cameraPos.z);
        }
        if (cameraPos.x - width < mapPos.x - mapSize.x / 2)
        {
            float x = mapPos.x - mapSize.x / 2;
            cameraPos = new Vector3(x + width, cameraPos.y, cameraPos.z);
        }
        if (cameraPos.y + height > mapPos.y + mapSize.y / 2)
        {
            float y = mapPos.y + mapSize.y / 2;
            cameraPos = new Vector3(cameraPos.x, y - height, cameraPos.z);
        }
        if (cameraPos.y - height < mapPos.y - mapSize.y / 2)
        {
            float y = mapPos.y - mapSize.y / 2;
            cameraPos = new Vector3(cameraPos.x, y + height, cameraPos.z);
        }
        return cameraPos;
    }
}
