/*
 * Turns a 2D raycast hit into an immutable SpawnSpot holding the hit point and normal, or into
 * null when nothing was hit.
 */
using System;
using FullInspector;
using UnityEngine;

[Serializable]
public class SpawnSpot : BaseObject
{
    public readonly Vector2 position;
    public readonly Vector2 normal;

    public SpawnSpot(Vector2 pos, Vector2 normal)
    {
        position = pos;
        this.normal = normal;
    }
}

public static class RaycastHit2DExtensions
{
    public static SpawnSpot spawnSpot(this RaycastHit2D hit)
    {
        // A miss shows up as a null collider, and no spot is made for it.
        if (hit.collider == null) return null;

        return new SpawnSpot(hit.point, hit.normal);
    }
}
