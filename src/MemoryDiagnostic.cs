using System;
using System.Collections.Generic;
using UnityEngine;

public static class MemoryDiagnostic
{
    public static long GetTexturesMemoryUsage()
    {
        throw new NotImplementedException("issue 10");
    }

    public static long GetUsedMemory()
    {
        throw new NotImplementedException("issue 10");
    }
}
