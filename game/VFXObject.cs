/*
 * Wraps a pooled particle effect instance. WakeUp activates it and plays every cached particle
 * system, Sleep stops them and deactivates it, and Pause and UnPause act on the same array.
 * CompareTo orders effects by expires, earliest first.
 */
using System;
using UnityEngine;

/// <summary>
/// 视觉特效预制体结构中，根应该是一个空物体
/// </summary>
public class VFXObject : PoolObject<VFXPool, VFXObject, Vector2>, IComparable<VFXObject>
{
    public float expires;
    public Transform transform;
    public Transform parent;
    public Vector3 m_Position;
    public ParticleSystem[] particleSystems;
    protected override void SetReferences()
    {
        transform = instance.transform;
        // Collected only once, so systems added later are not tracked, and inactive children are
        // skipped because includeInactive defaults to false.
        particleSystems = instance.GetComponentsInChildren<ParticleSystem>();
    }

    public void UpdateSortingLayer(GameObject ground)
    {
        UnityUtil.UpdateParticleSortingLayer(particleSystems, ground);
    }
    public override void WakeUp()
    {
        instance.SetActive(true);
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].Play();
        }
    }
    public override void Sleep()
    {
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].Stop();
        }
        instance.SetActive(false);
    }
    public void Pause()
    {
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].Pause();
        }
    }
    public void UnPause()
    {
        // Resuming uses Play, the same call WakeUp uses, which continues systems that were paused.
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].Play();
        }
    }
    public void SetPosition(Vector3 position)
    {
        // Sets localPosition, so the value is relative to the transform's parent.
        transform.localPosition = position;
    }


    public int CompareTo(VFXObject other)
    {
        return expires.CompareTo(other.expires);
    }
}
