using System;
using System.Collections.Generic;
using UnityEngine;

public class InventorySlot : GameElement
{
    public Vector2? destination { get; set; }

    public TextMesh title { get; set; }

    public Tool tool { get; set; }

    public Sprite toolIcon { get; set; }
}
