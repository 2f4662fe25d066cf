/*
 * Adds an empty GetTitleSeek to InventoryPanel that leaves titleSeek unchanged.
 */
using UnityEngine;

public partial class InventoryPanel
{
    static void GetTitleSeek(ref Vector3 titleSeek)
    {
    }
}
