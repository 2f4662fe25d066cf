/*
 * Save writes lastLevel, gameType, the journal and the state values, in that order, to one binary
 * file named after the profile. Load reads them back in the same order and rejects a file with
 * bytes left over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>A player's profile: the game's state, last level, options and journal, in one file.</summary>
public class Profile
{
    internal readonly OrderedDictionary<string, object> states = new OrderedDictionary<string, object>();

    public Profile(string name)
    {
        this.name = name;
        lastLevel = string.Empty;
        options = new ProfileOptions();
        journal = new Journal();
    }

    public string name { get; private set; }

    public string lastLevel { get; set; }

    public ProfileOptions options { get; private set; }

    public Journal journal { get; private set; }

    internal string filePath
    {
        // The name is escaped so it can serve as a file name, e.g. "Ann B" becomes
        // "Ann%20B.profile", and Load unescapes it back.
        get { return Path.Combine(Profiles.GetSavePath(), Uri.EscapeDataString(name) + ".profile"); }
    }

    public void Save()
    {
        Directory.CreateDirectory(Profiles.GetSavePath());
        // File.Create overwrites any existing file, so each save replaces the whole profile.
        using ( BinaryWriter writer = new BinaryWriter(File.Create(filePath)) )
        {
            // This order must match the reads in Load field for field.
            writer.Write(lastLevel);
            writer.Write(options.gameType);
            journal.Write(writer);
            AppState.WriteValues(writer, states);
        }
    }

    internal static Profile Load(string path)
    {
        // The profile's name comes from the file name, not from the file's contents.
        Profile profile = new Profile(Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(path)));
        using ( BinaryReader reader = new BinaryReader(File.OpenRead(path)) )
        {
            profile.lastLevel = reader.ReadString();
            profile.options.gameType = reader.ReadInt32();
            profile.journal.Read(reader);
            AppState.ReadValues(reader, profile.states);
            // Bytes left after the last field mean the layout does not match, so the load throws
            // instead of returning a half-read profile.
            if ( reader.BaseStream.Position != reader.BaseStream.Length ) throw new InvalidDataException("trailing data in " + path);
        }
        return profile;
    }
}
