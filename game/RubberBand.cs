/*
 * After a TimerHeap delay of 2000 units, shows a pooled teleporter effect beside the band. Any
 * object in the band's trigger is broadcast as RubberEvent.Contact with that object's hash code.
 * OnDestroy removes the timer so the effect is not requested for a destroyed band.
 */
using UnityEngine;

public class RubberBand : MonoBehaviour
{
    private uint m_TimerID;

    private void Awake()
    {
        m_TimerID = TimerHeap.AddTimer(2000, 0, () =>
        {
            ShowTeleporter();
        });
    }

    private void OnDestroy()
    {
        TimerHeap.DelTimer(m_TimerID);
    }

    private void ShowTeleporter()
    {
        VFXPool.GetObjectPool("teleporter_small", (vfx) =>
        {
            if (vfx != null)
            {
                Vector3 vPos = Vector3.down * 0.3f;
                // The effect sits 0.3 below and 0.5 toward the parent's x position, so a band to
                // the right of its parent gets it on its left. A parent transform is required.
                if (transform.position.x > transform.parent.position.x)
                {
                    vPos += Vector3.left * 0.5f;
                }
                else
                {
                    vPos += Vector3.right * 0.5f;
                }

                vfx.Trigger(vPos, 0, int.MaxValue, false, new Vector3(30, 0, 0), transform, transform.parent.gameObject);
            }
            else
            {
                PLog.Error(gameObject, "获取teleporter_small效果 资源失败");
            }
        }, 1);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        EventDispatcher.TriggerEvent<int>(RubberEvent.Contact, collision.gameObject.GetHashCode());
    }

    /// <summary>
    /// Stay fires too, so listeners get the event on every physics step while an object overlaps,
    /// not just on entry.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        EventDispatcher.TriggerEvent<int>(RubberEvent.Contact, collision.gameObject.GetHashCode());
    }
}
