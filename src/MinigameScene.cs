using System;
using System.Collections.Generic;
using UnityEngine;

public class MinigameScene : Scene
{
    public ActiveZone m_returnPortal;

    public virtual void OnComplete()
    {
        throw new NotImplementedException("issue 9");
    }

    public virtual void OnSkip()
    {
        throw new NotImplementedException("issue 9");
    }
}
