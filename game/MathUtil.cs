/*
 * Static math helpers: intersecting the infinite line through two points with a circle, and
 * computing Fibonacci numbers.
 */
using UnityEngine;

public class MathUtil
{
    //当直线与圆有两个交点时，intersection1和intersection2有值；当直线和圆有一个交点时，intersection1有值；
    //当直线和圆没有交点时，intersection1和intersection2值为Vector2.zero
    public static int BetweenLineAndCircle(Vector2 circleCenter, float circleRadius, Vector2 point1, Vector2 point2, out Vector2 intersection1, out Vector2 intersection2)
    {
        float t;
        float dx = point2.x - point1.x;
        float dy = point2.y - point1.y;

        // Substituting point1 + t*(dx,dy) into the circle equation gives A t² + B t + C = 0.
        float A = dx * dx + dy * dy;
        float B = 2 * (dx * (point1.x - circleCenter.x) + dy * (point1.y - circleCenter.y));
        float C = ((point1.x - circleCenter.x) * (point1.x - circleCenter.x) + (point1.y - circleCenter.y) * (point1.y - circleCenter.y) - circleRadius * circleRadius);

        float detail = B * B - 4 * A * C;
        // A near zero means both points coincide, so no line is defined; a negative discriminant
        // means the line misses the circle.
        if (A <= 0.0000001 || detail < -0.0000001)
        {
            intersection1 = Vector2.zero;
            intersection2 = Vector2.zero;
            return 0;
        }

        // A discriminant within 1e-7 of zero counts as a tangent with the single root t = -B/(2A).
        if (detail < 0.0000001 && detail > -0.0000001)
        {
            t = -B / (2 * A);
            intersection1 = new Vector2(point1.x + t * dx, point1.y + t * dy);
            intersection2 = Vector2.zero;
            return 1;
        }

        // t is not clamped to [0,1], so hits beyond the two points count. For example, center
        // (0,0), r=1, points (-2,0),(2,0): A=16, B=-16, C=3, disc=64, t=0.75 gives (1,0), t=0.25
        // gives (-1,0).
        t = (-B + Mathf.Sqrt(detail)) / (2 * A);
        intersection1 = new Vector2(point1.x + t * dx, point1.y + t * dy);
        t = (-B - Mathf.Sqrt(detail)) / (2 * A);
        intersection2 = new Vector2(point1.x + t * dx, point1.y + t * dy);
        return 2;

    }

    /// <summary>
    /// 求斐波那契数列第n项（从第0项开始）
    /// </summary>
    public static int Fn2(int n)
    {
        if (n <= 0)//如果小于等于0直接返回
            return 0;
        int current = 1;
        int current1 = 1;

        // n=1 and n=2 skip the loop and return 1; for n=4 the pairs go (1,2),(2,3), giving 3.
        // checked throws OverflowException from n=47 on.
        for (int i = 3; i <= n; i++)
        {
            current1 = checked(current + current1);
            current = current1 - current;
        }
        return current1;
    }
}
