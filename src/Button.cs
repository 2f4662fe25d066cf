using System;
using System.Collections.Generic;
using UnityEngine;

public class Button : Sprite
{
    public void Disable()
    {
        throw new NotImplementedException("issue 3");
    }

    public void Enable()
    {
        throw new NotImplementedException("issue 3");
    }

    public Action<MouseResponder> onDisabledClick;
}
