using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>The diary of a profile: the pages found so far, in the order they were found.</summary>
public class Journal
{
    public enum TabType
    {
        Story
    }

    public Journal()
    {
        pages = new List<string>();
        lastAddedPage = -1;
    }

    public List<string> pages { get; private set; }

    public int pagesCount
    {
        get { return pages.Count; }
    }

    public int currentPage { get; private set; }

    /// <summary>Index of the page added since the diary was last opened, -1 when none.</summary>
    public int lastAddedPage { get; set; }

    public Journal.TabType currentTab { get; set; }

    public void AddPage(string pageName)
    {
        if ( pages.Contains(pageName) ) return;
        pages.Add(pageName);
        lastAddedPage = pages.Count - 1;
    }

    public void GoToPage(int page)
    {
        currentPage = page;
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write(pages.Count);
        foreach ( string page in pages )
        {
            writer.Write(page);
        }
        writer.Write(currentPage);
        writer.Write(lastAddedPage);
    }

    internal void Read(BinaryReader reader)
    {
        pages.Clear();
        int count = reader.ReadInt32();
        for ( int i = 0; i < count; i++ )
        {
            pages.Add(reader.ReadString());
        }
        currentPage = reader.ReadInt32();
        lastAddedPage = reader.ReadInt32();
    }
}
