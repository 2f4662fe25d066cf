using System;
using System.Collections.Generic;
using UnityEngine;

public class GenericPanel<T> : MonoBehaviourEx where T : GenericPanel<T>
{
    public static void Hide()
    {
        throw new NotImplementedException("issue 5");
    }

    public virtual void HideThis()
    {
        throw new NotImplementedException("issue 5");
    }

    public static T instance { get; set; }

    public static T s_instance;

    public static void Show()
    {
        throw new NotImplementedException("issue 5");
    }

    public virtual void ShowThis()
    {
        throw new NotImplementedException("issue 5");
    }

    public static bool visible { get; set; }
}
