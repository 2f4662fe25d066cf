using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>A text file of key=value lines (settings.ini, app.config).</summary>
public class StringTable
{
    private Dictionary<string, string> m_strings = new Dictionary<string, string>();

    public void Load(string path)
    {
        m_strings = new Dictionary<string, string>();
        foreach ( string line in File.ReadAllLines(path) )
        {
            int separator = line.IndexOf('=');
            if ( separator < 0 ) continue;
            m_strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
        }
    }

    /// <summary>The value of the key, null when the table has none.</summary>
    public string GetString(string key)
    {
        string value;
        return m_strings.TryGetValue(key, out value) ? value : null;
    }

    public void SetString(string key, string value)
    {
        m_strings[key] = value;
    }

    /// <summary>Writes the lines to the file, appended to it or replacing it.</summary>
    public void Save(string path, bool append, Encoding encoding)
    {
        using ( StreamWriter writer = new StreamWriter(path, append, encoding) )
        {
            foreach ( KeyValuePair<string, string> pair in m_strings )
            {
                writer.WriteLine(pair.Key + "=" + pair.Value);
            }
        }
    }
}
