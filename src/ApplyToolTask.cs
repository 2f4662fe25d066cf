using System;
using System.Collections.Generic;
using UnityEngine;

public class ApplyToolTask : Task
{
    public string toolName { get; set; }

    public ActiveZone trigger { get; set; }
}
