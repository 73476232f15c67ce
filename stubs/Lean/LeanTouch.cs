// Stand-in for the Lean Touch input package (namespace Lean.Touch; the package is not available here): there is no
// touch screen, so no finger is ever down and no drag happens; the components hold their settings and raise their
// events when the game's code calls them (LeanSelect.Select). Nothing is picked from screen positions.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Touch
{
    /// <summary>A finger on the screen (passed through the events; none exists here).</summary>
    public class LeanFinger
    {
    }

    public class LeanTouch : MonoBehaviour
    {
        /// <summary>The given camera, or the main camera when there is none.</summary>
        public static Camera GetCamera(Camera currentCamera, GameObject gameObject = null)
        {
            if (currentCamera != null)
            {
                return currentCamera;
            }
            return Camera.main;
        }
    }

    /// <summary>Raises OnDown when a finger touches the screen.</summary>
    public class LeanFingerDown : MonoBehaviour
    {
        public bool IgnoreStartedOverGui = true;
        public UnityEvent<LeanFinger> OnDown = new UnityEvent<LeanFinger>();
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
        public bool DeselectOnUp;
        public bool IsSelected { get; set; }
        public UnityEvent<LeanFinger> OnSelect = new UnityEvent<LeanFinger>();
        public UnityEvent<LeanFinger> OnSelectUp = new UnityEvent<LeanFinger>();
        public UnityEvent OnDeselect = new UnityEvent();

        /// <summary>The fingers that are down: none without a touch screen.</summary>
        public static List<LeanFinger> GetFingers(bool ignoreStartedOverGui, bool ignoreOverGui, int requiredFingerCount = 0, LeanSelectable requiredSelectable = null)
        {
            return new List<LeanFinger>();
        }
    }

    /// <summary>Selects selectables for fingers.</summary>
    public class LeanSelect : MonoBehaviour
    {
        /// <summary>IsSelected turns true and OnSelect is raised.</summary>
        public void Select(LeanFinger finger, LeanSelectable selectable)
        {
            if (selectable != null)
            {
                selectable.IsSelected = true;
                selectable.OnSelect.Invoke(finger);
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
        /// <summary>The fingers' average movement this frame: zero, since no finger moves here.</summary>
        public static Vector2 GetScreenDelta(List<LeanFinger> fingers)
        {
            return Vector2.zero;
        }
    }

    /// <summary>Pans the camera by finger drags (none here).</summary>
    public class LeanCameraMove : MonoBehaviour
    {
        /// <summary>Project addition: called after each move (the game clamps the camera to the map there).</summary>
        public System.Action CameraMoveAdjust;
    }

    /// <summary>Zoom settings; they are held (no pinch happens without a touch screen).</summary>
    public class LeanCameraZoom : MonoBehaviour
    {
        public float Zoom;
        public float ZoomMin;
        public float ZoomMax;
    }
}
