/*
 * Gives a signed angle in degrees: Vector2.Angle's unsigned value, negated when the cross
 * product's z is negative, meaning b is clockwise from a.
 */
using UnityEngine;
using Random = System.Random;

public class MathUtils : MonoBehaviour {
    public static float Vector2RealAngle (Vector2 a, Vector2 b)
    {
        float angle = Vector2.Angle(a, b);

        if(Vector3.Cross(a, b).z < 0)
            angle = -angle;

        return angle;
    }
}
