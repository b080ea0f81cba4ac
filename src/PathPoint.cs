using System;
using UnityEngine;

/// <summary>
/// One point of a PathSprite's path. The control points are offsets from position, and a
/// disabled control point counts as zero, which gives a sharp corner on that side.
/// </summary>
[Serializable]
public class PathPoint : ICloneable
{
    public Vector2 position;
    public Vector2 inControlPoint;
    public Vector2 outControlPoint;
    public bool disableInControlPoint;
    public bool disableOutControlPoint;

    public PathPoint()
    {
    }

    public PathPoint(Vector2 pos)
    {
        position = pos;
    }

    public PathPoint(Vector2 pos, Vector2 inCtrl, Vector2 outCtrl)
    {
        position = pos;
        inControlPoint = inCtrl;
        outControlPoint = outCtrl;
    }

    /// <summary>
    /// A copy that can be changed without changing the path this point belongs to.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}
