using System;
using System.Collections.Generic;
using UnityEngine;

public class Tool
{
    public Tool(string name, string iconPath, string path)
    {
        throw new NotImplementedException("issue 2");
    }

    public bool flying { get; set; }

    public string localizedName { get; set; }

    public string name { get; set; }

    public int pieces { get; set; }

    public int piecesFound { get; set; }
}
