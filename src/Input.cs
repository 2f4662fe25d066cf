using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's input: keys, mouse buttons and position from UnityEngine.Input, and the two-finger
/// zoom gesture.
/// </summary>
public static class Input
{
    public static Vector3 mousePosition
    {
        get { return UnityEngine.Input.mousePosition; }
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return UnityEngine.Input.GetKeyDown(key);
    }

    public static bool GetKeyUp(KeyCode key)
    {
        return UnityEngine.Input.GetKeyUp(key);
    }

    public static bool GetMouseButton(int button)
    {
        return UnityEngine.Input.GetMouseButton(button);
    }

    public static bool GetMouseButtonDown(int button)
    {
        return UnityEngine.Input.GetMouseButtonDown(button);
    }

    public static bool GetMouseButtonUp(int button)
    {
        return UnityEngine.Input.GetMouseButtonUp(button);
    }

    public static bool ZoomGestur(out float factor)
    {
        float delta;
        return ZoomGestur(out factor, out delta);
    }

    /// <summary>
    /// While two touches move: factor is the distance between them now over the distance a frame
    /// ago, delta the change of that distance.
    /// </summary>
    public static bool ZoomGestur(out float factor, out float delta)
    {
        factor = 1f;
        delta = 0f;
        if (UnityEngine.Input.touchCount != 2)
        {
            return false;
        }
        Touch first = UnityEngine.Input.GetTouch(0);
        Touch second = UnityEngine.Input.GetTouch(1);
        if (first.phase != TouchPhase.Moved && second.phase != TouchPhase.Moved)
        {
            return false;
        }
        float distance = Vector2.Distance(first.position, second.position);
        float lastDistance = Vector2.Distance(first.position - first.deltaPosition, second.position - second.deltaPosition);
        if (lastDistance <= 0f)
        {
            return false;
        }
        factor = distance / lastDistance;
        delta = distance - lastDistance;
        return true;
    }
}
