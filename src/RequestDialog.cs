using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestDialog<T> : Screen
{
    public static void DoShow(string screenName, Action<RequestDialog<T>> onResult, string text = null, bool flag = false)
    {
        throw new NotImplementedException("issue 5");
    }

    public T result { get; set; }
}
