using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lookups below a component's GameObject, which itself is never included: its direct children
/// only, or with searchRecursively every descendant, depth first, inactive ones too.
/// </summary>
public static class ComponentExtensions
{
    public static GameObject GetChild(Component root, string name, bool searchRecursively)
    {
        foreach (Transform child in Children(root.transform, searchRecursively))
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// The first T on a child with that name, or on any child when name is empty; a child with the
    /// name but without a T does not stop the search.
    /// </summary>
    public static T GetObject<T>(Component root, string name, bool searchRecursively)
    {
        foreach (Transform child in Children(root.transform, searchRecursively))
        {
            if (name == string.Empty || child.name == name)
            {
                T component = child.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
        }
        return default(T);
    }

    public static List<T> GetObjects<T>(Component root, bool searchRecursively)
    {
        List<T> objects = new List<T>();
        foreach (Transform child in Children(root.transform, searchRecursively))
        {
            objects.AddRange(child.GetComponents<T>());
        }
        return objects;
    }

    private static IEnumerable<Transform> Children(Transform parent, bool searchRecursively)
    {
        foreach (Transform child in parent)
        {
            yield return child;
            if (searchRecursively)
            {
                foreach (Transform grandChild in Children(child, true))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
