/*
 * Traces every active sprite-shape spline as a straight-segment line on the minimap layer. Init
 * gathers the controllers first and then requests the line material. The load callback builds one
 * child object with a LineRenderer per controller, joining the spline's control points in world
 * space.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.U2D;
using XmlModel;

public class MinMapLine : MonoBehaviour
{

    SpriteShapeController[] m_SpriteShapecontroller;
    float m_LineWidth;
    Material m_LineRenderMaterial;

    public void Init() 
    {
        m_LineWidth = 0.3f; //线条宽度
        m_SpriteShapecontroller = FindObjectsOfType<SpriteShapeController>();
        //获取当前场景的样条形状
        PLog.Debug("获取SpriteShapeController数量： " + m_SpriteShapecontroller.Length.ToString());
        
        // The controller array is filled before this callback is registered, because
        // OnLoadMaterialFinish iterates it. An empty array just yields no lines.
        Addressables.LoadAssetAsync<Material>("MinMapLine").Completed += OnLoadMaterialFinish;

       
    }

    private void OnLoadMaterialFinish(AsyncOperationHandle<Material> handle) 
    {
        m_LineRenderMaterial = handle.Result;
        for (int i = 0; i < m_SpriteShapecontroller.Length; i++) {
            // Children are named by controller index: m0, m1 and so on.
            GameObject go = new GameObject("m"+i.ToString());
            go.transform.SetParent(this.gameObject.transform);
            go.layer = LayerMask.NameToLayer("Minmap");
            CreateLine(go, m_SpriteShapecontroller[i]);
        }
    }

    void CreateLine(GameObject go, SpriteShapeController spriteShapeController) {
        Spline sp = spriteShapeController.spline;
        int pointCount = sp.GetPointCount();
        LineRenderer lr = go.AddComponent<LineRenderer>(); 
        lr.useWorldSpace = true;
        lr.positionCount = pointCount;
        lr.startWidth = m_LineWidth;
        lr.endWidth = m_LineWidth;
        lr.material = m_LineRenderMaterial;
        for (int i = 0; i < pointCount; i++) 
        {
            // Only the control points are used, transformed to world space and cut to x and y.
            // Tangents are therefore ignored, and z is 0 when the Vector2 converts back.
            Vector2 pos = spriteShapeController.transform.TransformPoint(sp.GetPosition(i));
            lr.SetPosition(i, pos);
        }
    }
}
