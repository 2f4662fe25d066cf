using System;
using System.Collections.Generic;
using UnityEngine;

public static class Levels
{
    public static Dictionary<string, string> List()
    {
        throw new NotImplementedException("issue 10");
    }
}
