using System;
using System.Collections.Generic;
using UnityEngine;

public class Task
{
    public bool complete { get; set; }
}
