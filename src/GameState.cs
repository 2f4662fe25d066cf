using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameState
{
    public static object Get(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public static object Get(string key, object defaultValue)
    {
        throw new NotImplementedException("issue 2");
    }

    public static Dictionary<string, object> GetAll()
    {
        throw new NotImplementedException("issue 2");
    }

    public static bool Has(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Remove(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Reset()
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Set(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Set(string key, object value)
    {
        throw new NotImplementedException("issue 2");
    }

    public static bool SetIfNot(string key, object value)
    {
        throw new NotImplementedException("issue 2");
    }
}
