/*
 * Floors each component into an IntVector2, so (-0.5, 1.7) becomes (-1, 1).
 */
using UnityEngine;

public static class VectorExtensions
{
    public static IntVector2 intVector(
        this Vector2 vector)
    {
        return new IntVector2(Mathf.FloorToInt(vector.x), Mathf.FloorToInt(vector.y));
    }
}
