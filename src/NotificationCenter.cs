using System;
using System.Collections.Generic;
using UnityEngine;

public static class NotificationCenter
{
    public static void AddObserver(string notificationName, Action<object> handler)
    {
        throw new NotImplementedException("issue 5");
    }

    public static void RemoveAllObserversByNotifiName(string notificationName)
    {
        throw new NotImplementedException("issue 5");
    }
}
