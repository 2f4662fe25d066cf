using System;
using System.Collections.Generic;
using UnityEngine;

public class Sprite : SpriteBase
{
    public Sprite Clone()
    {
        throw new NotImplementedException("issue 3");
    }

    public static Sprite Create(string name, Shader shader, Texture texture)
    {
        throw new NotImplementedException("issue 3");
    }

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 hotSpot, Vector2 size)
    {
        throw new NotImplementedException("issue 3");
    }

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 size)
    {
        throw new NotImplementedException("issue 3");
    }

    public int frame { get; set; }

    public float height { get; set; }

    public Vector2 hotSpot { get; set; }

    public void HotSpotToCenter()
    {
        throw new NotImplementedException("issue 3");
    }

    public bool omitColliderAutoCreation { get; set; }

    public void PlayAnimation(ChangeType type)
    {
        throw new NotImplementedException("issue 3");
    }

    public void PlayVideo(bool loop)
    {
        throw new NotImplementedException("issue 3");
    }

    public void Resize()
    {
        throw new NotImplementedException("issue 3");
    }

    public void StopAnimation()
    {
        throw new NotImplementedException("issue 3");
    }

    public void StopVideo()
    {
        throw new NotImplementedException("issue 3");
    }

    public Texture texture { get; set; }

    public float width { get; set; }
}
