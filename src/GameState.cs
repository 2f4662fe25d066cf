using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Key/value state of the current profile's game (flags of the rooms, found tools). The values
/// belong to the current profile and are saved with it.
/// </summary>
public static class GameState
{
    private static OrderedDictionary<string, object> s_values = new OrderedDictionary<string, object>();

    /// <summary>Makes the given profile's values the game state (Profiles.ApplyCurrent).</summary>
    internal static void Use(OrderedDictionary<string, object> values)
    {
        s_values = values;
    }

    public static object Get(string key)
    {
        return Get(key, null);
    }

    public static object Get(string key, object defaultValue)
    {
        object value;
        return s_values.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>A copy of all values in the order they were first set.</summary>
    public static Dictionary<string, object> GetAll()
    {
        return new Dictionary<string, object>(s_values);
    }

    public static bool Has(string key)
    {
        return s_values.ContainsKey(key);
    }

    public static void Remove(string key)
    {
        s_values.Remove(key);
    }

    public static void Reset()
    {
        s_values.Clear();
    }

    public static void Set(string key)
    {
        Set(key, true);
    }

    public static void Set(string key, object value)
    {
        s_values[key] = value;
    }

    /// <summary>Sets the value only when the key is absent; true when it was set now.</summary>
    public static bool SetIfNot(string key, object value)
    {
        if ( Has(key) ) return false;
        Set(key, value);
        return true;
    }
}
