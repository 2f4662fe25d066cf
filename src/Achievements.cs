using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The achievements earned on this install, kept in a file in the save folder. A newly earned one
/// becomes the game's "last_earned_achievement" and is reported to the sign-in service when signed in.
/// </summary>
public static class Achievements
{
    private static HashSet<string> s_earned = new HashSet<string>();

    private static string filePath
    {
        get { return Path.Combine(Profiles.GetSavePath(), "achievements"); }
    }

    public static void Load()
    {
        s_earned = new HashSet<string>();
        if ( File.Exists(filePath) )
        {
            s_earned.UnionWith(File.ReadAllLines(filePath));
        }
    }

    public static void SetEarned(string id)
    {
        GameState.Set("last_earned_achievement", id);
        if ( !s_earned.Add(id) ) return;
        Directory.CreateDirectory(Profiles.GetSavePath());
        File.WriteAllLines(filePath, s_earned);
        if ( GameCenter.instance.authenticated )
        {
            Social.ReportProgress(id, 100.0, success => Debug.Log("achievement " + id + " reported: " + success));
        }
    }
}
