using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Random helpers on System.Random, so a seeded generator gives the same track and AI choices
/// on every run.
/// </summary>
public static class RandomExtensions
{
    /// <summary>
    /// A float between min and max; min may be the larger one, e.g. (-12, -16) gives -12 to -16.
    /// </summary>
    public static float NextFloat(this Random random, float min, float max)
    {
        return min + (float)random.NextDouble() * (max - min);
    }

    /// <summary>
    /// True with the given chance: 0.3 is true about three times in ten.
    /// </summary>
    public static bool IsTrueWithProbability(this Random random, double probability)
    {
        return random.NextDouble() < probability;
    }

    /// <summary>
    /// Throws a die with the given number of sides and returns 1 to sides.
    /// </summary>
    public static int ThrowDice(this Random random, int sides)
    {
        return random.Next(1, sides + 1);
    }

    /// <summary>
    /// Picks one element with a chance of its weight out of the total. Returns default(T) when
    /// there is nothing to pick.
    /// </summary>
    public static T RandomElementByWeight<T>(this IEnumerable<T> sequence, Random random, Func<T, int> weightSelector)
    {
        var elements = sequence.ToList();
        var totalWeight = elements.Sum(weightSelector);
        var chosenWeight = random.Next(0, totalWeight);

        var iteratingWeight = 0;
        foreach (var element in elements)
        {
            iteratingWeight += weightSelector(element);
            if (iteratingWeight > chosenWeight)
            {
                return element;
            }
        }

        return default(T);
    }
}
