/*
 * Wraps a System.Random and counts the indexed draws in an ObscuredInt. Range and
 * RandomElementByWeight each add one to randomIndex, and Cycle(n) spends n draws.
 * RangeNoIndexKnowWhatYouAreDoing draws without counting.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Rondom
{
    private readonly System.Random random;

    private ObscuredInt _randomIndex;

    public ObscuredInt randomIndex
    {
        get { return _randomIndex; }
    }

    public Rondom(System.Random random)
    {
        this.random = random;
        _randomIndex = 0;
    }

    public void Cycle(int indexes)
    {
        for (int i = 0; i < indexes; i++)
        {
            Range(0, 1);
        }
    }

    public int Range(int min, int max)
    {
        // The result is in the half-open range [min, max). For example, Range(2,5) with a draw of
        // 0.7 gives 2+floor(2.1)=4.
        var value = min + Mathf.FloorToInt((max - min) * (float) this.random.NextDouble());
        _randomIndex++;
        return value;
    }
    
    public int RangeNoIndexKnowWhatYouAreDoing(int min, int max)
    {
        return min + Mathf.FloorToInt((max - min) * (float) this.random.NextDouble());
    }

    public T RandomElementByWeight<T>(IEnumerable<T> sequence, System.Func<T, int> weightSelector)
    {
        var sum = sequence.Sum(weightSelector);
        var randomFloat = (float) random.NextDouble();
        // With weights 1 and 3 the sum is 4. A draw of 0.5 gives 2, the running total reaches 1
        // and then 4, and 4>2 picks the second item.
        var chosenWeight = Mathf.FloorToInt(randomFloat * sum);
        
        _randomIndex++;
        
        var iteratingWeight = 0;
        // The sequence is enumerated again here after Sum, so it must give the same items and
        // weights both times.
        foreach (var weightedItem in sequence.Select(weightedItem =>
            new
            {
                Value = weightedItem,
                Weight = weightSelector(weightedItem)
            }))
        {
            iteratingWeight += weightedItem.Weight;
            if(iteratingWeight > chosenWeight)
            {
                return weightedItem.Value;
            }
        }

        // should only happen when there are no entries
        return default(T);
    }
}
