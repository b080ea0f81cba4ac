/*
 * Decides which T to place next as the track advances in x. Each entry's priority grows with the
 * distance covered since the last call while a cooldown shrinks by the same amount; during
 * cooldown, or when no entry is eligible, PickEntry returns default(T). Otherwise it takes a
 * guaranteed entry before a high-priority one, or a priority-weighted random one, resets it and
 * raises OnPickEvent. HandledEntry starts the next cooldown, and serialization stores the seed and
 * random index with the other state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

[Serializable]
public class PriorityPool<T> : ISerializable where T : struct
{
    readonly List<PriorityPoolEntry<T>> _entries;
    ObscuredInt _lastX;
    ObscuredInt _cooldownCounter;
    Rondom _random;
    ObscuredInt _seed;

    //Should this pool use the priority of the item versus all others if the most important item fails the drawing?
    public ObscuredBool usePriorityAsRandomWeights = false;

    public PriorityPool(List<PriorityPoolEntry<T>> entries, int seed)
    {
        
        _seed = seed;
        _entries = entries;
        _random = new Rondom(new System.Random(_seed));
    }

    public PriorityPool()
    {
    }

    public List<PriorityPoolEntry<T>> entries
    {
        get { return _entries; }
    }

    public ObscuredInt lastX
    {
        get { return _lastX; }
    }

    public ObscuredInt cooldownCounter
    {
        get { return _cooldownCounter; }
    }

    // Deserialization constructor.
    PriorityPool(SerializationInfo info, StreamingContext context)
    {
        _entries = (List<PriorityPoolEntry<T>>)info.GetValue("entries", typeof(List<PriorityPoolEntry<T>>));
        _cooldownCounter = (int)info.GetValue("cooldownCounter", typeof(int)); ;
        _lastX = (int)info.GetValue("lastX", typeof(int));
        _seed = (int)info.GetValue("seed", typeof(int));
        usePriorityAsRandomWeights = (bool)info.GetValue("usePriorityAsRandomWeights", typeof(bool));

        // Rebuilt from the saved seed, then cycled by the randomIndex that GetObjectData writes.
        _random = new Rondom(new System.Random(_seed));
        var randomIndex = (int)info.GetValue("randomIndex", typeof(int));
        _random.Cycle(randomIndex);
    }

    public delegate void OnPick(T value, int currentX);

    public event OnPick OnPickEvent;

    public T PickEntry(int currentX, T? supported = null)
    {
        //Calculate priorities
        foreach (var entry in _entries)
        {
            // E.g. lastX 100 and currentX 130 raise every priority by 30 and cut the cooldown by
            // 30.
            entry.priority += currentX - (int)_lastX;
        }
        _cooldownCounter -= currentX - (int)_lastX;
        _lastX = currentX;

        //If we are in cooldown period, return none
        if (_cooldownCounter > 0)
            return default(T);

        //Remove illegal or overpicked
        var available = _entries.Where(entry => entry.priority >= 0 && (entry.remaining == -1 || entry.remaining > 0));

        // Eligible entries have non-negative priority and remaining either -1, meaning unlimited,
        // or above zero.
        if (available.Count() == 0)
            return default(T);

        //Remove elements not supported by track type
        var supportedAvailable = available;
        if (supported != null)
        {
            // supported is treated as flags: an entry stays if any of its bits is set in it.
            supportedAvailable = available.Where(entry => ((T)supported).IsFlagSet(entry.enumValue));
        }

        if (supportedAvailable.Count() == 0)
            return default(T);
        
        PriorityPoolEntry<T> picked;

        if (usePriorityAsRandomWeights)
        {
            picked = _random.RandomElementByWeight(supportedAvailable, e =>
            e.priority);
        }
        else
        {
            // true sorts before false in descending order, so guaranteed entries win over
            // priority.
            picked = supportedAvailable.OrderByDescending(e => e.guaranteed).ThenByDescending(e => e.priority).First();
        }

        picked.Reset();
        if (OnPickEvent != null)
            OnPickEvent(picked.enumValue, currentX);
        return picked.enumValue;
    }

    public void HandledEntry(int endOfInteractiveX)
    {
        var recoveryTime = _random.Range(20, 30);
        // E.g. lastX 200, end 230 and recovery 25 give 55, so PickEntry returns default until
        // currentX reaches 255.
        _cooldownCounter = endOfInteractiveX - _lastX + recoveryTime;
    }

    // Serialization function.
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("entries", this.entries);
        info.AddValue("cooldownCounter", this.cooldownCounter);
        info.AddValue("randomIndex", this._random.randomIndex);
        info.AddValue("lastX", this.lastX);
        info.AddValue("seed", this._seed);
        info.AddValue("usePriorityAsRandomWeights", this.usePriorityAsRandomWeights);
    }
}
