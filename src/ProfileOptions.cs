using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfileOptions
{
    public int gameType { get; set; }
}
