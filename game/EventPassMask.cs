using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//点击按键时,会先点击按键, 屏蔽掉其他区域
public class EventPassMask : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        PassEvent<IPointerDownHandler>(eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PassEvent<IPointerUpHandler>(eventData, ExecuteEvents.pointerUpHandler);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A button handles both click and submit, so submit is sent only when no click handler
        // below took the click.
        if (!PassEvent<IPointerClickHandler>(eventData, ExecuteEvents.pointerClickHandler))
            PassEvent<ISubmitHandler>(eventData, ExecuteEvents.submitHandler);
    }

    public bool PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
        where T : IEventSystemHandler
    {
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);

        GameObject current = data.pointerCurrentRaycast.gameObject;

        // Results come back sorted front to back. The first hit that is not the current target is
        // the one below the mask; the event goes to it or, like a direct click, bubbles up to the
        // nearest parent that handles it. True if one did.
        for (int i = 0; i < results.Count; i++)
        {
            if (current != results[i].gameObject)
            {
                PLog.Debug(" PassEvent {0}", results[i].gameObject.name);
                //RaycastAll后ugui会自己排序，如果你只想响应透下去的第一个ui事件，这里直接return就行。
                return ExecuteEvents.ExecuteHierarchy(results[i].gameObject, data, function) != null;
            }
        }
        return false;
    }
}
