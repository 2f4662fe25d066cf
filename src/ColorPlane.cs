using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorPlane : SpriteBase
{
    public static ColorPlane Create(string name, Vector2 size)
    {
        throw new NotImplementedException("issue 3");
    }
}
