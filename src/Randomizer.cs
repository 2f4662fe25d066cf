using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random values from UnityEngine.Random; both bounds are included.
/// </summary>
public static class Randomizer
{
    public static bool Bool()
    {
        return UnityEngine.Random.Range(0, 2) == 1;
    }

    public static float Float(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static int Int(int min, int max)
    {
        return UnityEngine.Random.Range(min, max + 1);
    }
}
