using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The visible part of the 1920 x 1080 layout: viewSize is centred horizontally in it.
/// </summary>
public static class UI
{
    public static Point viewSize { get; set; }

    public static bool wide { get; set; }

    public static float viewSizeAspect
    {
        get { return (float)viewSize.x / viewSize.y; }
    }

    public static float rightSide
    {
        get { return (App.ScreenWidth + viewSize.x) / 2f; }
    }
}
