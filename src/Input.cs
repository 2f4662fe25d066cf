using System;
using System.Collections.Generic;
using UnityEngine;

public static class Input
{
    public static bool GetKeyDown(KeyCode key)
    {
        throw new NotImplementedException("issue 3");
    }

    public static bool GetKeyUp(KeyCode key)
    {
        throw new NotImplementedException("issue 3");
    }

    public static bool GetMouseButton(int button)
    {
        throw new NotImplementedException("issue 3");
    }

    public static bool GetMouseButtonDown(int button)
    {
        throw new NotImplementedException("issue 3");
    }

    public static bool GetMouseButtonUp(int button)
    {
        throw new NotImplementedException("issue 3");
    }

    public static Vector3 mousePosition { get; set; }

    public static bool ZoomGestur(out float factor)
    {
        throw new NotImplementedException("issue 3");
    }

    public static bool ZoomGestur(out float factor, out float delta)
    {
        throw new NotImplementedException("issue 3");
    }
}
