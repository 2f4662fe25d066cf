using System;
using System.Collections.Generic;
using UnityEngine;

public class GameElement : MouseResponder
{
    public void AttachTo(GameObject parent)
    {
        throw new NotImplementedException("issue 3");
    }

    public virtual void FadeIn(float to = 1)
    {
        throw new NotImplementedException("issue 3");
    }

    public virtual void FadeOut()
    {
        throw new NotImplementedException("issue 3");
    }

    public void FadeOutAndHide()
    {
        throw new NotImplementedException("issue 3");
    }

    public Vector2 globalPos { get; set; }

    public virtual void Hide()
    {
        throw new NotImplementedException("issue 3");
    }

    public void MoveTo(Vector2 position, float time)
    {
        throw new NotImplementedException("issue 3");
    }

    public void MoveTo(Vector2 position, float z, float time)
    {
        throw new NotImplementedException("issue 3");
    }

    public float opacity { get; set; }

    public GameElement parentElement { get; set; }

    public Vector2 pos { get; set; }

    public virtual void Show()
    {
        throw new NotImplementedException("issue 3");
    }

    public bool visible { get; set; }

    public float x { get; set; }

    public float z { get; set; }
}
