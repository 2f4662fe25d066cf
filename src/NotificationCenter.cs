/*
 * Keeps handlers in a static dictionary, one list for each notification name, created on the first
 * AddObserver for that name. Removal works only by whole name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named notifications: observers kept under a notification name until they are removed.
/// </summary>
public static class NotificationCenter
{
    private static Dictionary<string, List<Action<object>>> s_observers = new Dictionary<string, List<Action<object>>>();

    public static void AddObserver(string notificationName, Action<object> handler)
    {
        List<Action<object>> handlers;
        if (!s_observers.TryGetValue(notificationName, out handlers))
        {
            handlers = new List<Action<object>>();
            s_observers[notificationName] = handlers;
        }
        // A handler added twice is kept twice.
        handlers.Add(handler);
    }

    public static void RemoveAllObserversByNotifiName(string notificationName)
    {
        // Removing an unknown name does nothing.
        s_observers.Remove(notificationName);
    }
}
