using System;
using System.Collections.Generic;
using UnityEngine;

public static class Tools
{
    public static Tool Add(string toolName)
    {
        throw new NotImplementedException("issue 2");
    }

    public static Tool Get(string toolName)
    {
        throw new NotImplementedException("issue 2");
    }

    public static List<Tool> GetAllAlive()
    {
        throw new NotImplementedException("issue 2");
    }

    public static bool Have(string toolName)
    {
        throw new NotImplementedException("issue 2");
    }

    public static Dictionary<string, Tool> Registered()
    {
        throw new NotImplementedException("issue 2");
    }

    public static void RegisterTool(Tool tool)
    {
        throw new NotImplementedException("issue 2");
    }
}
