/*
 * Orders a child-to-parent name map so that each key comes before its parent. GetSortedList
 * recursively builds a list with parents first, and GetSortedInfo reverses that list and yields
 * the pairs.
 */
using System;
using System.Collections.Generic;

public static class GenericExtensions
{
    /// <summary>
    /// Adds a value that is not itself a key (a root), then any key whose value is already listed,
    /// recursing after each addition. For example, {B:A, C:B} gives [A, B, C]; entries in a cycle,
    /// such as {A:B, B:A}, never enter the list.
    /// </summary>
    public static List<string> GetSortedList(Dictionary<string, string> info, List<string> list = null)
    {
        if (list == null)
        {
            list = new List<string>();
        }

        foreach (KeyValuePair<string, string> entry in info)
        {
            if (!info.ContainsKey(entry.Value) && !list.Contains(entry.Value))
            {
                list.Add(entry.Value);
                list = GetSortedList(info, list);
            }
            else
            {
                if (list.FindAll((p) => { return entry.Value == p; }).Count > 0)
                {
                    if (!list.Contains(entry.Key))
                    {
                        list.Add(entry.Key);
                        list = GetSortedList(info, list);
                    }
                }
            }
        }

        return list;
    }

    public static IEnumerable<KeyValuePair<string, string>> GetSortedInfo(Dictionary<string, string> info)
    {
        List<string> list = GetSortedList(info);
        list.Reverse();
        foreach (string entry in list)
        {
            string parent = string.Empty;
            // Roots are not keys, so they are skipped; {B:A, C:B} yields (C,B) and then (B,A).
            if (info.TryGetValue(entry, out parent))
            {
                yield return new KeyValuePair<string, string>(entry, parent);
            }
        }
    }
}
