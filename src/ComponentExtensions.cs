using System;
using System.Collections.Generic;
using UnityEngine;

public static class ComponentExtensions
{
    public static GameObject GetChild(Component root, string name, bool searchRecursively)
    {
        throw new NotImplementedException("issue 4");
    }

    public static T GetObject<T>(Component root, string name, bool searchRecursively)
    {
        throw new NotImplementedException("issue 4");
    }

    public static List<T> GetObjects<T>(Component root, bool searchRecursively)
    {
        throw new NotImplementedException("issue 4");
    }
}
