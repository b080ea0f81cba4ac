using System;
using UnityEngine;
using System.Linq;

public static class _Utils_Boolean {

    /// <summary>
    /// Counts the amount of true boolean values in a boolean array.
    /// </summary>
    /// <param name="bArray">The boolean to count true values of.</param>
    /// <returns>The amount of true boolean counts.</returns>
	public static int TrueCount(this bool[] bArray) {
		return bArray.CountOf(true);
	}

    /// <summary>
    /// Counts the amount of false boolean values in a boolean array.
    /// </summary>
    /// <param name="bArray">The boolean to count false values of.</param>
    /// <returns>The amount of false boolean counts.</returns>
	public static int FalseCount(this bool[] bArray) {
		return bArray.CountOf(false);
	}

    /// <summary>
    /// Counts the amount of identifier boolean values in a boolean array.
    /// </summary>
    /// <param name="bArray">The boolean to count identifier values of.</param>
    /// <param name="identifier">The identifier of the boolean to count.</param>
    /// <returns>The amount of identifier boolean counts.</returns>
    public static int CountOf(this bool[] bArray, bool identifier) {
        // An empty array gives 0, and a null array throws from Linq. TrueCount plus FalseCount
        // always equals the array length.
        return bArray.Where(t => t == identifier).Count();
    }
}
