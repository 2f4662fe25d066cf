using System;
using System.Collections.Generic;
using UnityEngine;

public static class Console
{
    public static void LOG(string message)
    {
        throw new NotImplementedException("issue 10");
    }

    public static void RegisterCommand(string name, CommandHandler handler, string help, bool flag)
    {
        throw new NotImplementedException("issue 10");
    }

    public static bool visible { get; set; }
}
