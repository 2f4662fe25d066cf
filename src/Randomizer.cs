using System;
using System.Collections.Generic;
using UnityEngine;

public static class Randomizer
{
    public static bool Bool()
    {
        throw new NotImplementedException("issue 4");
    }

    public static float Float(float min, float max)
    {
        throw new NotImplementedException("issue 4");
    }

    public static int Int(int min, int max)
    {
        throw new NotImplementedException("issue 4");
    }
}
