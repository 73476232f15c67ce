/*
 * Moves the object along a quadratic Bezier curve from m_StartPoint to m_EndPoint, bent by
 * m_ContorlPoint. Init or Reset places the control point, and Reset also rewinds the curve
 * parameter. Each UpdatePos call advances the curve parameter by deltaTime times m_Speed, moves
 * the object to the new point and, if m_IsRotation is set, turns it to face the step direction.
 * m_IsPause stops motion without losing progress.
 */
using UnityEngine;

public class BesselCurve : BaseObject
{
    // 起点 控制点 终点
    public Vector3 m_StartPoint;
    public Vector3 m_EndPoint;
    public Vector3 m_ContorlPoint;
    public float m_ControllMultipleValue = 1.1f;
    public float m_Speed;
    public bool m_IsRotation = true;
    /// <summary>
    /// Curve parameter t: 0 at m_StartPoint and 1 at m_EndPoint. GeneratingCurve advances it and
    /// Reset sets it to 0, but nothing here clamps it, so past 1 the same parabola continues beyond
    /// the end point.
    /// </summary>
    private float m_StartTime;
    public float m_MaxDistance;
    private float x;
    private float y;

    //初始化curve
    public void Init()
    {
        var dis = m_EndPoint - m_StartPoint;
        // Clamps the start-to-end offset into ranges: x into [m_MaxDistance/10, m_MaxDistance/2]
        // and y into [m_MaxDistance/2, m_MaxDistance]. With m_MaxDistance 10 and an end 8 right
        // and 3 below, x = 5 and y = 5, so the path still arcs upward.
        x = Mathf.Max(m_MaxDistance / 10, Mathf.Min(dis.x, m_MaxDistance / 2));
        y = Mathf.Max(m_MaxDistance / 2, Mathf.Min(dis.y, m_MaxDistance));

        //如果开启旋转，则一开始只保留x轴的旋转
        if (m_IsRotation)
        {
            base.transform.rotation = Quaternion.Euler(new Vector3(base.transform.rotation.eulerAngles.x, 0, 0));
        }

        m_ContorlPoint = m_StartPoint + new Vector3(x, y, 0);
        PLog.Debug("----------贝塞尔初始化 ，控制点({0},{1}", m_ContorlPoint.x, m_ContorlPoint.y);
    }

    //更新位置
    public void UpdatePos()
    {
        if (m_IsPause == true)
            return;

        //生成轨迹
        GeneratingCurve();
    }

    //计算贝塞尔曲线的坐标点
    //经过起点startPoint ，终点endPoint，控制点controlPoint t的范围是0-1
    Vector3 CalculateCubicBezierPoint(float t, Vector3 startPoint, Vector3 endPoint, Vector3 controlPoint)
    {
        Vector3 p;
        // Expanded form of (1-t)²·start + 2t(1-t)·control + t²·end, so t = 0 gives startPoint and
        // t = 1 gives endPoint.
        p.x = t * t * (endPoint.x - 2 * controlPoint.x + startPoint.x) + startPoint.x + 2 * t * (controlPoint.x - startPoint.x);
        p.y = t * t * (endPoint.y - 2 * controlPoint.y + startPoint.y) + startPoint.y + 2 * t * (controlPoint.y - startPoint.y);
        p.z = t * t * (endPoint.z - 2 * controlPoint.z + startPoint.z) + startPoint.z + 2 * t * (controlPoint.z - startPoint.z);
        return p;
    }

    //生成曲线，运动
    private void GeneratingCurve()
    {
        //计算位置，本次的位置和下一步的位置
        var p1 = CalculateCubicBezierPoint(m_StartTime, m_StartPoint, m_EndPoint, m_ContorlPoint);
        // The compound assignment both advances m_StartTime and passes the new value, so p2 is one
        // step ahead of p1.
        var p2 = CalculateCubicBezierPoint(m_StartTime += Time.deltaTime * m_Speed, m_StartPoint, m_EndPoint, m_ContorlPoint);

        //计算旋转角度
        var dir = (Vector2)p2 - (Vector2)p1;
        if (m_IsRotation)
        {
            //要走的弧度角
            var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Only X and Y of the step count; the object turns about Z to its heading, so a step
            // of (1,1) gives 45 degrees.
            base.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        transform.position = p2;
    }

    //可视化调试工具
    void OnDrawGizmos()
    {
        var length = 0.2f;
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(m_StartPoint, length);
        Gizmos.DrawSphere(m_EndPoint, length);
        Gizmos.DrawSphere(m_ContorlPoint, length);
    }

    public void Reset(float controllerPointX)
    {
        m_StartTime = 0;
        m_ContorlPoint.x = controllerPointX;

        //怪在上面
        var controllerPointY = 0.0f;

        // Control Y by case: within 1 unit horizontally of the start it is level with the start;
        // with the start above the end it rises above the start (multiplier 1.1 turns y 5 into 5.5
        // and y -5 into about -4.55); otherwise it is level with the end.
        if (Mathf.Abs(controllerPointX - m_StartPoint.x) < 1.0f)////正好发射到当前的怪身上
        {
            controllerPointY = m_StartPoint.y;
        } //怪在人的位置上面
        else if (m_StartPoint.y > m_EndPoint.y)
        {

            if (m_StartPoint.y > 0)
            {
                controllerPointY = m_StartPoint.y * m_ControllMultipleValue;
            }
            else
            {
                controllerPointY = m_StartPoint.y / m_ControllMultipleValue;
            }
        } //怪在下面  
        else
        {
            controllerPointY = m_EndPoint.y;
        }
        m_ContorlPoint.x = controllerPointX;
        m_ContorlPoint.y = controllerPointY;
    }
}
