/*
 * Event data that carries a touch count, set only by its constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TouchEventArgs : EventArgs
{
    public TouchEventArgs(int touchCount)
    {
        this.touchCount = touchCount;
    }

    public int touchCount { get; private set; }
}
