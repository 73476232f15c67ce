// Stand-in for the Lean Touch input package (namespace Lean.Touch; the package is not available here): there is no
// touch screen, so no finger exists unless a program (a test) simulates one with LeanTouch.SimulateDown/SimulateUp
// and sets its ScreenDelta to drag; the components hold their settings and raise their events from these calls and
// from the game's own calls (LeanSelect.Select). Nothing is picked from screen positions.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Touch
{
    /// <summary>
    /// A finger on the screen. ScreenDelta is its movement per frame; it stays as set until changed.
    /// </summary>
    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition;
        public Vector2 ScreenDelta;
    }

    /// <summary>
    /// The finger list and camera lookup, and the stand-in's way to put fingers down and lift them.
    /// </summary>
    public class LeanTouch : MonoBehaviour
    {
        /// <summary>Fingers currently down.</summary>
        public static readonly List<LeanFinger> Fingers = new List<LeanFinger>();

        /// <summary>The given camera, or the main camera when there is none.</summary>
        public static Camera GetCamera(Camera currentCamera, GameObject gameObject = null)
        {
            if (currentCamera != null)
            {
                return currentCamera;
            }
            return Camera.main;
        }

        /// <summary>
        /// Puts a finger down: OnDown of every enabled LeanFingerDown is raised (no finger starts over the GUI here).
        /// </summary>
        public static void SimulateDown(LeanFinger finger)
        {
            Fingers.Add(finger);
            foreach (LeanFingerDown fingerDown in LeanFingerDown.Instances.ToArray())
            {
                fingerDown.OnDown.Invoke(finger);
            }
        }

        /// <summary>
        /// Lifts a finger: each selectable it selected raises OnSelectUp, and those with DeselectOnUp are deselected.
        /// </summary>
        public static void SimulateUp(LeanFinger finger)
        {
            Fingers.Remove(finger);
            foreach (LeanSelectable selectable in LeanSelectable.Instances.ToArray())
            {
                if (selectable.m_SelectingFingers.Remove(finger))
                {
                    selectable.OnSelectUp.Invoke(finger);
                    if (selectable.DeselectOnUp)
                    {
                        selectable.Deselect();
                    }
                }
            }
        }
    }

    /// <summary>Raises OnDown when a finger touches the screen.</summary>
    public class LeanFingerDown : MonoBehaviour
    {
        internal static readonly List<LeanFingerDown> Instances = new List<LeanFingerDown>();

        public bool IgnoreStartedOverGui = true;
        public UnityEvent<LeanFinger> OnDown = new UnityEvent<LeanFinger>();

        private void OnEnable()
        {
            Instances.Add(this);
        }

        private void OnDisable()
        {
            Instances.Remove(this);
        }
    }

    /// <summary>Swipe detection; no swipe happens without a touch screen.</summary>
    public class LeanFingerSwipe : MonoBehaviour
    {
    }

    /// <summary>
    /// Something a finger can select. IsSelected is also set directly by the game.
    /// </summary>
    public class LeanSelectable : MonoBehaviour
    {
        internal static readonly List<LeanSelectable> Instances = new List<LeanSelectable>();

        public bool DeselectOnUp;
        public bool IsSelected { get; set; }
        public UnityEvent<LeanFinger> OnSelect = new UnityEvent<LeanFinger>();
        public UnityEvent<LeanFinger> OnSelectUp = new UnityEvent<LeanFinger>();
        public UnityEvent OnDeselect = new UnityEvent();

        internal readonly List<LeanFinger> m_SelectingFingers = new List<LeanFinger>();

        /// <summary>
        /// The fingers that are down, or only those selecting requiredSelectable; empty unless there are exactly
        /// requiredFingerCount of them (0: any number).
        /// </summary>
        public static List<LeanFinger> GetFingers(bool ignoreStartedOverGui, bool ignoreOverGui, int requiredFingerCount = 0, LeanSelectable requiredSelectable = null)
        {
            List<LeanFinger> fingers = new List<LeanFinger>();
            foreach (LeanFinger finger in LeanTouch.Fingers)
            {
                if (requiredSelectable == null || requiredSelectable.m_SelectingFingers.Contains(finger))
                {
                    fingers.Add(finger);
                }
            }
            if (requiredFingerCount > 0 && fingers.Count != requiredFingerCount)
            {
                fingers.Clear();
            }
            return fingers;
        }

        /// <summary>Selected by finger: IsSelected turns true and OnSelect is raised.</summary>
        public void Select(LeanFinger finger)
        {
            IsSelected = true;
            if (finger != null && !m_SelectingFingers.Contains(finger))
            {
                m_SelectingFingers.Add(finger);
            }
            OnSelect.Invoke(finger);
        }

        /// <summary>IsSelected turns false and OnDeselect is raised, if it was selected.</summary>
        public void Deselect()
        {
            if (IsSelected)
            {
                IsSelected = false;
                m_SelectingFingers.Clear();
                OnDeselect.Invoke();
            }
        }

        private void OnEnable()
        {
            Instances.Add(this);
        }

        private void OnDisable()
        {
            Instances.Remove(this);
        }
    }

    /// <summary>Selects selectables for fingers.</summary>
    public class LeanSelect : MonoBehaviour
    {
        public void Select(LeanFinger finger, LeanSelectable selectable)
        {
            if (selectable != null)
            {
                selectable.Select(finger);
            }
        }

        /// <summary>Would pick the selectable under the finger; nothing is picked from the screen here.</summary>
        public void SelectScreenPosition(LeanFinger finger)
        {
        }
    }

    public class LeanMultiSelect : LeanSelect
    {
    }

    public static class LeanGesture
    {
        /// <summary>The average ScreenDelta of the fingers; zero when there are none.</summary>
        public static Vector2 GetScreenDelta(List<LeanFinger> fingers)
        {
            if (fingers == null || fingers.Count == 0)
            {
                return Vector2.zero;
            }
            Vector2 total = Vector2.zero;
            foreach (LeanFinger finger in fingers)
            {
                total += finger.ScreenDelta;
            }
            return total / fingers.Count;
        }
    }

    /// <summary>
    /// Pans its camera by the drag of the fingers that are down, then calls the project's CameraMoveAdjust hook.
    /// </summary>
    public class LeanCameraMove : MonoBehaviour
    {
        /// <summary>Project addition: called after each move (the game clamps the camera to the map there).</summary>
        public System.Action CameraMoveAdjust;

        private void LateUpdate()
        {
            Vector2 screenDelta = LeanGesture.GetScreenDelta(LeanSelectable.GetFingers(true, false));
            Camera camera = GetComponent<Camera>();
            if (screenDelta == Vector2.zero || camera == null || Screen.height <= 0)
            {
                return;
            }
            // An orthographic camera shows 2 * orthographicSize world units over the screen height; the world
            // follows the finger, so the camera moves the other way.
            float unitsPerPixel = camera.orthographicSize * 2f / Screen.height;
            transform.position -= (Vector3)(screenDelta * unitsPerPixel);
            if (CameraMoveAdjust != null)
            {
                CameraMoveAdjust();
            }
        }
    }

    /// <summary>Zoom settings; they are held (no pinch happens without a touch screen).</summary>
    public class LeanCameraZoom : MonoBehaviour
    {
        public float Zoom;
        public float ZoomMin;
        public float ZoomMax;
    }
}
