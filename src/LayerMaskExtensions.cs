/*
 * Tests whether a layer number, or a GameObject's layer, has its bit set in a mask; for example,
 * layer 3 checks the bit with value 8.
 */
using UnityEngine;

public static class LayerMaskExtensions
{
    public static bool IsInLayerMask(this LayerMask mask, int layer)
    {
        return (mask.value & (1 << layer)) != 0;
    }

    public static bool IsInLayerMask(this LayerMask mask, GameObject obj)
    {
        return (mask.value & (1 << obj.layer)) != 0;
    }
}
