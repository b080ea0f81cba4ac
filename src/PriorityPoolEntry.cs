/*
 * Serializable pool entry for a struct value such as an enum. It holds a current priority, the
 * desired average distance between picks, an optional count of picks left and a guaranteed flag.
 * Priority and remaining change over the entry's life, and ISerializable round-trips all five
 * values under fixed keys.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class PriorityPoolEntry<T> : ISerializable where T : struct
{
    public readonly T enumValue;
    public int priority;
    public readonly int averageDesiredDistance;
    public readonly bool guaranteed;
    /// <summary>
    /// -1 by default; Reset decrements only positive counts, so -1 and 0 stay as they are.
    /// </summary>
    public int remaining = -1;

    public PriorityPoolEntry(T enumValue, int averageDesiredDistance)
    {
        this.enumValue = enumValue;
        this.averageDesiredDistance = averageDesiredDistance;
        Reset();
    }
    /// <summary>
    /// Unlike the two-argument form, this constructor and the next skip Reset and keep the given
    /// starting priority.
    /// </summary>
    public PriorityPoolEntry(T enumValue, int averageDesiredDistance, int initialPriority)
    {
        this.enumValue = enumValue;
        this.averageDesiredDistance = averageDesiredDistance;
        this.priority = initialPriority;
    }
    public PriorityPoolEntry(T enumValue, int averageDesiredDistance, int initialPriority, int remaining, bool guaranteed = false)
    {
        this.enumValue = enumValue;
        this.averageDesiredDistance = averageDesiredDistance;
        this.priority = initialPriority;
        this.remaining = remaining;
        this.guaranteed = guaranteed;
    }

    public PriorityPoolEntry() { }

    PriorityPoolEntry(SerializationInfo info, StreamingContext context)
    {
        // The enum value is read back through an int.
        enumValue = (T)info.GetValue("enum", typeof(int));
        averageDesiredDistance = (int)info.GetValue("averageDesiredDistance", typeof(int));
        priority = (int)info.GetValue("priority", typeof(int));
        remaining = (int)info.GetValue("remaining", typeof(int));
        guaranteed = (bool)info.GetValue("guaranteed", typeof(bool));
    }

    public void Reset()
    {
        if (remaining > 0)
        {
            remaining--;
        }
        // Priority restarts at minus the desired distance; for example, a distance of 600 gives
        // -600.
        priority = -averageDesiredDistance;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("enum", enumValue);
        info.AddValue("averageDesiredDistance", averageDesiredDistance);
        info.AddValue("priority", priority);
        info.AddValue("remaining", remaining);
        info.AddValue("guaranteed", guaranteed);
    }
}
