/*
 * Pool entry for one arrow instance: on creation it readies the Arrow and links it back to this
 * entry, on wake-up it places the arrow at the given position before activating it, and on sleep
 * it clears the arrow's state before deactivating it.
 */
using UnityEngine;

public class ArrowObject : PoolObject<ArrowPool, ArrowObject, Vector2>
{
    public Transform transform;
    [HideInInspector]
    public Arrow m_Arrow;

    public SpriteRenderer spriteRenderer;
	
    protected override void SetReferences()
    {
        transform = instance.transform;
        m_Arrow = instance.GetComponent<Arrow>();
        m_Arrow.Init(objectPool.Name);
        m_Arrow.m_ArrowPoolObject = this;
        spriteRenderer = instance.GetComponent<SpriteRenderer>();

        // Replaces the Camera.main reference set in Arrow.Init with the first Camera object found.
        m_Arrow.mainCamera = Object.FindObjectOfType<Camera>();
    }

    public override void WakeUp(Vector2 info)
    {
        // Must come before m_Arrow.WakeUp, which reads this position as the curve's start point.
        instance.transform.position = info;
        m_Arrow.WakeUp();
        Debug.LogFormat("Arrow WakeUp:{0}, x:{1},y{2}", instance.GetHashCode(), info.x, info.y);
        instance.SetActive(true);
    }
    
    public override void Sleep()
    {
        m_Arrow.Sleep();
        instance.SetActive(false);
    }
}
