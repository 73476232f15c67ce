/*
 * Tests whether a GameObject's layer bit is set in the mask.
 */
using UnityEngine;

public static class LayerMaskExtensions
{
    public static bool Contains(this LayerMask layers, GameObject gameObject)
    {
        return (layers.value & 1 << gameObject.layer) != 0;
    }
}
