using System;
using System.Collections.Generic;
using UnityEngine;

public static class Achievements
{
    public static void Load()
    {
        throw new NotImplementedException("issue 7");
    }

    public static void SetEarned(string id)
    {
        throw new NotImplementedException("issue 7");
    }
}
