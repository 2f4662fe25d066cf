using System;
using System.Collections.Generic;
using UnityEngine;

public class Journal
{
    public void AddPage(string pageName)
    {
        throw new NotImplementedException("issue 8");
    }

    public int currentPage { get; set; }

    public Journal.TabType currentTab { get; set; }

    public void GoToPage(int page)
    {
        throw new NotImplementedException("issue 8");
    }

    public int lastAddedPage { get; set; }

    public List<string> pages { get; set; }

    public int pagesCount { get; set; }

    public enum TabType
    {
        Story
    }
}
