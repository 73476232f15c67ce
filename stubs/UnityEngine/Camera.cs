// Stand-in for Unity's Camera (Unity is not available here): Camera.main by tag, stored settings, and an orthographic screen/world/viewport mapping through Screen.width/height, orthographicSize and the camera position.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        [field: SerializeField] public float depth { get; set; }
        [field: SerializeField] public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled Camera on an active object tagged "MainCamera", else null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in StandInInternal.Registry.FindActive(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>World units per screen pixel.</summary>
        float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        /// <summary>Screen pixels (z = distance in front of the camera) to world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(cam.x + (position.x - Screen.width * 0.5f) * k, cam.y + (position.y - Screen.height * 0.5f) * k, cam.z + position.z);
        }

        /// <summary>World to screen pixels; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - cam.x) / k + Screen.width * 0.5f, (position.y - cam.y) / k + Screen.height * 0.5f, position.z - cam.z);
        }

        /// <summary>World to viewport (0..1 across the view); z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 screen = WorldToScreenPoint(position);
            return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
        }
    }
}
