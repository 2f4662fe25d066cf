using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the game's tools. A found tool is kept in the GameState (key "tool_" + name, the
/// pieces found) until it is used, so the inventory survives a reload.
/// </summary>
public static class Tools
{
    internal const string STATE_PREFIX = "tool_";

    private static Dictionary<string, Tool> s_registered = new Dictionary<string, Tool>();

    public static void RegisterTool(Tool tool)
    {
        s_registered[tool.name] = tool;
    }

    public static Dictionary<string, Tool> Registered()
    {
        return s_registered;
    }

    /// <summary>Takes the tool, or one more of its pieces.</summary>
    public static Tool Add(string toolName)
    {
        Tool tool = s_registered[toolName];
        tool.piecesFound = Have(toolName) ? tool.piecesFound + 1 : 1;
        return tool;
    }

    /// <summary>The tool when it is in the inventory, else null.</summary>
    public static Tool Get(string toolName)
    {
        Tool tool;
        if ( s_registered.TryGetValue(toolName, out tool) && Have(toolName) ) return tool;
        return null;
    }

    public static bool Have(string toolName)
    {
        return GameState.Has(STATE_PREFIX + toolName);
    }

    /// <summary>Takes a used tool out of the inventory.</summary>
    public static void Remove(string toolName)
    {
        GameState.Remove(STATE_PREFIX + toolName);
    }

    /// <summary>The tools in the inventory, in the order they were found.</summary>
    public static List<Tool> GetAllAlive()
    {
        List<Tool> alive = new List<Tool>();
        foreach ( string key in GameState.GetAll().Keys )
        {
            Tool tool;
            if ( key.StartsWith(STATE_PREFIX, StringComparison.Ordinal) && s_registered.TryGetValue(key.Substring(STATE_PREFIX.Length), out tool) )
            {
                alive.Add(tool);
            }
        }
        return alive;
    }
}
