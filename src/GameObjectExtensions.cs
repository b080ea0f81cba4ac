/*
 * Extension methods that search a GameObject's hierarchy for components or tagged objects, and
 * that set single position coordinates. The tag searches recurse depth-first, checking each
 * child's descendants before the child itself. The setters return the object so calls can be
 * chained.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectExtensions
{
    public static T[] FindComponents<T>(this GameObject parent) where T : Component
    {
        var result = new List<T>();

        var components = parent.GetComponents<T>();
        result.AddRange(components);

        // GetComponentsInChildren includes the object itself, whose components are already in.
        var componentsInChildren = parent.GetComponentsInChildren<T>();
        result.AddRange(componentsInChildren.Where(c => c.gameObject != parent));

        return result.ToArray();
    }

    public static GameObject FindGameObjectInChildWithTag(this GameObject parent, string tag)
    {
        foreach (Transform child in parent.transform)
        {
            // Descendants are checked first. So if child A and its child B both carry the tag, B
            // is returned.
            var go = child.gameObject.FindGameObjectInChildWithTag(tag);
            if (go != null) return go.gameObject;
            if (child.CompareTag(tag)) return child.gameObject;
        }

        return null;
    }

    public static T FindComponentInChildWithTag<T>(this GameObject parent, string tag) where T : Component
    {
        foreach (Transform child in parent.transform)
        {
            var component = child.gameObject.FindComponentInChildWithTag<T>(tag);
            if (component != null) return component;
            // The first tagged child ends the search, even if GetComponent finds no T on it.
            if (child.CompareTag(tag)) return child.GetComponent<T>();
        }

        return null;
    }

    public static T[] FindComponentsInChildrenWithTag<T>(this GameObject parent, string tag) where T : Component
    {
        var list = new List<T>();

        foreach (Transform child in parent.transform)
        {
            // Descendants are listed before their tagged ancestor.
            list.AddRange(child.gameObject.FindComponentsInChildrenWithTag<T>(tag));
            if (child.CompareTag(tag)) list.Add(child.GetComponent<T>());
        }

        return list.ToArray();
    }

    public static GameObject SetX(this GameObject go, float x)
    {
        // Position is a struct copy, so it is changed locally and then assigned back.
        var vector = go.transform.position;
        vector.x = x;
        go.transform.position = vector;
        return go;
    }

    public static GameObject SetY(this GameObject go, float y)
    {
        var vector = go.transform.position;
        vector.y = y;
        go.transform.position = vector;
        return go;
    }

    public static GameObject SetZ(this GameObject go, float z)
    {
        var vector = go.transform.position;
        vector.z = z;
        go.transform.position = vector;
        return go;
    }

    public static GameObject SetPosition(this GameObject go, float x, float y)
    {
        // Z is left unchanged.
        var vector = go.transform.position;
        vector.x = x;
        vector.y = y;
        go.transform.position = vector;
        return go;
    }
}
