/*
 * Freeze status for a tower; Init must run first to cache the Tower on the same object. OnAdd
 * plays the ice effect for ICE_FREEZE_TIME and raises TowerIceActive with true; OnRemove raises it
 * with false and, for a first-floor tower, restores the tower base to full health.
 */
using UnityEngine;

public class IceFreezeState : MonoBehaviour
{
    Tower m_Tower = null;

    public void Init()
    {
        m_Tower = this.gameObject.GetComponent<Tower>();
    }

    public void OnAdd()
    {
        VFXPool.GetObjectPool("TowerIce", vfxPool =>
        {
            if (vfxPool != null)
            {
                // The effect is parented to this transform at its origin and rotated by (-90, 0,
                // 180).
                vfxPool.Trigger(Vector3.zero, 0, ProjectDefine.ICE_FREEZE_TIME, false, new Vector3(-90, 0, 180), transform, m_Tower.TowerBaseGroundObj);
            }
            else
            {
                PLog.Error(gameObject, "获取TowerIce.prefab冰冻效果 资源失败");
            }
        });
        PLog.Debug(gameObject, "OnAdd " + GetType());
        EventDispatcher.TriggerEvent(TowerEvent.TowerIceActive, m_Tower, true);
    }

    public void OnRemove()
    {
        PLog.Debug(gameObject, "OnRemove " + GetType());
        EventDispatcher.TriggerEvent(TowerEvent.TowerIceActive, m_Tower, false);

        if (m_Tower != null && m_Tower.IsFirstFloor())
        {
            m_Tower.TowerBase.GetComponent<Damageable>().FullHealth();
        }
    }
}
