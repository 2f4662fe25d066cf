using System;
using System.Collections.Generic;
using UnityEngine;

public class MouseResponder : MonoBehaviourEx
{
    public virtual void BegamZoom()
    {
        throw new NotImplementedException("issue 3");
    }

    public Cursor.Type cursor { get; set; }

    public virtual bool HitTest(RaycastHit hit)
    {
        throw new NotImplementedException("issue 3");
    }

    public bool ignoreMouse { get; set; }

    public virtual void LeftMouseDown(Vector2 mousePosition)
    {
        throw new NotImplementedException("issue 3");
    }

    public virtual void LeftMouseUp(Vector2 mousePosition)
    {
        throw new NotImplementedException("issue 3");
    }

    public virtual void MouseEntered(Vector2 mousePosition)
    {
        throw new NotImplementedException("issue 3");
    }

    public virtual void MouseLeft(Vector2 mousePosition)
    {
        throw new NotImplementedException("issue 3");
    }

    public virtual void MouseMoved(Vector2 mousePosition)
    {
        throw new NotImplementedException("issue 3");
    }

    public Action<MouseResponder> onMouseClick;

    public Action<MouseResponder> onMouseDown;

    public Action<MouseResponder> onMouseLeave;

    public virtual void RightMouseDown(Vector2 mousePosition)
    {
        throw new NotImplementedException("issue 3");
    }

    public virtual void RightMouseUp(Vector2 mousePosition)
    {
        throw new NotImplementedException("issue 3");
    }

    public virtual void Zoom(float factor)
    {
        throw new NotImplementedException("issue 3");
    }
}
