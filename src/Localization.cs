/*
 * Init(string) loads a Resources TextAsset into an XmlDocument and hands it to Init(XmlDocument),
 * which rebuilds every table from scratch. GetString and TableKeys then only read s_tables. A
 * lookup that misses returns its key, and an unknown table returns no keys, so neither call fails
 * before Init or after a failed load.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's texts in the current language, by table and key, read from one XML form:
/// &lt;localization&gt;&lt;table name="common"&gt;&lt;string key="SAVED"&gt;Saved&lt;/string&gt;&lt;/table&gt;&lt;/localization&gt;.
/// GetString without a table reads the table "default". A missing text is its key.
/// </summary>
public static class Localization
{
    /// <summary>
    /// The language is only stored in currentLanguage; which texts are loaded depends only on the
    /// resource path given to Init.
    /// </summary>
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

    private const string DEFAULT_TABLE = "default";

    /// <summary>
    /// Maps a table name to its key-to-text dictionary.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> s_tables = new Dictionary<string, Dictionary<string, string>>();

    public static Localization.Language currentLanguage { get; set; }

    /// <summary>Reads the texts from a TextAsset in Resources (e.g. "text/en").</summary>
    public static void Init(string resourcePath)
    {
        XmlDocument document = new XmlDocument();
        TextAsset asset = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;
        // A missing asset is logged and the empty document still goes on to Init, which clears
        // every table, so each lookup afterwards returns its key.
        if ( asset != null )
        {
            document.LoadXml(asset.text);
        }
        else
        {
            Debug.LogError("localization " + resourcePath + " not found");
        }
        Init(document);
    }

    public static void Init(XmlDocument document)
    {
        // The tables are replaced before parsing, so no text from an earlier Init survives.
        s_tables = new Dictionary<string, Dictionary<string, string>>();
        if ( document.DocumentElement == null ) return;
        // GetElementsByTagName searches all descendants, so table elements nested anywhere under
        // the root are read.
        foreach ( XmlElement tableElement in document.DocumentElement.GetElementsByTagName("table") )
        {
            Dictionary<string, string> table;
            string tableName = tableElement.GetAttribute("name");
            // Tables with the same name merge into one, and a later string with an existing key
            // overwrites the earlier text.
            if ( !s_tables.TryGetValue(tableName, out table) )
            {
                table = new Dictionary<string, string>();
                s_tables.Add(tableName, table);
            }
            foreach ( XmlElement stringElement in tableElement.GetElementsByTagName("string") )
            {
                table[stringElement.GetAttribute("key")] = stringElement.InnerText;
            }
        }
    }

    public static string GetString(string key)
    {
        return GetString(key, DEFAULT_TABLE);
    }

    public static string GetString(string key, string table)
    {
        Dictionary<string, string> strings;
        string text;
        // With the sample XML, GetString("SAVED", "common") gives "Saved", while GetString("X",
        // "common") gives "X".
        if ( s_tables.TryGetValue(table, out strings) && strings.TryGetValue(key, out text) ) return text;
        return key;
    }

    public static Dictionary<string, string>.KeyCollection TableKeys(string table)
    {
        Dictionary<string, string> strings;
        if ( !s_tables.TryGetValue(table, out strings) )
        {
            // An unknown table yields the keys of a fresh empty dictionary, so callers get an
            // empty collection, never null.
            strings = new Dictionary<string, string>();
        }
        return strings.Keys;
    }
}
