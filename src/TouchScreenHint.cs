/*
 * Holds one shared float property that any code may read or set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TouchScreenHint
{
    public static float minLowBound { get; set; }
}
