/*
 * A serializable record of unlocked car parts per type, with upgrade levels, plus a new-part flag
 * per type. Its static helpers read UserData.Unlocked, change the object, and write it back
 * through the same property. RandomLockedPart picks a reward part. It prefers locked parts on a
 * tutorial step, or by chance through a counter that grows whenever a duplicate is drawn. Paint
 * and Decoration entries come from the Parts catalogs, not from the unlocked data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Unlocked
{
    public Dictionary<PartType, List<UnlockedPart>> parts;
    public Dictionary<PartType, bool> newPartNotification;

    public Unlocked()
    {
        // A new record starts with the race back, middle and front parts and the classic wheel.
        parts = new Dictionary<PartType, List<UnlockedPart>>
        {
            [PartType.Back] = new List<UnlockedPart> {new UnlockedPart(Parts.Back.Race.id)},
            [PartType.Middle] = new List<UnlockedPart> {new UnlockedPart(Parts.Middle.Race.id)},
            [PartType.Front] = new List<UnlockedPart> {new UnlockedPart(Parts.Front.Race.id)},
            [PartType.Wheel] = new List<UnlockedPart> {new UnlockedPart(Parts.Wheel.ClassicWheel.id)}
        };

        newPartNotification = new Dictionary<PartType, bool>();
    }


    public static void UnlockPart(PartPathData part)
    {
        var unlocked = UserData.Unlocked;
        var allParts = unlocked.parts;

        // The list for a type is created when its first part is unlocked.
        if (!allParts.ContainsKey(part.type)) allParts[part.type] = new List<UnlockedPart>();

        // An id already present is ignored, so the new-part flag is set only for truly new parts.
        if (allParts[part.type].All(e => e.id != part.id))
        {
            allParts[part.type].Add(new UnlockedPart(part.id));
            unlocked.newPartNotification[part.type] = true;
        }

        UserData.Unlocked = unlocked;
    }

    public static void UpgradePart(UnlockedPartData part)
    {
        var unlocked = UserData.Unlocked;
        var allParts = unlocked.parts;

        // The part must already be unlocked. First throws if its id is missing, and the dictionary
        // lookup throws if its type is missing.
        var unlockedPart = allParts[part.partData.type].First(e => e.id == part.partData.id);
        ++unlockedPart.upgradeLevel;

        UserData.Unlocked = unlocked;
    }

    public static void ReadPartNotification(PartType type)
    {
        var unlocked = UserData.Unlocked;

        unlocked.newPartNotification[type] = false;

        UserData.Unlocked = unlocked;
    }

    public static PartPathData RandomLockedPart(out bool alreadyUnlocked)
    {
        var allParts = UserData.Unlocked.parts;

        // Candidate types are every catalog type except Decoration and Paint.
        var list = Parts.collection.Keys.ToList();
        list.Remove(PartType.Decoration);
        list.Remove(PartType.Paint);
        // When true, only parts not yet unlocked are drawn.
        var firstShip = UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Ship2;

        // Range(0, c + 1) returns 0 to c, so the chance of a guaranteed new part is c/(c + 1). For
        // example, a counter of 3 gives 3/4, after which the counter resets to 0.
        if (UserData.DoubleUnlockedCounter > 0 && UnityEngine.Random.Range(0, UserData.DoubleUnlockedCounter + 1) > 0)
        {
            firstShip = true;
            UserData.DoubleUnlockedCounter = 0;
        }

        PartPathData part = null;
        while (part == null)
        {
            // Every type has been dropped because nothing is left to unlock, so the draw falls
            // back to any part of any type.
            if (list.Count == 0)
            {
                firstShip = false;
                list = Parts.collection.Keys.ToList();
                list.Remove(PartType.Decoration);
                list.Remove(PartType.Paint);
            }

            var part_type = list[UnityEngine.Random.Range(0, list.Count())];
            var all_list = Parts.collection[part_type].ToList();

            if (firstShip)
            {
                // Removes every id already unlocked for this type.
                if (allParts.ContainsKey(part_type)) foreach (var alreadyUnlockedPart in allParts[part_type]) all_list.RemoveAll(e => e.id == alreadyUnlockedPart.id);

                // A type with nothing left to unlock is dropped, which lets the loop end.
                if (!all_list.Any()) list.Remove(part_type);
                else part = all_list[UnityEngine.Random.Range(0, all_list.Count())];
            }
            else
            {
                part = all_list[UnityEngine.Random.Range(0, all_list.Count())];
            }
        }

        if (allParts.ContainsKey(part.type) && allParts[part.type].Any(e => e.id == part.id))
        {
            // Each duplicate adds 3 to the counter. From zero, the next draw then has a 3/4 chance
            // of a new part.
            UserData.DoubleUnlockedCounter = UserData.DoubleUnlockedCounter + 3;
            alreadyUnlocked = true;
        }
        else
        {
            alreadyUnlocked = false;
        }

        return part;
    }

    public static UnlockedPartData[] UnlockedPartsForType(PartType type)
    {
        var list = new List<UnlockedPartData>();

        if (type == PartType.Paint)
        {
            // All paints are listed, each with no unlocked entry.
            foreach (var p in Parts.Paint.All) list.Add(new UnlockedPartData(null, p));
        }
        else
        {
            var allParts = UserData.Unlocked.parts;
            if (!allParts.ContainsKey(type)) return list.ToArray();

            var unlockedParts = allParts[type];
            // Results follow catalog order, and only parts that have an unlocked entry are
            // included.
            foreach (var p in Parts.collectionEverything[type])
            {
                var data = p;
                var matchingParts = unlockedParts.Where(a => a.id == data.id);
                var unlockedPart = matchingParts.FirstOrDefault();
                if (unlockedPart != null) list.Add(new UnlockedPartData(unlockedPart, p));
            }
        }

        return list.ToArray();
    }

    public static UnlockedPartData UnlockedPartForId(PartType type, string id)
    {
        if (type == PartType.Paint)
        {
            var p = Parts.Paint.All.First(e => e.id == id);
            return new UnlockedPartData(null, p);
        }
        else if (type == PartType.Decoration)
        {
            var p = Parts.Decoration.All.First(e => e.id == id);
            return new UnlockedPartData(null, p);
        }
        else
        {
            var allParts = UserData.Unlocked.parts;
            // A part that isn't unlocked still returns its catalog data, with a null unlocked
            // entry. An id missing from the catalog makes First throw.
            var unlockedParts = allParts.ContainsKey(type) ? allParts[type] : new List<UnlockedPart>();
            var upart = unlockedParts.FirstOrDefault(e => e.id == id);
            var partData = Parts.collectionEverything[type].First(e => e.id == id);
            return new UnlockedPartData(upart, partData);
        }
    }

    public static void UnlockEverything()
    {
        var list = Parts.collection.Keys.ToList();
        list.Remove(PartType.Decoration);
        list.Remove(PartType.Paint);

        // Each part goes through UnlockPart, so every new part reads and writes UserData once and
        // raises its type's notification.
        foreach (var part_type in list)
        foreach (var pp in Parts.collectionEverything[part_type])
            UnlockPart(pp);
    }
}
