// Stand-in for Unity's UnityEngine.EventSystems (Unity is not available here): no input and no raycasters; event data
// holders, the handler interfaces the game uses, EventTrigger's virtual callbacks, ExecuteEvents.Execute and ExecuteHierarchy calling handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public class AxisEventData : BaseEventData
    {
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>No raycasters exist here, so RaycastAll finds nothing.</summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        public static EventSystem current
        {
            get
            {
                // Found once with FindObjectOfType and then cached; Unity instead sets current
                // from the EventSystems that are enabled.
                if (s_Current == null) s_Current = Object.FindObjectOfType<EventSystem>();
                return s_Current;
            }
            set { s_Current = value; }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    /// <summary>Base of the game's EventTriggerListener; the callbacks do nothing until overridden.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Only the click, down and up interfaces are implemented, so ExecuteEvents reaches just
        /// those three; Unity's EventTrigger implements one interface per callback and runs its
        /// triggers entries in each.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnDrop(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData eventData) { }
        public virtual void OnMove(AxisEventData eventData) { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, e) => h.OnPointerClick((PointerEventData)e); }
        }

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (h, e) => h.OnPointerDown((PointerEventData)e); }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (h, e) => h.OnPointerUp((PointerEventData)e); }
        }

        public static EventFunction<ISubmitHandler> submitHandler
        {
            get { return (h, e) => h.OnSubmit(e); }
        }

        /// <summary>Calls the functor on every active and enabled handler of type T on the target; true if any ran.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool handled = false;
            foreach (T handler in target.GetComponents<T>())
            {
                Behaviour b = handler as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                // A throwing handler ends the loop and the exception reaches the caller; Unity's
                // ExecuteEvents catches each handler's exception, logs it with Debug.LogException
                // and goes on.
                functor(handler, eventData);
                handled = true;
            }
            return handled;
        }

        /// <summary>Execute on the target or, failing that, on its nearest parent with a handler of type T; that object, or null.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            }
            return null;
        }
    }
}
