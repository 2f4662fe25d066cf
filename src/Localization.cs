using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    public static Localization.Language currentLanguage { get; set; }

    public static string GetString(string key)
    {
        throw new NotImplementedException("issue 2");
    }

    public static string GetString(string key, string table)
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Init(XmlDocument document)
    {
        throw new NotImplementedException("issue 2");
    }

    public static void Init(string resourcePath)
    {
        throw new NotImplementedException("issue 2");
    }

    public static Dictionary<string, string>.KeyCollection TableKeys(string table)
    {
        throw new NotImplementedException("issue 2");
    }

    public enum Language
    {
        en,
        ru,
        fr,
        de,
        it,
        nl,
        es,
        pt
    }
}
