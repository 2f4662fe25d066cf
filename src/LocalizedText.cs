using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizedText : GameElement
{
    public void Autoalign()
    {
        throw new NotImplementedException("issue 3");
    }

    public void Build()
    {
        throw new NotImplementedException("issue 3");
    }

    public static LocalizedText Create(string key, string table)
    {
        throw new NotImplementedException("issue 3");
    }
}
