/*
 * Holds a spawn's start and end points, hit points keyed by int and a grounded flag; subclasses
 * override namename and color.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

public class ReusableSpawn : BaseBehavior
{
    public Vector2 start;
    public Vector2 end;
    public Dictionary<int, SpawnSpot> hitPoints;
    public bool grounded;

    public virtual string namename()
    {
        return "Override plx";
    }

    public virtual Color color()
    {
        return Color.red;
    }
}
