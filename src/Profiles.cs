using System;
using System.Collections.Generic;
using UnityEngine;

public static class Profiles
{
    public static void AddProfile(string name, bool makeCurrent)
    {
        throw new NotImplementedException("issue 2");
    }

    public static void ApplyCurrent()
    {
        throw new NotImplementedException("issue 2");
    }

    public static List<string> corruptProfiles { get; set; }

    public static Profile current { get; set; }

    public static string GetSavePath()
    {
        throw new NotImplementedException("issue 2");
    }

    public static bool Load()
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Save()
    {
        throw new NotImplementedException("issue 2");
    }
}
