using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public static class MemoryDiagnostic
{
    // Bytes the loaded textures take, counted as 32-bit pixels.
    public static long GetTexturesMemoryUsage()
    {
        long usage = 0;
        foreach (UnityEngine.Object obj in Resources.FindObjectsOfTypeAll(typeof(Texture)))
        {
            Texture texture = (Texture)obj;
            usage += (long)texture.width * texture.height * 4;
        }
        return usage;
    }

    // Kilobytes the process holds in memory.
    public static long GetUsedMemory()
    {
        return Process.GetCurrentProcess().WorkingSet64 / 1024;
    }
}
