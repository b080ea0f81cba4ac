using System.Collections.Generic;
using UnityEngine;

public static class _Utils_Array {

    /// <summary>
    /// Converts a array to a list.
    /// </summary>
    /// <typeparam name="T">The type of the array to convert.</typeparam>
    /// <returns>The converted list.</returns>
    public static List<T> ToList<T> (this T[] array) {
        // Elements are added in array order, and an empty array gives an empty list.
        List<T> list = new List<T> ();
        foreach(T t in array) {
            list.Add(t);
        }        
        return list;
    }

    /// <summary>
    /// Adds an object to this array.
    /// </summary>
    /// <typeparam name="T">The type of the array and the object to add.</typeparam>
    /// <param name="obj">The object to add.</param>
    /// <returns>A new array with the object at its end; the caller keeps it in place of the old one.</returns>
    public static T[] Add<T>(this T[] array, T obj) {
        List<T> list = array.ToList();
        list.Add(obj);
        return list.ToArray();
    }
}
