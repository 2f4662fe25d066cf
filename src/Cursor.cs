using System;
using System.Collections.Generic;
using UnityEngine;

public class Cursor : Sprite
{
    public ChangeType autoPlayType { get; set; }

    public int colsCount { get; set; }

    public float FPS { get; set; }

    public int framesCount { get; set; }

    public void Init(Shader shader, Texture texture)
    {
        throw new NotImplementedException("issue 3");
    }

    public int rowsCount { get; set; }

    public enum Type
    {
        Default,
        Zoom,
        Apply,
        MoveLeft,
        MoveRight,
        MoveUp,
        MoveDown,
        MoveLeftUp,
        MoveRightUp,
        MoveLeftDown,
        MoveRightDown,
        Hand,
        HandAnimated
    }
}
