using System;
using System.Collections.Generic;
using UnityEngine;

public class Spring : MonoBehaviourEx
{
    public bool isStretchable { get; set; }

    public void ResetEdges()
    {
        throw new NotImplementedException("issue 9");
    }

    public Sprite selfSprite { get; set; }

    public void SetEdges(GameObject from, GameObject to)
    {
        throw new NotImplementedException("issue 9");
    }
}
