using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfileOptions
{
    /// <summary>The game mode chosen for the profile; -1 until one is chosen.</summary>
    public int gameType { get; set; } = -1;
}
