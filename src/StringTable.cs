using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class StringTable
{
    public string GetString(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public void Load(string path)
    {
        throw new NotImplementedException("issue 2");
    }

    public void Save(string path, bool flag, Encoding encoding)
    {
        throw new NotImplementedException("issue 2");
    }

    public void SetString(string key, string value)
    {
        throw new NotImplementedException("issue 2");
    }
}
