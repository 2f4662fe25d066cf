using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The players' profiles in the save folder, one file each, and the current one, whose game state
/// is the GameState.
/// </summary>
public static class Profiles
{
    private static List<Profile> s_profiles = new List<Profile>();

    /// <summary>Names of the profiles whose file could not be read by the last Load.</summary>
    public static List<string> corruptProfiles { get; private set; } = new List<string>();

    public static Profile current { get; private set; }

    private static string currentFilePath
    {
        get { return Path.Combine(GetSavePath(), "current.profiles"); }
    }

    public static string GetSavePath()
    {
        return Application.persistentDataPath;
    }

    /// <summary>Reads every profile in the save folder; true when the current one was read.</summary>
    public static bool Load()
    {
        s_profiles = new List<Profile>();
        corruptProfiles = new List<string>();
        current = null;
        GameState.Use(new OrderedDictionary<string, object>());

        if ( !Directory.Exists(GetSavePath()) ) return false;
        string[] files = Directory.GetFiles(GetSavePath(), "*.profile");
        Array.Sort(files, StringComparer.Ordinal);
        foreach ( string file in files )
        {
            try
            {
                s_profiles.Add(Profile.Load(file));
            }
            catch ( Exception e )
            {
                string name = Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(file));
                Debug.LogError("cannot read profile " + name + ": " + e.Message);
                corruptProfiles.Add(name);
            }
        }

        if ( File.Exists(currentFilePath) )
        {
            string currentName = File.ReadAllText(currentFilePath);
            current = s_profiles.Find(profile => profile.name == currentName);
        }
        return current != null;
    }

    /// <summary>Saves every profile and which one is current.</summary>
    public static void Save()
    {
        foreach ( Profile profile in s_profiles )
        {
            profile.Save();
        }
        if ( current != null )
        {
            File.WriteAllText(currentFilePath, current.name);
        }
    }

    /// <summary>Makes the current profile's game state the GameState.</summary>
    public static void ApplyCurrent()
    {
        GameState.Use(current != null ? current.states : new OrderedDictionary<string, object>());
    }

    /// <summary>Adds a new profile (one of the same name is replaced).</summary>
    public static void AddProfile(string name, bool makeCurrent)
    {
        Profile profile = new Profile(name);
        s_profiles.RemoveAll(other => other.name == name);
        s_profiles.Add(profile);
        if ( makeCurrent )
        {
            current = profile;
            ApplyCurrent();
        }
    }
}
