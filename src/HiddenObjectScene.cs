using System;
using System.Collections.Generic;
using UnityEngine;

public class HiddenObjectScene : Scene
{
    public virtual void OnComplete()
    {
        throw new NotImplementedException("issue 9");
    }
}
