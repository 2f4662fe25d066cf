using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An inventory tool. How many of its pieces were found is part of the game state, so it belongs to
/// the current profile.
/// </summary>
public class Tool
{
    public Tool(string name, string iconPath, string path)
    {
        this.name = name;
        this.iconPath = iconPath;
        pieces = 1;
    }

    public string name { get; private set; }

    public string iconPath { get; private set; }

    public string localizedName { get; set; }

    public int pieces { get; set; }

    public int piecesFound
    {
        get { return Convert.ToInt32(GameState.Get(stateKey, 0)); }
        set { GameState.Set(stateKey, value); }
    }

    /// <summary>True while its icon flies to the inventory.</summary>
    public bool flying { get; set; }

    internal string stateKey
    {
        get { return Tools.STATE_PREFIX + name; }
    }
}
