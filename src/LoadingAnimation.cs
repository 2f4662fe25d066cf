using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loading animation: shown, when asked for, while a level or a screen loads, until the loaded
/// screen joins the screen stack.
/// </summary>
public static class LoadingAnimation
{
    public static bool visible { get; private set; }

    public static void ShowLoadingAnim(bool level, bool show)
    {
        if (show)
        {
            visible = true;
        }
    }

    public static void HideLoadingAnim()
    {
        visible = false;
    }
}
