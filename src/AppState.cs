using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppState
{
    public static object Get(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public static object Get(string key, object defaultValue)
    {
        throw new NotImplementedException("issue 2");
    }

    public static bool Has(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Load()
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Reset()
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Set(string key, object value)
    {
        throw new NotImplementedException("issue 2");
    }

    public static bool SetIfNot(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public static bool SetIfNot(string key, object value)
    {
        throw new NotImplementedException("issue 2");
    }

    public static bool widescreen { get; set; }
}
