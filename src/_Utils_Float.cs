using System;
using UnityEngine;
 
public static class _Utils_Float {

	/// <summary>
	/// Checks if a float is positive.
	/// </summary>
	/// <param name="f">The value to check if positive.</param>
	/// <returns>If the given value is positive.</returns>
	public static bool isPositive (this float f) {
		// Zero is neither positive nor negative under these checks, and NaN fails both.
		return f > 0;
	}

	/// <summary>
	/// Checks if a float is negative.
	/// </summary>
	/// <param name="f">The value to check if negative.</param>
	/// <returns>If the given value is negative.</returns>
	public static bool isNegative (this float f) {
		return f < 0;
	}

    /// <summary>
    /// Makes the given negative value positive.
    /// </summary>
    /// <param name="f">The negative float to convert.</param>
    /// <returns>The positive value.</returns>
    /// <exception cref="System.Exception">Thrown when the given float is positive.</exception>
    public static float ToPositive(this float f) {
        // Zero and negative values pass this check, so ToPositive(0) returns 0. For example, -2.5
        // becomes 2.5.
        if (isPositive(f)) {
            throw new Exception("The given float was already positive!", new ArgumentException());
        }
        return Mathf.Abs(f);
    }

    /// <summary>
    /// Makes the given positive value negative.
    /// </summary>
    /// <param name="f">The positive float to convert.</param>
    /// <returns>The negative value.</returns>
    /// <exception cref="System.Exception">Thrown when the given float is negative.</exception>
    public static float ToNegative(this float f) {
        // Zero passes this check, and -Mathf.Abs(0) gives negative zero, which compares equal to
        // 0.
        if (isNegative(f)) {
            throw new Exception("The given float was already negative!", new ArgumentException());
        }
        return -Mathf.Abs(f);
    }

    public static float Abs(this float f) {
        return Mathf.Abs(f);
    }

    public static float Clamp(this float f, float min, float max) {
        return Mathf.Clamp(f, min, max);
    }

    public static float Floor(this float f) {
        return Mathf.Floor(f);
    }

    public static int FloorToInt(this float f) {
        return Mathf.FloorToInt (f);
    }

    /// <summary>
    /// Returns true if the two floats are at most threshold away from each other.
    /// </summary>
    /// <param name="a">The first float.</param>
    /// <param name="b">The second float</param>
    /// <param name="threshold">The maximum difference thought of approximate</param>
    /// <returns>If the given values are approximate to threshold.</returns>
    public static bool FastApproximately(this float a, float b, float threshold) {
        // This takes the absolute difference inline and compares it inclusively. For example, 1.0
        // and 1.25 with threshold 0.25 give true. Any NaN gives false.
        return ((a - b < 0) ? ((a - b) * -1) : (a - b)) <= threshold;
    }
}
