/*
 * App's mouse code calls MouseEntered, MouseMoved and MouseLeft as the mouse crosses the element,
 * plus the button methods while it is over it. m_pressed links a left press to the release that
 * follows it. The cursor pushed on entry is popped on leaving, and the three actions let other
 * code react without subclassing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the mouse events App's mouse code sends to the element under the mouse. A click is a
/// left press and release on the same element without leaving it in between.
/// </summary>
public class MouseResponder : MonoBehaviourEx
{
    /// <summary>
    /// This is what MouseEntered pushes onto App's cursor stack.
    /// </summary>
    private Cursor.Type m_cursor = Cursor.Type.Default;
    private bool m_ignoreMouse;
    /// <summary>
    /// LeftMouseDown sets this and MouseLeft or LeftMouseUp clears it, so a press that leaves the
    /// element and comes back before release gives no click.
    /// </summary>
    private bool m_pressed;

    public Action<MouseResponder> onMouseClick;

    public Action<MouseResponder> onMouseDown;

    public Action<MouseResponder> onMouseLeave;

    public Cursor.Type cursor
    {
        get { return this.m_cursor; }
        set { this.m_cursor = value; }
    }

    public bool ignoreMouse
    {
        get { return this.m_ignoreMouse; }
        set { this.m_ignoreMouse = value; }
    }

    /// <summary>
    /// The base accepts every hit; subclasses may override it to refuse some.
    /// </summary>
    public virtual bool HitTest(RaycastHit hit)
    {
        return true;
    }

    public virtual void MouseEntered(Vector2 mousePosition)
    {
        // MouseLeft pops what this pushes, so the two calls are expected to come in pairs.
        App.PushCursor(this.m_cursor);
    }

    public virtual void MouseMoved(Vector2 mousePosition)
    {
    }

    public virtual void MouseLeft(Vector2 mousePosition)
    {
        // Clearing here is what cancels a press when the mouse leaves.
        this.m_pressed = false;
        App.PopCursor();
        if (this.onMouseLeave != null)
        {
            this.onMouseLeave(this);
        }
    }

    public virtual void LeftMouseDown(Vector2 mousePosition)
    {
        this.m_pressed = true;
        if (this.onMouseDown != null)
        {
            this.onMouseDown(this);
        }
    }

    public virtual void LeftMouseUp(Vector2 mousePosition)
    {
        // A release with no press on this element, such as one pressed elsewhere and released
        // here, does nothing.
        if (this.m_pressed)
        {
            this.m_pressed = false;
            this.Click();
        }
    }

    /// <summary>
    /// Subclasses can override this to act before or instead of onMouseClick.
    /// </summary>
    protected virtual void Click()
    {
        if (this.onMouseClick != null)
        {
            this.onMouseClick(this);
        }
    }

    public virtual void RightMouseDown(Vector2 mousePosition)
    {
    }

    public virtual void RightMouseUp(Vector2 mousePosition)
    {
    }

    public virtual void BegamZoom()
    {
    }

    public virtual void Zoom(float factor)
    {
    }
}
