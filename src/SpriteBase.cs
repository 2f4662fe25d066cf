using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteBase : GameElement
{
    public Color color { get; set; }
}
