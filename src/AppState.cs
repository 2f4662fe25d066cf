/*
 * Keeps install-wide values in a dictionary, and Save rewrites the whole file in a typed binary
 * format on every change. Load must run first to bring earlier values back, since the dictionary
 * starts empty. Each value keeps its type through the file: bool, int, float or string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Key/value state of the install (first start, flags of events already sent, purchases).
/// Kept in a file in the save folder and written on each change.
/// </summary>
public static class AppState
{
    private static Dictionary<string, object> s_values = new Dictionary<string, object>();

    /// <summary>
    /// This property is not among the stored values, so it is neither saved nor reloaded.
    /// </summary>
    public static bool widescreen { get; set; }

    private static string filePath
    {
        get { return Path.Combine(Profiles.GetSavePath(), "app.state"); }
    }

    public static void Load()
    {
        // A fresh dictionary drops values set before loading, and with no file the state is empty.
        s_values = new Dictionary<string, object>();
        if ( File.Exists(filePath) )
        {
            using ( BinaryReader reader = new BinaryReader(File.OpenRead(filePath)) )
            {
                ReadValues(reader, s_values);
            }
        }
    }

    public static object Get(string key)
    {
        return Get(key, null);
    }

    public static object Get(string key, object defaultValue)
    {
        object value;
        // The stored object is returned as it is, so a value saved as an int comes back boxed as
        // an int, not as a float.
        return s_values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static bool Has(string key)
    {
        return s_values.ContainsKey(key);
    }

    public static void Set(string key, object value)
    {
        s_values[key] = value;
        Save();
    }

    public static bool SetIfNot(string key)
    {
        return SetIfNot(key, true);
    }

    /// <summary>Sets the value only when the key is absent; true when it was set now.</summary>
    public static bool SetIfNot(string key, object value)
    {
        if ( Has(key) ) return false;
        Set(key, value);
        return true;
    }

    public static void Reset()
    {
        s_values.Clear();
        Save();
    }

    private static void Save()
    {
        // The save folder may not exist yet, and File.Create then truncates any old file.
        Directory.CreateDirectory(Profiles.GetSavePath());
        using ( BinaryWriter writer = new BinaryWriter(File.Create(filePath)) )
        {
            WriteValues(writer, s_values);
        }
    }

    // Values keep their type: bool, int, float or string.
    internal static void WriteValues(BinaryWriter writer, IEnumerable<KeyValuePair<string, object>> values)
    {
        // Copying the values first gives the count that has to be written before the entries.
        List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>(values);
        // The layout is an int32 count, then for each entry the length-prefixed key, one type char
        // and the value; a true bool, for example, is the key, 'b' and one byte.
        writer.Write(list.Count);
        foreach ( KeyValuePair<string, object> pair in list )
        {
            writer.Write(pair.Key);
            if ( pair.Value is bool )
            {
                writer.Write('b');
                writer.Write((bool)pair.Value);
            }
            else if ( pair.Value is int )
            {
                writer.Write('i');
                writer.Write((int)pair.Value);
            }
            else if ( pair.Value is float )
            {
                writer.Write('f');
                writer.Write((float)pair.Value);
            }
            else if ( pair.Value is string )
            {
                writer.Write('s');
                writer.Write((string)pair.Value);
            }
            else
            {
                throw new ArgumentException("state " + pair.Key + " has a value of unsupported type " + pair.Value.GetType());
            }
        }
    }

    internal static void ReadValues(BinaryReader reader, IDictionary<string, object> values)
    {
        int count = reader.ReadInt32();
        for ( int i = 0; i < count; i++ )
        {
            string key = reader.ReadString();
            char type = reader.ReadChar();
            switch ( type )
            {
                // Keys are assigned rather than added, so a key repeated in the file keeps its
                // last value.
                case 'b': values[key] = reader.ReadBoolean(); break;
                case 'i': values[key] = reader.ReadInt32(); break;
                case 'f': values[key] = reader.ReadSingle(); break;
                case 's': values[key] = reader.ReadString(); break;
                // These type chars must match the ones WriteValues writes.
                default: throw new InvalidDataException("unknown state type " + type);
            }
        }
    }
}
