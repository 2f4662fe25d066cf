using System;
using System.Collections.Generic;
using UnityEngine;

public class Profile
{
    public Journal journal { get; set; }

    public string lastLevel { get; set; }

    public string name { get; set; }

    public ProfileOptions options { get; set; }

    public void Save()
    {
        throw new NotImplementedException("issue 2");
    }
}
