using System;
using System.Collections.Generic;
using UnityEngine;

public static class UI
{
    public static float rightSide { get; set; }

    public static Point viewSize { get; set; }

    public static float viewSizeAspect { get; set; }

    public static bool wide { get; set; }
}
