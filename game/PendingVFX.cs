/*
 * Holds the data for a delayed visual effect, ordered by startAt so that sorting puts the earliest
 * start first.
 */
using UnityEngine;
using System;

struct PendingVFX : IComparable<PendingVFX>
{
    public Vector3 position;
    public float lifetime;
    public float startAt;
    public bool flip;
    public Vector3 rotation;
    public Transform parent;
    public GameObject ground;

    public int CompareTo(PendingVFX other)
    {
        return startAt.CompareTo(other.startAt);
    }
}
