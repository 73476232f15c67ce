// Stand-in for Unity's UnityEngine.U2D sprite shapes (Unity is not available here): a controller holding a spline of
// local points (nothing is drawn; scene builders fill the points).
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    [System.Serializable]
    public class Spline
    {
        [SerializeField] List<Vector3> m_Points = new List<Vector3>();

        public int GetPointCount() { return m_Points.Count; }
        public Vector3 GetPosition(int index) { return m_Points[index]; }
        public void InsertPointAt(int index, Vector3 point) { m_Points.Insert(index, point); }
    }

    public class SpriteShapeController : MonoBehaviour
    {
        [SerializeField] Spline m_Spline = new Spline();

        public Spline spline { get { return m_Spline; } }
    }
}
