using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's input: keys, mouse buttons and position from UnityEngine.Input, and the two-finger
/// zoom gesture.
/// </summary>
public static class Input
{
    private static KeyCode s_takenKey = KeyCode.None;
    private static int s_takenFrame;

    public static Vector3 mousePosition
    {
        get { return UnityEngine.Input.mousePosition; }
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return UnityEngine.Input.GetKeyDown(key);
    }

    /// <summary>
    /// The press of the key, down now, is taken by its reader: its key-up is reported to no one, so
    /// what shows once the reader has gone does not act on the same press.
    /// </summary>
    public static void TakeKey(KeyCode key)
    {
        s_takenKey = key;
        s_takenFrame = Time.frameCount;
    }

    public static bool GetKeyUp(KeyCode key)
    {
        // A taken press is forgotten once the key is seen free or pressed anew.
        bool free = !UnityEngine.Input.GetKey(key) && !UnityEngine.Input.GetKeyUp(key);
        bool anew = UnityEngine.Input.GetKeyDown(key) && Time.frameCount != s_takenFrame;
        if (key == s_takenKey && (free || anew))
        {
            s_takenKey = KeyCode.None;
        }
        return UnityEngine.Input.GetKeyUp(key) && key != s_takenKey;
    }

    /// <summary>
    /// The line with this frame's typed text applied: Backspace deletes the last character, Return
    /// hands the line to onReturn and begins a new one, and the characters of skip are left out.
    /// </summary>
    public static string EditLine(string line, Action<string> onReturn, string skip = "")
    {
        foreach (char c in UnityEngine.Input.inputString)
        {
            if (skip.IndexOf(c) >= 0)
            {
                continue;
            }
            if (c == '\b')
            {
                if (line.Length > 0)
                {
                    line = line.Substring(0, line.Length - 1);
                }
            }
            else if (c == '\n' || c == '\r')
            {
                onReturn(line);
                line = string.Empty;
            }
            else
            {
                line += c;
            }
        }
        return line;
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
