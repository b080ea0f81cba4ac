/*
 * Holds the sprite renderers that make up a wheel's visuals.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Wheel : MonoBehaviour
{
    public SpriteRenderer sprite;
    public SpriteRenderer hydraulics;
    public SpriteRenderer frontWheelBacking;
    public SpriteRenderer behindWheelBacking;
}
