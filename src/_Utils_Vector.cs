using UnityEngine;

public static class _Utils_Vector {

    /// <summary>
    /// Multiplies two vectors component by component; for example (2, 3) and (4, 5) give (8, 15).
    /// </summary>
    public static Vector2 Multiply(this Vector2 a, Vector2 b) {
        return new Vector2(a.x * b.x, a.y * b.y);
    }
}
