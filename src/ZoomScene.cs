using System;
using System.Collections.Generic;
using UnityEngine;

public class ZoomScene : Scene
{
    public void CloseAt(float time)
    {
        throw new NotImplementedException("issue 7");
    }

    public void Disable()
    {
        throw new NotImplementedException("issue 7");
    }

    public void DisableAt(float time)
    {
        throw new NotImplementedException("issue 7");
    }

    public virtual Vector2? GlobalHintCandidate()
    {
        throw new NotImplementedException("issue 7");
    }

    public bool isNeededVisit { get; set; }

    public CompositeTask MakeCompositeTask(string name, params Task[] tasks)
    {
        throw new NotImplementedException("issue 7");
    }
}
