// Stand-in for Unity's renderers, meshes, materials, textures and sprites (Unity is not available here): values are stored and read back, bounds come from the transform and a stored size, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public Material material { get; set; }
        [field: SerializeField] public int sortingLayerID { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }

        /// <summary>Local size of what is drawn; SpriteRenderer exposes it as size.</summary>
        [SerializeField] internal Vector2 m_Size = Vector2.one;

        /// <summary>World box around the transform position, local size times the scale.</summary>
        public Bounds bounds
        {
            // Rotation is ignored and the box has zero depth here, while Unity's Renderer.bounds
            // encloses the actual rotated geometry.
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(m_Size.x * scale.x), Mathf.Abs(m_Size.y * scale.y), 0f));
            }
        }
    }

    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleInsideMask = 1,
        VisibleOutsideMask = 2
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public bool flipX { get; set; }
        [field: SerializeField] public SpriteMaskInteraction maskInteraction { get; set; }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();

        [field: SerializeField] public float startWidth { get; set; } = 1f;
        [field: SerializeField] public float endWidth { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                while (m_Positions.Count < value)
                {
                    m_Positions.Add(Vector3.zero);
                }
                if (m_Positions.Count > value)
                {
                    m_Positions.RemoveRange(value, m_Positions.Count - value);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++)
            {
                m_Positions[i] = positions[i];
            }
        }
    }

    public sealed class MeshFilter : Component
    {
        [field: SerializeField] public Mesh mesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        /// <summary>
        /// Does nothing here, while Unity recomputes the mesh normals from its triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public struct CombineInstance
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        /// <summary>
        /// Game code cannot create a Material here, while Unity's public constructors take a Shader
        /// or another Material.
        /// </summary>
        internal Material()
        {
        }

        public void SetColor(string name, Color value)
        {
            m_Values[name] = value;
        }

        public void SetInt(string name, int value)
        {
            m_Values[name] = value;
        }
    }

    public class Texture : Object
    {
        internal Texture()
        {
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The size and depth arguments are dropped here, unlike Unity, whose RenderTexture keeps
        /// them as width, height and depth.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
        }

        public void Release()
        {
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    /// <summary>Scene-view drawing; does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
