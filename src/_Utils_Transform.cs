using UnityEngine;

public static class _Utils_Transform {
    /// <summary>
    /// Sets the specific axis of a transforms position.
    /// </summary>
    /// <param name="t">The transform.</param>
    /// <param name="f">The value to set.</param>
    /// <param name="a">The axes to update.</param>
    public static void SetAxis(this Transform t, float f, params Axis[] a) {
        // Each listed axis is set to the same value f in world-space position, and an empty list
        // leaves the transform unchanged. For example, SetAxis(5, Axis.x, Axis.z) moves to x=5 and
        // z=5 and keeps y.
        foreach (Axis ax in a) {
            Vector3 position = t.position;
            switch (ax) {
                case Axis.x:
                    position.x = f;
                    break;
                case Axis.y:
                    position.y = f;
                    break;
                case Axis.z:
                    position.z = f;
                    break;
            }
            // Position is re-read and written back once per axis, so every assignment goes through
            // the Transform.
            t.position = position;
        }
    }

    /// <summary>
    /// This is the world-space direction opposite to up, and it follows the transform's rotation.
    /// </summary>
    public static Vector3 down (this Transform t) {
        return -t.up;
    }

    public static Vector3 left (this Transform t) {
        return -t.right;
    }

    public static RectTransform rectTransform (this Component c) {
        return c.transform as RectTransform;
    }
}
