/*
 * Builds the level table by reflection over this class's own assembly, taking each type whose name
 * is Scene_ followed by a digit and keying it by the part after that prefix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Levels
{
    private const string SCENE_PREFIX = "Scene_";

    // The numbered levels are the game's Scene_NNN_* classes: level name -> class name, sorted by name.
    public static Dictionary<string, string> List()
    {
        List<string> classNames = new List<string>();
        foreach (Type type in typeof(Levels).Assembly.GetTypes())
        {
            if (type.Name.StartsWith(SCENE_PREFIX) && type.Name.Length > SCENE_PREFIX.Length && char.IsDigit(type.Name[SCENE_PREFIX.Length]))
            {
                classNames.Add(type.Name);
            }
        }
        // The ordinal sort sets the insertion order, e.g. Scene_010_x before Scene_02_y, since '1'
        // sorts below '2'.
        classNames.Sort(string.CompareOrdinal);

        Dictionary<string, string> levels = new Dictionary<string, string>();
        foreach (string className in classNames)
        {
            // Two types sharing one Name in different namespaces would make Add throw.
            levels.Add(className.Substring(SCENE_PREFIX.Length), className);
        }
        return levels;
    }
}
