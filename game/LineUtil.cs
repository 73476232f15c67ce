using UnityEngine;

public class LineUtil
{
    /// <summary>  
    /// 两直线的交点。  
    /// </summary>  
    /// <param name="lineAStart">构成直线A的线段的起始点</param>  
    /// <param name="lineAEnd">构成直线A的线段的结束点</param>  
    /// <param name="lineBStart">构成直线B的线段的起始点</param>  
    /// <param name="lineBEnd">构成直线B的线段的结束点</param>  
    /// <returns>两直线的交点。若不存在交点，返回Vector3.zero</returns>  
    public static Vector3 GetIntersection(Vector3 lineAStart, Vector3 lineAEnd, Vector3 lineBStart, Vector3 lineBEnd)
    {
        var x11 = lineAStart.x;
        var y11 = lineAStart.y;
        var x12 = lineAEnd.x;
        var y12 = lineAEnd.y;
        var x21 = lineBStart.x;
        var y21 = lineBStart.y;
        var x22 = lineBEnd.x;
        var y22 = lineBEnd.y;

        // Vertical or horizontal pairs have an undefined or equal slope and are rejected here,
        // before any division by zero.
        if (x11 == x12 && x21 == x22 && x11 == x21)//两条直线都与y轴平行且在同一直线上  
        {
            return Vector3.zero;
        }
        if (y11 == y12 && y21 == y22 && y11 == y21)//两条直线都与x轴平行且在同一直线上  
        {
            return Vector3.zero;
        }
        if (x11 == x12 && x21 == x22)//两条直线都与y轴平行，因此它们之间并无交点  
        {
            return Vector3.zero;
        }
        if (y11 == y12 && y21 == y22)//两条直线都与x轴平行，因此它们之间并无交点  
        {
            return Vector3.zero;
        }

        float x, y;
        if (x11 == x12)
        {
            //假设直线A平行于y轴（与y轴重合也视为平行）  
            //斜率存在的直线的一般式：y = kx + b  
            //两点式--> (y - y1) / (y1 - y2) = (x - x1) / (x1 - x2)  
            //因此：y = (y1 - y2)(x - x1) / (x1 - x2) + y1  
            //k = (y1 - y2) / (x1 - x2);  
            //b=y1-k*x1
            //temp = b + k * x;
            // (k * x + b)= y  
            var k1 = (y21 - y22) / (x21 - x22);
            // When A is vertical, x is fixed at A's x and y is read from B's equation y = k1*x +
            // temp1.
            var temp1 = -k1 * x21 + y21;
            x = x11;
            y = temp1 + k1 * x11;
        }
        else if (x21 == x22)
        {
            //假设直线B平行于y轴（与y轴重合也视为平行）  
            var k2 = (y11 - y12) / (x11 - x12);
            var temp2 = -k2 * x11 + y11;
            x = x21;
            y = temp2 + k2 * x21;
        }
        else
        {
            //假设两直线都不平行于y轴  
            //斜率存在的直线一般式：y = kx + b  
            //两点式--> (y - y1) / (y1 - y2) = (x - x1) / (x1 - x2)  
            //因此：y = (y1 - y2)(x - x1) / (x1 - x2) + y1  
            //k = (y1 - y2) / (x1 - x2);  
            //b=y1-k*x1
            //temp = b + k * x;
            // (k * x + b)= y  
            var k1 = (y11 - y12) / (x11 - x12);
            var temp1 = -k1 * x11 + y11;
            var k2 = (y21 - y22) / (x21 - x22);
            var temp2 = -k2 * x21 + y21;
            //如果A,B两直线平行（斜率相等），那么将会出现如下情况：  
            //(k2 - k1) * x = temp1 - temp2，当temp1 != temp2时它们之间没有交点（平行），当temp1 == temp2时它们重合  
                x = (temp1 - temp2) / (k2 - k1);
                y = temp2 + k2 * x;
        }
        // The crossing point must lie on both segments, not just on the infinite lines.
        if (IsInsideLine(lineAStart, lineAEnd, x, y) && IsInsideLine(lineBStart, lineBEnd, x, y))
        {
            return new Vector3(x, y, 0);
        }
        // Vector3.zero is also the value for a real crossing at the origin, so callers cannot tell
        // the two cases apart.
        return Vector3.zero;
        
    }
    /// <summary>  
    /// 判断指定的坐标点是否在线段范围之内。  
    /// </summary>  
    /// <param name="start">线段开始点</param>  
    /// <param name="end">线段结束点</param>  
    /// <param name="x">指定坐标X</param>  
    /// <param name="y">指定坐标Y</param>  
    /// <returns>指定的坐标点是否在线段范围之内</returns>  
    private static bool IsInsideLine(Vector3 start, Vector3 end, float x, float y)
    {
        // This is an inclusive bounding-box test on both axes. Because the point already lies on
        // the line, it is a segment test.
        return ((x >= start.x && x <= end.x) || (x >= end.x && x <= start.x))
            && ((y >= start.y && y <= end.y) || (y >= end.y && y <= start.y));
    }
    
    /// <summary>
    /// 获得两点直线与X轴的夹角
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public static float getAxisX(Vector2 start,Vector2 end)
    {
        // The result is in degrees, from -180 to 180. For example, (0,0) to (1,1) gives 45.
        return Mathf.Atan2(end.y - start.y, end.x - start.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// 获得两点直线与X坐标轴负方向的夹角
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public static float getAxisXNegative(Vector2 start,Vector2 end)
    {

        // The direction is reversed, so this differs from getAxisX by 180 degrees.
        return Mathf.Atan2(start.y - end.y,start.x - end.x) * Mathf.Rad2Deg;
    }
    
    /// <summary>
    /// 判断线段是否在与X轴方向为0度的角度范围
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="degree"></param>
    /// <returns></returns>
    public static bool AxisXDegreeInRange(Vector2 start, Vector2 end, float degree)
    {
        float first = getAxisX(start, end);
        float second = getAxisXNegative(start, end);
        // True if the segment is within the given number of degrees of horizontal in either
        // direction. For example, (0,0) to (-1,0.1) gives 174.3 and -5.7, so the test passes for
        // 10.
        return (first > -degree && first < degree) ||(second > -degree && second < degree);
    }

}
