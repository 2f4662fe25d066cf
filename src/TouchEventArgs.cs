using System;
using System.Collections.Generic;
using UnityEngine;

public class TouchEventArgs : EventArgs
{
    public TouchEventArgs(int touchCount)
    {
        throw new NotImplementedException("issue 5");
    }
}
