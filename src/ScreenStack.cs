using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenStack
{
    public void Clear()
    {
        throw new NotImplementedException("issue 5");
    }

    public void Pop(Screen screen)
    {
        throw new NotImplementedException("issue 5");
    }

    public bool ScreenIsInStack(string screenName)
    {
        throw new NotImplementedException("issue 5");
    }

    public Screen Top()
    {
        throw new NotImplementedException("issue 5");
    }
}
